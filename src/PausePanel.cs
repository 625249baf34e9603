/*
 * Shows and hides an in-game pause menu with Escape or a Resume button, lets the player change the
 * global audio volume, and leaves the networked game by stopping the host or the client.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Networking.Match;

public partial class PausePanel : MonoBehaviour
{

    private bool isShowing;
    public Button resumeButton;
    public Button ExitButton;
    private NetworkManager manager;
    public Slider volumeSlider;
    public GameObject menu;

    // Start is called before the first frame update
    void Start()
    {
        Button btn = resumeButton.GetComponent<Button>();
        btn.onClick.AddListener(Resume);

        Button btn2 = ExitButton.GetComponent<Button>();
        btn2.onClick.AddListener(Exit);

        if (GameObject.Find("CustomNetworkManager") != null)
        {
            manager = GameObject.Find("CustomNetworkManager").GetComponent<CustomNetworkManager>();
        }

        // Starts the slider at the current global volume so it matches what the player hears.
        volumeSlider.value = AudioListener.volume;

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            isShowing = !isShowing;
            menu.SetActive(isShowing);
        }

    }

    public void Resume()
    {
        // Toggles rather than hides, so it stays in step with the flag the Escape key flips.
        isShowing = !isShowing;
        menu.SetActive(isShowing);
    }

    public void Exit()
    {
        // A running server means this process is the host; otherwise it is a plain client.
        if (NetworkServer.active)
        {
            manager.StopHost();
        }
        else
        {
            manager.StopClient();
        }
    }

    public void AdjustVolume()
    {
        AudioListener.volume = volumeSlider.value;
    }


}
