using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SwarmerDeathSound : NetworkBehaviour
{
    // Start is called before the first frame update
    void Start()    // Destroy object after 5 seconds, gives time for the sound effect to play
    {
        // Only the server destroys the object; NetworkServer.Destroy then removes it on clients,
        // so the 5 s wait gives the sound time to play everywhere.
        if (isServer)
        {
            StartCoroutine(DestroyTimer(5));
        }
    }

    IEnumerator DestroyTimer(float time)
    {
        yield return new WaitForSeconds(time);
        NetworkServer.Destroy(this.gameObject);

    }
}
