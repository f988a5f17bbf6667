/*
 * Converts between System.Drawing points, sizes and rectangles and the library's Vector2I and
 * Rectangle2I, copying fields one to one without scaling or validation.
 */
using PeltaRia.Geometry;

namespace PeltaRia.Geometry.Utility
{
	public static class DrawingHelper
	{
		public static Vector2I Convert(System.Drawing.Point source)
		{
			return new Vector2I(source.X, source.Y);
		}
		
		public static Vector2I Convert(System.Drawing.Size source)
		{
			return new Vector2I(source.Width, source.Height);
		}
		
		public static Rectangle2I Convert(System.Drawing.Rectangle source)
		{
			return new Rectangle2I(source.X, source.Y, source.Width, source.Height);
		}
		
		/// <summary>
		/// Points and sizes both map to Vector2I, and C# cannot overload on return type alone, so
		/// the reverse conversions carry distinct names.
		/// </summary>
		public static System.Drawing.Point ConvertToPoint(Vector2I source)
		{
			return new System.Drawing.Point(source.X, source.Y);
		}
		
		public static System.Drawing.Size ConvertToSize(Vector2I source)
		{
			return new System.Drawing.Size(source.X, source.Y);
		}
		
		public static  System.Drawing.Rectangle Convert(Rectangle2I source)
		{
			return new System.Drawing.Rectangle(source.X1, source.Y1, source.SizeX, source.SizeY);
		}
	}
}
