/*
 * Represents an integer 3D vector as a mutable value type. It offers componentwise arithmetic, dot
 * and cross products, rounding and truncation from the floating vector types, and widening
 * conversions to Vector3 and Vector3F. Dot, Cross, Min, Max and MagnitudeSquared go through
 * private ref/out helpers so each formula exists once, while named statics like Add and Divide
 * forward to the operators. Equality is exact on all three components, and both Equals overloads
 * defer to ==. Converting from the 2D types fills Z with zero.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector3I : IEquatable<Vector3I>
	{
		public static readonly Vector3I Zero = new Vector3I();

		private int x;
		private int y;
		private int z;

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
		
		public int Z
		{
			get
			{
				return this.z;
			}
			
			set
			{
				this.z = value;
			}
		}
		
		public bool IsZero
		{
			get
			{
				return this.x == 0 && this.y == 0 && this.z == 0;
			}
		}
		
		public bool IsUnit
		{
			get
			{
				// With double.Epsilon as the tolerance, only an exact length of 1 passes; for
				// integers that means one component is ±1 and the rest 0, e.g. (0, 0, -1).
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
				// Summed as an int before widening, so (1, 2, 2) gives 9 and a Magnitude of 3.
				int result;
				Vector3I.Dot(ref this, ref this, out result);
				return result;
			}
		}
		
		public Vector3I(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Vector3I && (Vector3I)obj == this;
		}
		
		public override int GetHashCode()
		{
			// Sums the components, so equal vectors hash alike; a negative sum keeps its sign
			// under %, e.g. (1, -4, 0) hashes to -3.
			return (this.x + this.y + this.z) % int.MaxValue;
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}, {2}", this.x, this.y, this.z);
		}
		
		public bool Equals(Vector3I other)
		{
			return other == this;
		}
		
		public int Dot(Vector3I value)
		{
			int result;
			Vector3I.Dot(ref this, ref value, out result);
			return result;
		}
		
		public Vector3I Cross(Vector3I value)
		{
			Vector3I result;
			Vector3I.Cross(ref this, ref value, out result);
			return result;
		}

		/// <summary>
		/// Changes this instance in place; Math.Abs throws OverflowException for int.MinValue.
		/// </summary>
		public void Abs()
		{
			this.x = Math.Abs(this.x);
			this.y = Math.Abs(this.y);
			this.z = Math.Abs(this.z);
		}
		
		public static Vector3I Negate(Vector3I value)
		{
			return -value;
		}
		
		public static Vector3I Add(Vector3I lhs, int rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector3I Add(Vector3I lhs, Vector3I rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector3I Subtract(Vector3I lhs, int rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector3I Subtract(Vector3I lhs, Vector3I rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector3I Multiply(Vector3I lhs, int rhs)
		{
			return lhs * rhs;
		}
		
		public static Vector3I Divide(Vector3I lhs, int rhs)
		{
			return lhs / rhs;
		}
		
		public static int Dot(Vector3I lhs, Vector3I rhs)
		{
			int result;
			Vector3I.Dot(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3I Cross(Vector3I lhs, Vector3I rhs)
		{
			Vector3I result;
			Vector3I.Cross(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3I Abs(Vector3I value)
		{
			// Abs runs on the by-value copy, so the caller's vector is not altered.
			value.Abs();
			return value;
		}
		
		public static Vector3I Min(Vector3I lhs, Vector3I rhs)
		{
			Vector3I result;
			Vector3I.Min(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3I Max(Vector3I lhs, Vector3I rhs)
		{
			Vector3I result;
			Vector3I.Max(ref lhs, ref rhs, out result);
			return result;
		}
		
		/// <summary>
		/// 2D inputs have no Z, so the result's Z is 0.
		/// </summary>
		public static Vector3I Round(Vector2 value)
		{
			return new Vector3I((int)Math.Round(value.X), (int)Math.Round(value.Y), 0);
		}
		
		public static Vector3I Round(Vector2F value)
		{
			return new Vector3I((int)Math.Round(value.X), (int)Math.Round(value.Y), 0);
		}
			
		public static Vector3I Round(Vector3 value)
		{
			// Math.Round rounds halves to even by default: (2.5, 3.5, -0.5) becomes (2, 4, 0).
			return new Vector3I((int)Math.Round(value.X), (int)Math.Round(value.Y), (int)Math.Round(value.Z));
		}
		
		public static Vector3I Round(Vector3F value)
		{
			return new Vector3I((int)Math.Round(value.X), (int)Math.Round(value.Y), (int)Math.Round(value.Z));
		}
		
		public static Vector3I Truncate(Vector2 value)
		{
			return new Vector3I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y), 0);
		}
		
		public static Vector3I Truncate(Vector2F value)
		{
			return new Vector3I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y), 0);
		}
			
		public static Vector3I Truncate(Vector3 value)
		{
			// Truncation drops the fraction toward zero: (1.9, -1.9, 0.5) becomes (1, -1, 0).
			return new Vector3I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y), (int)Math.Truncate(value.Z));
		}
		
		public static Vector3I Truncate(Vector3F value)
		{
			return new Vector3I((int)Math.Truncate(value.X), (int)Math.Truncate(value.Y), (int)Math.Truncate(value.Z));
		}

		public static Vector3 ToVector3(Vector3I value)
		{
			return value;
		}
		
		public static Vector3F ToVector3F(Vector3I value)
		{
			return value;
		}
		
		private static void Dot(ref Vector3I lhs, ref Vector3I rhs, out int result)
		{
			// Example: (1, 2, 3)·(4, 5, 6) = 4 + 10 + 18 = 32.
			result = (lhs.x * rhs.x) + (lhs.y * rhs.y) + (lhs.z * rhs.z);
		}
		
		private static void Cross(ref Vector3I lhs, ref Vector3I rhs, out Vector3I result)
		{
			// Right-handed cross product: (1, 0, 0) × (0, 1, 0) gives (0, 0, 1), and swapping the
			// operands negates the result.
			result.x = (lhs.y * rhs.z) - (lhs.z * rhs.y);
			result.y = (lhs.z * rhs.x) - (lhs.x * rhs.z);
			result.z = (lhs.x * rhs.y) - (lhs.y * rhs.x);
		}
		
		private static void Min(ref Vector3I lhs, ref Vector3I rhs, out Vector3I result)
		{
			// Each axis is chosen independently: Min((1, 5, 0), (3, 2, 0)) is (1, 2, 0).
			result.x = Math.Min(lhs.x, rhs.x);
			result.y = Math.Min(lhs.y, rhs.y);
			result.z = Math.Min(lhs.z, rhs.z);
		}
		
		private static void Max(ref Vector3I lhs, ref Vector3I rhs, out Vector3I result)
		{
			result.x = Math.Max(lhs.x, rhs.x);
			result.y = Math.Max(lhs.y, rhs.y);
			result.z = Math.Max(lhs.z, rhs.z);
		}
		
		public static bool operator ==(Vector3I lhs, Vector3I rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.z == rhs.z;
		}
		
		public static bool operator !=(Vector3I lhs, Vector3I rhs)
		{
			return !(lhs == rhs);
		}
		
		public static Vector3I operator -(Vector3I value)
		{
			return new Vector3I(-value.x, -value.y, -value.z);
		}
		
		public static Vector3I operator +(Vector3I lhs, int rhs)
		{
			// The scalar shifts every component equally: (1, 2, 3) + 2 is (3, 4, 5).
			return new Vector3I(lhs.x + rhs, lhs.y + rhs, lhs.z + rhs);
		}
		
		public static Vector3I operator +(Vector3I lhs, Vector3I rhs)
		{
			return new Vector3I(lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z);
		}
		
		public static Vector3I operator -(Vector3I lhs, int rhs)
		{
			return new Vector3I(lhs.x - rhs, lhs.y - rhs, lhs.z - rhs);
		}
		
		public static Vector3I operator -(Vector3I lhs, Vector3I rhs)
		{
			return new Vector3I(lhs.x - rhs.x, lhs.y - rhs.y, lhs.z - rhs.z);
		}
		
		public static Vector3I operator *(Vector3I lhs, int rhs)
		{
			return new Vector3I(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs);
		}
		
		public static Vector3I operator /(Vector3I lhs, int rhs)
		{
			// Integer division truncates toward zero, so (7, -7, 8) / 2 is (3, -3, 4); dividing by
			// 0 throws DivideByZeroException.
			return new Vector3I(lhs.x / rhs, lhs.y / rhs, lhs.z / rhs);
		}
		
		public static implicit operator Vector3(Vector3I value)
		{
			return new Vector3(value.x, value.y, value.z);
		}
		
		public static implicit operator Vector3F(Vector3I value)
		{
			// Ints convert to float, which represents whole numbers exactly only up to 16,777,216
			// in magnitude.
			return new Vector3F(value.x, value.y, value.z);
		}
	}
}
