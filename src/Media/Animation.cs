/*
 * Advances a frame index through an AnimationFrameSet as elapsed milliseconds are passed to
 * Update, with optional looping and a loop limit. Update adds the time to the current frame, then
 * steps through frames and loops while the accumulated time exceeds the current frame's duration,
 * carrying the excess forward. The updating flag blocks configuration changes and nested Update
 * calls while a step runs, including calls from CurrentFrameIndexChanged handlers. Replacing the
 * frame set, or any change it reports through FrameSetChanged, rewinds to frame 0.
 */
using System;
using PeltaRia.Geometry;

namespace PeltaRia.Media
{
    /// <summary>
    /// フレーム アニメーションを表すクラスです。
    /// </summary>
    public class Animation
    {
        /// <summary>
        /// True only inside Update. While it is set, AssertNotUpdating turns any guarded setter,
        /// Rewind or Update call into an InvalidOperationException.
        /// </summary>
        private bool updating;

        /// <summary>
        /// Subscribed to FrameSetChanged only while assigned, so a replaced frame set no longer
        /// rewinds this animation.
        /// </summary>
        private AnimationFrameSet frameSet;

        private bool loop;

        /// <summary>
        /// Zero means no limit when Loop is true; the value plays no part when Loop is false.
        /// </summary>
        private int loopCount;

        private int currentFrameIndex;

        /// <summary>
        /// <see cref="Animation"/> の現在のフレーム インデックスが変更されたときに発生するイベント
        /// </summary>
        public event EventHandler CurrentFrameIndexChanged;

        /// <summary>
        /// アニメーションで使用する <see cref="AnimationFrameSet"/> を取得または設定します。
        /// </summary>
        /// <value> アニメーションで使用する <see cref="AnimationFrameSet"/>。</value>
        public AnimationFrameSet FrameSet
        {
            get
            {
                return this.frameSet;
            }
            set
            {
                this.AssertNotUpdating();

                // Assigning the same instance does nothing and keeps both the position and the
                // subscription. A different value, including null, rewinds.
                if (value != this.frameSet)
                {
                    if (this.frameSet != null)
                    {
                        this.frameSet.FrameSetChanged -= this.FrameSet_FrameSetChanged;
                    }

                    this.frameSet = value;

                    if (this.frameSet != null)
                    {
                        this.frameSet.FrameSetChanged += this.FrameSet_FrameSetChanged;
                    }

                    this.Rewind();
                }
            }
        }

        /// <summary>
        /// アニメーションがループされるかどうかを取得または設定します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合はアニメーションがループされます。
        /// それ以外の場合はアニメーションは一度のみ再生されます。
        /// </value>
        public bool Loop
        {
            get
            {
                return this.loop;
            }
            set
            {
                this.AssertNotUpdating();

                this.loop = value;
            }
        }

