/*
 * Follows the target chosen by the CentipedeAI on the same object, requesting a new path to it
 * every frame and stepping through the returned waypoints. Replies arrive in OnPathFound, which
 * restarts the waypoint coroutine; entering a trigger disables the component and leaving one
 * re-enables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Unit2 : MonoBehaviour {
	public Transform targetAI;

	float speed =5;

	int targetIndex;
	public Vector3[] path;
	public Vector3 testing;

	void Start() {


	}

	public void OnPathFound(Vector3[] newPath, bool pathSuccessful) {
		if (pathSuccessful) {
			path = newPath;
			// Both calls use the name string because StopCoroutine by name only stops coroutines
			// that were started by name.
			StopCoroutine("FollowPath");
			StartCoroutine("FollowPath");
		}
	}

    public void OnDrawGizmos()
    {
        if (path != null)
        {
            for (int i = targetIndex; i < path.Length; i++)
            {
                Gizmos.color = Color.blue;
                Gizmos.DrawCube(path[i], Vector3.one);
                if (i == targetIndex)
                {
                    Gizmos.DrawLine(transform.position, path[i]);
                }
                else
                {
                    Gizmos.DrawLine(path[i - 1], path[i]);
                }
            }
        }
    }

	IEnumerator FollowPath() {
        targetIndex = 0;
        Vector3 tempVector = path[targetIndex];

        while (true) {
			// Vector3 equality allows a tiny tolerance, and the index only advances once something
			// else has moved the object onto the waypoint.
			if (transform.position == tempVector) {
				targetIndex++;
				if (targetIndex >= path.Length) {
					targetIndex = 0;
                    path = new Vector3[0];
					yield break;
				}
                tempVector = path[targetIndex];
			}
			testing = tempVector;

			yield return null;
		}

	}

	void Update(){
        if (this.gameObject.GetComponent<CentipedeAI>().target != null)
        {
            targetAI = this.gameObject.GetComponent<CentipedeAI>().target.transform;
            testing = targetAI.position;
            StartCoroutine(UpdatePath());
        }
	}

	void OnTriggerEnter(Collider other){
        Debug.Log("in");
        this.enabled = false;
	}

	IEnumerator UpdatePath() {
        
        // Requests made in the first 0.3 seconds after level load are delayed by 0.3 seconds.
        if (Time.timeSinceLevelLoad < .3f) {
			yield return new WaitForSeconds (.3f);
		}
		
		PathFindManger.RequestPath (transform.position, targetAI.position, OnPathFound);

		
	}

	void OnTriggerExit(Collider other){
        Debug.Log("out");
        // Unity delivers trigger messages even to disabled behaviours, so this turns the per-frame
        // path requests back on.
        this.enabled = true;
	}
}
