// Stand-in for the asset-store TubeRenderer: it keeps the points, radiuses and settings it is
// given, builds a ring of vertices and normals around each point every frame and hands them to
// the postprocess callbacks. It needs a Renderer beside it and adds one if there is none.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TubeRenderer : MonoBehaviour
{
    public enum CapMode { None, Flat }

    public Vector3[] points = new Vector3[0];
    public float[] radiuses = new float[0];
    public float radius = 1;
    public int edgeCount = 12;
    /// <summary>The ring's shape; a circle of edgeCount points when empty.</summary>
    public Vector2[] customCircle;
    public CapMode caps;
    public Rect uvRect;
    public Rect uvRectCap;
    public bool dynamic;

    public Vector3[] vertices { get; private set; } = new Vector3[0];
    public Vector3[] normals { get; private set; } = new Vector3[0];

    readonly List<Action<Vector3[], Vector3[], Vector4[]>> postprocesses = new List<Action<Vector3[], Vector3[], Vector4[]>>();

    void Awake()
    {
        if (GetComponent<Renderer>() == null)
            gameObject.AddComponent<MeshRenderer>();
    }

    public void MarkDynamic() { dynamic = true; }

    public void AddPostprocess(Action<Vector3[], Vector3[], Vector4[]> postprocess) { postprocesses.Add(postprocess); }

    public void ForceUpdate() { Build(); }

    void LateUpdate() { Build(); }

    void Build()
    {
        var circle = customCircle != null && customCircle.Length > 0 ? customCircle : UnitCircle();
        int ring = circle.Length;
        var verts = new Vector3[points.Length * ring];
        var norms = new Vector3[verts.Length];
        var tangents = new Vector4[verts.Length];
        for (int i = 0; i < points.Length; i++)
        {
            var along = (points[Math.Min(i + 1, points.Length - 1)] - points[Math.Max(i - 1, 0)]).normalized;
            if (along == Vector3.zero)
                along = Vector3.forward;
            var side = Vector3.Cross(Vector3.up, along).normalized;
            if (side == Vector3.zero)
                side = Vector3.Cross(Vector3.forward, along).normalized;
            var up = Vector3.Cross(along, side);
            float r = radius * (i < radiuses.Length ? radiuses[i] : 1);
            for (int j = 0; j < ring; j++)
            {
                var n = side * circle[j].x + up * circle[j].y;
                verts[i * ring + j] = points[i] + n * r;
                norms[i * ring + j] = n.normalized;
                tangents[i * ring + j] = new Vector4(along.x, along.y, along.z, 1);
            }
        }
        foreach (var postprocess in postprocesses)
            postprocess(verts, norms, tangents);
        vertices = verts;
        normals = norms;
    }

    Vector2[] UnitCircle()
    {
        var circle = new Vector2[edgeCount];
        for (int j = 0; j < edgeCount; j++)
        {
            float a = 2 * Mathf.PI * j / edgeCount;
            circle[j] = new Vector2((float)Math.Cos(a), Mathf.Sin(a));
        }
        return circle;
    }
}
