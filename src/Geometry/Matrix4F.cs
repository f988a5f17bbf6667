/*
 * A 4×4 single-precision matrix stored row by row, with the translation in the fourth row, for
 * building left-handed view and projection transforms and combining them by multiplication.
 * Equality compares all sixteen elements exactly. The default value is all zeros, so
 * CreateIdentity and Identity supply the neutral matrix.
 */
using System;

namespace PeltaRia.Geometry
{
	public struct Matrix4F : IEquatable<Matrix4F>
	{
		/// <summary>
		/// Elements are named by row, then column, and GetElements returns them in that same
		/// row-major order.
		/// </summary>
		float m11;
		float m12;
		float m13;
		float m14;
		
		float m21;
		float m22;
		float m23;
		float m24;
		
		float m31;
		float m32;
		float m33;
		float m34;
		
		float m41;
		float m42;
		float m43;
		float m44;
		
		public override bool Equals( object obj )
		{
			// Floats are compared exactly, so a matrix that holds NaN is not equal even to itself.
			return obj is Matrix4F && (Matrix4F)obj == this;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public bool Equals( Matrix4F other )
		{
			return other == this;
		}
		
		public float[] GetElements()
		{
			return new float[]
			{
				m11, m12, m13, m14,
				m21, m22, m23, m24,
				m31, m32, m33, m34,
				m41, m42, m43, m44,
			};
		}
		
		public static Matrix4F CreateTranslation( float translationX, float translationY, float translationZ )
		{
			var m = CreateIdentity();
			m.m41 = translationX;
			m.m42 = translationY;
			m.m43 = translationZ;
			return m;
		}
		
		/// <summary>
		/// The columns hold the camera's right, up and forward axes, and the fourth row moves the
		/// eye to the origin. Example: eye (0,0,-5), at the origin and up (0,1,0) give z (0,0,1), x
		/// (1,0,0), y (0,1,0) and m43 = 5.
		/// </summary>
		public static Matrix4F CreateLookAtLeftHanded( Vector3F eye, Vector3F at, Vector3F up )
		{
			var z = Vector3F.Normalize( at - eye );
			var x = Vector3F.Normalize( Vector3F.Cross( up, z ) );
			var y = Vector3F.Cross( z, x );
			return new Matrix4F()
			{
				m11 = x.X, m12 = y.X, m13 = z.X,
				m21 = x.Y, m22 = y.Y, m23 = z.Y,
				m31 = x.Z, m32 = y.Z, m33 = z.Z,
				m41 = -x.Dot( eye ), m42 = -y.Dot( eye ), m43 = -z.Dot( eye ), m44 = 1,
			};
		}
		
		/// <summary>
		/// Maps view-space depth from nearPlane..farPlane onto 0..1 after division by w, which m34
		/// = 1 sets to the view-space z. Example: a field of view of π/2 gives scalingY 1, and
		/// aspect 2 gives m11 0.5. Near 1 and far 101 give m33 1.01 and m43 -1.01, so z 1 maps to 0
		/// and z 101 maps to 1.
		/// </summary>
		public static Matrix4F CreatePerspectiveFieldOfViewLeftHanded( float fieldOfView, float aspectRatio, float nearPlane, float farPlane )
		{
			var scalingY = (float)( 1.0 / Math.Tan( fieldOfView / 2.0 ) );
			var depth = farPlane - nearPlane;
			return new Matrix4F()
			{
				m11 = scalingY / aspectRatio,
				m22 = scalingY,
				m33 = farPlane / depth,
				m34 = 1,
				m43 = -nearPlane * farPlane / depth,
			};
		}
		
		static Matrix4F CreateIdentity()
		{
			var m = new Matrix4F();
			m.m11 = 1;
			m.m22 = 1;
			m.m33 = 1;
			m.m44 = 1;
			return m;
		}
		
		public static bool operator ==( Matrix4F lhs, Matrix4F rhs )
		{
			return
				lhs.m11 == rhs.m11 && lhs.m12 == rhs.m12 && lhs.m13 == rhs.m13 && lhs.m14 == rhs.m14 &&
				lhs.m21 == rhs.m21 && lhs.m22 == rhs.m22 && lhs.m23 == rhs.m23 && lhs.m24 == rhs.m24 &&
				lhs.m31 == rhs.m31 && lhs.m32 == rhs.m32 && lhs.m33 == rhs.m33 && lhs.m34 == rhs.m34 &&
				lhs.m41 == rhs.m41 && lhs.m42 == rhs.m42 && lhs.m43 == rhs.m43 && lhs.m44 == rhs.m44;
		}
		
		public static bool operator !=( Matrix4F lhs, Matrix4F rhs )
		{
			return !( lhs == rhs );
		}

		/// <summary>
		/// Row-by-column product. Points are row vectors multiplied on the left, as the translation
		/// row implies, so in lhs * rhs the lhs transform is applied first.
		/// </summary>
		public static Matrix4F operator *( Matrix4F lhs, Matrix4F rhs )
		{
			return new Matrix4F()
			{
				m11 = lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31 + lhs.m14 * rhs.m41,
				m12 = lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32 + lhs.m14 * rhs.m42,
				m13 = lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33 + lhs.m14 * rhs.m43,
				m14 = lhs.m11 * rhs.m14 + lhs.m12 * rhs.m24 + lhs.m13 * rhs.m34 + lhs.m14 * rhs.m44,
				
				m21 = lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31 + lhs.m24 * rhs.m41,
				m22 = lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32 + lhs.m24 * rhs.m42,
				m23 = lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33 + lhs.m24 * rhs.m43,
				m24 = lhs.m21 * rhs.m14 + lhs.m22 * rhs.m24 + lhs.m23 * rhs.m34 + lhs.m24 * rhs.m44,
				
				m31 = lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31 + lhs.m34 * rhs.m41,
				m32 = lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32 + lhs.m34 * rhs.m42,
				m33 = lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33 + lhs.m34 * rhs.m43,
				m34 = lhs.m31 * rhs.m14 + lhs.m32 * rhs.m24 + lhs.m33 * rhs.m34 + lhs.m34 * rhs.m44,
				
				m41 = lhs.m41 * rhs.m11 + lhs.m42 * rhs.m21 + lhs.m43 * rhs.m31 + lhs.m44 * rhs.m41,
				m42 = lhs.m41 * rhs.m12 + lhs.m42 * rhs.m22 + lhs.m43 * rhs.m32 + lhs.m44 * rhs.m42,
				m43 = lhs.m41 * rhs.m13 + lhs.m42 * rhs.m23 + lhs.m43 * rhs.m33 + lhs.m44 * rhs.m43,
				m44 = lhs.m41 * rhs.m14 + lhs.m42 * rhs.m24 + lhs.m43 * rhs.m34 + lhs.m44 * rhs.m44,
			};
		}
		
		public static readonly Matrix4F Identity = CreateIdentity();
	}
}
