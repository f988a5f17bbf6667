/*
 * Draws an IndicatorBar as a row of equal-width cells, one per unit of the current value, over a
 * background rectangle as wide as the filled part. Each cell's color steps along a gradient from
 * MinimumValueColor toward MaximumValueColor, and Update has no work to do.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="IndicatorBar"/>.
	/// </summary>
	public class IndicatorBarRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(IndicatorBar); }
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.IndicatorBarRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="IndicatorBar"/>.
		/// </summary>
		/// <param name="target">Source <see cref="IndicatorBar"/>.</param>
		public void Draw(Widget target)
		{
			var indicatorBar = target as IndicatorBar;
			if (indicatorBar == null) {
				return;
			}

			// A maximum of zero or less would divide by zero in the cell width below, so nothing
			// is drawn.
			if (indicatorBar.MaximumValue <= 0) {
				return;
			}

			var renderingCtx = indicatorBar.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = indicatorBar.ClipBoundsOnScreen;
			Vector2I location = indicatorBar.LocationOnScreen;
			Vector2I size = indicatorBar.Size;

			// Values above the maximum draw a full bar; negative values give a negative width and
			// return at the size check.
			int actualValue = Math.Min(indicatorBar.Value, indicatorBar.MaximumValue);

			// Integer division: width 100 and maximum 8 give 12-pixel cells, so a value of 5 fills
			// 60 pixels and 4 pixels stay empty even at full value.
			int unitLength = Math.Max(size.X / indicatorBar.MaximumValue, 1);
			Vector2I drawSize = new Vector2I(actualValue * unitLength, size.Y);

			if (drawSize.X <= 0 || drawSize.Y <= 0) {
				return;
			}

			renderingCtx.WindowDrawer.DrawRectangle(new Rectangle2I(location, drawSize), indicatorBar.BackgroundColor);

			int coord = 0;
			var minColor = indicatorBar.MinimumValueColor;
			var maxColor = indicatorBar.MaximumValueColor;

			for (int n = 0; n < actualValue; ++n) {
				// The fraction runs from 0 up to (MaximumValue-1)/MaximumValue, and each cell is
				// inset by 1 pixel on every side so the background shows between cells.
				Argb32Color fillColor = LinearGradient.GetColor(minColor, maxColor, n / (double)indicatorBar.MaximumValue);
				renderingCtx.WindowDrawer.DrawRectangle(
					new Rectangle2I(location + new Vector2I(coord + 1, 1), Math.Max(unitLength - 2, 1), Math.Max(size.Y - 2, 1)),
					fillColor);

				coord += unitLength;
			}
		}
	}
}