        /// <summary>
        /// アニメーションの繰り返しの回数を取得または設定します。
        /// </summary>
        /// <value>
        /// アニメーションの繰り返しの回数。無限に繰り返す場合は0。
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> が0未満です。</exception>
        public int LoopCount
        {
            get
            {
                return this.loopCount;
            }
            set
            {
                this.AssertNotUpdating();
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value != this.loopCount)
                {
                    this.loopCount = value;

                    // With no limit the counter is not used, so it is cleared. Raising or lowering
                    // a nonzero limit keeps the current count.
                    if (this.loopCount == 0)
                    {
                        this.CurrentLoopCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// アニメーションの現在のフレームの <see cref="AnimationFrameSet"/> に含まれる
        /// フレームのインデックスを取得または設定します。
        /// </summary>
        /// <value>
        /// アニメーションの現在のフレームの <see cref="AnimationFrameSet"/>
        /// に含まれるフレームのインデックス。
        /// </value>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> が0未満または <see cref="AnimationFrameSet.FrameCount"/> より大きい値です。</exception>
        public int CurrentFrameIndex
        {
            get
            {
                return this.currentFrameIndex;
            }
            set
            {
                // With no frames only index 0 is accepted, so Rewind works on an empty set.
                // Otherwise the index must be below FrameCount.
                if (value < 0 ||
                    (this.FrameCount == 0 && value > 0) ||
                    (this.FrameCount > 0 && value >= this.FrameCount))
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                // The event fires only on a real change, so Rewind while already on frame 0 raises
                // nothing.
                if (value != this.currentFrameIndex)
                {
                    this.currentFrameIndex = value;

                    this.OnCurrentFrameIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// ミリ秒を単位とした、アニメーションの現在のフレームの表示を開始してからの経過時間を取得します。
        /// </summary>
        /// <value>
        /// ミリ秒を単位とした、アニメーションの現在のフレームの表示を開始してからの経過時間。
        /// </value>
        public int CurrentFrameTimeMilliseconds
        {
            get;
            private set;
        }

        /// <summary>
        /// ループ全体の回数を取得します。
        /// </summary>
        /// <value>ループ全体の回数。</value>
        public int CurrentLoopCount
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="Animation"/> が次のフレームへ遷移することのできる状態かどうかを取得します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合は、現在の状態で次のフレームへ遷移することのできる状態。
        /// それ以外の場合は次のフレームへ遷移することのできない状態。
        /// </value>
        public bool HasNextFrame
        {
            get
            {
                // True when the current frame is not the last; with three frames it is false at
                // index 2.
                return this.currentFrameIndex + 1 < this.FrameCount;
            }
        }

        /// <summary>
        /// <see cref="Animation"/> が次のループへ遷移することのできる状態かどうかを取得します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合は、現在の状態で次のループへ遷移することのできる状態。
        /// それ以外の場合は次のループへ遷移することのできない状態。
        /// </value>
        public bool HasNextLoop
        {
            get
            {
                // With LoopCount 2 the counter goes 0, then 1, then 2 over two wraps, after which
                // this is false. The animation thus plays three passes and then stops on the last
                // frame.
                return this.loop && (this.loopCount == 0 || this.CurrentLoopCount < this.loopCount);
            }
        }

        private int FrameCount
        {
            get
            {
                if (this.frameSet == null)
                {
                    return 0;
                }
                else
                {
                    return this.frameSet.FrameCount;
                }
            }
        }

        /// <summary>
        /// 現在のアニメーションの再生位置をリセットします。
        /// </summary>
        public void Rewind()
        {
            this.AssertNotUpdating();

            // The index is reset through the property so handlers of CurrentFrameIndexChanged see
            // the jump to frame 0.
            this.CurrentFrameIndex = 0;
            this.CurrentFrameTimeMilliseconds = 0;
            this.CurrentLoopCount = 0;
        }

        /// <summary>
        /// 現在のアニメーションを指定したミリ秒数だけ進めます。
        /// </summary>
        /// <param name="timeMilliseconds">ミリ秒を単位とした、進める秒数。</param>
        public void Update(int timeMilliseconds)
        {
            this.AssertNotUpdating();

            if (timeMilliseconds < 0)
            {
                throw new ArgumentOutOfRangeException("timeMilliseconds");
            }

            this.updating = true;

            // Without a frame set, or without any positive duration, time is not accumulated and
            // the frame never changes. The positive duration also ensures that each pass of an
            // unlimited loop consumes time, so the while loop ends.
            if (this.frameSet != null && this.frameSet.HasDurations)
            {
                this.CurrentFrameTimeMilliseconds += timeMilliseconds;

                int overTimeMilliseconds;
                while (true)
                {
                    // A negative value means the time spent has passed the current frame's
                    // duration by that amount.
                    overTimeMilliseconds =
                        this.frameSet.GetDurationMilliseconds(this.currentFrameIndex) -
                        this.CurrentFrameTimeMilliseconds;

                    if (overTimeMilliseconds >= 0)
                    {
                        // 現在のフレームにあるまま
                        break;
                    }
                    else
                    {
                        bool hasNextFrame = this.HasNextFrame;
                        bool hasNextLoop = this.HasNextLoop;

                        // Example with durations 100 and 50, starting on frame 0: Update(120)
                        // gives a time of 120 and an excess of -20, so the index moves to 1 and 20
                        // ms carry over. Then 50 - 20 = 30 is not negative, so the loop stops on
                        // frame 1 at 20 ms.
                        if (hasNextFrame)
                        {
                            this.CurrentFrameIndex += 1;
                        }
                        else if (hasNextLoop)
                        {
                            this.CurrentFrameIndex = 0;

                            // Wraps are counted only under a limit; unlimited looping leaves
                            // CurrentLoopCount at 0.
                            if (this.loopCount > 0)
                            {
                                this.CurrentLoopCount += 1;
                            }
                        }

                        if (!hasNextFrame && !hasNextLoop)
                        {
                            // 次のフレームにもループにもいけない場合
                            // 終了する
                            this.CurrentFrameTimeMilliseconds += overTimeMilliseconds;
                            break;
                        }
                        else
                        {
                            // The excess carries into the new frame, so one large step can skip
                            // several frames in a single call.
                            this.CurrentFrameTimeMilliseconds = -overTimeMilliseconds;
                        }
                    }
                }
            }


            this.updating = false;
        }

        /// <summary>
        /// <see cref="CurrentFrameIndexChanged"/> イベントを発生させます。
        /// </summary>
        /// <param name="e">イベント情報。</param>
        protected virtual void OnCurrentFrameIndexChanged(EventArgs e)
        {
            if (this.CurrentFrameIndexChanged != null)
            {
                this.CurrentFrameIndexChanged(this, e);
            }
        }

        private void AssertNotUpdating()
        {
            if (this.updating)
            {
                throw new InvalidOperationException("The animation is now updating.");
            }
        }

        private void FrameSet_FrameSetChanged(object sender, EventArgs e)
        {
            // Throws if the frame set changes from a handler running inside Update, since
            // rewinding in the middle of a step is not allowed.
            this.AssertNotUpdating();

            this.Rewind();
        }
    }
}
