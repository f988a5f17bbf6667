/*
 * Groups the regions of an image that lie on one texture; the constructor here always makes
 * exactly one region on the given texture.
 */
using System.Collections.Generic;

namespace PeltaRia.Toybox.Graphics.Gadgets {
    /// <summary>
    /// 画像のうち、一つのテクスチャに置かれた部分を表現します。
    /// </summary>
    public class TextureBufferSegment {
        /// <summary>
        /// 領域を置いたテクスチャを取得します。
        /// </summary>
        public Texture Texture {
            get;
            private set;
        }

        /// <summary>
        /// テクスチャに置いた領域を取得します。
        /// </summary>
        public IEnumerable<TextureBufferRegion> Regions {
            get;
            private set;
        }

        internal TextureBufferSegment(Texture texture, TextureBufferRegion region) {
            this.Texture = texture;
            // A one-element array exposed as a sequence, so callers iterate it.
            this.Regions = new[] { region };
        }
    }
}
