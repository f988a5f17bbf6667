/*
 * A mutable single-precision pair of coordinates with no arithmetic of its own.
 */
namespace PeltaRia.Geometry
{
	
	public struct Vector2F
	{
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
	}
}
