/*
 * Defines the records a sprite buffer works with: a packed vertex layout, and commands that pair
 * an operation with one integer parameter whose meaning depends on that operation.
 */
using System.Runtime.InteropServices;

namespace PeltaRia.Toybox.Graphics {
    //--------------------------------------------------
    // スプライトバッファのコマンドを細かく調べる際に使われる列挙体
    //--------------------------------------------------
    internal enum SpriteBufferCommandOperation {
        /// <summary>
        /// Unknown is 0, so a default-initialized command carries no real operation.
        /// </summary>
        Unknown,
        SetBlendMode,
        SetTexture,
        SetStencilMode,
        DrawSegments,
    }

    //--------------------------------------------------
    // スプライトバッファのバーテックス定義構造体
    //--------------------------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SpriteVertex {
        /// <summary>
        /// Sequential layout with Pack = 1 keeps the fields in declared order with no padding: five
        /// 4-byte floats and one 4-byte int give 24 bytes per vertex.
        /// </summary>
        public float X;
        public float Y;
        public float Z;
        public int Color;
        public float TextureU;
        public float TextureV;
    }

    //--------------------------------------------------
    // スプライトバッファのコマンド
    //--------------------------------------------------
    /// <summary>
    /// スプライトバッファがデバイスに渡すコマンドです。
    /// Parameter はブレンドモードの値、テクスチャの番号、またはセグメントの番号です。
    /// </summary>
    internal struct SpriteBufferCommand {
        public SpriteBufferCommandOperation Operation;
        public int Parameter;

        public SpriteBufferCommand(SpriteBufferCommandOperation operation, int parameter) {
            this.Operation = operation;
            this.Parameter = parameter;
        }
    }
}
