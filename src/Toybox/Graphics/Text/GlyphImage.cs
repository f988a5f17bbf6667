/*
 * Loads glyphs from Font on demand, caches them by character, and packs the bitmaps of requested
 * character ranges into one texture atlas. Update builds the atlas. It clears both caches and
 * reloads each character through GetGlyphCore. It then sorts the glyphs, lays them out in rows,
 * creates a texture of the needed size and renders each glyph at its slot. GetGlyphBounds maps a
 * glyph to its atlas rectangle. Font must be set before GetGlyph or Update, and the texture is
 * disposed with this object.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Text;

namespace PeltaRia.Toybox.Graphics.Text
{

public class GlyphImage : IDisposable
{

bool disposed;
Dictionary<char, Glyph> glyphs;
Dictionary<Glyph, Vector2I> glyphLocations;

public Font Font
{
    get;
    set;
}

public Texture Texture
{
    get;
    private set;
}

public GlyphImage()
{
    this.glyphs = new Dictionary<char, Glyph>();
    this.glyphLocations = new Dictionary<Glyph, Vector2I>();
}

public void Dispose()
{
    this.Dispose(true);
}

public Glyph GetGlyph(char code)
{
    this.AssertNotDisposed();
    this.AssertFontIsNotNull();

    return this.GetGlyphCore(code);
}

public Rectangle2I GetGlyphBounds(Glyph glyph)
{
    this.AssertNotDisposed();
    if (glyph == null) throw new ArgumentNullException("glyph");

    // A glyph with a bitmap but no slot, such as one first requested after the last Update, gets
    // Rectangle2I(1, 1); a glyph without a bitmap gets Zero.
    if (glyph.HasBitmap) {
        Vector2I location;
        if (this.glyphLocations.TryGetValue(glyph, out location)) {
            return new Rectangle2I(location, glyph.BlackBox.Size);
        } else {
            return new Rectangle2I(1, 1);
        }
    } else {
        return Rectangle2I.Zero;
    }
}

public unsafe void Update(GraphicsDevice device, IEnumerable<CharacterRange> characters)
{
    this.AssertNotDisposed();
    this.AssertFontIsNotNull();
    if (device == null) throw new ArgumentNullException("device");
    if (characters == null) throw new ArgumentNullException("characters");

    // キャッシュの取得したグリフをクリアします。
    this.glyphs.Clear();
    this.glyphLocations.Clear();

    // GetGlyphCoreメソッドはglyphs辞書に取得したグリフを登録するため、全てのグリフをglyphs辞書に登録します。
    foreach (var characterRange in characters) {
        for (int i = 0; i <= characterRange.Length; i++) {
            this.GetGlyphCore((char) (characterRange.StartIndex + i));
        }
    }

    var glyphList = new Glyph[this.glyphs.Count];
    this.glyphs.Values.CopyTo(glyphList, 0);
    Array.Sort(glyphList, CompareGlyphs); // NullValueが先頭に来る。

    var textureSize = device.TextureCaps.MaximumSize;
    // Caps row width at sixteen average character widths, raised by BitUtil to a power of two, or
    // at the device maximum if that is smaller; e.g. AverageWidth 7 gives 112 before rounding.
    textureSize.X = Math.Min(BitUtil.GetNextHighestPowerOfTwo(this.Font.AverageWidth * 16), textureSize.X);

    // The size starts at 1x1 and the first slot at X = 1, so pixel (0, 0) stays free for the
    // opaque white texel set below.
    var requestedTexSize = new Vector2I(1, 1); // 要求サイズ
    var writeLocation = new Vector2I(1, 0);
    foreach (var glyph in glyphList) {
        if (glyph != null && glyph.HasBitmap) {
            var glyphBlackBoxSize = glyph.BlackBox.Size;

            // テクスチャの残り幅がグリフの横幅にれるかどうか
            if (writeLocation.X + glyphBlackBoxSize.X > textureSize.X) {
                writeLocation.X = 0;
                writeLocation.Y = requestedTexSize.Y;
            }

            this.glyphLocations.Add(glyph, writeLocation);

            requestedTexSize.X = Math.Max(writeLocation.X + glyphBlackBoxSize.X, requestedTexSize.X);
            requestedTexSize.Y = Math.Max(writeLocation.Y + glyphBlackBoxSize.Y, requestedTexSize.Y);

            writeLocation.X += glyphBlackBoxSize.X;
        }
    }

    // Throws when the rows need more height, or one glyph more width, than the capped size allows;
    // the old texture is replaced only on success.
    if (requestedTexSize.X <= textureSize.X && requestedTexSize.Y <= textureSize.Y) {
        if (this.Texture != null) this.Texture.Dispose();
        this.Texture = new Texture(device, requestedTexSize);
    } else {
        throw new InvalidOperationException("Cannot create the requested size texture.");
    }

    var fillColor = Argb32Color.White;
    // Every texel starts with alpha zero, so only glyph pixels and (0, 0) are drawn later.
    this.Texture.Clear(Argb32Color.FromArgb(0, fillColor));
    var textureData = this.Texture.Lock();
    try {
        // If Lock yields nothing, the texture stays cleared; finally still unlocks it.
        if (textureData == null) return;

        int* p = (int*) textureData.Bits;
        *p = fillColor.Argb; // (0, 0)は透明にしたくないので、白色にしておきます。

        Vector2I glyphLocation;
        foreach (var glyph in glyphList) {
            if (glyph != null && this.glyphLocations.TryGetValue(glyph, out glyphLocation)) {
                glyph.Render(textureData, glyphLocation, fillColor);
            }
        }

    } finally {
        this.Texture.Unlock();
    }
}

protected virtual void Dispose(bool disposing)
{
    if (disposing && this.Texture != null) this.Texture.Dispose();
    this.disposed = true;
}

protected void AssertNotDisposed()
{
    if (this.disposed) throw new ObjectDisposedException(null);
}

protected void AssertFontIsNotNull()
{
    if (this.Font == null) throw new InvalidOperationException("Font property must be a non-null object.");
}

Glyph GetGlyphCore(char code)
{
    Glyph glyph;
    // A null result from CreateGlyph is not cached, so the font is asked again on each later
    // lookup of that code.
    if (!this.glyphs.TryGetValue(code, out glyph)) {
        glyph = this.Font.CreateGlyph(code);
        if (glyph != null) {
            this.Font.LoadGlyphBitmap(glyph);
            this.glyphs.Add(code, glyph);
        }
    }
    return glyph;
}

static int CompareGlyphs(Glyph glyph1, Glyph glyph2)
{
    // Sorts by black box height, then width, then code; Update's row packing relies on the height
    // order.
    if (ReferenceEquals(glyph1, glyph2)) return 0;
    if (glyph1 == null) return -1;
    if (glyph2 == null) return 0;

    var bounds1 = glyph1.BlackBox;
    var bounds2 = glyph2.BlackBox;

    // 小さい順に整列します。

    int sizeY1 = bounds1.SizeY;
    int sizeY2 = bounds2.SizeY;
    if (sizeY1 < sizeY2) return -1;
    if (sizeY1 > sizeY2) return 1;

    int sizeX1 = bounds1.SizeX;
    int sizeX2 = bounds2.SizeX;
    if (sizeX1 < sizeX2) return -1;
    if (sizeX1 > sizeX2) return 1;

    char code1 = glyph1.Code;
    char code2 = glyph2.Code;
    if (code1 < code2) return -1;
    if (code1 > code2) return 1;

    return 0;
}

}

} // namespace PeltaRia.Toybox.Graphics.Text
