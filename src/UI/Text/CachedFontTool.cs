/*
 * Wraps another IFontTool and remembers character widths in an LRU cache of 1500 entries by
 * default. When the wrapped tool raises FontChanged, the cache is emptied and the event is raised
 * again with this object as sender.
 */
using System;
using PeltaRia.Collections;

namespace PeltaRia.UI.Text
{

public class CachedFontTool : IFontTool
{

LruCache<char, int> cache;

public event EventHandler FontChanged;

public int LineHeight
{
    get { return this.Implementer.LineHeight; }
}

public IFontTool Implementer
{
    get;
    private set;
}

public int CacheCapacity
{
    get { return this.cache.Capacity; }
    set { this.cache.Capacity = value; }
}

public CachedFontTool(IFontTool implementer)
{
    if (implementer == null) throw new ArgumentNullException("implementer");

    this.Implementer = implementer;
    this.Implementer.FontChanged += delegate(object sender, EventArgs e) {
        this.ClearCache();
        this.OnFontChanged(e);
    };
    this.cache = new LruCache<char, int> { Capacity = 1500 };
}

public int MeasureWidth(char code)
{
    // Hits skip the wrapped tool; hit or miss, the width is stored back through Update.
    int result = this.cache.Contains(code) ? this.cache[code] : this.Implementer.MeasureWidth(code);
    this.cache.Update(code, result);
    return result;
}

public void ClearCache()
{
    this.cache.Clear();
}

protected virtual void OnFontChanged(EventArgs e)
{
    if (this.FontChanged != null) this.FontChanged(this, e);
}

}

} // namespace PeltaRia.UI.Text
