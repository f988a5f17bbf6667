/*
 * Keyboard event kinds: key down, key up and key press; Unknown is the zero default.
 */
namespace PeltaRia.Toybox.Windows {
    /// <summary>
    /// キーボードイベントの種類を表現するための定数集です。
    /// </summary>
    public enum KeyboardEventType {
        Unknown,
        KeyDown,
        KeyUp,
        KeyPress,
    }
}
