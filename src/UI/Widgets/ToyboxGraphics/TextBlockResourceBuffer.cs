/*
 * Caches rendered text images for TextBlock widgets inside a shared TextureBuffer, so that blocks
 * with equal text and font reuse one image. The base ResourceBuffer calls CreateResource on a miss
 * and IsAlive to test cached entries, and the comparer set in the constructor decides which blocks
 * count as the same key. CreateResource allocates an image the size of the block, clears it to
 * transparent, then draws each glyph into whichever texture regions it overlaps. Replacing the
 * texture buffer, or that buffer raising Cleared, calls Clear.
 */
using System.Collections.Generic;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics.Gadgets;
using PeltaRia.UI.Text.ToyboxGraphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Represents a resource buffer for <see cref="TextBlock"/>.
	/// </summary>
	public class TextBlockResourceBuffer : ResourceBuffer<TextBlock, TextureBufferImage>
	{
		/// <summary>
		/// Keys on content, not identity: two blocks match when their Text is equal and their fonts
		/// are the same object or share face name and point size; a block without a GlyphFontTool
		/// counts as having a null font.
		/// </summary>
		private sealed class TextBlockElementEqualityComparer : IEqualityComparer<TextBlock>
		{
			public bool Equals(TextBlock x, TextBlock y)
			{
				if (x == y) {
					return true;
				}
				if (x == null) {
					return false;
				}
				if (y == null) {
					return false;
				}

				var xFontTool = x.FontTool as GlyphFontTool;
				Toybox.Graphics.Text.Font xToyboxFont = (xFontTool != null) ? xFontTool.Font : null;

				var yFontTool = y.FontTool as GlyphFontTool;
				Toybox.Graphics.Text.Font yToyboxFont = (yFontTool != null) ? yFontTool.Font : null;

				return x.Text == y.Text && (xToyboxFont == yToyboxFont ||
						(xToyboxFont != null && yToyboxFont != null &&
						xToyboxFont.FaceName == yToyboxFont.FaceName && xToyboxFont.SizeInPoints == yToyboxFont.SizeInPoints));
			}

			public int GetHashCode(TextBlock obj)
			{
				if (obj == null) {
					return 0;
				}

				int textHashCode = obj.Text.GetHashCode();
				int fontHashCode = 0;

				var fontTool = obj.FontTool as GlyphFontTool;
				if (fontTool != null) {
					var toyboxFont = fontTool.Font;
					if (toyboxFont != null) {
						// Hashes only the fields that Equals compares, so blocks that Equals
						// treats as equal get the same hash.
						fontHashCode = toyboxFont.FaceName.GetHashCode() ^ toyboxFont.SizeInPoints.GetHashCode();
					}
				}
				return textHashCode ^ fontHashCode;
			}
		}



		TextureBuffer textureBuffer;



		/// <summary>
		/// Gets or sets a source <see cref="PeltaRia.Toybox.Graphics.Gadgets.TextureBuffer"/>.
		/// </summary>
		public TextureBuffer TextureBuffer
		{
			get
			{
				return this.textureBuffer;
			}
			set
			{
				// Moves the Cleared subscription from the old buffer to the new one, then calls
				// Clear, since images already cached were allocated from the old buffer.
				if (value != this.textureBuffer) {
					if (this.textureBuffer != null) {
						this.textureBuffer.Cleared -= this.TextureBuffer_Cleared;
					}

					this.textureBuffer = value;

					if (this.textureBuffer != null) {
						this.textureBuffer.Cleared += this.TextureBuffer_Cleared;
					}

					this.Clear();
				}
			}
		}



		/// <summary>
		/// Creates an instance of <see cref="TextBlockResourceBuffer"/>.
		/// </summary>
		public TextBlockResourceBuffer()
		{
			this.ElementEqualityComparer = new TextBlockElementEqualityComparer();
		}



		/// <summary>
		/// Converts the <see cref="TextBlock"/> to <see cref="TextureBufferImage"/> and retrieves it as a resource.
		/// </summary>
		/// <param name="source">The source for conversion.</param>
		/// <returns>The retrieved resource.</returns>
		protected override TextureBufferImage CreateResource(TextBlock source)
		{
			if (source == null) {
				return null;
			}
			if (string.IsNullOrEmpty(source.Text)) {
				return null;
			}

			var fontTool = source.FontTool as GlyphFontTool;
			if (fontTool == null) {
				return null;
			}
			if (this.textureBuffer == null) {
				return null;
			}

			// The image takes the widget's Size, not the text's measured width, so glyphs beyond
			// it are cut off by the intersection test in RenderImage.
			TextureBufferImage image = this.textureBuffer.AllocateImage(source.Size);
			if (image != null) {
				RenderImage(image, source.Text, fontTool);
			}
			return image;
		}

		/// <summary>
		/// Determines whether the resource of the specified object is still alive.
		/// </summary>
		/// <param name="resource">The object to check.</param>
		/// <returns>True if the resource of the specified object is alive; otherwise, false.</returns>
		protected override bool IsAlive(TextureBufferImage resource)
		{
			return (resource != null && resource.IsAlive);
		}

		static unsafe void ClearImage(TextureBufferImage image, Argb32Color color)
		{
			foreach (var segment in image.Segments) {
				foreach (var region in segment.Regions) {
					Vector2I size = region.Size;
					var data = segment.Texture.Lock(new Rectangle2I(region.TextureOffset, size));
					try {
						if (data != null) {
							int* pixels = (int*)data.Bits;
							// Stride is in bytes, so dividing by sizeof(int) gives the step
							// between rows in 32-bit pixels.
							int pixelStride = data.Stride / sizeof(int);

							var pixelBounds = new Rectangle2I(size);
							pixelBounds.ScanY(y => {
								int* scanline = pixels + (pixelStride * y);
								for (int x = pixelBounds.Left; x < pixelBounds.Right; ++x) {
									scanline[x] = color.Argb;
								}
							});
						}
					}
					finally {
						segment.Texture.Unlock();
					}
				}
			}
		}

		static void RenderImage(TextureBufferImage image, string text, GlyphFontTool fontTool)
		{
			var clearColor = Argb32Color.White;
			// Every region is filled with white at alpha 0 before any glyph is drawn.
			ClearImage(image, Argb32Color.FromArgb(0, clearColor));

			int drawCoord = 0;
			foreach (char character in text) {
				var glyph = fontTool.GetGlyphWithBitmap(character);
				if (glyph != null) {
					if (glyph.HasBitmap) {
						Rectangle2I blackBox = glyph.BlackBox;
						foreach (var segment in image.Segments) {
							foreach (var region in segment.Regions) {
								Rectangle2I regionBounds = region.Bounds;
								// Example: drawCoord 20 and a black box at (1,2) of size 8x10 give
								// glyph bounds (21,2,8,10); inside a region at (16,0,16,16), the
								// clipped part starts at (0,0) in the glyph and at TextureOffset
								// plus (5,2) in the texture.
								Rectangle2I glyphBounds = new Rectangle2I(new Vector2I(drawCoord, 0) + blackBox.Location, blackBox.Size);
								Rectangle2I renderBounds = Rectangle2I.CreateIntersection(regionBounds, glyphBounds);
								if (!renderBounds.IsEmpty) {
									Rectangle2I glyphClipBounds = new Rectangle2I(renderBounds.Location - glyphBounds.Location, renderBounds.Size);
									Rectangle2I textureBounds = new Rectangle2I(region.TextureOffset + (renderBounds.Location - regionBounds.Location), glyphClipBounds.Size);
									var textureData = segment.Texture.Lock(textureBounds);
									try {
										if (textureData != null) {
											glyph.Render(textureData, textureBounds.Location, glyphClipBounds, clearColor);
										}
									}
									finally {
										segment.Texture.Unlock();
									}
								}
							}
						}
					}
					// Glyphs without a bitmap still advance the pen by their cell width; a null
					// glyph adds nothing.
					drawCoord += glyph.CellWidth;
				}
			}
		}

		/// <summary>
		/// Calls Clear when the texture buffer reports it was cleared, since the cached images were
		/// allocated from that buffer.
		/// </summary>
		void TextureBuffer_Cleared(object sender, System.EventArgs e)
		{
			this.Clear();
		}
	}
}
