/*
 * Makes a mesh ripple by offsetting each vertex from its original position with a sine wave over
 * time, whose phase depends on the vertex's own coordinates.
 */
using System;
using UnityEngine;

[Serializable]
public class SinusCurveModifier : MonoBehaviour
{
    public float scalex;

    public float scaley;

    public float scalez;

    public float speed;

    private Vector3[] baseVertices;

    private Mesh mesh;

    public SinusCurveModifier()
    {
        scalex = 2.5f;
        scaley = 2.5f;
        scalez = 2.5f;
        speed = 1.15f;
    }

    public virtual void Start()
    {
        mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
    }

    public virtual void Update()
    {
        // The original vertices are captured once and every frame starts from them, so offsets
        // never accumulate.
        if (Boo.Lang.Runtime.RuntimeServices.op_Equality(baseVertices, null))
            baseVertices = mesh.vertices;
        var vertices = new Vector3[baseVertices.Length];
        for (var i = 0; i < vertices.Length; i++)
        {
            var vector = baseVertices[i];
            // All three axes share one phase, so each vertex swings along a fixed line; with a
            // scale of 2.5, each axis moves at most 0.025 units.
            vector.y = vector.y + Mathf.Sin(Time.time * speed + baseVertices[i].x + baseVertices[i].y + baseVertices[i].z)
                * scaley * 0.01f;
            vector.x = vector.x + Mathf.Sin(Time.time * speed + baseVertices[i].x + baseVertices[i].y + baseVertices[i].z)
                * scalex * 0.01f;
            vector.z = vector.z + Mathf.Sin(Time.time * speed + baseVertices[i].x + baseVertices[i].y + baseVertices[i].z)
                * scalez * 0.01f;
            vertices[i] = vector;
        }
        mesh.vertices = vertices;
        // Normals are rebuilt so lighting follows the displaced surface.
        mesh.RecalculateNormals();
    }

    public virtual void Main()
    {
    }
}
