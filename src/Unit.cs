using UnityEngine;

/// <summary>
/// A monster's path follower. It asks PathFindManger for a path to the target of the monster's AI on
/// the same object and keeps the waypoint to walk to next (testing) and the path's last point
/// (endOfPath). Without a path it heads straight for the target.
/// </summary>
public class Unit : MonoBehaviour
{
    private const float REQUEST_INTERVAL = 0.5f;

    public Vector3 testing;
    public Vector3 endOfPath;

    private Vector3[] path;
    private int targetIndex;
    private float nextRequest;
    private Vector3 requestedEnd;

    void Start()
    {
        GameObject target = CurrentTarget();
        testing = target != null ? target.transform.position : transform.position;
        endOfPath = testing;
    }

    void Update()
    {
        GameObject target = CurrentTarget();
        if (target == null)
        {
            return;
        }
        // A new path is asked for every half second, and at once when the target has moved away
        // from the end of the last request.
        if (Time.time >= nextRequest || Vector2.Distance(target.transform.position, requestedEnd) > 1f)
        {
            nextRequest = Time.time + REQUEST_INTERVAL;
            requestedEnd = target.transform.position;
            PathFindManger.RequestPath(transform.position, requestedEnd, OnPathFound);
        }
        if (path != null)
        {
            while (targetIndex < path.Length && Vector2.Distance(transform.position, path[targetIndex]) < 0.1f)
            {
                targetIndex++;
            }
            testing = targetIndex < path.Length ? path[targetIndex] : endOfPath;
        }
    }

    public void OnPathFound(Vector3[] newPath, bool pathSuccessful)
    {
        if (pathSuccessful)
        {
            path = newPath;
            targetIndex = 0;
            endOfPath = newPath[newPath.Length - 1];
        }
        else
        {
            path = null;
            testing = requestedEnd;
            endOfPath = requestedEnd;
        }
    }

    private GameObject CurrentTarget()
    {
        NewCentipedeAI centipede = GetComponent<NewCentipedeAI>();
        if (centipede != null)
        {
            return centipede.target;
        }
        SwarmersAI swarmer = GetComponent<SwarmersAI>();
        if (swarmer != null)
        {
            return swarmer.target;
        }
        return null;
    }
}
