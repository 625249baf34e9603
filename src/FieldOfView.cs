using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What an object sees: the targets within viewRadius and viewAngle around transform.up with no
/// obstacle between, and the seen area (cut short by obstacles) drawn into the mesh of a filter.
/// </summary>
public class FieldOfView : MonoBehaviour
{
    public float viewRadius;
    public float viewAngle;
    public LayerMask targetMask;
    public LayerMask obstacleMask;
    /// <summary>Rays cast for the view mesh per degree of the view angle.</summary>
    public float meshResolution;

    // One list for the object's life, refilled each frame: other scripts keep a reference to it.
    public LinkedList<Transform> visibleTargets = new LinkedList<Transform>();

    private MeshFilter viewMeshFilter;
    private Mesh viewMesh;

    public void setViewMeshFilter(MeshFilter filter)
    {
        viewMeshFilter = filter;
        viewMesh = new Mesh();
        viewMeshFilter.mesh = viewMesh;
    }

    void Update()
    {
        FindVisibleTargets();
        if (viewMeshFilter != null)
        {
            DrawFieldOfView();
        }
    }

    void FindVisibleTargets()
    {
        visibleTargets.Clear();
        foreach (Collider2D candidate in Physics2D.OverlapCircleAll(transform.position, viewRadius, targetMask))
        {
            Transform target = candidate.transform;
            Vector3 toTarget = target.position - transform.position;
            if (Vector3.Angle(transform.up, toTarget) < viewAngle / 2)
            {
                if (!Physics2D.Raycast(transform.position, toTarget, toTarget.magnitude, obstacleMask))
                {
                    visibleTargets.AddLast(target);
                }
            }
        }
    }

    void DrawFieldOfView()
    {
        int stepCount = Mathf.Max(1, Mathf.RoundToInt(viewAngle * meshResolution));
        float stepAngle = viewAngle / stepCount;
        Vector3[] vertices = new Vector3[stepCount + 2];
        int[] triangles = new int[stepCount * 3];
        vertices[0] = viewMeshFilter.transform.InverseTransformPoint(transform.position);
        for (int i = 0; i <= stepCount; i++)
        {
            Vector3 direction = Quaternion.Euler(0, 0, viewAngle / 2 - stepAngle * i) * transform.up;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, viewRadius, obstacleMask);
            Vector3 end = hit ? (Vector3)hit.point : transform.position + direction * viewRadius;
            vertices[i + 1] = viewMeshFilter.transform.InverseTransformPoint(end);
            if (i < stepCount)
            {
                triangles[i * 3] = 0;
                triangles[i * 3 + 1] = i + 1;
                triangles[i * 3 + 2] = i + 2;
            }
        }
        viewMesh.Clear();
        viewMesh.vertices = vertices;
        viewMesh.triangles = triangles;
    }
}
