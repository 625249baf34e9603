/*
 * Shows a game-over countdown: a coroutine lowers the count once per second, each frame redraws
 * it, and at zero the main menu loads and any client connection stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RespawnTimer : MonoBehaviour {
    public int timeRemaining;
    public Text timeText;

    private CustomNetworkManager Manager;

    // Use this for initialization
    void Start () {
        // Null when the singleton is missing or of another type, which Update checks.
        Manager = NetworkManager.singleton as CustomNetworkManager;
        StartCoroutine("CountTime");
	}
	
	// Update is called once per frame
	void Update () {

        timeText.text = "Game Over \n" + timeRemaining;

        // With <=, a start value of zero or less leaves at once.
        if (timeRemaining <= 0) {
            StopCoroutine("CountTime");
            SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
            if (Manager != null) {
                Manager.StopClient();
            }
        }
    }

    public void OnReturnMenu2() {

    }

    IEnumerator CountTime() {
        while (true) {
            // Scaled time, so a zero time scale pauses the count.
            yield return new WaitForSeconds(1);
            timeRemaining--;
        }
    }
}
