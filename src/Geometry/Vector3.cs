using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector3 : IEquatable<Vector3>
	{
		public static readonly Vector3 Zero = new Vector3();

		private double x;
		private double y;
		private double z;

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
		
		public double Z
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

		public Vector3(double x, double y, double z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Vector3 && (Vector3)obj == this;
		}
		
		public override int GetHashCode()
		{
			return (int)((this.x + this.y + this.z) % int.MaxValue);
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}, {2}", this.x, this.y, this.z);
		}
		
		public bool Equals(Vector3 other)
		{
			return other == this;
		}
		
		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			return (lhs.x == rhs.x || Math.Abs(lhs.x - rhs.x) <= double.Epsilon)
				&& (lhs.y == rhs.y || Math.Abs(lhs.y - rhs.y) <= double.Epsilon)
				&& (lhs.z == rhs.z || Math.Abs(lhs.z - rhs.z) <= double.Epsilon);
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs)
		{
			return !(lhs == rhs);
		}
	}
}
