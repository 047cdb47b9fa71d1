/*
 * Sinks this object's mesh around a world point: vertices within radius drop by up to
 * maximumDepression, then normals, bounds and any MeshCollider are refreshed so lighting and
 * collisions follow the new shape.
 */
using UnityEngine;

/// <summary>
/// Lowers the vertices of this object's mesh near a world point, as the bucket scrapes the ground.
/// </summary>
public class DeformableMesh : MonoBehaviour
{
    public float maximumDepression = 0.1f;
    private MeshFilter meshFilter;

    public void AddDepression(Vector3 point, float radius)
    {
        if (meshFilter == null)
        {
            meshFilter = GetComponent<MeshFilter>();
        }
        Mesh mesh = meshFilter.mesh;
        Vector3[] vertices = mesh.vertices;
        // Radius is compared in local space, so the object's scale changes its size in the world.
        Vector3 localPoint = transform.InverseTransformPoint(point);
        for (int i = 0; i < vertices.Length; i++)
        {
            float distance = Vector3.Distance(vertices[i], localPoint);
            if (distance < radius)
            {
                // Linear falloff: at half the radius, the default 0.1 sinks a vertex by 0.05.
                vertices[i] += Vector3.down * maximumDepression * (1 - distance / radius);
            }
        }
        mesh.vertices = vertices;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        if (meshCollider != null)
        {
            meshCollider.sharedMesh = mesh;
        }
    }
}
