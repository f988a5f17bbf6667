/*
 * Represents a single-precision 3D vector as a mutable value type. It offers componentwise
 * arithmetic, normalization, a dot product, and right- and left-handed cross products. Public math
 * members forward to private ref/out helpers, named statics forward to the operators, and
 * ToVector3 forwards to the implicit widening conversion. Magnitude and MagnitudeSquared are
 * reported as double, while Dot returns float. Equality compares each component with a
 * float.Epsilon tolerance, and both Equals overloads defer to ==.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector3F : IEquatable<Vector3F>
	{
		public static readonly Vector3F Zero = new Vector3F();

		private float x;
		private float y;
		private float z;

		public float X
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
		
		public float Y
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
		
		public float Z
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
				return this.x == 0f && this.y == 0f && this.z == 0f;
			}
		}

		public bool IsUnit
		{
			get
			{
				// Allows a tolerance of 1e-6, so (0, 0, 1) passes and small float rounding left by
				// Normalize still counts as unit length.
				return Math.Abs(this.Magnitude - 1.0) <= 1e-6;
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
				float result;
				// The dot product is summed in float and only then widened to double.
				Vector3F.Dot(ref this, ref this, out result);
				return result;
			}
		}

		public Vector3F(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Vector3F && (Vector3F)obj == this;
		}
		
		public override int GetHashCode()
		{
			// The component sum is taken in float, its remainder is kept, and the cast to int
			// truncates: (0.5, 0.25, 0.5) sums to 1.25 and hashes to 1.
			return (int)((this.x + this.y + this.z) % int.MaxValue);
		}
		
		public override string ToString()
		{
			// A null provider means the current culture formats the floats, including its decimal
			// separator.
			return String.Format(null, "{0}, {1}, {2}", this.x, this.y, this.z);
		}
		
		public bool Equals(Vector3F other)
		{
			return other == this;
		}
		
		public void Normalize()
		{
			// Scales by the reciprocal of the length in double before narrowing back to float,
			// e.g. (3, 4, 0) has length 5 and becomes (0.6, 0.8, 0).
			double magnitude = this.Magnitude;
			// A zero vector has no direction, so it is left unchanged rather than divided by zero.
			if(magnitude != 0.0)
			{
				double reciprocal = 1.0 / magnitude;
				this.x = (float)(this.x * reciprocal);
				this.y = (float)(this.y * reciprocal);
				this.z = (float)(this.z * reciprocal);
			}
		}
		
		public float Dot(Vector3F value)
		{
			float result;
			Vector3F.Dot(ref this, ref value, out result);
			return result;
		}
		
		public Vector3F Cross(Vector3F value)
		{
			Vector3F result;
			Vector3F.Cross(ref this, ref value, out result);
			return result;
		}
		
		public Vector3F CrossLeftHanded(Vector3F value)
		{
			Vector3F result;
			Vector3F.CrossLeftHanded(ref this, ref value, out result);
			return result;
		}

		public void Abs()
		{
			this.x = Math.Abs(this.x);
			this.y = Math.Abs(this.y);
			this.z = Math.Abs(this.z);
		}
		
		public static Vector3F Negate(Vector3F value)
		{
			return -value;
		}
		
		public static Vector3F Add(Vector3F lhs, float rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector3F Add(Vector3F lhs, Vector3F rhs)
		{
			return lhs + rhs;
		}
		
		public static Vector3F Subtract(Vector3F lhs, float rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector3F Subtract(Vector3F lhs, Vector3F rhs)
		{
			return lhs - rhs;
		}
		
		public static Vector3F Multiply(Vector3F lhs, float rhs)
		{
			return lhs * rhs;
		}
		
		public static Vector3F Divide(Vector3F lhs, float rhs)
		{
			return lhs / rhs;
		}

		public static Vector3 ToVector3(Vector3F value)
		{
			return value;
		}
		
		/// <summary>
		/// value is a copy, so normalizing it leaves the caller's vector unchanged.
		/// </summary>
		public static Vector3F Normalize(Vector3F value)
		{
			value.Normalize();
			return value;
		}
		
		public static float Dot(Vector3F lhs, Vector3F rhs)
		{
			float result;
			Vector3F.Dot(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3F Cross(Vector3F lhs, Vector3F rhs)
		{
			Vector3F result;
			Vector3F.Cross(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3F CrossLeftHanded(Vector3F lhs, Vector3F rhs)
		{
			Vector3F result;
			Vector3F.CrossLeftHanded(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3F Abs(Vector3F value)
		{
			value.Abs();
			return value;
		}
		
		public static Vector3F Min(Vector3F lhs, Vector3F rhs)
		{
			Vector3F result;
			Vector3F.Min(ref lhs, ref rhs, out result);
			return result;
		}
		
		public static Vector3F Max(Vector3F lhs, Vector3F rhs)
		{
			Vector3F result;
			Vector3F.Max(ref lhs, ref rhs, out result);
			return result;
		}

		private static void Dot(ref Vector3F lhs, ref Vector3F rhs, out float result)
		{
			result = (lhs.x * rhs.x) + (lhs.y * rhs.y) + (lhs.z * rhs.z);
		}
		
		private static void Cross(ref Vector3F lhs, ref Vector3F rhs, out Vector3F result)
		{
			// Right-handed cross product: (1, 0, 0) × (0, 1, 0) gives (0, 0, 1).
			result.x = (lhs.y * rhs.z) - (lhs.z * rhs.y);
			result.y = (lhs.z * rhs.x) - (lhs.x * rhs.z);
			result.z = (lhs.x * rhs.y) - (lhs.y * rhs.x);
		}
		
		private static void CrossLeftHanded(ref Vector3F lhs, ref Vector3F rhs, out Vector3F result)
		{
			// Each component is the negation of the matching one in Cross, so the same inputs give
			// (0, 0, -1).
			result.x = (lhs.z * rhs.y) - (lhs.y * rhs.z);
			result.y = (lhs.x * rhs.z) - (lhs.z * rhs.x);
			result.z = (lhs.y * rhs.x) - (lhs.x * rhs.y);
		}
		
		private static void Min(ref Vector3F lhs, ref Vector3F rhs, out Vector3F result)
		{
			// Compares per axis, so the result may take components from both inputs.
			result.x = Math.Min(lhs.x, rhs.x);
			result.y = Math.Min(lhs.y, rhs.y);
			result.z = Math.Min(lhs.z, rhs.z);
		}
		
		private static void Max(ref Vector3F lhs, ref Vector3F rhs, out Vector3F result)
		{
			result.x = Math.Max(lhs.x, rhs.x);
			result.y = Math.Max(lhs.y, rhs.y);
			result.z = Math.Max(lhs.z, rhs.z);
		}
		
		public static bool operator ==(Vector3F lhs, Vector3F rhs)
		{
					 // float.Epsilon is the smallest positive float, so the tolerance only absorbs
					 // a difference of one denormal step. The exact == test comes first so that
					 // equal infinities, whose difference is NaN, still match.
					 return (lhs.x == rhs.x || Math.Abs(lhs.x - rhs.x) <= float.Epsilon) 
				 && (lhs.y == rhs.y || Math.Abs(lhs.y - rhs.y) <= float.Epsilon)
				 && (lhs.z == rhs.z || Math.Abs(lhs.z - rhs.z) <= float.Epsilon);
		}

		public static bool operator !=(Vector3F lhs, Vector3F rhs)
		{
			return !(lhs == rhs);
		}
		
		public static Vector3F operator -(Vector3F value)
		{
			return new Vector3F(-value.x, -value.y, -value.z);
		}
		
		public static Vector3F operator +(Vector3F lhs, float rhs)
		{
			return new Vector3F(lhs.x + rhs, lhs.y + rhs, lhs.z + rhs);
		}
		
		public static Vector3F operator +(Vector3F lhs, Vector3F rhs)
		{
			return new Vector3F(lhs.x + rhs.x, lhs.y + rhs.y, lhs.z + rhs.z);
		}
		
		public static Vector3F operator -(Vector3F lhs, float rhs)
		{
			return new Vector3F(lhs.x - rhs, lhs.y - rhs, lhs.z - rhs);
		}
		
		public static Vector3F operator -(Vector3F lhs, Vector3F rhs)
		{
			return new Vector3F(lhs.x - rhs.x, lhs.y - rhs.y, lhs.z - rhs.z);
		}
		
		public static Vector3F operator *(Vector3F lhs, float rhs)
		{
			return new Vector3F(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs);
		}
		
		/// <summary>
		/// Float division does not throw: a zero divisor yields infinite or NaN components.
		/// </summary>
		public static Vector3F operator /(Vector3F lhs, float rhs)
		{
			return new Vector3F(lhs.x / rhs, lhs.y / rhs, lhs.z / rhs);
		}
		
		public static implicit operator Vector3(Vector3F value)
		{
			return new Vector3(value.x, value.y, value.z);
		}
	}
}
