using UnityEngine;

/// <summary>
/// Builds a sphere mesh from an octahedron: each of its eight faces is cut into a triangle grid of
/// 2^subdivisions rows and every vertex is pushed out to the radius. UVs run by longitude (u) and
/// latitude (v), so the video's mapping textures wrap the sphere once.
/// </summary>
public static class OctahedronSphereCreator
{
    private static Vector3 up = new Vector3(0, 1, 0);
    private static Vector3 down = new Vector3(0, -1, 0);
    private static Vector3[] around = { new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(-1, 0, 0), new Vector3(0, 0, -1) };

    public static Mesh Create(int subdivisions, float radius)
    {
        int resolution = 1 << subdivisions;
        int faceVertices = (resolution + 1) * (resolution + 2) / 2;
        Vector3[] vertices = new Vector3[8 * faceVertices];
        Vector3[] normals = new Vector3[vertices.Length];
        Vector2[] uv = new Vector2[vertices.Length];
        int[] triangles = new int[8 * resolution * resolution * 3];

        int t = 0;
        for (int face = 0; face < 8; face++)
        {
            // Row i of a face runs from side a to side b, i steps away from the pole; the lower
            // faces take the sides the other way round so every face winds outwards.
            Vector3 pole = face < 4 ? up : down;
            Vector3 a = around[face < 4 ? face : (face + 1) % 4];
            Vector3 b = around[face < 4 ? (face + 1) % 4 : face % 4];
            Vector3 centre = (pole + a + b).normalized;
            int start = face * faceVertices;

            for (int i = 0; i <= resolution; i++)
            {
                for (int j = 0; j <= i; j++)
                {
                    Vector3 normal = (pole + (a - pole) * ((float)(i - j) / resolution) + (b - pole) * ((float)j / resolution)).normalized;
                    int v = start + i * (i + 1) / 2 + j;
                    vertices[v] = normal * radius;
                    normals[v] = normal;
                    uv[v] = new Vector2(Longitude(normal, centre), 0.5f + Mathf.Atan2(normal.y, Mathf.Sqrt(normal.x * normal.x + normal.z * normal.z)) / Mathf.PI);

                    if (i < resolution)
                    {
                        int below = start + (i + 1) * (i + 2) / 2 + j;
                        triangles[t++] = v;
                        triangles[t++] = below + 1;
                        triangles[t++] = below;
                        if (j < i)
                        {
                            triangles[t++] = v;
                            triangles[t++] = v + 1;
                            triangles[t++] = below + 1;
                        }
                    }
                }
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = "OctahedronSphere";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;
        return mesh;
    }

    /// <summary>
    /// u from 0 to 1 around the y axis. On the seam (x = 0, z &lt; 0) a face takes the side it lies
    /// on, and at the poles, where longitude has no value, the face's centre gives it.
    /// </summary>
    private static float Longitude(Vector3 normal, Vector3 centre)
    {
        if (normal.x == 0 && normal.z == 0)
        {
            normal = centre;
        }
        if (normal.x == 0 && normal.z < 0)
        {
            return centre.x < 0 ? 0.0f : 1.0f;
        }
        return 0.5f + Mathf.Atan2(normal.x, normal.z) / (2 * Mathf.PI);
    }
}
