using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="ScrollBar"/>.
	/// </summary>
	public class ScrollBarRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(ScrollBar); }
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.ScrollBarRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="ScrollBar"/>.
		/// </summary>
		/// <param name="target">Source <see cref="ScrollBar"/>.</param>
		public void Draw(Widget target)
		{
			var scrollBar = target as ScrollBar;
			if (scrollBar == null) {
				return;
			}

			var renderingCtx = scrollBar.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = scrollBar.ClipBoundsOnScreen;
			renderingCtx.WindowDrawer.DrawRectangle(scrollBar.BoundsOnScreen, renderingCtx.Colors.ColorTheme.GetColor("Workspace"));
		}
	}
}
