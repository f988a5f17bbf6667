/*
 * Drifts a marine-snow unit with the same two-timer scheme as the bubble strategy, but with a base
 * heading of 270 degrees. One timer re-rolls heading and velocity, the other re-rolls the alpha of
 * a white color. Each handler writes its next random interval back onto its timer.
 */
using System;

using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core
{
    internal class MarineSnowStrategy : IUnitStrategy
    {
        private Timer directionTimer;
        private Timer colorTimer;

        public Unit Unit { get; private set; }

        public MarineSnowStrategy(Unit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            Unit = unit;
            directionTimer = new Timer();
            directionTimer.Fire += (sender, e) => UpdateDirection(sender as Timer);
            colorTimer = new Timer();
            colorTimer.Fire += (sender, e) => UpdateColor(sender as Timer);
        }

        public void Update(double elapsedSeconds)
        {
            directionTimer.Update(elapsedSeconds);
            colorTimer.Update(elapsedSeconds);
        }

        /// <summary>
        /// Heading runs from 255 to 285 degrees and speed from 16 to 24, whatever the SizeScaling.
        /// The next roll is set 0.5 to 1.999 seconds out.
        /// </summary>
        private void UpdateDirection(Timer timer)
        {
            var random = GameCore.Instance.Random;
            const int baseAngle = 270;
            const int angleRange = 15;

            Unit.Direction = Degrees.ToRadians(random.Next(baseAngle - angleRange, baseAngle + angleRange + 1));

            var speed = random.Next(16, 25);
            var vx = speed * Math.Cos(Unit.Direction);
            var vy = speed * Math.Sin(Unit.Direction);
            Unit.Velocity = new Vector2(vx, vy);

            timer.Seconds = random.Next(500, 2000) / 1000.0;
        }

        /// <summary>
        /// Alpha runs from 40 to 200, and the next change is set 0.2 to 0.799 seconds out.
        /// </summary>
        private void UpdateColor(Timer timer)
        {
            var random = GameCore.Instance.Random;

            Unit.Color = Media.Argb32Color.FromArgb((byte)random.Next(40, 200 + 1), 255, 255, 255);

            timer.Seconds = random.Next(200, 800) / 1000.0;
        }
    }
}
