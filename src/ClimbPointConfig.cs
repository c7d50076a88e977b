/*
 * Editor context-menu tools that build, collect and draw spawn-point children of this object.
 * GetSpawnPoints and GetCirclePoints first destroy every child, then create "SpawnPoint" children
 * along local z or on a circle and store them in ClimbPoints. CollectionSpawnPoints rebuilds
 * ClimbPoints by name from the children that already exist, and GetCenter adds a "Center" child at
 * the mesh-bounds centre. The point tools remove all children, including Center, so GetCenter
 * should run after them. OnDrawGizmosSelected shows each stored point as a green sphere.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 出怪点配置
/// </summary>
public class ClimbPointConfig : MonoBehaviour
{
    public Transform[] ClimbPoints;
    public Transform Center;
    public float IntervalX = 1f;
    public float Radius = 0.5f;

    private void Start()
    {
    }

    [ContextMenu("出怪点设置")]
    public List<Transform> GetSpawnPoints()
    {
        List<Transform> points = new List<Transform>();
        float scale = 1f;
        // GetComponentsInParent includes this transform and its active ancestors, so the product
        // covers every level's z scale; for example, own 2 and parent 5 give a scale of 10.
        Transform[] parents = transform.GetComponentsInParent<Transform>();
        for (int i = 0; i < parents.Length; i++)
        {
            scale *= parents[i].localScale.z;
        }
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        // Points are inset one step from each end of the local range -0.5..0.5, and dividing by
        // the scale keeps the spacing at IntervalX after scaling; IntervalX 1 with scale 10 gives
        // a step of 0.1 and z from -0.4 towards 0.4, with float rounding deciding whether the last
        // point is kept.
        float start = -0.5f + IntervalX / scale;
        float end = 0.5f - IntervalX / scale;
        float z = start;
        // A do-while always creates at least one point at start, even when start is already past
        // end.
        do
        {
            GameObject point = new GameObject("SpawnPoint");
            point.transform.parent = transform;
            point.transform.localPosition = new Vector3(0f, 0f, z);
            z += IntervalX / scale;
            points.Add(point.transform);
        } while (z <= end);
        ClimbPoints = points.ToArray();
        return points;
    }

    [ContextMenu("设置中心点")]
    public void GetCenter()
    {
        if (Center != null)
        {
            DestroyImmediate(Center.gameObject);
        }
        Vector3 center = GetComponent<MeshCollider>().sharedMesh.bounds.center;
        GameObject centerObj = new GameObject("Center");
        centerObj.transform.parent = transform;
        centerObj.transform.localPosition = center;
        Center = centerObj.transform;
    }

    [ContextMenu("收集出怪点")]
    public void CollectionSpawnPoints()
    {
        List<Transform> points = new List<Transform>();
        // GetComponentsInChildren includes this transform and every descendant, so points are
        // matched by exact name at any depth; a renamed point is left out.
        foreach (Transform child in transform.GetComponentsInChildren<Transform>())
        {
            if (child.name == "SpawnPoint")
            {
                points.Add(child);
            }
        }
        ClimbPoints = points.ToArray();
    }

    [ContextMenu("圆形出怪点设置")]
    public List<Transform> GetCirclePoints()
    {
        List<Transform> points = new List<Transform>();
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        // count is a float and the loop runs while i is below it, so IntervalX 30 gives 12 points
        // at 0, 30, ... 330 degrees, and IntervalX 25 (14.4) gives 15.
        float count = 360f / IntervalX;
        for (int i = 0; i < count; i++)
        {
            GameObject point = new GameObject("SpawnPoint");
            point.transform.parent = transform;
            // Sine feeds x and cosine feeds z, so angle 0 lies on local +z and the angle grows
            // towards +x.
            float x = Radius * Mathf.Sin(IntervalX * i * Mathf.Deg2Rad);
            float z = Radius * Mathf.Cos(IntervalX * i * Mathf.Deg2Rad);
            point.transform.localPosition = new Vector3(x, 0f, z);
            points.Add(point.transform);
        }
        ClimbPoints = points.ToArray();
        return points;
    }

    private void OnDrawGizmosSelected()
    {
        if (ClimbPoints == null)
        {
            return;
        }
        Gizmos.color = Color.green;
        foreach (Transform point in ClimbPoints)
        {
            if (point != null)
            {
                // The sphere uses world position and a fixed radius of 1, whatever the object's
                // scale.
                Gizmos.DrawSphere(point.position, 1f);
            }
        }
    }
}
