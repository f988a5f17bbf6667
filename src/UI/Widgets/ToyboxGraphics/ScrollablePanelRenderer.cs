using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="ScrollablePanel"/>.
	/// </summary>
	public class ScrollablePanelRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(ScrollablePanel); }
		}



		/// <summary>
		/// Events for preparations required prior to
		/// <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.ScrollablePanelRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="ScrollablePanel"/>.
		/// </summary>
		/// <param name="target">Source <see cref="ScrollablePanel"/>.</param>
		public void Draw(Widget target)
		{
			var scrollablePanel = target as ScrollablePanel;
			if (scrollablePanel == null) {
				return;
			}

			var renderingCtx = scrollablePanel.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = scrollablePanel.ClipBoundsOnScreen;
			renderingCtx.WindowDrawer.DrawRectangle(scrollablePanel.BoundsOnScreen, scrollablePanel.BackgroundColor);
		}
	}
}
