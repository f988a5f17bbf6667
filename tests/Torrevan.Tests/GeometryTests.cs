/*
 * Checks the integer and floating-point geometry types by worked values: rounding, cross products,
 * rectangle containment and set operations with exclusive right and bottom edges, circle collision
 * with inclusive distance, row-vector matrix transforms and screen placement helpers.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Geometry;
using PeltaRia.Geometry.Utility;
using Xunit;

namespace Torrevan.Tests
{
    public class GeometryTests
    {
        // The vector and rectangle arithmetic the game and the widgets use.
        [Fact]
        public void VectorsAndRectangles()
        {
            // Round goes to the nearest integer (2.6 to 3, -2.6 to -3), and Truncate drops the
            // fraction toward zero (2, -2).
            Assert.Equal(new Vector2I(3, -3), Vector2I.Round(new Vector2(2.6, -2.6)));
            Assert.Equal(new Vector2I(2, -2), Vector2I.Truncate(new Vector3F(2.6f, -2.6f, 0)));
            // (2*6-3*5, 3*4-1*6, 1*5-2*4) gives (-3, 6, -3); the left-handed form below gives the
            // negation, so X by Y is -Z.
            Assert.Equal(new Vector3I(-3, 6, -3), Vector3I.Cross(new Vector3I(1, 2, 3), new Vector3I(4, 5, 6)));
            Assert.Equal(new Vector3F(0, 0, -1), Vector3F.CrossLeftHanded(new Vector3F(1, 0, 0), new Vector3F(0, 1, 0)));
            Assert.True(Vector3F.Normalize(new Vector3F(1, 1, 1)).IsUnit);

            // The arguments are X, Y, width and height, so the rectangle covers x 2 to 5 and y 3
            // to 7, and (6, 7) lies on the exclusive right edge.
            var bounds = new Rectangle2I(2, 3, 4, 5);
            Assert.Equal(new[] { true, false }, new[] { bounds.Contains(new Vector2I(5, 7)), bounds.Contains(new Vector2I(6, 7)) });
            // The overlap runs from x 4 to 6 and y 4 to 8, giving width 2 and height 4.
            Assert.Equal(new Rectangle2I(4, 4, 2, 4), Rectangle2I.CreateIntersection(bounds, new Rectangle2I(4, 4, 10, 10)));
            Assert.False(bounds.Intersects(new Rectangle2I(6, 0, 3, 30))); // touching only
            Assert.Equal(new Rectangle2I(0, 0, 4, 4), Rectangle2I.CreateUnion(new Rectangle2I(0, 0, 2, 2), new Rectangle2I(3, 3, 1, 1)));
            var points = new List<Vector2I>();
            // Scan visits points row by row, with x changing fastest.
            new Rectangle2I(1, 1, 2, 2).Scan(points.Add);
            Assert.Equal(new[] { new Vector2I(1, 1), new Vector2I(2, 1), new Vector2I(1, 2), new Vector2I(2, 2) }, points);
        }

        [Fact]
        public void CirclesCollideInclusively()
        {
            // (3, 4) is exactly 5 away and counts; (4, 4) is about 5.66 away. Below, the circle
            // centres are 8 and 9 apart against radii that sum to 8.
            var circle = new Circle2I(Vector2I.Zero, 5);
            Assert.Equal(new[] { true, false }, new[] { circle.Collides(new Vector2I(3, 4)), circle.Collides(new Vector2I(4, 4)) });
            Assert.Equal(new[] { true, false }, new[] { circle.Collides(new Circle2I(new Vector2I(8, 0), 3)), circle.Collides(new Circle2I(new Vector2I(9, 0), 3)) });
            var box = new Rectangle2I(0, 0, 10, 10); // its last column is x = 9: X2 is exclusive
            Assert.Equal(new[] { true, false }, new[] { new Circle2I(new Vector2I(11, 5), 2).Collides(box), new Circle2I(new Vector2I(12, 5), 2).Collides(box) });
        }

        [Fact]
        public void Matrix3FTransformsRowVectors()
        {
            var turned = new Vector2F(1, 0) * Matrix3F.CreateRotation(Math.PI / 2); // counter-clockwise in Y-up
            Assert.Equal(0f, turned.X, 5);
            Assert.Equal(1f, turned.Y, 5);
            // Scale first, then translate.
            Assert.Equal(new Vector3F(12, 26, 1), new Vector2F(1, 2) * (Matrix3F.CreateScale(2, 3) * Matrix3F.CreateTranslation(10, 20)));
        }

        [Fact]
        public void HelpersAndAngles()
        {
            // The corners may come in any order: the bounds start at the smaller coordinates (1,
            // 1) and span 3 by 2.
            Assert.Equal(new Rectangle2I(1, 1, 3, 2), GeometryHelper.CreateBounds(new Vector2I(4, 1), new Vector2I(1, 3)));
            var screen = new Rectangle2I(0, 0, 100, 50);
            // Centring 20 by 10 in 100 by 50 gives ((100-20)/2, (50-10)/2) = (40, 20); snapping
            // pulls the right edge 115 back to 100 and y -5 up to 0.
            Assert.Equal(new Vector2I(40, 20), GeometryHelper.GetCenterLocation(new Rectangle2I(0, 0, 20, 10), screen));
            Assert.Equal(new Vector2I(80, 0), GeometryHelper.GetSnappedLocation(new Rectangle2I(95, -5, 20, 10), screen));
            Assert.Equal(new Vector2I(0, 0), GeometryHelper.GetSnappedLocation(new Rectangle2I(30, 45, 120, 60), screen)); // larger than the screen

            var rectangle = new System.Drawing.Rectangle(1, 2, 3, 4);
            Assert.Equal(new Rectangle2I(1, 2, 3, 4), DrawingHelper.Convert(rectangle));
            Assert.Equal(rectangle, DrawingHelper.Convert(DrawingHelper.Convert(rectangle)));
            Assert.Equal(new[] { 270.0, 0.0 }, new[] { Degrees.NormalizeAngle(-90), Degrees.NormalizeAngle(720) });
        }
    }
}
