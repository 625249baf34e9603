// Stand-in for the Unity engine: UNet's high-level networking, run as one process that is the server
// and its local client. Commands and ClientRpcs are plain calls; SyncVar hooks are called after each
// frame's Update for every hooked field whose value changed, as UNet's generated code replicated them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking.Match { internal static class MatchNamespace { } }
namespace UnityEngine.Networking.Types { internal static class TypesNamespace { } }
namespace UnityEngine.Networking.NetworkSystem { internal static class NetworkSystemNamespace { } }

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    public class NetworkIdentity : Behaviour
    {
        [NonSerialized] internal bool m_IsLocalPlayer;
        public bool isLocalPlayer => m_IsLocalPlayer;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static readonly Dictionary<Type, List<(FieldInfo field, string hook)>> hooked = new Dictionary<Type, List<(FieldInfo, string)>>();
        [NonSerialized] object[] seen;

        public bool isServer => NetworkServer.active;

        /// <summary>True on the local player's object and on every object below it (e.g. its Body).</summary>
        public bool isLocalPlayer
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent(typeof(NetworkIdentity)) is NetworkIdentity id) return id.m_IsLocalPlayer;
                return false;
            }
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        static List<(FieldInfo field, string hook)> Hooked(Type type)
        {
            if (hooked.TryGetValue(type, out var list)) return list;
            list = new List<(FieldInfo, string)>();
            for (Type t = type; t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetCustomAttribute<SyncVarAttribute>() is SyncVarAttribute s && s.hook != null) list.Add((f, s.hook));
            return hooked[type] = list;
        }

        internal void SeeSyncVars()
        {
            var list = Hooked(GetType());
            seen = new object[list.Count];
            for (int i = 0; i < list.Count; i++) seen[i] = list[i].field.GetValue(this);
        }

        internal static void RunHooks(List<Component> components)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is NetworkBehaviour nb) || !nb.m_Started || nb.m_Destroyed) continue;
                var list = Hooked(nb.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    object now = list[i].field.GetValue(nb);
                    if (Equals(now, nb.seen[i])) continue;
                    nb.seen[i] = now;
                    try
                    {
                        Engine.Call(Engine.FindMethod(nb.GetType(), list[i].hook), nb, new[] { now });
                    }
                    catch (Exception e)
                    {
                        Engine.Report(e, nb.GetType().Name + "." + list[i].hook);
                    }
                }
            }
        }

        internal static void Each(GameObject root, Action<NetworkBehaviour> action)
        {
            foreach (GameObject g in Engine.Hierarchy(root))
                foreach (Component c in g.m_Components.ToArray())
                    if (c is NetworkBehaviour nb)
                        try
                        {
                            action(nb);
                        }
                        catch (Exception e)
                        {
                            Engine.Report(e, nb.GetType().Name);
                        }
        }
    }

    public static class NetworkServer
    {
        internal static readonly List<GameObject> spawned = new List<GameObject>();
        public static bool active { get; internal set; }

        /// <summary>
        /// Unlike UNet, this stub does not check that the object has a NetworkIdentity before
        /// spawning it.
        /// </summary>
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            spawned.Add(obj);
            NetworkBehaviour.Each(obj, nb => nb.OnStartServer());
        }

        public static void Destroy(GameObject obj) => Object.Destroy(obj);
    }

    /// <summary>A player of a connection: its object and its id on that connection.</summary>
    public class PlayerController
    {
        public short playerControllerId;
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public readonly List<PlayerController> playerControllers = new List<PlayerController>();

        internal bool GetPlayerController(short playerControllerId, out PlayerController playerController)
        {
            foreach (PlayerController pc in playerControllers)
                if (pc.playerControllerId == playerControllerId && pc.gameObject != null)
                {
                    playerController = pc;
                    return true;
                }
            playerController = null;
            return false;
        }
    }

    public class NetworkClient
    {
        public readonly NetworkConnection connection;
        public NetworkClient(NetworkConnection connection) { this.connection = connection; }
        /// <summary>The client and the server are one process: no round trip.</summary>
        public int GetRTT() => 0;
    }

    public static class ClientScene
    {
        public static readonly List<PlayerController> localPlayers = new List<PlayerController>();
        internal static NetworkConnection readyConnection;

        public static bool Ready(NetworkConnection conn)
        {
            readyConnection = conn;
            return true;
        }

        public static bool AddPlayer(short playerControllerId)
        {
            if (readyConnection == null)
            {
                Debug.LogError("Must call Ready() before AddPlayer()");
                return false;
            }
            NetworkManager.singleton.AddPlayer(readyConnection, playerControllerId, true);
            return true;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public string onlineScene;
        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public bool serverBindToIP;
        [NonSerialized] public NetworkClient client;
        [NonSerialized] bool starting, startingClient;

        void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public NetworkClient StartHost()
        {
            NetworkServer.active = true;
            Debug.Log("Server listening on " + networkAddress + ":" + networkPort);
            return StartClient();
        }

        public bool StartServer()
        {
            NetworkServer.active = true;
            Debug.Log("Server listening on " + networkAddress + ":" + networkPort);
            GoOnline(false);
            return true;
        }

        /// <summary>Joins the server of this process; with none running there is nothing to join.</summary>
        public NetworkClient StartClient()
        {
            if (!ServerRunning()) return null;
            client = new NetworkClient(new NetworkConnection());
            GoOnline(true);
            return client;
        }

        bool ServerRunning()
        {
            if (!NetworkServer.active) Debug.LogError("Could not connect to " + networkAddress + ":" + networkPort + ": no server is running.");
            return NetworkServer.active;
        }

        void GoOnline(bool withClient)
        {
            starting = true;
            startingClient = withClient;
            if (string.IsNullOrEmpty(onlineScene)) SceneLoaded();
            else UnityEngine.SceneManagement.SceneManager.LoadScene(onlineScene);
        }

        internal static void SceneLoaded()
        {
            NetworkManager m = singleton;
            if (m == null || !m.starting) return;
            m.starting = false;
            if (NetworkServer.active)
                foreach (GameObject go in Engine.SceneObjects)
                    if (go.transform.parent == null && !go.m_Keep) NetworkBehaviour.Each(go, nb => nb.OnStartServer());
            if (m.startingClient && m.client != null)
                try
                {
                    m.OnClientSceneChanged(m.client.connection);
                }
                catch (Exception e)
                {
                    Engine.Report(e, m.GetType().Name + ".OnClientSceneChanged");
                }
        }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            ClientScene.AddPlayer(0);
        }

        internal GameObject AddPlayer(NetworkConnection conn, short playerControllerId, bool local)
        {
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            var pc = new PlayerController { gameObject = player, playerControllerId = playerControllerId };
            conn.playerControllers.Add(pc);
            if (local)
            {
                ClientScene.localPlayers.Add(pc);
                player.GetComponent<NetworkIdentity>().m_IsLocalPlayer = true;
            }
            NetworkServer.Spawn(player);
            if (local) NetworkBehaviour.Each(player, nb => nb.OnStartLocalPlayer());
            return player;
        }

        /// <summary>The host's side: a second client connects and its player is spawned (not local); with no
        /// server running there is nothing to join.</summary>
        public GameObject ConnectRemoteClient()
        {
            return ServerRunning() ? AddPlayer(new NetworkConnection(), 0, false) : null;
        }

        public void StopHost()
        {
            NetworkServer.active = false;
            foreach (GameObject go in NetworkServer.spawned) Destroy(go);
            NetworkServer.spawned.Clear();
            StopClient();
        }

        public void StopClient()
        {
            client = null;
            ClientScene.localPlayers.Clear();
            ClientScene.readyConnection = null;
        }

        internal static void ResetNetwork()
        {
            singleton = null;
            NetworkServer.active = false;
            NetworkServer.spawned.Clear();
            ClientScene.localPlayers.Clear();
            ClientScene.readyConnection = null;
        }
    }

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    /// <summary>Little-endian fixed-size values; packed integers take seven bits a byte, the high bit
    /// saying that another byte follows.</summary>
    public class NetworkWriter
    {
        readonly List<byte> buffer = new List<byte>();
        public byte[] ToArray() => buffer.ToArray();
        public void Write(byte value) => buffer.Add(value);
        public void Write(bool value) => buffer.Add((byte)(value ? 1 : 0));
        public void Write(ushort value)
        {
            buffer.Add((byte)value);
            buffer.Add((byte)(value >> 8));
        }
        void WriteFloat(float value)
        {
            int bits = BitConverter.SingleToInt32Bits(value);
            for (int i = 0; i < 4; i++) buffer.Add((byte)(bits >> (8 * i)));
        }
        public void Write(Vector3 value)
        {
            WriteFloat(value.x);
            WriteFloat(value.y);
            WriteFloat(value.z);
        }
        /// <summary>
        /// The stub's packed format differs from UNet's own. For example, 300 is written here as
        /// 0xAC 0x02, while UNet writes values up to 240 in one byte and larger ones with a leading
        /// marker byte, giving 0xF1 0x3C for 300.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            while (value >= 0x80)
            {
                buffer.Add((byte)(value | 0x80));
                value >>= 7;
            }
            buffer.Add((byte)value);
        }
    }

    public class NetworkReader
    {
        readonly byte[] data;
        int position;
        public NetworkReader(byte[] buffer) { data = buffer; }

        public byte ReadByte()
        {
            if (position >= data.Length) throw new IndexOutOfRangeException("NetworkReader: read past the end of the message");
            return data[position++];
        }
        public bool ReadBoolean() => ReadByte() != 0;
        public ushort ReadUInt16() => (ushort)(ReadByte() | ReadByte() << 8);
        float ReadSingle()
        {
            int bits = ReadByte() | ReadByte() << 8 | ReadByte() << 16 | ReadByte() << 24;
            return BitConverter.Int32BitsToSingle(bits);
        }
        public Vector3 ReadVector3() => new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if (b < 0x80) return value;
            }
        }
    }
}
