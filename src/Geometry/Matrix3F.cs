/*
 * 3x3 float matrix for 2D affine transforms using row vectors: a point (x, y) is treated as (x, y,
 * 1) and multiplied on the left, so translation lives in M31 and M32. The factory methods start
 * from the identity and overwrite only the entries they need. Products compose left to right, so
 * in a * b the transform a is applied first. Equality compares all nine floats exactly, and IsZero
 * and IsIdentity use that comparison against the shared Zero and Identity values.
 */
using System;

namespace PeltaRia.Geometry
{
	public struct Matrix3F : IEquatable<Matrix3F>
	{
		float m11;
		float m12;
		float m13;
		
		float m21;
		float m22;
		float m23;
		
		float m31;
		float m32;
		float m33;
		
		public float M11
		{
			get { return m11; }
			set { m11 = value; }
		}
		
		public float M12
		{
			get { return m12; }
			set { m12 = value; }
		}
		
		public float M13
		{
			get { return m13; }
			set { m13 = value; }
		}
		
		public float M21
		{
			get { return m21; }
			set { m21 = value; }
		}
		
		public float M22
		{
			get { return m22; }
			set { m22 = value; }
		}
		
		public float M23
		{
			get { return m23; }
			set { m23 = value; }
		}
		
		public float M31
		{
			get { return m31; }
			set { m31 = value; }
		}
		
		public float M32
		{
			get { return m32; }
			set { m32 = value; }
		}
		
		public float M33
		{
			get { return m33; }
			set { m33 = value; }
		}

		public bool IsZero
		{
			// Exact comparison: a matrix off from zero only by rounding, or holding NaN, is not
			// IsZero.
			get { return this == Zero; }
		}
		
		public bool IsIdentity
		{
			get { return this == Identity; }
		}
		
		public override bool Equals( object obj )
		{
			return obj is Matrix3F && (Matrix3F)obj == this;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public bool Equals( Matrix3F other )
		{
			return other == this;
		}

		public static Matrix3F Multiply( Matrix3F lhs, Matrix3F rhs )
		{
			return lhs * rhs;
		}
		
		public static Matrix3F CreateTranslation( float translationX, float translationY )
		{
			var m = CreateIdentity();
			m.m31 = translationX;
			m.m32 = translationY;
			return m;
		}
		
		public static Matrix3F CreateScale( float scalingX, float scalingY )
		{
			var m = CreateIdentity();
			m.m11 = scalingX;
			m.m22 = scalingY;
			return m;
		}
		
		/// <summary>
		/// With row vectors, (1,0) turns toward (0,1) as the angle grows; at pi/2 it maps to about
		/// (0,1), cos being only near 0 in float.
		/// </summary>
		public static Matrix3F CreateRotation( double angleInRadians )
		{
			var radCos = (float)Math.Cos( angleInRadians );
			var radSin = (float)Math.Sin( angleInRadians );
			
			var m = CreateIdentity();
			m.m11 = radCos;
			m.m12 = radSin;
			m.m21 = -radSin;
			m.m22 = radCos;
			return m;
		}
		
		static Matrix3F CreateIdentity()
		{
			var m = new Matrix3F();
			m.m11 = 1;
			m.m22 = 1;
			m.m33 = 1;
			return m;
		}
		
		public static bool operator ==( Matrix3F lhs, Matrix3F rhs )
		{
			return
				lhs.m11 == rhs.m11 && lhs.m12 == rhs.m12 && lhs.m13 == rhs.m13 &&
				lhs.m21 == rhs.m21 && lhs.m22 == rhs.m22 && lhs.m23 == rhs.m23 &&
				lhs.m31 == rhs.m31 && lhs.m32 == rhs.m32 && lhs.m33 == rhs.m33;
		}
		
		public static bool operator !=( Matrix3F lhs, Matrix3F rhs )
		{
			return !( lhs == rhs );
		}
		
		/// <summary>
		/// For matrices from the factory methods the third column stays 0, 0, 1, so Z is 1; e.g.
		/// (1,0) through CreateScale(2,2) * CreateTranslation(5,0) gives X 7, Y 0, Z 1.
		/// </summary>
		public static Vector3F operator *( Vector2F lhs, Matrix3F rhs )
		{
			return new Vector3F()
			{
				X = lhs.X * rhs.m11 + lhs.Y * rhs.m21 + rhs.m31,
				Y = lhs.X * rhs.m12 + lhs.Y * rhs.m22 + rhs.m32,
				Z = lhs.X * rhs.m13 + lhs.Y * rhs.m23 + rhs.m33,
			};
		}

		/// <summary>
		/// Row-by-column product; the result's third row is lhs's third row times rhs, which
		/// carries a translation in lhs through rhs.
		/// </summary>
		public static Matrix3F operator *( Matrix3F lhs, Matrix3F rhs )
		{
			return new Matrix3F()
			{
				m11 = lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31,
				m12 = lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32,
				m13 = lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33,
				
				m21 = lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31,
				m22 = lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32,
				m23 = lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33,
				
				m31 = lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31,
				m32 = lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32,
				m33 = lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33,
			};
		}
		
		/// <summary>
		/// All nine entries are zero, as in default(Matrix3F).
		/// </summary>
		public static readonly Matrix3F Zero = default( Matrix3F );
		public static readonly Matrix3F Identity = CreateIdentity();
	}
}
