using System;

namespace PeltaRia.Geometry
{
	
	public struct Vector2F : IEquatable<Vector2F>
	{
		public static readonly Vector2F Zero = new Vector2F();

		private float x;
		private float y;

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

		public Vector2F(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Vector2F && (Vector2F)obj == this;
		}
		
		public override int GetHashCode()
		{
			return (int)((this.x + this.y) % int.MaxValue);
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}", this.x, this.y);
		}
		
		public bool Equals(Vector2F other)
		{
			return other == this;
		}
		
		public static bool operator ==(Vector2F lhs, Vector2F rhs)
		{
			return (lhs.x == rhs.x || Math.Abs(lhs.x - rhs.x) <= float.Epsilon)
				&& (lhs.y == rhs.y || Math.Abs(lhs.y - rhs.y) <= float.Epsilon);
		}

		public static bool operator !=(Vector2F lhs, Vector2F rhs)
		{
			return !(lhs == rhs);
		}
		
		public static implicit operator Vector2(Vector2F value)
		{
			return new Vector2(value.x, value.y);
		}
		
		public static implicit operator Vector3(Vector2F value)
		{
			return new Vector3(value.x, value.y, 0.0);
		}
		
		public static implicit operator Vector3F(Vector2F value)
		{
			return new Vector3F(value.x, value.y, 0f);
		}
	}
}
