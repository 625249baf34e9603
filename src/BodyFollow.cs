/*
 * Moves a segment toward its target each frame while it is more than 2 units away, and copies the
 * target's rotation while it moves. Once the target is gone, it spawns seven death objects at its
 * position a single time, guarded by the dead flag, and destroys itself 0.4 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BodyFollow : MonoBehaviour {

    public Transform target;
    public float speed;
    public GameObject death;

    bool dead;
    // Use this for initialization
    void Start()
    {
        dead = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (target == null)
        {
            if (!dead)
            {
                StartCoroutine(destroyBody());
                // Set right after starting the coroutine so later frames, while the 0.4 second
                // wait runs, do not spawn more death objects.
                dead = true;
            }
            return;
        }

        if (Vector2.Distance(transform.position, target.position) > 2)
        {
            transform.position = Vector2.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

            if (Vector3.Distance(transform.eulerAngles, target.rotation.eulerAngles) > 0.01f)
            {
                // Vector3.Lerp clamps t to 1, so a t of 2 snaps straight to the target's angles.
                transform.eulerAngles = Vector3.Lerp(transform.rotation.eulerAngles, target.rotation.eulerAngles, 2);
            }
        }
    }

    IEnumerator destroyBody()
    {
        for (int i = 0; i < 7; i += 1)
        {
            Instantiate(death, gameObject.transform.position, Quaternion.identity);
        }
        yield return new WaitForSeconds(0.4f);
        Destroy(gameObject);
    }
}
