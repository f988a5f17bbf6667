/*
 * Packs rectangular images into one texture using rows (shelves). AllocateImage rejects sizes
 * larger than the texture, then Allocate puts the image on the shortest existing shelf whose
 * height and remaining width fit, or opens a new shelf under the last one. When nothing fits,
 * every shelf is dropped, Generation is increased so earlier TextureBufferImage objects report
 * themselves dead, Cleared is raised, and allocation is tried once more. Each image keeps its
 * shelf and calls Release when disposed. Width freed in the middle of a shelf is not reused until
 * every image on that shelf is released.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics.Gadgets {
    /// <summary>
    /// 共有するロック可能なテクスチャの中に、画像の領域を割り当てます。
    /// </summary>
    /// <remarks>
    /// 領域は行ごとに左から詰めて割り当てます。行の画像がすべて解放されると、その行は空に戻ります。
    /// 空きがなくなると、すべての割り当てを破棄して <see cref="Cleared"/> を発生させ、空のテクスチャから割り当て直します。
    /// </remarks>
    public class TextureBuffer {
        /// <summary>
        /// 割り当てに使うテクスチャ。
        /// </summary>
        private readonly Texture texture;

        /// <summary>
        /// 割り当てられるテクスチャの大きさ。
        /// </summary>
        private readonly Vector2I size;

        /// <summary>
        /// 上から順に並んだ行。
        /// </summary>
        private readonly List<Shelf> shelves;

        /// <summary>
        /// すべての割り当てを破棄したときに発生します。
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// 破棄した回数を取得します。これより前に割り当てた画像は、もう生存していません。
        /// </summary>
        internal int Generation {
            // Starts at zero and grows by one on each clear; images compare the value they
            // captured against it.
            get;
            private set;
        }

        /// <summary>
        /// 指定した大きさのテクスチャを作成して初期化します。
        /// </summary>
        /// <param name="device">グラフィックスデバイス。</param>
        /// <param name="size">テクスチャの大きさ。</param>
        public TextureBuffer(GraphicsDevice device, Vector2I size) {
            this.texture = new Texture(device, size);
            this.size = size;
            this.shelves = new List<Shelf>();
        }

        /// <summary>
        /// 指定した大きさの画像の領域を割り当てます。
        /// </summary>
        /// <param name="size">画像の大きさ。</param>
        /// <returns>割り当てた画像。テクスチャに収まらない大きさの場合はnull。</returns>
        public TextureBufferImage AllocateImage(Vector2I size) {
            // A size larger than the texture in either dimension could not fit even after a clear,
            // so null is returned without discarding anything.
            if (size.X > this.size.X || size.Y > this.size.Y) {
                return null;
            }

            var image = this.Allocate(size);
            if (image == null) {
                // 空きがないので、すべての割り当てを破棄して空のテクスチャから割り当て直します。
                this.shelves.Clear();
                // Increasing Generation before raising Cleared means handlers already see every
                // earlier image as not alive.
                this.Generation++;
                if (this.Cleared != null) {
                    this.Cleared(this, EventArgs.Empty);
                }
                // The shelf list was just emptied, so a size that passed the first check fits on a
                // new shelf at Y = 0, unless a Cleared handler has allocated again.
                image = this.Allocate(size);
            }
            return image;
        }

        /// <summary>
        /// 画像の領域を行に返します。
        /// </summary>
        /// <param name="shelf">画像を割り当てた行。</param>
        internal void Release(Shelf shelf) {
            // Only the release of a shelf's last image rewinds UsedX to its left edge; Y and
            // Height stay, so the row keeps its place and height.
            shelf.ImageCount--;
            if (shelf.ImageCount == 0) {
                shelf.UsedX = 0;
            }
        }

        private TextureBufferImage Allocate(Vector2I size) {
            // 高さの収まる行のうち、いちばん低い行に詰めます。
            Shelf target = null;
            foreach (var shelf in this.shelves) {
                // Example: on a 256-wide texture with shelves of height 32 (UsedX 200) and 48
                // (UsedX 0), a 40×30 request ends at 240 ≤ 256 on the 32 shelf, which is shorter
                // and wins.
                if (size.Y <= shelf.Height && shelf.UsedX + size.X <= this.size.X
                    && (target == null || shelf.Height < target.Height)) {
                    target = shelf;
                }
            }

            if (target == null) {
                // 収まる行がなければ、いちばん下に新しい行を作ります。
                var y = 0;
                if (this.shelves.Count > 0) {
                    var last = this.shelves[this.shelves.Count - 1];
                    // New shelves stack directly under the last one, so the list stays ordered by
                    // Y with no gaps.
                    y = last.Y + last.Height;
                }
                // Null means there is no height left for a new shelf; AllocateImage then clears
                // and retries.
                if (y + size.Y > this.size.Y) {
                    return null;
                }
                // A shelf takes exactly the height of the image that opens it, so a taller image
                // later needs a new shelf.
                target = new Shelf { Y = y, Height = size.Y };
                this.shelves.Add(target);
            }

            // Location is zero because the whole image is one region; its texture offset is the
            // shelf's next free X at the shelf's Y.
            var region = new TextureBufferRegion(Vector2I.Zero, new Vector2I(target.UsedX, target.Y), size);
            target.UsedX += size.X;
            target.ImageCount++;
            return new TextureBufferImage(this, target, new TextureBufferSegment(this.texture, region));
        }

        /// <summary>
        /// テクスチャの横一列の行です。
        /// </summary>
        internal sealed class Shelf {
            /// <summary>
            /// Y and Height fix the row, UsedX is the next free X, and ImageCount counts images not
            /// yet released.
            /// </summary>
            public int Y;
            public int Height;
            public int UsedX;
            public int ImageCount;
        }
    }
}
