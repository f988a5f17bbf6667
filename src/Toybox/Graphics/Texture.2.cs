using System;
using System.Runtime.InteropServices;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics {
    /// <summary>
    /// テクスチャのプール種別を表現します。
    /// </summary>
    public enum TexturePool {
        /// <summary>
        /// 不明。
        /// </summary>
        Unknown,
        /// <summary>
        /// デバイス依存。
        /// </summary>
        Device,
        /// <summary>
        /// マネージド。
        /// </summary>
        Managed,
        /// <summary>
        /// システムメモリー。
        /// </summary>
        SystemMemory,
    }

    /// <summary>
    /// テクスチャの用途を表す定数集です。
    /// </summary>
    public enum TextureUsage {
        /// <summary>
        /// 特殊用途なし。
        /// </summary>
        None,
        /// <summary>
        /// レンダリングターゲット。
        /// </summary>
        RenderTarget,
        /// <summary>
        /// 動的。
        /// </summary>
        Dynamic = 512,
    }

    //--------------------------------------------------
    // フォント、テクスチャ操作
    //--------------------------------------------------
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ToyboxTextureCaps {
        [MarshalAs(UnmanagedType.U1)]
        public bool NonPowerOfTwo;
        [MarshalAs(UnmanagedType.U1)]
        public bool NonSquare;
        public UInt32 MaximumSizeX;
        public UInt32 MaximumSizeY;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ToyboxTextureData {
        public IntPtr Bits;
        public Int32 Stride;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ToyboxRectangle {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;  // 含まない
        public Int32 Bottom; // 含まない

        public ToyboxRectangle(ref Rectangle2I source) {
            this.Left = source.X1;
            this.Top = source.Y1;
            this.Right = source.X2;
            this.Bottom = source.Y2;
        }
    }
}
