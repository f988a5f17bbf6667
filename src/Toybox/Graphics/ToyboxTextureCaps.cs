/*
 * Interop layout for texture capabilities; each bool is marshaled as one byte, and Pack = 1 puts
 * MaximumSizeX at byte offset 2 and MaximumSizeY at 6.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaRia.Toybox.Graphics {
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
}
