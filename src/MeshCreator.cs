/*
 * Adds a MeshFilter and MeshRenderer in Awake. Every LateUpdate it rebuilds a mesh from the given
 * vertices, UVs and triangles, scaled to the width of the nearest SpriteRenderer on this object or
 * a parent. Vertices are in units of that sprite's half-width, so, assuming this object has unit
 * local scale, a vertex at x 1 lands on the sprite's edge. The material is recreated from mat with
 * color every frame.
 */
using UnityEngine;

public class MeshCreator : MonoBehaviour
{
    public Vector3[] newVertices;
    public Vector2[] newUV;
    public int[] newTriangles;
    public Color color;
    public Material mat;
    private float width;
    private float height;
    private Mesh mesh;
    private SpriteRenderer rend;
    void Awake()
    {
        this.gameObject.AddComponent<MeshFilter>();
        this.gameObject.AddComponent<MeshRenderer>();
        mesh = new Mesh();
        GetComponent<MeshRenderer>().material = new Material(mat);
        GetComponent<MeshRenderer>().material.color = color;
        rend = GetComponentInParent<SpriteRenderer>();
    }
    void LateUpdate()
    {
        // Destroys last frame's material instance before creating a new one, so instances do not
        // build up.
        Destroy(GetComponent<MeshRenderer>().material);
        GetComponent<MeshRenderer>().material = new Material(mat);
        GetComponent<MeshRenderer>().material.color = color;
        float halfWidth = rend.bounds.extents.x;

        Vector3[] newRelativeVertices = new Vector3[newVertices.Length];
        for (int i = 0; i < newVertices.Length; i++)
            newRelativeVertices[i] = newVertices[i] * halfWidth * (1 / transform.parent.lossyScale.x);

        GetComponent<MeshFilter>().mesh = mesh;
        mesh.vertices = newRelativeVertices;
        mesh.uv = newUV;
        mesh.triangles = newTriangles;

    }
}
