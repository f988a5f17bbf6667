/*
 * Interop pair of a locked pixel pointer and its row pitch in bytes, copied into TextureBlockData.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaRia.Toybox.Graphics {
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ToyboxTextureData {
        public IntPtr Bits;
        public Int32 Stride;
    }
}
