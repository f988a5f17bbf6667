namespace PeltaRia.UI.Widgets {
    /// <summary>
    /// 値を書き換えるためのデリゲート。
    /// </summary>
    /// <typeparam name="T">値の型。</typeparam>
    /// <param name="value">値。</param>
    public delegate void ValueSetter<T>(ref T value) where T : struct;
}
