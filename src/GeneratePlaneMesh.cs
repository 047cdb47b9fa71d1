/*
 * Builds a flat square grid mesh on Awake and puts it on the MeshFilter. The mesh has side length
 * size, is centered on the origin in the XZ plane, and has gridSize cells per side, upward normals
 * and UVs from 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class GeneratePlaneMesh : MonoBehaviour
{
    private MeshFilter filter;
    public float size=1f;
    public int gridSize=16;

    public Mesh mesh
    {
        get{             
            return filter.mesh;
        }
    }

    private void Awake()
    {
        filter = GetComponent<MeshFilter>();
        filter.mesh =  GenerateMesh();
    }

    private Mesh GenerateMesh(){
        Mesh mesh = new Mesh();

        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();


        for(int x = 0; x < gridSize + 1; x++){
            for(int y = 0; y < gridSize + 1; y++){
               // The vertex index is x*(gridSize+1)+y. With size 1 and gridSize 2 the coordinates
               // run -0.5, 0, 0.5. Expects gridSize of at least 1.
               vertices.Add(new Vector3(-size*0.5f+size*((float)x/gridSize), 0, -size*0.5f+size*((float)y/gridSize)));
               normals.Add(Vector3.up);
               uv.Add(new Vector2((float)x/gridSize, (float)y/gridSize));

            }
        }

        List<int> triangles = new List<int>();
        int vertLength = gridSize + 1;
        for(int i = 0; i < vertLength * vertLength - vertLength; i++){
            // Skips the last vertex of each column, which has no cell above it. With gridSize 2
            // the loop keeps i = 0, 1, 3, 4, giving four cells of two triangles each; i=0 gives
            // triangles 4,3,0 and 0,1,4.
            if((i+1) % vertLength == 0){
                continue;
            }
            triangles.AddRange(new List<int>(){i+1+vertLength, i+vertLength, i, i, i+1, i+vertLength+1});
        }
        
        mesh.SetVertices(vertices);
        mesh.SetNormals(normals);
        mesh.SetUVs(0, uv);
        mesh.SetTriangles(triangles, 0);


        return mesh;
    }
}
