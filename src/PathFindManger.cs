/*
 * Takes path requests through a static entry point and answers them later on the main loop.
 * RequestPath only queues a start, an end and a callback; Update drains the whole queue each
 * frame, asks the PathGrid on the same object for waypoints, and hands the result to the callback.
 * The static instance and the grid are set in Awake, so a RequestPath call before Awake throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public enum weapon { PISTOL, SCAR, PUMP, AK47, MINIGUN, WOOD, BUILDWALL };

public partial class PathFindManger : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so with several managers the last one to wake receives every
    /// request.
    /// </summary>
    private static PathFindManger instance;
    private Queue<PathRequest> requests = new Queue<PathRequest>();
    private PathGrid grid;

    void Awake()
    {
        instance = this;
        grid = GetComponent<PathGrid>();
    }

    public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool> callback)
    {
        instance.requests.Enqueue(new PathRequest(pathStart, pathEnd, callback));
    }

    /// <summary>
    /// Answers the waiting requests in the order they came: the waypoints and true, or false when
    /// the search gives no waypoints.
    /// </summary>
    void Update()
    {
        while (requests.Count > 0)
        {
            PathRequest request = requests.Dequeue();
            // The search runs synchronously, so one Update can take as long as all queued searches
            // together.
            Vector3[] path = grid.FindPath(request.pathStart, request.pathEnd);
            // A null result becomes an empty array, so callbacks never receive null, and an empty
            // path counts as a failure.
            request.callback(path ?? new Vector3[0], path != null && path.Length > 0);
        }
    }

    private partial struct PathRequest
    {
        public Vector3 pathStart;
        public Vector3 pathEnd;
        public Action<Vector3[], bool> callback;

        public PathRequest(Vector3 _start, Vector3 _end, Action<Vector3[], bool> _callback)
        {
            pathStart = _start;
            pathEnd = _end;
            callback = _callback;
        }
    }
}
