/*
 * Builds a chain of bodyLength segments behind this object, spawning one every 0.1 seconds at the
 * head's position. Each segment is placed under the holder from NewCentipedeAI and moves at that
 * AI's CHARGE_SPEED.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class SpawnBody : MonoBehaviour
{
    public int bodyLength = 0;    // number of body parts excluding head
    private float bodyFollowSpeed;
    public LinkedList<GameObject> bodies;
    public GameObject bodyPrefab;

    NewCentipedeAI ai;

    // Start is called before the first frame update
    void Start()
    {
        ai = gameObject.GetComponent<NewCentipedeAI>();
        bodyFollowSpeed = ai.CHARGE_SPEED;
        StartCoroutine("Spawn");

        bodies = new LinkedList<GameObject>();
    }

    IEnumerator Spawn()
    {
        Transform prevTransform = transform;
        for (int i = 0; i < bodyLength; i++)
        {
            GameObject body = Instantiate(bodyPrefab, transform.position, Quaternion.identity);

            body.transform.SetParent(ai.GetBodiesHolder().transform);

            BodyFollow followScript = body.GetComponent<BodyFollow>();
            followScript.speed = bodyFollowSpeed;
            // Each segment follows the one spawned before it, and the first follows the head. With
            // bodyLength 3, the chain is complete about 0.2 seconds after Start.
            followScript.target = prevTransform;

            prevTransform = body.transform;

            yield return new WaitForSeconds(0.1f);
        }
    }
}
