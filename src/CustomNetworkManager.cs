/*
 * Marks the client ready after each scene change and adds a player only when it has none with a
 * live game object and a graphics device exists.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class CustomNetworkManager : NetworkManager {
    public string playerName;

    public override void OnClientSceneChanged(NetworkConnection conn) {
		
        ClientScene.Ready(conn);
        // An empty list means add; otherwise the loop below decides.
        bool addPlayer = ClientScene.localPlayers.Count == 0;
        bool foundPlayer = false;
		
        for (var i = 0; i < ClientScene.localPlayers.Count; i++) {
            if (ClientScene.localPlayers[i].gameObject != null) {
                foundPlayer = true;
                break;
            }
        }
		
        if (!foundPlayer) {
            addPlayer = true;
        }

        if (addPlayer && !IsHeadless()) {
            ClientScene.AddPlayer(0);
        }
    }
    private bool IsHeadless() {
        // A Null device type means the process runs without rendering.
        return SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null;
    }
}
