/*
 * Holds one character's code, advance width, black box and bitmap, and draws that bitmap into a
 * locked texture block. Both Render overloads reject a null target, choose a source rectangle no
 * larger than the black box, then pass it to RenderCore.
 */
using System;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics.Text
{

public partial class Glyph
{

public char Code
{
    get;
    set;
}

public int CellWidth
{
    get;
    set;
}

public Rectangle2I BlackBox
{
    get;
    set;
}

public bool HasBitmap
{
    get { return this.Bitmap != null && this.Bitmap.Length > 0; }
}

public byte[] Bitmap
{
    get;
    set;
}

public void Render(TextureBlockData renderTarget, Vector2I point, Argb32Color color)
{
    if (renderTarget == null) throw new ArgumentNullException("renderTarget");

    var sourceBounds = new Rectangle2I(this.BlackBox.Size);
    this.RenderCore(renderTarget, ref point, ref sourceBounds, color);
}

public void Render(TextureBlockData renderTarget, Vector2I point, Rectangle2I sourceBounds, Argb32Color color)
{
    if (renderTarget == null) throw new ArgumentNullException("renderTarget");

    // Clips the caller's rectangle in place to the black box size.
    sourceBounds.Intersect(new Rectangle2I(this.BlackBox.Size));
    this.RenderCore(renderTarget, ref point, ref sourceBounds, color);
}

}

} // namespace PeltaRia.Toybox.Graphics.Text
