/*
 * Supplies glyphs and character widths from a Font, caching glyphs in an LRU cache capped at 3000
 * entries and 1 MiB of bitmap data. Glyphs are created without bitmaps; GetGlyphWithBitmap loads
 * the bitmap on demand. Setting another font, or the current font raising Initialized, clears the
 * cache and raises FontChanged.
 */
using System;
using PeltaRia.Collections;
using PeltaRia.Toybox.Graphics.Text;

namespace PeltaRia.UI.Text.ToyboxGraphics {
	public class GlyphFontTool : IFontTool {
		private Font font;

		public int LineHeight {
			// 0 when no font is set.
			get { return this.font != null ? this.font.Height : 0; }
		}
		public Font Font {
			get { return this.font; }
			set {
				// Assigning the same font does nothing; otherwise the handler moves to the new
				// font, so only the current font's Initialized clears the cache.
				if (value != this.font) {
					if (this.font != null) {
						this.font.Initialized -= this.Font_Initialized;
					}
					this.font = value;
					if (this.font != null) {
						this.font.Initialized += this.Font_Initialized;
					}

					this.PerformFontChanged();
				}
			}
		}
		public LruCache<char, Glyph> GlyphCache {
			get;
			private set;
		}

		public event EventHandler FontChanged;

		public GlyphFontTool() {
			this.GlyphCache = new LruCache<char, Glyph>() {
				Capacity = 3000,
				DataSizeCapacity = 1024 * 1024,
				DataSizeCalculator = GetDataSize,
			};
		}

		public int MeasureWidth(char code) {
			var glyph = this.GetGlyphCore(code, false);
			// Characters without a glyph measure as width 0.
			return glyph != null ? glyph.CellWidth : 0;
		}
		public Glyph GetGlyph(char code) {
			return this.GetGlyphCore(code, false);
		}
		public Glyph GetGlyphWithBitmap(char code) {
			return this.GetGlyphCore(code, true);
		}

		protected virtual void OnFontChanged(EventArgs e) {
			if (this.FontChanged != null) {
				this.FontChanged(this, e);
			}
		}

		private Glyph GetGlyphCore(char code, bool needsBitmap) {
			var result = this.GlyphCache[code];
			if (result == null && this.font != null) {
				result = this.font.CreateGlyph(code);
			}
			if (result != null) {
				if (needsBitmap && !result.HasBitmap) {
					// The same glyph object is then stored again in the cache.
					this.font.LoadGlyphBitmap(result);
				}
				// Runs on every access, so hits refresh recency and the cache can count a newly
				// loaded bitmap.
				this.GlyphCache.Update(code, result);
			}
			return result;
		}

		private void PerformFontChanged() {
			this.GlyphCache.Clear();
			this.OnFontChanged(EventArgs.Empty);
		}

		private static int GetDataSize(Glyph value) {
			// Only bitmaps count against DataSizeCapacity; glyphs without one count 0.
			return (value != null && value.HasBitmap) ? value.Bitmap.Length : 0;
		}

		private void Font_Initialized(object sender, EventArgs e) {
			this.PerformFontChanged();
		}
	}
}
