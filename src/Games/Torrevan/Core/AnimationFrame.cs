/*
 * Holds one sprite frame: its texture rectangle, its origin and how long it is shown.
 */
using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core
{
    internal class AnimationFrame
    {

        public Rectangle2I Bounds { get; set; }
        public Vector2I Origin { get; set; }
        public int DurationMilliseconds { get; set; }

    }

}
