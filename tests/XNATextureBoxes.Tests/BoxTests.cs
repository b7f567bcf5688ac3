/*
 * Checks that a box of size 2 yields 36 vertices forming a closed cube of clockwise triangles.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using XNAGeometryObject;
using Xunit;

namespace XNATextureBoxes.Tests
{
    public class BoxTests
    {
        [Fact]
        public void BoxIsAClosedCubeOfClockwiseTrianglesSeenFromOutside()
        {
            var vertices = new Box(2.0f).Vertices;
            Assert.Equal(36, vertices.Length);

            for (int i = 0; i < vertices.Length; i += 3)
            {
                Vector3 a = vertices[i].Position, b = vertices[i + 1].Position, c = vertices[i + 2].Position;
                // The edge cross product points to the side that sees the triangle
                // counterclockwise, so a negative dot with the normal means clockwise from
                // outside.
                Vector3 facing = Vector3.Cross(b - a, c - a);
                Assert.True(Vector3.Dot(facing, vertices[i].Normal) < 0, $"triangle {i / 3} is not clockwise from outside");
            }

            // Each vertex must lie on its face plane, one unit out along its normal.
            foreach (var vertex in vertices)
                Assert.Equal(1.0f, Vector3.Dot(vertex.Position, vertex.Normal));

            var axes = new[] { Vector3.UnitX, -Vector3.UnitX, Vector3.UnitY, -Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitZ };
            foreach (var axis in axes)
                Assert.Equal(6, vertices.Count(v => v.Normal == axis));
        }
    }
}
