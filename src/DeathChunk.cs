/*
 * Gives a spawned debris piece a random sprite from sprites, a random push and a spin, then fades
 * its alpha each frame and destroys it once faded. It needs at least one sprite in sprites.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DeathChunk : NetworkBehaviour
{
    public float maxVelocity;
    public Sprite[] sprites; //Contains the sprites it could appear as
    private Rigidbody2D rbody;
    private SpriteRenderer Sr;
    private float alpha = 1f;

    // Use this for initialization
    void Start()
    {
        int rndInt = Random.Range(0, sprites.Length);
        Sr = GetComponent<SpriteRenderer>();
        Sr.sprite = sprites[rndInt];
        rbody = GetComponent<Rigidbody2D>();
        // Each axis gets its own random force between -maxVelocity and maxVelocity, relative to
        // the chunk's rotation, so chunks scatter in different directions.
        rbody.AddRelativeForce(new Vector2(Random.Range(-1 * maxVelocity, maxVelocity),
            Random.Range(-1 * maxVelocity, maxVelocity)));
        rbody.angularVelocity = maxVelocity;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha drops 0.7 per second from 1, so the chunk reaches the 0.1 cutoff after about 0.9 /
        // 0.7 ≈ 1.3 seconds.
        alpha -= 0.7f * Time.deltaTime;
        Color tmp = Sr.color;
        tmp.a = alpha;
        Sr.color = tmp;
        if (alpha <= 0.1f)
        {
            if (isServer)
            {
                NetworkServer.Destroy(gameObject);
            }
            Destroy(gameObject);
        }
    }
}
