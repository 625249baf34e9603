using System;
using UnityEngine;

/// <summary>
/// The order of these names sets their integer values, PISTOL at 0 up to BUILDWALL at 6.
/// </summary>
public enum weapon { PISTOL, SCAR, PUMP, AK47, MINIGUN, WOOD, BUILDWALL };

public partial class PathFindManger : MonoBehaviour
{
    private partial struct PathRequest
    {
        /// <summary>
        /// The callback gets the path as points and a bool flag when the request is answered.
        /// </summary>
        public PathRequest(Vector3 _Start, Vector3 _end, Action<Vector3[], bool> _callback)
        {
            pathStart = _Start;
            pathEnd = _end;
            callback = _callback;
        }
    }
}
