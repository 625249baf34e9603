using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds no logic; both Start and Update are empty.
/// </summary>
public class GameController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
