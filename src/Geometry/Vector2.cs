/*
 * A mutable double-precision 2D vector with length, negation and addition; its default value is
 * the zero vector.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector2
	{
		public static readonly Vector2 Zero = new Vector2();

		private double x;
		private double y;

		public double X
		{
			get
			{
				return this.x;
			}
			
			set
			{
				this.x = value;
			}
		}
		
		public double Y
		{
			get
			{
				return this.y;
			}
			
			set
			{
				this.y = value;
			}
		}
		
		public double Magnitude
		{
			get
			{
				// Euclidean length, so (3,4) gives 5.
				return Math.Sqrt((this.x * this.x) + (this.y * this.y));
			}
		}

		public Vector2(double x, double y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override string ToString()
		{
			// Formats with the current culture, since the provider argument is null.
			return String.Format(null, "{0}, {1}", this.x, this.y);
		}
		
		public static Vector2 operator -(Vector2 value)
		{
			return new Vector2(-value.x, -value.y);
		}
		
		public static Vector2 operator +(Vector2 lhs, Vector2 rhs)
		{
			return new Vector2(lhs.x + rhs.x, lhs.y + rhs.y);
		}
	}
}
