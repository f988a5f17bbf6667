using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="Panel"/>.
	/// </summary>
	public class PanelRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(Panel); }
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.PanelRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="Panel"/>.
		/// </summary>
		/// <param name="target">Source <see cref="Panel"/>.</param>
		public void Draw(Widget target)
		{
			var panel = target as Panel;
			if (panel == null) {
				return;
			}

			var renderingCtx = panel.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = panel.ClipBoundsOnScreen;
			renderingCtx.WindowDrawer.DrawRectangle(panel.BoundsOnScreen, panel.BackgroundColor);
		}
	}
}
