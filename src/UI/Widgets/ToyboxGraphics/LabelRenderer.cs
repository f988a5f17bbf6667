using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="Label"/>.
	/// </summary>
	public class LabelRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(Label); }
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.LabelRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="Label"/>.
		/// </summary>
		/// <param name="target">Source <see cref="Label"/>.</param>
		public void Draw(Widget target)
		{
			var label = target as Label;
			if (label == null) {
				return;
			}

			var renderingCtx = label.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = label.ClipBoundsOnScreen;
			renderingCtx.WindowDrawer.DrawRectangle(label.BoundsOnScreen, label.BackgroundColor);
		}
	}
}
