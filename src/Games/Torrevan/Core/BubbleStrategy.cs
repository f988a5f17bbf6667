/*
 * Drives a bubble unit with two separate timers that Update advances by the frame's elapsed time.
 * One timer re-rolls heading and velocity, the other re-rolls the alpha of a white color. Each
 * handler writes a new random Seconds value back onto its own timer.
 */
using System;

using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core
{
    internal class BubbleStrategy : IUnitStrategy
    {
        private Timer directionTimer;
        private Timer colorTimer;

        public Unit Unit { get; private set; }

        public BubbleStrategy(Unit unit)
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
        /// Heading is drawn from 75 to 105 degrees, because Random.Next excludes its upper bound. A
        /// unit with SizeScaling above 1 always moves at 96, and any other unit at 64 to 96. The
        /// next roll is set 0.020 to 0.079 seconds out.
        /// </summary>
        private void UpdateDirection(Timer timer)
        {
            var random = GameCore.Instance.Random;
            const int baseAngle = 90;
            const int angleRange = 15;

            Unit.Direction = Degrees.ToRadians(random.Next(baseAngle - angleRange, baseAngle + angleRange + 1));

            var speed = Unit.SizeScaling > 1 ? 96 : random.Next(64, 96 + 1);
            var vx = speed * Math.Cos(Unit.Direction);
            var vy = speed * Math.Sin(Unit.Direction);
            Unit.Velocity = new Vector2(vx, vy);

            timer.Seconds = random.Next(20, 80) / 1000.0;
        }

        /// <summary>
        /// Alpha runs from 40 to 200 on white, and the next change is set 0.050 to 0.499 seconds
        /// out.
        /// </summary>
        private void UpdateColor(Timer timer)
        {
            var random = GameCore.Instance.Random;

            Unit.Color = Media.Argb32Color.FromArgb((byte)random.Next(40, 200 + 1), 255, 255, 255);

            timer.Seconds = random.Next(50, 500) / 1000.0;
        }
    }
}
