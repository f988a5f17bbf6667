/*
 * Holds the state of one scene actor: kind, position, motion, depth, size, color and animation,
 * with per-update behavior handed to an IUnitStrategy. GameEngine sets most properties directly,
 * Compare orders units for drawing, and GetUnitRadius gives the circle used for wrapping and
 * culling.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.IO;
using PeltaRia.Media;

namespace PeltaRia.Games.Torrevan.Core
{

    internal class Unit
    {

        private double life;


        public int Index { get; set; }

        public UnitType UnitType { get; set; }

        public IUnitStrategy Strategy { get; set; }
        
        public double Life
        {
            get
            {
                return this.life;
            }
            set
            {
                this.life = value;
            }
        }

        /// <summary>
        /// Any positive Life counts as alive; GameEngine uses 1 for alive and 0 for dead.
        /// </summary>
        public bool IsAlive { get { return (this.life > 0); } }

        public Vector2 Position { get; set; }

        public int ZOrder { get; set; }

        public int SizeScaling { get; set; }

        public double Direction { get; set; }
        
        public Vector2 Velocity { get; set; }
        
        public Vector2 Acceleration { get; set; }

        public string AnimationKey { get; set; }

        public Animation Animation { get; private set; }

        public Argb32Color Color { get; set; }


        public Unit()
        {
            this.Animation = new Animation();
        }

        /// <summary>
        /// A unit without a strategy does nothing here; GameEngine still moves it afterwards.
        /// </summary>
        public void Update(double elapsedSeconds)
        {
            if (Strategy != null)
            {
                Strategy.Update(elapsedSeconds);
            }
        }

        /// <summary>
        /// Null sorts first, then lower ZOrder, then lower Index; only the same unit, or equal
        /// ZOrder and Index, compares equal.
        /// </summary>
        public static int Compare(Unit unit1, Unit unit2)
        {
            if (unit1 == unit2)
            {
                return 0;
            }
            else if (unit1 == null)
            {
                return -1;
            }
            else if (unit2 == null)
            {
                return 1;
            }
            else if (unit1.ZOrder < unit2.ZOrder)
            {
                return -1;
            }
            else if (unit1.ZOrder > unit2.ZOrder)
            {
                return 1;
            }
            else if (unit1.Index < unit2.Index)
            {
                return -1;
            }
            else if (unit1.Index > unit2.Index)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Radius of the circle around a square whose side is the larger dimension: a 16 by 24
        /// frame gives 12 * sqrt(2), about 16.97, rounded to 17.
        /// </summary>
        public static int GetUnitRadius(Vector2I size)
        {
            double radius = Math.Max(size.X, size.Y);
            radius /= 2;
            radius = new Vector2(radius, radius).Magnitude;
            return (int)Math.Round(radius);
        }

    }

}
