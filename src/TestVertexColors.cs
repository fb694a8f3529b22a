/*
 * At start, paints every vertex of its mesh blue by assigning a colour array that has one entry
 * per vertex.
 */
using UnityEngine;

public class TestVertexColors : MonoBehaviour {
    void Start () {

        // MeshFilter.mesh gives this object its own mesh instance, so other users of the shared
        // mesh keep their colours.
        var mesh = GetComponent<MeshFilter>().mesh;
        var vertices = mesh.vertices;
        var colors = new Color32[vertices.Length];

        for ( int i = 0; i < vertices.Length; i++ ) {
            colors[ i ] = Color.blue;
        }

        mesh.colors32 = colors;

    }
}
