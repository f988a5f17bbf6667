using System;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics.Gadgets;
using PeltaRia.UI.Text.ToyboxGraphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Provides rendering functions for <see cref="TextBlock"/>.
	/// </summary>
	public class TextBlockRenderer : IWidgetRenderer
	{
		/// <summary>
		/// Gets the supported <see cref="Widget"/> type.
		/// </summary>
		public Type TargetType
		{
			get { return typeof(TextBlock); }
		}

		/// <summary>
		/// Gets or sets the resource buffer to be referenced.
		/// </summary>
		public TextBlockResourceBuffer Resources
		{
			get;
			set;
		}



		/// <summary>
		/// Events for preparations required prior to <see cref="M:PeltaRia.UI.Widgets.ToyboxGraphics.TextBlockRenderer.Draw(PeltaRia.UI.Widgets.Widget)"/>.
		/// </summary>
		public void Update()
		{
			if (this.Resources != null) {
				this.Resources.Update();
			}
		}

		/// <summary>
		/// Draws the instance and subordinates of <see cref="TextBlock"/>.
		/// </summary>
		/// <param name="target">Source <see cref="TextBlock"/>.</param>
		public void Draw(Widget target)
		{
			var textBlock = target as TextBlock;
			if (textBlock == null) {
				return;
			}

			if (string.IsNullOrEmpty(textBlock.Text)) {
				return;
			}

			var fontTool = textBlock.FontTool as GlyphFontTool;
			if (fontTool == null || fontTool.Font == null) {
				return;
			}

			var renderingCtx = textBlock.RenderingContext as ToyboxGraphicsRenderingContext;
			if (renderingCtx == null) {
				return;
			}
			if (renderingCtx.RenderTarget == null) {
				return;
			}
			if (this.Resources == null) {
				return;
			}

			TextureBufferImage image = this.Resources.RenderElement(textBlock);
			if (image == null) {
				return;
			}

			renderingCtx.WindowDrawer.ClipBounds = textBlock.ClipBoundsOnScreen;
			var bounds = textBlock.BoundsOnScreen;
			renderingCtx.WindowDrawer.DrawRectangle(bounds, textBlock.BackgroundColor);
			var drawCoord = bounds.Location;

			var foregroundColor = renderingCtx.Colors.FindColor(textBlock, "Foreground");
			foreach (var segment in image.Segments) {
				renderingCtx.RenderTarget.Texture = segment.Texture;
				foreach (var region in segment.Regions) {
					renderingCtx.WindowDrawer.DrawSprite(
						drawCoord + region.Location,
						new Rectangle2I(region.TextureOffset, region.Size),
						foregroundColor);
				}
			}
		}
	}
}
