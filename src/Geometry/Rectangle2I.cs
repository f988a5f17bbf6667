/*
 * An integer rectangle held as a top-left corner and a size, where X2 and Y2 are exclusive edges.
 * Intersection and union both go through FromVertices on those edges. A zero or negative size is
 * not clamped; it marks the rectangle as empty. Scan and ScanY walk the covered cells in row
 * order.
 */
using System;

namespace PeltaRia.Geometry
{
	
	public struct Rectangle2I : IEquatable<Rectangle2I>
	{
		public static readonly Rectangle2I Zero = new Rectangle2I();

		/// <summary>
		/// x1 and y1 lie inside the rectangle; x1 + sizeX and y1 + sizeY lie outside it.
		/// </summary>
		private int x1;
		private int y1;
		private int sizeX;
		private int sizeY;

		public int X1
		{
			get
			{
				return this.x1;
			}
			
			set
			{
				this.x1 = value;
			}
		}
		
		public int Y1
		{
			get
			{
				return this.y1;
			}
			
			set
			{
				this.y1 = value;
			}
		}
		
		public int SizeX
		{
			get
			{
				return this.sizeX;
			}
			
			set
			{
				this.sizeX = value;
			}
		}
		
		public int SizeY
		{
			get
			{
				return this.sizeY;
			}
			
			set
			{
				this.sizeY = value;
			}
		}
		
		public int X2
		{
			get
			{
				return this.x1 + this.sizeX;
			}
		}
		
		public int Y2
		{
			get
			{
				return this.y1 + this.sizeY;
			}
		}
		
		public int Left
		{
			get
			{
				return this.x1;
			}
		}
		
		public int Right
		{
			get
			{
				return this.X2;
			}
		}
		
		public Vector2I Location
		{
			get
			{
				return new Vector2I(this.x1, this.y1);
			}
			
			set
			{
				this.x1 = value.X;
				this.y1 = value.Y;
			}
		}
		
		public Vector2I Size
		{
			get
			{
				return new Vector2I(this.sizeX, this.sizeY);
			}
		}
		
		/// <summary>
		/// Sizes are never clamped, so the intersection of two disjoint rectangles comes out with a
		/// negative size, and this check catches it.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return this.sizeX <= 0 || this.sizeY <= 0;
			}
		}
		
		public Rectangle2I(Vector2I size)
			: this(0, 0, size.X, size.Y)
		{
		}
		
		public Rectangle2I(int sizeX, int sizeY)
			: this(0, 0, sizeX, sizeY)
		{
		}
		
		public Rectangle2I(Vector2I location, Vector2I size)
			: this(location.X, location.Y, size.X, size.Y)
		{
		}
		
		public Rectangle2I(Vector2I location, int sizeX, int sizeY)
			: this(location.X, location.Y, sizeX, sizeY)
		{
		}
		
		public Rectangle2I(int x, int y, Vector2I size)
			: this(x, y, size.X, size.Y)
		{
		}
		
		public Rectangle2I(int x, int y, int sizeX, int sizeY)
		{
			this.x1 = x;
			this.y1 = y;
			this.sizeX = sizeX;
			this.sizeY = sizeY;
		}
		
		public override bool Equals(Object obj)
		{
			return obj is Rectangle2I && (Rectangle2I)obj == this;
		}
		
		public override int GetHashCode()
		{
			return (this.x1 + this.y1 + this.sizeX + this.sizeY) % int.MaxValue;
		}
		
		public override string ToString()
		{
			return String.Format(null, "{0}, {1}, {2}, {3}", this.x1, this.y1, this.sizeX, this.sizeY);
		}
		
		public bool Equals(Rectangle2I other)
		{
			return other == this;
		}
		
		/// <summary>
		/// Replaces this rectangle with the overlap, which may be empty with a negative size.
		/// </summary>
		public void Intersect(Rectangle2I value)
		{
			this = Rectangle2I.CreateIntersection(this, value);
		}
		
		public bool Intersects(Rectangle2I value)
		{
			return !Rectangle2I.CreateIntersection(this, value).IsEmpty;
		}
		
		/// <summary>
		/// Half-open test: a 10×10 rectangle at (0,0) holds (9,9) but not (10,0).
		/// </summary>
		public bool Contains(Vector2I point)
		{
			return point.X >= this.x1 && point.X < this.X2 && point.Y >= this.y1 && point.Y < this.Y2;
		}
		
		/// <summary>
		/// Visits each cell row by row, with x changing fastest. An empty rectangle visits nothing
		/// because the loop bounds never cross.
		/// </summary>
		public void Scan(Action<Vector2I> action)
		{
			for(int y = this.y1; y < this.Y2; y++)
			{
				for(int x = this.x1; x < this.X2; x++)
				{
					action(new Vector2I(x, y));
				}
			}
		}
		
		public void ScanY(Action<int> action)
		{
			for(int y = this.y1; y < this.Y2; y++)
			{
				action(y);
			}
		}
		
		/// <summary>
		/// Takes the exclusive far corner, so the size is a plain difference, and x2 &lt; x1 gives
		/// a negative size.
		/// </summary>
		public static Rectangle2I FromVertices(int x1, int y1, int x2, int y2)
		{
			return new Rectangle2I(x1, y1, x2 - x1, y2 - y1);
		}
		
		/// <summary>
		/// Example: (0,0,10,10) and (5,5,10,10) give corners (5,5) and (10,10), a 5×5 rectangle.
		/// (0,0,2,2) and (5,0,2,2) give sizeX -3, which IsEmpty reports as empty.
		/// </summary>
		public static Rectangle2I CreateIntersection(Rectangle2I lhs, Rectangle2I rhs)
		{
			return Rectangle2I.FromVertices(
				Math.Max(lhs.x1, rhs.x1), Math.Max(lhs.y1, rhs.y1),
				Math.Min(lhs.X2, rhs.X2), Math.Min(lhs.Y2, rhs.Y2));
		}
		
		/// <summary>
		/// Returns the bounding box of both, including any gap between them. An empty input's
		/// corner still stretches the box.
		/// </summary>
		public static Rectangle2I CreateUnion(Rectangle2I lhs, Rectangle2I rhs)
		{
			return Rectangle2I.FromVertices(
				Math.Min(lhs.x1, rhs.x1), Math.Min(lhs.y1, rhs.y1),
				Math.Max(lhs.X2, rhs.X2), Math.Max(lhs.Y2, rhs.Y2));
		}
		
		public static bool operator ==(Rectangle2I lhs, Rectangle2I rhs)
		{
			return lhs.x1 == rhs.x1 && lhs.y1 == rhs.y1 && lhs.sizeX == rhs.sizeX && lhs.sizeY == rhs.sizeY;
		}
		
		public static bool operator !=(Rectangle2I lhs, Rectangle2I rhs)
		{
			return !(lhs == rhs);
		}
	}
}
