/*
 * Handle for one allocation from TextureBuffer. It remembers the buffer, its shelf and the
 * buffer's Generation at creation, and exposes its place as one segment holding one region.
 * IsAlive turns false after Dispose or once the buffer clears.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Toybox.Graphics.Gadgets {
    /// <summary>
    /// <see cref="TextureBuffer"/> に割り当てられた画像を表現します。
    /// </summary>
    public class TextureBufferImage : IDisposable {
        private readonly TextureBuffer buffer;
        private readonly TextureBuffer.Shelf shelf;
        private readonly int generation;
        private bool disposed;

        /// <summary>
        /// 画像の領域がまだ使えるかどうかを取得します。
        /// 解放した後や、割り当てたバッファがすべての割り当てを破棄した後はfalseです。
        /// </summary>
        public bool IsAlive {
            // Both checks are needed: disposed covers this image's own release, and the generation
            // check covers a clear of the whole buffer.
            get { return !this.disposed && this.generation == this.buffer.Generation; }
        }

        /// <summary>
        /// 画像を置いたテクスチャごとのセグメントを取得します。
        /// </summary>
        public IEnumerable<TextureBufferSegment> Segments {
            get;
            private set;
        }

        internal TextureBufferImage(TextureBuffer buffer, TextureBuffer.Shelf shelf, TextureBufferSegment segment) {
            this.buffer = buffer;
            this.shelf = shelf;
            this.generation = buffer.Generation;
            this.Segments = new[] { segment };
        }

        /// <summary>
        /// 画像の領域をバッファに返します。
        /// </summary>
        public void Dispose() {
            // Checking IsAlive stops a repeated Dispose, or a Dispose after a clear, from
            // decreasing the count of a shelf that no longer holds this image.
            if (this.IsAlive) {
                this.buffer.Release(this.shelf);
            }
            this.disposed = true;
        }
    }
}
