/*
 * Renders a mesh loaded from Resources as shaded text characters by casting one ray per screen
 * cell. The constructor converts the model into a flat triangle list and precomputes ray steps.
 * Redraw tests every ray against every triangle, using the Möller–Trumbore test in
 * IntersectTriangle, and maps the nearest hit to a glyph and colour digit. Keyboard input moves
 * and turns the camera between redraws.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

class VrPolygon
{
    public List<Vector3> Vertices = new List<Vector3>();

    public VrPolygon(Vector3 one, Vector3 two, Vector3 three)
    {
        Vertices.Add(one);
        Vertices.Add(two);
        Vertices.Add(three);
    }
}

public class AppRaycast : SHGUIappbase
{
    List<VrPolygon> polygons = new List<VrPolygon>();

    Vector3 CameraPosition = new Vector3(-0.0f, -1.5f, 0.0f);
    Vector3 CameraDirection = new Vector3(0, 0, 1);
    Quaternion CameraRotation = Quaternion.Euler(0f, 180f, 0f);
    float fovH = 3f;
    float fovV = 3f;

    bool drawDebug = false;
    /// <summary>
    /// The string holds 18 glyphs ordered from light to dense; a higher index draws a nearer
    /// surface.
    /// </summary>
    const string shading = "░░░░░░░░░▒▒▒▓▓▓███";
    const float renderDistance = 15f;
    float xRayStep = 0;
    float yRayStep = 0;
    int halfXRes = 0;
    int halfYRes = 0;

    public AppRaycast() : base("raycaster", true)
    {
        PreparePolygons();

        // Each step is the ray offset per cell, so offsets across the screen span the field of
        // view.
        xRayStep = fovV / SHGUI.current.resolutionX;
        yRayStep = fovH / SHGUI.current.resolutionY;
        halfXRes = SHGUI.current.resolutionX / 2;
        halfYRes = SHGUI.current.resolutionY / 2;
    }

    void PreparePolygons()
    {
        GameObject model = GameObject.Instantiate(Resources.Load("mad") as GameObject);

        foreach (MeshFilter m in model.GetComponentsInChildren<MeshFilter>())
        {
            Vector3[] vertices = m.mesh.vertices;
            for (int s = 0; s < m.mesh.subMeshCount; s++)
            { 
                int[] indices = m.mesh.GetIndices(s);
                // Indices are read three at a time, so each submesh is treated as a triangle list.
                for (int i = 0; i < indices.Length; i += 3)
                {
                    polygons.Add(new VrPolygon(vertices[indices[i]], vertices[indices[i + 1]], vertices[indices[i + 2]]));
                }
            }
        }

        // The temporary instance is only needed to read its meshes; the triangles are already
        // copied out.
        GameObject.Destroy(model);

        Debug.Log("polyCount: " + polygons.Count);
    }

    public override void Update()
    {
    }

    public override void Redraw(int offx, int offy)
    {
        Ray ray;
        float sec;
        float nearest = float.MaxValue;

        ray = new Ray();
        nearest = float.MaxValue;
        ray.origin = CameraPosition;

        for(int x = 0; x < SHGUI.current.resolutionX; x++)
            for(int y = 0; y < SHGUI.current.resolutionY; y++)
            {
                nearest = float.MaxValue;
                // Cell offsets are centred on the middle of the screen and added to the forward
                // vector before rotation by the camera.
                ray.direction = CameraRotation * (CameraDirection + new Vector3((x - halfXRes) * xRayStep, (y - halfYRes) * yRayStep, 0f));

                for (int i = 0; i < polygons.Count; i++)
                {
                    VrPolygon triangle = polygons[i];
                    sec = IntersectTriangle(ref triangle, ray, nearest);

                    if (sec >= 0.0f && sec < nearest)
                    {
                        nearest = sec;
                        // This exits early once a hit closer than 6 units is found. sec/2 is then
                        // below 3, so the index 17 minus the clamped value is above 14.
                        if (shading.Length - 1 - Mathf.Clamp((int)(sec / 2f), 0, shading.Length - 1) > 14)
                            break;
                    }
                }

                // A cell with no hit keeps float.MaxValue and is left undrawn.
                if (nearest >= 0 && nearest < 1000)
                {
                    nearest *= nearest;
                    // The distance is squared before lookup, so shading falls off quickly.
                    // Example: a hit at 2 gives 4, then 4/2 = 2, so id = 17 − 2 = 15, a full
                    // block.
                    int id = shading.Length - 1 - Mathf.Clamp((int)(nearest / 2f), 0, shading.Length - 1);
                    char c = shading[id];
                    // The colour digit is the glyph index minus 9, clamped to 1–9. In the example,
                    // 15 gives '6'.
                    id = Mathf.Clamp(id - 9, 1, 9);
                    char color = id.ToString()[0];
                    // Screen y is flipped so that ray rows counted upward draw with up at the top.
                    SHGUI.current.SetPixelFront(c, x, SHGUI.current.resolutionY - y, color);
                }
            }
    }

    public override void ReactToInputKeyboard(SHGUIinput key)
    {
        if (fadingOut) return;

        // Each press moves 0.1 units along the rotated view direction.
        if (key == SHGUIinput.up) CameraPosition = CameraPosition + CameraRotation * (CameraDirection / 10f);
        if (key == SHGUIinput.down) CameraPosition = CameraPosition - CameraRotation * (CameraDirection / 10f);

        if (key == SHGUIinput.left) CameraRotation = CameraRotation * Quaternion.Euler(0f, -2, 0);
        if (key == SHGUIinput.right) CameraRotation = CameraRotation * Quaternion.Euler(0f, 2, 0);

        // Height changes are read directly from Unity's Input rather than from the key argument.
        if (Input.GetKeyDown(KeyCode.Q)) CameraPosition.y -= 0.1f;
        if (Input.GetKeyDown(KeyCode.E)) CameraPosition.y += 0.1f;

        if (key == SHGUIinput.esc) SHGUI.current.PopView();
        if (key == SHGUIinput.enter) drawDebug = !drawDebug;
    }

    public override void ReactToInputMouse(int x, int y, bool clicked, SHGUIinput scroll)
    {
        if (fadingOut) return;
    }

    const float EPSILON = 0.1f;
    private float IntersectTriangle(ref VrPolygon triangle, Ray direction, float closestDistance = float.MaxValue)
    {
        Vector3 vertex0 = triangle.Vertices[0];
        Vector3 vertex1 = triangle.Vertices[1];
        Vector3 vertex2 = triangle.Vertices[2];

        Vector3 rayPosition = direction.origin;
        Vector3 rayDirection = direction.direction;

        Vector3 edge1 = vertex1 - vertex0;
        Vector3 edge2 = vertex2 - vertex0;

        Vector3 pVec = Vector3.Cross(rayDirection, edge2);

        float det = Vector3.Dot(edge1, pVec);

        // A determinant near zero means the ray is nearly parallel to the triangle's plane, so it
        // is reported as a miss.
        if (det > -0.1f && det < EPSILON)
        {
            return -1f;
        }

        float invDet = 1.0f / det;

        Vector3 tVec = rayPosition - vertex0;
        float u = Vector3.Dot(tVec, pVec) * invDet;

        // u and v are barycentric coordinates; the hit lies inside only if both are non-negative
        // and their sum is at most 1.
        if (u < 0 || u > 1f)
        {
            return -1;
        }

        Vector3 qVec = Vector3.Cross(tVec, edge1);
        float v = Vector3.Dot(rayDirection, qVec) * invDet;

        if (v < 0 || u + v > 1f)
        {
            return -1;
        }

        float distance = Vector3.Dot(edge2, qVec) * invDet;

        // Hits closer than EPSILON along the ray, including those behind the origin, return -1,
        // which Redraw treats as a miss.
        if (distance > EPSILON)
        {
            return distance;
        }

        return -1;
    }
}
