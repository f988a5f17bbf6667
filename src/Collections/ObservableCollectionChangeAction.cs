/*
 * Lists the kinds of change an observable collection reports, with None as the zero default.
 */
namespace PeltaRia.Collections {
    /// <summary>
    /// ObservableCollection{T} における変更種別です。
    /// </summary>
    public enum ObservableCollectionChangeAction {
        None,
        Clear,
        Insert,
        Set,
        Remove,
    }
}
