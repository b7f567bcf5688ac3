/*
 * Builds a cube as a flat array of 36 textured, lit vertices that a caller draws as a triangle
 * list of 12 triangles. All work happens once in the constructor, which fills the array. After
 * that the class only hands the array out. Each face has its own four corners with one shared
 * outward normal, so lighting is flat per face. Each face also maps the whole texture from 0 to 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAGeometryObject
{
    public class Box
    {
        /// <summary>
        /// Holds 6 faces × 2 triangles × 3 vertices = 36 entries, in face order: −Z, +Z, +Y, −Y,
        /// −X, +X.
        /// </summary>
        private VertexPositionNormalTexture[] vertices;

        /// <summary>
        /// Returns the array itself, so any changes a caller makes to it alter this box's geometry.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices
        {
            get { return vertices; }
        }

        public Box(float size)
        {
            createVertices(size);
        }

        private void createVertices(float size)
        {
            vertices = new VertexPositionNormalTexture[36];

            // The corners sit at ±1 on every axis, giving an edge length of 2. Corners v0–v3 lie
            // on the z = −1 plane.
            Vector3 v0, v1, v2, v3;
            v0 = new Vector3(-1.0f, 1.0f, -1.0f);
            v1 = new Vector3(-1.0f, -1.0f, -1.0f);
            v2 = new Vector3(1.0f, 1.0f, -1.0f);
            v3 = new Vector3(1.0f, -1.0f, -1.0f);

            Vector3 v4, v5, v6, v7;
            // Corners v4–v7 lie on the z = +1 plane.
            v4 = new Vector3(-1.0f, 1.0f, 1.0f);
            v5 = new Vector3(1.0f, 1.0f, 1.0f);
            v6 = new Vector3(-1.0f, -1.0f, 1.0f);
            v7 = new Vector3(1.0f, -1.0f, 1.0f);

            // Normals
            Vector3 n0, n1, n2, n3, n4, n5;
            // Each normal points outward from one face. Corners are repeated per face rather than
            // shared, so a face's normal never blends with a neighbour's.
            n0 = new Vector3(0.0f, 0.0f, -1.0f);
            n1 = new Vector3(0.0f, 0.0f, 1.0f);
            n2 = new Vector3(0.0f, 1.0f, 0.0f);
            n3 = new Vector3(0.0f, -1.0f, 0.0f);
            n4 = new Vector3(-1.0f, 0.0f, 0.0f);
            n5 = new Vector3(1.0f, 0.0f, 0.0f);

            // Texture
            Vector2 t0, t1, t2, t3;
            t0 = new Vector2(0.0f, 0.0f);       // Top Left
            t1 = new Vector2(1.0f, 0.0f);       // Top Right
            t2 = new Vector2(0.0f, 1.0f);       // Bottom Left
            t3 = new Vector2(1.0f, 1.0f);       // Bottom Right

            // Fill out the vertices array with the actual vertices
            vertices[0] = new VertexPositionNormalTexture(v0, n0, t0);
            vertices[1] = new VertexPositionNormalTexture(v1, n0, t2);
            vertices[2] = new VertexPositionNormalTexture(v2, n0, t1);
            vertices[3] = new VertexPositionNormalTexture(v1, n0, t2);
            vertices[4] = new VertexPositionNormalTexture(v3, n0, t3);
            vertices[5] = new VertexPositionNormalTexture(v2, n0, t1);

            // On the z = +1 face, v4 at x = −1 gets t1 and v5 at x = +1 gets t0, so U runs from +X
            // to −X here.
            vertices[6] = new VertexPositionNormalTexture(v4, n1, t1);
            vertices[7] = new VertexPositionNormalTexture(v5, n1, t0);
            vertices[8] = new VertexPositionNormalTexture(v6, n1, t3);
            vertices[9] = new VertexPositionNormalTexture(v6, n1, t3);
            vertices[10] = new VertexPositionNormalTexture(v5, n1, t0);
            vertices[11] = new VertexPositionNormalTexture(v7, n1, t2);

            // These are the y = +1 face triangles.
            vertices[12] = new VertexPositionNormalTexture(v0, n2, t2);
            vertices[13] = new VertexPositionNormalTexture(v5, n2, t1);
            vertices[14] = new VertexPositionNormalTexture(v4, n2, t0);
            vertices[15] = new VertexPositionNormalTexture(v0, n2, t2);
            vertices[16] = new VertexPositionNormalTexture(v2, n2, t3);
            vertices[17] = new VertexPositionNormalTexture(v5, n2, t1);

            // These are the y = −1 face triangles.
            vertices[18] = new VertexPositionNormalTexture(v1, n3, t0);
            vertices[19] = new VertexPositionNormalTexture(v6, n3, t2);
            vertices[20] = new VertexPositionNormalTexture(v7, n3, t3);
            vertices[21] = new VertexPositionNormalTexture(v1, n3, t0);
            vertices[22] = new VertexPositionNormalTexture(v7, n3, t3);
            vertices[23] = new VertexPositionNormalTexture(v3, n3, t1);

            // These are the x = −1 face triangles.
            vertices[24] = new VertexPositionNormalTexture(v0, n4, t1);
            vertices[25] = new VertexPositionNormalTexture(v6, n4, t2);
            vertices[26] = new VertexPositionNormalTexture(v1, n4, t3);
            vertices[27] = new VertexPositionNormalTexture(v4, n4, t0);
            vertices[28] = new VertexPositionNormalTexture(v6, n4, t2);
            vertices[29] = new VertexPositionNormalTexture(v0, n4, t1);

            // These are the x = +1 face triangles.
            vertices[30] = new VertexPositionNormalTexture(v2, n5, t0);
            vertices[31] = new VertexPositionNormalTexture(v3, n5, t2);
            vertices[32] = new VertexPositionNormalTexture(v7, n5, t3);
            vertices[33] = new VertexPositionNormalTexture(v5, n5, t1);
            vertices[34] = new VertexPositionNormalTexture(v2, n5, t0);
            vertices[35] = new VertexPositionNormalTexture(v7, n5, t3);
        }
    }
}
