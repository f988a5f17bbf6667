/*
 * Paces a loop that polls BeginFrame. BeginFrame returns true once per frame interval, timed by a
 * stopwatch started at construction, and EndFrame counts the frames that were completed.
 */
using System;
using System.Diagnostics;

namespace PeltaRia.Media
{
    /// <summary>
    /// 目標のフレームレートでフレームの時刻を決め、描画したフレームを数えるタイマです。
    /// </summary>
    public class FrameTimer
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();

        /// <summary>
        /// Starts at zero, so the first BeginFrame always returns true.
        /// </summary>
        private double nextFrameSeconds;

        /// <summary>
        /// 目標のフレームレートを取得または設定します。
        /// </summary>
        /// <value>1 秒あたりのフレーム数。</value>
        public int TargetFramesPerSecond
        {
            get;
            set;
        }

        /// <summary>
        /// 目標のフレームレートでの 1 フレームの時間を取得します。
        /// </summary>
        /// <value>1 フレームの秒数。</value>
        public double TargetFrameSeconds
        {
            get
            {
                // The rate defaults to 0, which makes this positive infinity; BeginFrame then
                // returns true once and never again.
                return 1.0 / this.TargetFramesPerSecond;
            }
        }

        /// <summary>
        /// 描画したフレームの数を取得します。
        /// </summary>
        /// <value>描画したフレームの数。</value>
        public int FrameCount
        {
            get;
            private set;
        }

        /// <summary>
        /// フレームの時刻になっていれば、その次のフレームの時刻を決めます。
        /// 1 フレーム以上遅れている場合は、遅れを取り戻さずに今から 1 フレーム後にします。
        /// </summary>
        /// <returns>フレームの時刻になっていれば <c>true</c>。まだ待つ場合は <c>false</c>。</returns>
        public bool BeginFrame()
        {
            double now = this.stopwatch.Elapsed.TotalSeconds;

            if (now < this.nextFrameSeconds)
            {
                return false;
            }

            // Advancing from the previous target rather than from now keeps small delays from
            // making the schedule drift.
            this.nextFrameSeconds += this.TargetFrameSeconds;

            if (this.nextFrameSeconds <= now)
            {
                // Example at 60 fps: a call at 0.050 s with a target of 0.0167 finds the next
                // target, 0.0333, already past, so the target becomes 0.0667.
                this.nextFrameSeconds = now + this.TargetFrameSeconds;
            }

            return true;
        }

        /// <summary>
        /// フレームを描画し終えたことを記録します。
        /// </summary>
        public void EndFrame()
        {
            this.FrameCount++;
        }
    }
}
