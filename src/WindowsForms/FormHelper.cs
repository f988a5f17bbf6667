using System.Drawing;
using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.Geometry.Utility;

namespace PeltaRia.WindowsForms
{
	/// <summary>
	/// Provides a helper class for forms.
	/// </summary>
	public static class FormHelper
	{
		/// <summary>
		/// Keeps a window inside the working area of the screen it is on, so that it stops at the screen edges.
		/// </summary>
		/// <param name="location">The location of the window.</param>
		/// <param name="size">The size of the window.</param>
		/// <returns>The snapped location.</returns>
		public static Point SnapToScreenEdges(Point location, Size size)
		{
			var bounds = new Rectangle(location, size);
			var workingArea = Screen.FromRectangle(bounds).WorkingArea;
			return DrawingHelper.ConvertToPoint(GeometryHelper.GetSnappedLocation(
				DrawingHelper.Convert(bounds), DrawingHelper.Convert(workingArea)));
		}
	}
}
