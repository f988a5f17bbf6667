/*
 * Wraps a GDI+ font to turn single characters into glyph bitmaps. The constructor builds the font,
 * a typographic format that also measures trailing spaces, a pixel height at 96 DPI and one
 * reusable ARGB canvas, then rasterizes 'x' to take its advance as AverageWidth. CreateGlyph and
 * LoadGlyphBitmap both go through Rasterize, which draws the character white on black at a fixed
 * origin, measures the advance, finds the inked bounds and returns their coverage bytes.
 * CreateGlyph discards those bytes, and LoadGlyphBitmap stores them. The canvas is shared state
 * reused by every call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics.Text
{

public class Font : IDisposable
{

System.Drawing.Font font;
StringFormat format;
Bitmap canvas;
Vector2I origin;

// GDI+のフォントはコンストラクタで一度だけ作るので、作り直されて初期化し直すことはなく、このイベントは発生しません。
public event EventHandler Initialized
{
    add { }
    remove { }
}

public string FaceName
{
    get;
    private set;
}

public float SizeInPoints
{
    get;
    private set;
}

public int Height
{
    get;
    private set;
}

public int AverageWidth
{
    get;
    private set;
}

public Font(string faceName, float sizeInPoints)
{
    this.FaceName = faceName;
    this.SizeInPoints = sizeInPoints;
    this.font = new System.Drawing.Font(faceName, sizeInPoints, FontStyle.Regular, GraphicsUnit.Point);
    this.format = (StringFormat) StringFormat.GenericTypographic.Clone();
    this.format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces; // 空白の送り幅も測ります。
    // Rounded up so the line spacing fits in whole pixels; it also sizes the canvas and origin
    // below.
    this.Height = (int) Math.Ceiling(this.font.GetHeight(96));

    // 文字セルの左上をoriginに置き、セルからはみ出すインクも収まる大きさのキャンバスに描きます。
    this.origin = new Vector2I(this.Height, this.Height / 2);
    // Example: Height 20 gives an 80×40 canvas with origin (20, 10), leaving 20 pixels of margin
    // on the left, 10 above and 60 to the right.
    this.canvas = new Bitmap(this.Height * 4, this.Height * 2, PixelFormat.Format32bppArgb);
    // Matching the 96 DPI used for Height keeps the text drawn at the scale that was measured.
    this.canvas.SetResolution(96, 96);

    // Runs last because Rasterize needs the font, format, canvas and origin; only CellWidth is
    // kept.
    this.AverageWidth = this.CreateGlyph('x').CellWidth;
}

public void Dispose()
{
    this.font.Dispose();
    this.format.Dispose();
    this.canvas.Dispose();
}

public Glyph CreateGlyph(char code)
{
    // 制御文字とサロゲートの片割れには描けるグリフがありません。
    if (char.IsControl(code) || char.IsSurrogate(code)) return null;

    var glyph = new Glyph { Code = code };
    // This fills CellWidth and BlackBox but drops the coverage bytes; LoadGlyphBitmap is needed to
    // set Bitmap.
    this.Rasterize(glyph);
    return glyph;
}

public void LoadGlyphBitmap(Glyph glyph)
{
    // Rasterizes again from Code, so CellWidth and BlackBox are computed again as well.
    glyph.Bitmap = this.Rasterize(glyph);
}

// グリフを描いて送り幅とインクの範囲をglyphに設定し、インクの範囲の濃度(0..255)を行順に返します。
unsafe byte[] Rasterize(Glyph glyph)
{
    var text = glyph.Code.ToString();
    using (var graphics = System.Drawing.Graphics.FromImage(this.canvas)) {
        // Clearing to black each time removes the previous character from the reused canvas.
        graphics.Clear(Color.Black);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        graphics.DrawString(text, this.font, Brushes.White, this.origin.X, this.origin.Y, this.format);
        // CellWidth is the measured advance rounded to the nearest pixel, separate from the ink
        // bounds.
        glyph.CellWidth = (int) Math.Round(graphics.MeasureString(text, this.font, PointF.Empty, this.format).Width);
    }

    var data = this.canvas.LockBits(new Rectangle(Point.Empty, this.canvas.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
    try {
        // 白で描いたので、緑の値がそのまま濃度です。
        byte* bits = (byte*) data.Scan0 + 1;

        // Bounds start inverted so the first inked pixel sets them; x2 and y2 are exclusive.
        int x1 = data.Width, y1 = data.Height, x2 = 0, y2 = 0;
        for (int y = 0; y < data.Height; y++) {
            for (int x = 0; x < data.Width; x++) {
                if (bits[y * data.Stride + x * 4] != 0) {
                    x1 = Math.Min(x, x1);
                    y1 = Math.Min(y, y1);
                    x2 = Math.Max(x + 1, x2);
                    y2 = Math.Max(y + 1, y2);
                }
            }
        }
        // Any inked pixel makes x2 at least 1, so zero means no ink at all.
        if (x2 == 0) { // インクがありません。
            glyph.BlackBox = Rectangle2I.Zero;
            return new byte[0];
        }
        // Example: with origin (20, 10), ink from (22, 8) up to (30, 25) exclusive gives BlackBox
        // (2, -2)-(10, 15), relative to the cell's top-left corner.
        glyph.BlackBox = Rectangle2I.FromVertices(x1 - this.origin.X, y1 - this.origin.Y, x2 - this.origin.X, y2 - this.origin.Y);

        // Rows are packed without padding, each as wide as the ink, matching how RenderCore
        // indexes with BlackBox.SizeX.
        var result = new byte[(x2 - x1) * (y2 - y1)];
        int i = 0;
        for (int y = y1; y < y2; y++) {
            for (int x = x1; x < x2; x++) {
                result[i++] = bits[y * data.Stride + x * 4];
            }
        }
        return result;
    } finally {
        // Unlocking in finally keeps the canvas usable for later glyphs even if copying throws.
        this.canvas.UnlockBits(data);
    }
}

}

} // namespace PeltaRia.Toybox.Graphics.Text
