/*
 * Represents an integer 2D vector as a mutable value type. It offers componentwise arithmetic, dot
 * and 2D cross products, rounding and truncation from floating vectors, and widening conversions
 * to the floating and 3D types. Dot, Cross, Min, Max and MagnitudeSquared all go through private
 * ref/out helpers, so each formula is written once. Named statics such as Add and Divide forward
 * to the operators, and the ToVector methods forward to the implicit conversions. Equality is
 * exact on both components, and both Equals overloads defer to ==.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector2I : IEquatable<Vector2I>
	{
		public static readonly Vector2I Zero = new Vector2I();

		private int x;
		private int y;

		public int X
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
		
		public int Y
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
		
		public bool IsZero
		{
			get
			{
				return this.x == 0 && this.y == 0;
			}
		}
		
		public bool IsUnit
		{
			get
			{
				// double.Epsilon is the smallest positive double, so in effect this holds only
				// when Magnitude is exactly 1. For integers that means one component is ±1 and the
				// other 0: (0, -1) gives true, while (1, 1) gives √2 and false.
				return Math.Abs(this.Magnitude - 1.0) <= double.Epsilon;
			}
		}
		
		public double Magnitude
		{
			get
			{
				return Math.Sqrt(this.MagnitudeSquared);
			}
		}
		
		public double MagnitudeSquared
		{
			get
			{
				// The dot product with itself is formed as an int and then widened to double, e.g.
				// (3, 4) gives 25, so Magnitude gives 5.
				int result;
				Vector2I.Dot(ref this, ref this, out result);
				return result;
			}
		}
		
		public Vector2I(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Vector2I && (Vector2I)obj == this;
		}
		
		public override int GetHashCode()
		{
			// Sums the components, so equal vectors always hash alike; the sum may be negative and
			// % keeps its sign, e.g. (-5, 2) hashes to -3.
			return (this.x + this.y) % int.MaxValue;
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}", this.x, this.y);
		}
		
		public bool Equals(Vector2I other)
		{
			return other == this;
		}
		
		public int Dot(Vector2I value)
		{
			int result;
			Vector2I.Dot(ref this, ref value, out result);
			return result;
		}
		
		public int Cross(Vector2I value)
		{
			int result;
			Vector2I.Cross(ref this, ref value, out result);
			return result;
		}
		
		/// <summary>
		/// Mutates this instance in place; Math.Abs throws OverflowException when a component is
		/// int.MinValue.
		/// </summary>
		public void Abs()
		{
			this.x = Math.Abs(this.x);
			this.y = Math.Abs(this.y);
		}
		
		public static Vector2I Negate(Vector2I value)
		{
			return -value;
		}
		
		public static Vector2I Add(Vector2I lhs, int rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector2I Add(Vector2I lhs, Vector2I rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector2I Subtract(Vector2I lhs, int rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector2I Subtract(Vector2I lhs, Vector2I rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector2I Multiply(Vector2I lhs, int rhs)
		{
			return lhs * rhs;
		}
		
		public static Vector2I Divide(Vector2I lhs, int rhs)
		{
			return lhs / rhs;
		}
		
		public static int Dot(Vector2I lhs, Vector2I rhs)
		{
			int result;
			Vector2I.Dot(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static int Cross(Vector2I lhs, Vector2I rhs)
		{
			int result;
			Vector2I.Cross(ref lhs, ref rhs, out result);
			return result;
		}
		
		/// <summary>
		/// value is a copy of the caller's struct, so its in-place Abs leaves the argument
		/// untouched.
		/// </summary>
		public static Vector2I Abs(Vector2I value)
		{
			value.Abs();
			return value;
		}
		
		/// <summary>
		/// Picks each component separately, so the result can mix inputs: Min((1, 5), (3, 2)) is
		/// (1, 2).
		/// </summary>
		public static Vector2I Min(Vector2I lhs, Vector2I rhs)
		{
			Vector2I result;
			Vector2I.Min(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector2I Max(Vector2I lhs, Vector2I rhs)
		{
			Vector2I result;
			Vector2I.Max(ref lhs, ref rhs, out result);
			return result;
		}
		
		/// <summary>
		/// Math.Round defaults to round-half-to-even, so 2.5 becomes 2, 3.5 becomes 4 and -2.5
		/// becomes -2; the Vector3 overloads drop Z.
		/// </summary>
		public static Vector2I Round(Vector2 value)
		{
			return new Vector2I((int)Math.Round(value.X), (int)Math.Round(value.Y));
		}
		
		public static Vector2I Round(Vector2F value)
		{
			return new Vector2I((int)Math.Round(value.X), (int)Math.Round(value.Y));
		}
			
		public static Vector2I Round(Vector3 value)
		{
			return new Vector2I((int)Math.Round(value.X), (int)Math.Round(value.Y));
		}
		
		public static Vector2I Round(Vector3F value)
		{
			return new Vector2I((int)Math.Round(value.X), (int)Math.Round(value.Y));
		}
		
		/// <summary>
		/// Truncation cuts toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
		/// </summary>
		public static Vector2I Truncate(Vector2 value)
		{
			return new Vector2I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y));
		}
		
		public static Vector2I Truncate(Vector2F value)
		{
			return new Vector2I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y));
		}
			
		public static Vector2I Truncate(Vector3 value)
		{
			return new Vector2I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y));
		}
		
		public static Vector2I Truncate(Vector3F value)
		{
			return new Vector2I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y));
		}

		public static Vector2 ToVector2(Vector2I value)
		{
			return value;
		}
		
		public static Vector2F ToVector2F(Vector2I value)
		{
			return value;
		}
		
		public static Vector3 ToVector3(Vector2I value)
		{
			return value;
		}
		public static Vector3I ToVector3I(Vector2I value)
		{
			return value;
		}
		
		public static Vector3F ToVector3F(Vector2I value)
		{
			return value;
		}
		
		private static void Dot(ref Vector2I lhs, ref Vector2I rhs, out int result)
		{
			result = (lhs.x * rhs.x) + (lhs.y * rhs.y);
		}
		
		private static void Cross(ref Vector2I lhs, ref Vector2I rhs, out int result)
		{
			// This is the z component of the 3D cross product of (x, y, 0) vectors; its sign gives
			// the turn direction, e.g. (1, 0)×(0, 1) = 1 while (0, 1)×(1, 0) = -1.
			result = (lhs.x * rhs.y) - (lhs.y * rhs.x);
		}
		
		private static void Min(ref Vector2I lhs, ref Vector2I rhs, out Vector2I result)
		{
			result.x = Math.Min(lhs.x, rhs.x);
			result.y = Math.Min(lhs.y, rhs.y);
		}
		
		private static void Max(ref Vector2I lhs, ref Vector2I rhs, out Vector2I result)
		{
			result.x = Math.Max(lhs.x, rhs.x);
			result.y = Math.Max(lhs.y, rhs.y);
		}
		
		public static bool operator ==(Vector2I lhs, Vector2I rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y;
		}
		
		public static bool operator !=(Vector2I lhs, Vector2I rhs)
		{
			return !(lhs == rhs);
		}
		
		public static Vector2I operator -(Vector2I value)
		{
			return new Vector2I(-value.x, -value.y);
		}
		
		public static Vector2I operator +(Vector2I lhs, int rhs)
		{
			// The scalar is added to both components: (1, 2) + 3 is (4, 5).
			return new Vector2I(lhs.x + rhs, lhs.y + rhs);
		}
		
		public static Vector2I operator +(Vector2I lhs, Vector2I rhs)
		{
			return new Vector2I(lhs.x + rhs.x, lhs.y + rhs.y);
		}
		
		public static Vector2I operator -(Vector2I lhs, int rhs)
		{
			return new Vector2I(lhs.x - rhs, lhs.y - rhs);
		}
		
		public static Vector2I operator -(Vector2I lhs, Vector2I rhs)
		{
			return new Vector2I(lhs.x - rhs.x, lhs.y - rhs.y);
		}
		
		public static Vector2I operator *(Vector2I lhs, int rhs)
		{
			return new Vector2I(lhs.x * rhs, lhs.y * rhs);
		}
		
		public static Vector2I operator /(Vector2I lhs, int rhs)
		{
			// Integer division truncates toward zero, so (7, -7) / 2 is (3, -3); a zero divisor
			// throws DivideByZeroException.
			return new Vector2I(lhs.x / rhs, lhs.y / rhs);
		}
		
		public static implicit operator Vector2(Vector2I value)
		{
			return new Vector2(value.x, value.y);
		}
		
		public static implicit operator Vector2F(Vector2I value)
		{
			// Each int converts to float, which holds integers exactly only up to 16,777,216 in
			// magnitude.
			return new Vector2F(value.x, value.y);
		}
			
		public static implicit operator Vector3(Vector2I value)
		{
			return new Vector3(value.x, value.y, 0.0);
		}
		
		public static implicit operator Vector3I(Vector2I value)
		{
			return new Vector3I(value.x, value.y, 0);
		}
		
		public static implicit operator Vector3F(Vector2I value)
		{
			return new Vector3F(value.x, value.y, 0f);
		}
	}
}
