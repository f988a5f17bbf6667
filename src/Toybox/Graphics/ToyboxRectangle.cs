/*
 * Four-int rectangle layout for interop, copied from a Rectangle2I's corners with right and bottom
 * exclusive.
 */
using System;
using System.Runtime.InteropServices;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics {
    /// <summary>
    /// Sequential layout with Pack = 1 keeps the declared field order with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ToyboxRectangle {
        public Int32 Left;
        public Int32 Top;
        public Int32 Right;  // 含まない
        public Int32 Bottom; // 含まない

        /// <summary>
        /// The source is passed by ref to avoid copying it and is only read.
        /// </summary>
        public ToyboxRectangle(ref Rectangle2I source) {
            this.Left = source.X1;
            this.Top = source.Y1;
            this.Right = source.X2;
            this.Bottom = source.Y2;
        }
    }
}
