/*
 * Side tables for sprite buffer commands: a command's integer parameter is an index into the
 * texture list or the segment list here. AddTexture and AddSegment append an entry and return its
 * index, and ExtendSegment grows an existing segment by one sprite. Clear empties both lists,
 * which makes every index handed out meaningless, so it has to run together with clearing the
 * command list.
 */
using System.Collections.Generic;

namespace PeltaRia.Toybox.Graphics {
    //--------------------------------------------------
    // スプライトバッファのコマンドが参照するパラメーター
    //--------------------------------------------------
    /// <summary>
    /// コマンドの Parameter が番号で指すテクスチャとセグメントを保持します。
    /// </summary>
    internal class SpriteBufferCommandParameters {
        private readonly List<Texture> textures = new List<Texture>();
        private readonly List<SpriteSegment> segments = new List<SpriteSegment>();

        /// <summary>
        /// テクスチャを取得します。null はテクスチャなしを表します。
        /// </summary>
        public Texture GetTexture(int index) {
            // An index handed out before the last Clear may be out of range, which throws, or may
            // name a newer entry.
            return this.textures[index];
        }

        /// <summary>
        /// セグメントを取得します。
        /// </summary>
        public SpriteSegment GetSegment(int index) {
            return this.segments[index];
        }

        /// <summary>
        /// テクスチャを追加し、その番号を返します。
        /// </summary>
        public int AddTexture(Texture texture) {
            // Entries are not merged: the same texture added twice gets two indices, and null is
            // stored like any other entry.
            this.textures.Add(texture);
            return this.textures.Count - 1;
        }

        /// <summary>
        /// 指定の位置から始まるスプライト 1 個のセグメントを追加し、その番号を返します。
        /// </summary>
        public int AddSegment(int startIndex) {
            // StartIndex counts sprites, not vertices; a new segment starts at one sprite because
            // it is made for the sprite being added.
            this.segments.Add(new SpriteSegment { StartIndex = startIndex, Count = 1 });
            return this.segments.Count - 1;
        }

        /// <summary>
        /// セグメントのスプライトを 1 個増やします。
        /// </summary>
        public void ExtendSegment(int index) {
            // SpriteSegment is a struct, so the indexer returns a copy; the increment only lasts
            // because the copy is written back.
            var segment = this.segments[index];
            segment.Count++;
            this.segments[index] = segment;
        }

        /// <summary>
        /// すべてのパラメーターを削除します。
        /// </summary>
        public void Clear() {
            this.textures.Clear();
            this.segments.Clear();
        }
    }
}
