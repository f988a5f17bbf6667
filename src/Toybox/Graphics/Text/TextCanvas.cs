/*
 * Accumulates text as lines of characters, measures it, and draws it through a GlyphImage into a
 * SpriteBuffer. Line lists are reused: Clear empties them but keeps them, and currentLineCount
 * marks how many are in use. AppendLine reuses the next list or adds one. Every change zeroes
 * cachedSize, and measuring reruns RenderCore with no target to refill it. Render draws the
 * background and glyphs and then clears the text, so content must be appended again before each
 * Render.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics.Text
{

public class TextCanvas
{

const int zeroCharIndex = 48; // '0'

List<List<char>> lines;
int currentLineCount;
Vector2I cachedSize;

public Vector2I Position
{
    get;
    set;
}

public Argb32Color BackgroundColor
{
    get;
    set;
}

public Argb32Color ForegroundColor
{
    get;
    set;
}

public GlyphImage Image
{
    get;
    set;
}

public TextCanvas()
{
    this.lines = new List<List<char>>();
    this.BackgroundColor = Argb32Color.Transparent;
    this.ForegroundColor = Argb32Color.Black;
    this.Clear();
}

public void Clear()
{
    for(int i = 0; i < this.lines.Count; i++) {
        List<char> line = this.lines[i];
        line.Clear();
    }
    this.currentLineCount = 0;
    this.AppendLine();
}

public void Append(int value)
{
    this.Append(value, 0);
}

/// <summary>
/// Writes value in decimal, right-aligned to length columns with spaces. The minus sign uses one
/// column, and length 0 adds no padding. E.g. Append(-42, 5): value 42, length 4, digits 1, two
/// spaces, then '-', '4', '2' gives "  -42".
/// </summary>
public void Append(int value, int length)
{
    if (length < 0) throw new ArgumentOutOfRangeException("length");

    bool isNegative = (value < 0);

    if (isNegative) {
        value = -value;
        if (length > 0) length--;
    }

    // 文字列にして長さを求めるのは遅そうなので。10進数にすることは分かっているから、at10ga_text.cppのようにした。
    // http://www.microsoft.com/japan/msdn/library/en-us/dv_vstechart/html/vctchimplementingeditoroperationsusinggenericintellisensetechnology.asp

    var digits = (value > 0) ? (int) Math.Log10(value) : 0;

    // 余った桁に空白を入れます。
    for (int i = length - (digits + 1); i > 0; i--) {
        this.Append(' ');
    }
    
    if (isNegative) {
        this.Append('-');
    }

    // tens starts at 10 to the power digits, so each step takes the next digit from the left: 42
    // gives 42/10%10 = 4, then 42/1%10 = 2.
    int tens = (int) Math.Pow(10, digits);
    for (int i = digits; i >= 0; i--) {
        this.Append((char) (zeroCharIndex + ((value / tens) % 10)));
        tens /= 10; // 10進数にすることは分かっているから、2進数演算は使いません。
    }
}

public void Append(char value)
{
    // The constructor's Clear guarantees that at least one line is in use.
    var item = this.lines[this.currentLineCount - 1]; // カレント行にアイテムを追加します。
    item.Add(value);
    this.ClearSizeCache();
}

public void Append(char[] value)
{
    if (value != null) {
        var item = this.lines[this.currentLineCount - 1]; // カレント行にアイテムを追加します。
        foreach(var c in value) {
            item.Add(c);
        }
        this.ClearSizeCache();
    }
}

public void Append(string value)
{
    if (!string.IsNullOrEmpty(value)) {
        var item = this.lines[this.currentLineCount - 1]; // カレント行にアイテムを追加します。
        for(int i = 0; i < value.Length; i++) {
            item.Add(value[i]);
        }
        this.ClearSizeCache();
    }
}

public void AppendLine()
{
    if ((this.currentLineCount + 1) > this.lines.Count) {
        // 次のカレント行がリストの範囲を超えてしまうのであれば、リストを追加します。
        this.lines.Add(new List<char>());
    }
    this.currentLineCount++; // 次のカレント行に更新します。
    this.ClearSizeCache();
}

public Vector2I MeasureSize()
{
    this.UpdateSizeCache();
    return this.cachedSize;
}

public void Render(SpriteBuffer renderTarget)
{
    if (renderTarget == null) throw new ArgumentNullException("renderTarget");

    if (this.BackgroundColor != Argb32Color.Transparent) {
        this.UpdateSizeCache();
        if (this.cachedSize.X > 0) renderTarget.DrawRectangle(new Rectangle2I(this.Position, cachedSize), this.BackgroundColor);
    }

    this.RenderCore(renderTarget, out this.cachedSize);
    this.Clear();
}

void ClearSizeCache()
{
    this.cachedSize = Vector2I.Zero;
}

void UpdateSizeCache()
{
    // Zero doubles as "not measured", so empty text or a missing Image or Font is measured again
    // on each call.
    if (this.cachedSize.IsZero) {
        this.RenderCore(null, out this.cachedSize);
    }
}

void RenderCore(SpriteBuffer renderTarget, out Vector2I size)
{
    size = Vector2I.Zero;

    if (this.Image == null || this.Image.Font == null) return; // スキップします。

    if (renderTarget != null) {
        renderTarget.Texture = this.Image.Texture;
    }

    int lineHeight = this.Image.Font.Height;
    Vector2I origin = this.Position;
    Vector2I curPos = origin;

    for(int i = 0; i < this.currentLineCount; i++) {
        var line = this.lines[i];
        for(int n = 0; n < line.Count; n++) {
            char c = line[n];
            var glyph = this.Image.GetGlyph(c);

            if (glyph != null) {
                var boundsInImage = this.Image.GetGlyphBounds(glyph);
                if (renderTarget != null && !boundsInImage.IsEmpty) {
                    var dstBounds = glyph.BlackBox;
                    dstBounds.Location += curPos;
                    renderTarget.Draw(dstBounds, boundsInImage, this.ForegroundColor);
                }

                // The pen advances by CellWidth, not by the black box, and characters with no
                // glyph take no space.
                curPos.X += glyph.CellWidth;
            }
        }

        // Width is the widest line; height grows by Font.Height for each line in use.
        size.X = Math.Max(curPos.X - origin.X, size.X);
        size.Y += lineHeight;

        curPos.X = origin.X; // 改行
        curPos.Y += lineHeight; // 行送り
    }

    // E.g. "ab" followed by AppendLine leaves two lines, the second empty, so the height is one
    // line; a single empty line still reports one line height.
    if (this.currentLineCount > 1 && this.lines[this.currentLineCount - 1].Count == 0) {
        // 改行で終わっていたらlineHeight分を減らす
        size.Y -= lineHeight;
    }
}

}

} // namespace PeltaRia.Toybox.Graphics.Text
