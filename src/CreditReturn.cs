using UnityEngine;
using UnityEngine.SceneManagement;

// This is attached to the return button on the credit scene and sutomatically returns the player to the menu when clicked
public class CreditReturn : MonoBehaviour
{
    public void OnReturnMenu()
    {
        // Single mode unloads the credits scene, so the menu replaces it rather than loading
        // alongside it.
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
    }
}
