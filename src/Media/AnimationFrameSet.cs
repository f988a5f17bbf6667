/*
 * Stores a frame count and one duration in milliseconds per frame. It raises FrameSetChanged after
 * any effective change so that listeners such as Animation can rewind. HasDurations caches whether
 * at least one duration is positive and is recomputed on each change, so readers need not scan the
 * array.
 */
using System;

namespace PeltaRia.Media
{
    /// <summary>
    /// フレーム アニメーションで使用するフレーム セットのクラスです。
    /// </summary>
    public class AnimationFrameSet
    {
        /// <summary>
        /// Shared predicate for Array.Exists; a frame counts only when its duration is above zero.
        /// </summary>
        private static readonly Predicate<int> HasDurationsPredicate =
            (item) => item > 0;

        /// <summary>
        /// Always holds exactly frameCount entries, each zero or more; indexes are checked against
        /// frameCount before use.
        /// </summary>
        private int[] durations;

        private int frameCount;

        /// <summary>
        /// <see cref="AnimationFrameSet"/> のフレーム数または継続時間が変更されたときに発生するイベント
        /// </summary>
        public event EventHandler FrameSetChanged;

        /// <summary>
        /// フレームの数を取得または設定します。
        /// </summary>
        /// <value>フレームの数。</value>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> が0未満です。</exception>
        public int FrameCount
        {
            get
            {
                return this.frameCount;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value != this.frameCount)
                {
                    this.frameCount = value;
                    // Changing the count discards every duration. A set of 3 frames at 100 ms
                    // resized to 4 has four zero durations and HasDurations false, so Animation
                    // stops advancing until durations are set again.
                    this.durations = new int[frameCount];
                    this.HasDurations = false;

                    this.OnFrameSetChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// フレームの継続時間の値があるかどうか。
        /// </summary>
        /// <value>フレームの継続時間の値がある場合は <c>true</c> 。それ以外の場合は <c>false</c> 。</value>
        public bool HasDurations
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="AnimationFrameSet"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public AnimationFrameSet()
        {
            // Matches the initial frame count of zero, so lookups start from an empty array rather
            // than null.
            this.durations = new int[0];
        }

        /// <summary>
        /// 指定したフレームに関連付けられているミリ秒単位の継続時間を取得します。
        /// </summary>
        /// <param name="frameIndex">継続時間を表すために使用する値 <paramref name="frameIndex"/>。</param>
        /// <returns><paramref name="frameIndex"/> に関連付けられている継続時間。</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="frameIndex"/> が0未満またはコレクションに含まれるフレームの数以上です。</exception>
        public int GetDurationMilliseconds(int frameIndex)
        {
            if (!this.IsValidFrameIndex(frameIndex))
            {
                throw new ArgumentOutOfRangeException("frameIndex");
            }

            return this.durations[frameIndex];
        }

        /// <summary>
        /// 指定したインデックスに含まれるフレームにミリ秒を単位とした継続時間を関連付けます。
        /// </summary>
        /// <param name="frameIndex">継続時間を表すために使用する値 <paramref name="frameIndex"/>。</param>
        /// <param name="value"><paramref name="frameIndex"/> であるフレームに関連付ける時間。</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="frameIndex"/> が0未満またはコレクションに含まれるフレームの数以上です。
        /// - 又は -
        /// <paramref name="value"/> が0未満です。
        /// </exception>
        public void SetDurationMilliseconds(int frameIndex, int value)
        {
            if (!this.IsValidFrameIndex(frameIndex))
            {
                throw new ArgumentOutOfRangeException("frameIndex");
            }
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException("value");
            }

            // Writing the same value raises no event, so any subscribed Animation keeps its
            // position.
            if (value != this.durations[frameIndex])
            {
                this.durations[frameIndex] = value;

                // The whole array is rescanned so that setting the last positive duration back to
                // zero turns HasDurations false again.
                this.HasDurations = Array.Exists(this.durations, HasDurationsPredicate);

                this.OnFrameSetChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// <see cref="FrameSetChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected virtual void OnFrameSetChanged(EventArgs e)
        {
            if (this.FrameSetChanged != null)
            {
                this.FrameSetChanged(this, e);
            }
        }

        private bool IsValidFrameIndex(int value)
        {
            // Valid indexes run from 0 to frameCount minus one; with no frames every index is
            // rejected.
            return 0 <= value && value < this.frameCount;
        }
    }
}
