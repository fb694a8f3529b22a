using UnityEngine;
using System.Linq;

class TangentSolverUtility
{
    //Uses a triangle / Polygon list to solve the tangents
    public static void TangentSolver(Mesh theMesh)
    {
        int vertexCount = theMesh.vertexCount;
        Vector3[] vertices = theMesh.vertices;
        Vector3[] normals = theMesh.normals;
        Vector2[] uv = theMesh.uv;
        int[] triangles = theMesh.triangles;
        int triangleCount = triangles.Count() / 3;

        Vector4[] tangents = new Vector4[vertexCount];
        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        int tri = 0;

        //Make 2 Tangents per triangle
        for (int i = 0; i < triangleCount; i++)
        {

            //fetch the index to the triangle list
            int index1 = triangles[tri];
            int index2 = triangles[tri + 1];
            int index3 = triangles[tri + 2];

            //Fetch the position of each vert
            //and then find the directional vector
            Vector3 vertex1 = vertices[index1];
            Vector3 vertex2 = vertices[index2];
            Vector3 vertex3 = vertices[index3];

            Vector2 uv1 = uv[index1];
            Vector2 uv2 = uv[index2];
            Vector2 uv3 = uv[index3];

            //get 2 direction vectors of the triangle
            float x1 = vertex2.x - vertex1.x;
            float x2 = vertex3.x - vertex1.x;
            float y1 = vertex2.y - vertex1.y;
            float y2 = vertex3.y - vertex1.y;
            float z1 = vertex2.z - vertex1.z;
            float z2 = vertex3.z - vertex1.z;

            //fetch the diffence in uv values for the
            //directional vectors
            float s1 = uv2.x - uv1.x;
            float s2 = uv3.x - uv1.x;
            float t1 = uv2.y - uv1.y;
            float t2 = uv3.y - uv1.y;

            //Based on the uv difference get the r
            //Which is the height ration of the uv triangle
            //to the scene triangle.
            float r = 1.0F / (s1 * t2 - s2 * t1);

            //using the uv heights ratio figure out
            //the tangent and bitangent direction.
            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            //add this triangles bitangent information to the 
            //correct vertices index of the array of tangents
            //and do the same for the bitangent.
            tan1[index1] += sdir;
            tan1[index2] += sdir;
            tan1[index3] += sdir;

            tan2[index1] += tdir;
            tan2[index2] += tdir;
            tan2[index3] += tdir;


            //skip forward within the triangles list
            tri += 3;

        }


        //Evaluate the smoothed tangents from the bitangents using
        //Knowledge of the normal using the Gram - Schmidt process.
        for (int i = 0; i < vertexCount; i++)
        {
            //Load the normal
            Vector3 normal = normals[i];

            //Load the smoothed bitangent
            Vector3 tangent = tan1[i];

            //Find the mutually-orthangonal normal and tangent 
            //using the normal and bitangent
            Vector3.OrthoNormalize(ref normal, ref tangent);

            //insert the final tangent data into the tangents array
            tangents[i].x = tangent.x;
            tangents[i].y = tangent.y;
            tangents[i].z = tangent.z;

            //clarify if the mesh uses the left of right hand axis
            tangents[i].w = (Vector3.Dot(Vector3.Cross(normal, tangent), tan2[i]) < 0.0f) ? -1.0f : 1.0f;

        }

        //Submit the new tangents array to the mesh
        theMesh.tangents = tangents;
    }

}
