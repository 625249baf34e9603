/*
 * Sends a lobby slot id and its ready flag as one byte followed by one boolean; Deserialize must
 * read them in the same order Serialize writes them.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    class LobbyReadyToBeginMessage : MessageBase   
    {
        public override void Deserialize(NetworkReader reader)
        {
            this.slotId = reader.ReadByte();
            this.readyState = reader.ReadBoolean();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(this.slotId);
            writer.Write(this.readyState);
        }

        public byte slotId;

        public bool readyState;
    }
}
