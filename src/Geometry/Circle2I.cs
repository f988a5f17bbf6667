/*
 * Integer circle value with equality and collision tests against points, circles and rectangles.
 * Each public method passes its arguments to a static helper that takes them by ref and returns
 * the answer through an out parameter. Tests compare squared distances, so no square roots are
 * taken and touching counts as colliding.
 */
using System;

namespace PeltaRia.Geometry
{
	public struct Circle2I : IEquatable<Circle2I>
	{
		Vector2I center;
		int radius;
		
		public Vector2I Center
		{
			get { return center; }
			set { center = value; }
		}
		
		public int Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		
		public Circle2I( Vector2I center, int radius )
		{
			this.center = center;
			this.radius = radius;
		}

		public override bool Equals( object obj )
		{
			return obj is Circle2I && (Circle2I)obj == this;
		}
		
		public override int GetHashCode()
		{
			return center.GetHashCode() ^ radius;
		}
		
		public bool Equals( Circle2I other )
		{
			bool result;
			Equals( ref this, ref other, out result );
			return result;
		}
		
		public bool Collides( Vector2I point )
		{
			bool result;
			Collides( ref this, ref point, out result );
			return result;
		}
		
		public bool Collides( Circle2I other )
		{
			bool result;
			Collides( ref this, ref other, out result );
			return result;
		}
		
		public bool Collides( Rectangle2I bounds )
		{
			bool result;
			Collides( ref this, ref bounds, out result );
			return result;
		}
		
		static void Equals( ref Circle2I lhs, ref Circle2I rhs, out bool result )
		{
			result = lhs.center == rhs.center &&
				lhs.radius == rhs.radius;
		}
		
		/// <summary>
		/// Inside or on the edge; e.g. center (0,0), radius 5, point (3,4): 9 + 16 = 25 &lt;= 25,
		/// so it collides.
		/// </summary>
		static void Collides( ref Circle2I lhs, ref Vector2I rhs, out bool result )
		{
			var x = rhs.X - lhs.center.X;
			var y = rhs.Y - lhs.center.Y;
			result = (x * x) + (y * y) <= (lhs.radius * lhs.radius);
		}
		
		/// <summary>
		/// Circles collide when the centers are no farther apart than the sum of the radii.
		/// </summary>
		static void Collides( ref Circle2I lhs, ref Circle2I rhs, out bool result )
		{
			var x = rhs.center.X - lhs.center.X;
			var y = rhs.center.Y - lhs.center.Y;
			var radius = lhs.radius + rhs.radius;
			result = (x * x) + (y * y) <= (radius * radius);
		}
		
		/// <summary>
		/// Grows the rectangle by the radius on each side and tests the center against it; e.g.
		/// (0,0)-(10,10) with radius 2 becomes (-2,-2)-(12,12), so a center at (11,5) collides.
		/// </summary>
		static void Collides( ref Circle2I lhs, ref Rectangle2I rhs, out bool result )
		{
			var bounds = Rectangle2I.FromVertices(
				rhs.X1 - lhs.radius, rhs.Y1 - lhs.radius,
				rhs.X2 + lhs.radius, rhs.Y2 + lhs.radius );
			result = bounds.Contains( lhs.center );
		}
		
		public static bool operator ==( Circle2I lhs, Circle2I rhs )
		{
			bool result;
			Equals( ref lhs, ref rhs, out result );
			return result;
		}
		
		public static bool operator !=( Circle2I lhs, Circle2I rhs )
		{
			bool result;
			Equals( ref lhs, ref rhs, out result );
			return !result;
		}
	}
}
