/*
 * Integer rectangle helpers: bounds spanned by two points, and where to place a target so it is
 * centered in, or kept inside, a bounds rectangle.
 */
namespace PeltaRia.Geometry
{
	public static class GeometryHelper
	{
		public static Rectangle2I CreateBounds( Vector2I point1, Vector2I point2 )
		{
			var p1 = Vector2I.Min( point1, point2 );
			var p2 = Vector2I.Max( point1, point2 );
			return Rectangle2I.FromVertices( p1.X, p1.Y, p2.X, p2.Y );
		}
		
		public static Vector2I GetCenterLocation( Rectangle2I target, Rectangle2I bounds )
		{
			var location = bounds.Location;
			
			// Width
			var w = bounds.SizeX - target.SizeX;
			// Only a narrower target is offset; widths 100 and 31 give 69 / 2 = 34.
			if ( w > 0 )location.X += w / 2;
			
			// Height
			var h = bounds.SizeY - target.SizeY;
			if ( h > 0 )location.Y += h / 2;
			return location;
		}
		
		public static Vector2I GetSnappedLocation( Rectangle2I target, Rectangle2I bounds )
		{
			var location = bounds.Location;

			// X
			var x = bounds.X2 - target.SizeX;
			if ( x > bounds.X1 )
			{
				// x is the largest left edge keeping the target inside; bounds 0..100, target X1
				// 90 and width 20 give 80. A target that does not fit keeps the bounds'
				// coordinate.
				location.X = MathUtil.Clamp( target.X1, bounds.X1, x );
			}
			
			// Y
			var y = bounds.Y2 - target.SizeY;
			if ( y > bounds.Y1 )
			{
				location.Y = MathUtil.Clamp( target.Y1, bounds.Y1, y );
			}
			return location;
		}
	}
}
