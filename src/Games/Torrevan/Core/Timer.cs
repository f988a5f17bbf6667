/*
 * Counts seconds while enabled and raises Fire when the count reaches Seconds, then counts again
 * from zero; its owner drives it by calling Update each step.
 */
using System;

namespace PeltaRia.Games.Torrevan.Core
{

    internal class Timer
    {

        private double seconds;
        private double currentSeconds;


        public bool Enabled { get; set; }

        public double Seconds
        {
            get
            {
                return this.seconds;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.seconds = value;
            }
        }
        
        public double CurrentSeconds
        {
            get
            {
                return this.currentSeconds;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.currentSeconds = value;
            }
        }


        public event EventHandler Fire;


        public Timer()
        {
            this.Enabled = true;
        }


        /// <summary>
        /// Fires at most once per call and drops overshoot: with Seconds 1 and steps of 0.4, the
        /// third call reaches 1.2, fires and restarts at 0, not 0.2.
        /// </summary>
        public void Update(double elapsedSeconds)
        {
            if (this.Enabled)
            {
                this.currentSeconds += elapsedSeconds;
                if (this.currentSeconds >= this.seconds)
                {
                    this.OnFire(EventArgs.Empty);
                    // Zeroing after the handler means a handler that reschedules or re-enables
                    // this timer still restarts it from zero.
                    this.currentSeconds = 0;
                }
            }
        }

        protected virtual void OnFire(EventArgs e)
        {
            if (this.Fire != null)
            {
                this.Fire(this, e);
            }
        }

    }

}
