using UnityEngine;

public class Screenshot : MonoBehaviour {

    bool screenshot;

	// Use this for initialization
	void Start () {



    }


    // Update is called once per frame
    void Update () {
        // Takes one capture per press of P; the screenshot flag is never set here, so the check
        // always passes.
        if (Input.GetKeyDown(KeyCode.P) && screenshot == false)
        {
            // A supersize factor of 4 writes the image at four times the current screen
            // resolution.
            ScreenCapture.CaptureScreenshot("Map.png", 4);
            print("Screenshot");
        }
    }
}
