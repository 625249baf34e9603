using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class MonsterHealth : NetworkBehaviour
{
    [SyncVar] public float health;
    public int numberOfchunks; //How many chunks to spawn
    public int scoreAmount; //How many points to give the player when killed
    public GameObject chunk;
    public GameObject deathSound;
    private Server server;
    // Use this for initialization
    void Start()
    {
        server = GameObject.Find("ServerScript").GetComponent<Server>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void TakeDamage(float damage, GameObject source)
    {
        // Only the server changes health; as a SyncVar, the new value reaches the clients. A monster
        // already dead takes no more hits, so its death runs once.
        if (!isServer || health <= 0)
        {
            return;
        }
        // The flash plays on every hit, including the killing one.
        RpcFlashRedWhenHit(0.1f);
        health = health - damage;
        if (health <= 0)
        {
            print("SERVER DAMAGE");
            // The damage source must carry a PlayerController to receive the score.
            PlayerController sourceScript = source.GetComponent<PlayerController>();
            sourceScript.score =
                sourceScript.score + scoreAmount; //Gives the player the score amount and destroys the game object
            for (int i = 0; i < numberOfchunks; i++)
            {
                GameObject droplet = Instantiate(chunk, gameObject.transform.position, Quaternion.identity);
                NetworkServer.Spawn(droplet);
            }
            GameObject deathS = Instantiate(deathSound, gameObject.transform.position, Quaternion.identity); //spawns in the deathsound prefab at the death location						
            NetworkServer.Spawn(deathS);
            // SendMessage reaches every component on this object that has a CmdDeath method.
            gameObject.SendMessage("CmdDeath");
            server.DestroyItem(gameObject);
        }
    }

    // Damage Flash
    [ClientRpc]
    public void RpcFlashRedWhenHit(float time)
    {
        transform.GetComponent<SpriteRenderer>().color = new Color(255f, 0f, 0f, 1f);
        StartCoroutine(FlashTimer(time));
    }

    /// <summary>
    /// Puts the sprite colour back once the given number of seconds has passed.
    /// </summary>
    IEnumerator FlashTimer(float time)
    {
        yield return new WaitForSeconds(time);
        transform.GetComponent<SpriteRenderer>().color = new Color(255f, 255f, 255f, 1f);
    }
}
