/*
 * Hands out one shared instance that reads the Stopwatch counter. An elapsed time in seconds is
 * the difference of two TickCount values divided by TicksPerSecond: 5,000,000 ticks at a frequency
 * of 10,000,000 give 0.5 seconds.
 */
using System.Diagnostics;

namespace PeltaRia.Win32 {
    /// <summary>
    /// 高分解能のタイマーカウンタを表現します。
    /// </summary>
    public class TimeCounter {
        private static readonly TimeCounter instance = new TimeCounter();

        /// <summary>
        /// 唯一のインスタンスを取得します。
        /// </summary>
        public static TimeCounter Instance {
            get { return instance; }
        }

        /// <summary>
        /// 現在のカウンタ値を取得します。
        /// </summary>
        public long TickCount {
            get { return Stopwatch.GetTimestamp(); }
        }

        /// <summary>
        /// 1 秒あたりのカウント数を取得します。
        /// </summary>
        public long TicksPerSecond {
            get { return Stopwatch.Frequency; }
        }

        /// <summary>
        /// The private constructor leaves Instance as the only way to get a counter.
        /// </summary>
        private TimeCounter() {
        }
    }
}
