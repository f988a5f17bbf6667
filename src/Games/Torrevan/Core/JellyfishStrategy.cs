/*
 * Moves a jellyfish unit in pulses: a single timer fires UpdateUnit, which alternates between a
 * moving phase and a rest phase and sets how long the next phase lasts. The action field holds the
 * current phase. It starts at Unknown, the enum's default, so the first firing begins a move.
 */
using System;

using PeltaRia.Geometry;

namespace PeltaRia.Games.Torrevan.Core
{
    internal class JellyfishStrategy : IUnitStrategy
    {
        private Timer actionTimer;
        private JellyfishAction action;

        public Unit Unit { get; private set; }

        public JellyfishStrategy(Unit unit)
        {
            if (unit == null)
            {
                throw new ArgumentNullException("unit");
            }

            Unit = unit;
            actionTimer = new Timer();
            actionTimer.Fire += (sender, e) => UpdateUnit();
        }

        public void Update(double elapsedSeconds)
        {
            actionTimer.Update(elapsedSeconds);
        }

        /// <summary>
        /// A move lasts 0.8 to 1.0 seconds and turns the current heading by up to 15 degrees either
        /// way. Speed is 8 to 12 times SizeScaling, so 10 at scale 2 gives 20. Acceleration is set
        /// opposite to velocity so the push slows down. A rest lasts 0.2 to 0.4 seconds.
        /// </summary>
        private void UpdateUnit()
        {
            var random = GameCore.Instance.Random;

            switch (action)
            {
                case JellyfishAction.Unknown:
                case JellyfishAction.None:

                    action = JellyfishAction.Moving;
                    actionTimer.Seconds = random.Next(800, 1001) / 1000.0;

                    const int angleRange = 15;

                    Unit.Direction += Degrees.ToRadians(random.Next(-angleRange, angleRange + 1));
                    var speed = random.Next(8, 13) * Unit.SizeScaling;
                    var vx = speed * Math.Cos(Unit.Direction);
                    var vy = speed * Math.Sin(Unit.Direction);
                    Unit.Velocity = new Vector2(vx, vy);
                    Unit.Acceleration = -Unit.Velocity;
                    Unit.Animation.CurrentFrameIndex = 0;
                    break;

                case JellyfishAction.Moving:

                    action = JellyfishAction.None;
                    actionTimer.Seconds = random.Next(200, 401) / 1000.0;

                    // Frame 1 is shown only when the frame set has more than one frame, so a
                    // single-frame set keeps frame 0.
                    if (Unit.Animation.FrameSet.FrameCount > 1)
                    {
                        Unit.Animation.CurrentFrameIndex = 1;
                    }

                    break;
            }
        }

        private enum JellyfishAction
        {
            Unknown,
            None,
            Moving
        }
    }
}
