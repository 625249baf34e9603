/*
 * Casts a 2D ray along the object's local up axis and passes the damage to whatever it hits first.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Fire : NetworkBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// A client call to this runs on the server's copy of the object.
    /// </summary>
    [Command]
    public void Cmd_Fire(float range, float damage) {
        RaycastHit2D hit;
        Vector3 fwd = transform.TransformDirection(Vector3.up) * range;

        hit = Physics2D.Raycast(transform.position, fwd, range);

        if (hit) {
            hit.transform.SendMessage("CmdDamage", damage);
        }

        // fwd already has length range, so the drawn ray matches the cast.
        Debug.DrawRay(transform.position, fwd, Color.green);
    }
}
