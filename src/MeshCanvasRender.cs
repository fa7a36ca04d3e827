/*
 * Draws an assigned mesh as a UI graphic. OnPopulateMesh unrolls the mesh's triangle index list
 * into separate UI vertices, one per index, centered on the mesh bounds and scaled by lol, and
 * adds a triangle for each complete group of three. UpdateScale separately returns a copy of the
 * mesh with its vertices scaled by Scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode]
public class MeshCanvasRender : Graphic {
    public Mesh mesh;
    public int hoi;
    public Vector3 Scale = Vector3.one;
    public float lol = 1f;

    public Mesh UpdateScale() {
        // Works on a copy so the assigned mesh keeps its original vertices.
        var local_scaled_mesh = Instantiate(mesh);
        var scaled_vertices = new Vector3[local_scaled_mesh.vertices.Length];
        var rot_mat = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Scale);
        for (var i = 0; i < scaled_vertices.Length; i++) {
            var vec = mesh.vertices[i];
            vec = rot_mat.MultiplyPoint3x4(vec);
            scaled_vertices[i] = vec;
        }
        local_scaled_mesh.vertices = scaled_vertices;
        local_scaled_mesh.RecalculateBounds();
        return local_scaled_mesh;
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();

        var vertices = mesh.vertices;
        var triangles = mesh.triangles;
        var normals = mesh.normals;
        var uv = mesh.uv;
        var quad = new List<UIVertex>(triangles.Length);

        // Only the first hoi indices are used; hoi 6 gives UI vertices 0 to 5 and triangles 0-1-2
        // and 3-4-5.
        for (var i = 0; i < hoi; i++) {
            var vertex = new UIVertex();
            var index = triangles[i];
            vertex.position = (vertices[index] - mesh.bounds.center) * lol;
            vertex.uv0 = uv[index];
            vertex.normal = normals[index];
            vh.AddVert(vertex);
            if (i % 3 == 2) {
                vh.AddTriangle(i - 2, i - 1, i);
            }
        }
    }

    protected override void Awake() {
        base.Awake();
        GetComponent<CanvasRenderer>().SetMaterial(material, null);
    }
}
