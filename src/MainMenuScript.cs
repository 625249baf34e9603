/*
 * Drives the main menu: at start it finds the scene's network manager and starts a server at once
 * when no graphics device exists; otherwise buttons join as a client, host a local debug game,
 * quit, or load other scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour {
    public CustomNetworkManager Manager;
    public InputField playerName;
    
    NetworkClient client;

    private void Start() {
        // Needs an object named exactly CustomNetworkManager in the scene, or every handler below
        // fails.
        Manager = GameObject.Find("CustomNetworkManager").GetComponent<CustomNetworkManager>();

        HeadlessServerStart();
    }

    public void OnClickPlay() {
        Manager.playerName = playerName.text;
        // Connects to whatever address and port the manager already holds.
        client = Manager.StartClient();
    }

    public void OnClickDebugPlay() {
        // Hosts server and local client in one process on localhost port 7776.
        Manager.serverBindToIP = false;
        Manager.networkAddress = "localhost";
        Manager.networkPort = 7776;
        Manager.playerName = "Debug";
        Manager.StartHost();
    }

    void DisplayPing() {
        // Only OnClickPlay sets client, so it must have run first.
        Debug.Log("Ping: " + client.GetRTT() + "ms");
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }

    private bool IsHeadless() {
        return SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null;
    }

    private void HeadlessServerStart() {
        if (IsHeadless()) {
            Debug.Log("Headless mode detected.");
            Debug.Log("Starting server...");
            Manager.StartServer();
        }
    }

    public void OnClickCredit()
    {
        SceneManager.LoadScene("CreditScene");
    }

    public void OnClickMain()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void OnClickHowtoPlay()
    {
        SceneManager.LoadScene("HowToPlay");
    }
}
