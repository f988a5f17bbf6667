/*
 * Mutable pair describing a run of consecutive sprites drawn together; as a struct, a changed copy
 * must be written back wherever it is stored.
 */
namespace PeltaRia.Toybox.Graphics {
    //--------------------------------------------------
    // スプライトバッファのセグメント
    //--------------------------------------------------
    /// <summary>
    /// 一度に描画するスプライトの範囲です。どちらもスプライト単位で数えます。
    /// </summary>
    internal struct SpriteSegment {
        public int StartIndex;
        public int Count;
    }
}
