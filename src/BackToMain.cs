using UnityEngine;
using UnityEngine.SceneManagement;

public class BackToMain : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClickMain(){
    	// The scene name must match a scene included in the build settings.
    	SceneManager.LoadScene("MainMenu");
    }
}
