/*
 * Blends a glyph's coverage bytes in one color into a locked 32-bit texture block. The target
 * rectangle is clipped to the locked bounds, the source is shifted by the clipped amount, and each
 * alpha is the coverage scaled by the color's alpha.
 */
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics.Text
{

public partial class Glyph
{

unsafe void RenderCore(TextureBlockData renderTarget, ref Vector2I point, ref Rectangle2I sourceBounds, Argb32Color color)
{
    // 書き込み先をロックした範囲で切り取り、切り取った分だけ読み出し元もずらします。
    var targetBounds = new Rectangle2I(point, sourceBounds.Size);
    targetBounds.Intersect(renderTarget.Bounds);
    if (targetBounds.IsEmpty) return;

    // Example: point (-3, 5) against a block starting at (0, 0) clips to (0, 5), so reading starts
    // 3 columns into sourceBounds.
    var source = sourceBounds.Location + (targetBounds.Location - point);
    var offset = targetBounds.Location - renderTarget.Bounds.Location;
    int stride = renderTarget.Stride / sizeof(int);
    int colorAlpha = (int) ((uint) color.Argb >> 24);
    int* pixels = (int*) renderTarget.Bits + offset.Y * stride + offset.X;

    for (int y = 0; y < targetBounds.SizeY; y++) {
        int* line = pixels + y * stride;
        int index = (source.Y + y) * this.BlackBox.SizeX + source.X;
        for (int x = 0; x < targetBounds.SizeX; x++) {
            // Example: coverage 128 with color alpha 255 gives 128; with color alpha 128 it gives
            // 64 after integer division.
            int alpha = this.Bitmap[index + x] * colorAlpha / 255;

            // 重なったグリフのインクを消さないように、より濃いときだけ書き込みます。
            if (alpha > (int) ((uint) line[x] >> 24)) {
                line[x] = Argb32Color.FromArgb((byte) alpha, color).Argb;
            }
        }
    }
}

}

} // namespace PeltaRia.Toybox.Graphics.Text
