using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="ScrollThumb"/>.
	/// </summary>
	public class ScrollThumbRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(ScrollThumb); }
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.ScrollThumbRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="ScrollThumb"/>.
		/// </summary>
		/// <param name="target">Source <see cref="ScrollThumb"/>.</param>
		public void Draw(Widget target)
		{
			var scrollThumb = target as ScrollThumb;
			if (scrollThumb == null) {
				return;
			}

			var renderingCtx = scrollThumb.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = scrollThumb.ClipBoundsOnScreen;
			Rectangle2I bounds = scrollThumb.BoundsOnScreen;
			var color = scrollThumb.MouseHovered ? renderingCtx.Colors.ColorTheme.GetColor("ControlActive") :
				renderingCtx.Colors.ColorTheme.GetColor("Control");
			renderingCtx.WindowDrawer.DrawRectangle(
				new Rectangle2I(bounds.Location + new Vector2I(1, 1), bounds.Size - new Vector2I(2, 2)),
				color);
		}
	}
}
