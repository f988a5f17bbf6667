/*
 * Value describing where a rectangle of an image sits. Location and Bounds are in the image's own
 * coordinates, TextureOffset is the matching top-left corner in the texture, and Size applies to
 * both.
 */
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics.Gadgets {
    /// <summary>
    /// 画像の矩形の部分と、それを置いたテクスチャの位置を表現します。
    /// </summary>
    public struct TextureBufferRegion {
        /// <summary>
        /// 画像の中での位置を取得します。
        /// </summary>
        public Vector2I Location {
            get;
            private set;
        }

        /// <summary>
        /// テクスチャの中での位置を取得します。
        /// </summary>
        public Vector2I TextureOffset {
            get;
            private set;
        }

        /// <summary>
        /// 大きさを取得します。
        /// </summary>
        public Vector2I Size {
            get;
            private set;
        }

        /// <summary>
        /// 画像の中での範囲を取得します。
        /// </summary>
        public Rectangle2I Bounds {
            // Bounds is built on each read from Location and Size; TextureOffset plays no part in
            // it.
            get { return new Rectangle2I(this.Location, this.Size); }
        }

        /// <summary>
        /// TextureBuffer passes a zero location here because each of its images is a single region.
        /// </summary>
        internal TextureBufferRegion(Vector2I location, Vector2I textureOffset, Vector2I size) {
            this.Location = location;
            this.TextureOffset = textureOffset;
            this.Size = size;
        }
    }
}
