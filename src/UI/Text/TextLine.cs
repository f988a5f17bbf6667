/*
 * Pairs a text segment with tab widths. The constructor copies the array, so later changes by the
 * caller have no effect, and an index outside it yields width 0.
 */
using System;
using PeltaRia.Text;

namespace PeltaRia.UI.Text
{

public class TextLine
{

int[] tabWidths;

public TextSegment Body
{
    get;
    private set;
}

public TextLine(TextSegment body, int[] tabWidths)
{
    if (tabWidths == null) throw new ArgumentNullException("tabWidths");
    
    this.tabWidths = (int[]) tabWidths.Clone();
    this.Body = body;
}

public int GetTabWidth(int index)
{
    if (0 <= index && index < this.tabWidths.Length) {
        return this.tabWidths[index];
    } else {
        return 0;
    }
}

}

} // namespace PeltaRia.UI.Text
