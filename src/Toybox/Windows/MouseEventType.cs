/*
 * Mouse event kinds: button down, button up and wheel; Unknown is the zero default.
 */
namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// マウスイベントの種別を表現します。
    /// </summary>
    public enum MouseEventType {
        Unknown,
        ButtonDown,
        ButtonUp,
        Wheel,
    }
}
