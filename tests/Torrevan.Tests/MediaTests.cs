/*
 * Covers image reading, colour packing and blending, clipped bitmap copy and fill, and Animation
 * timing. The timing tests check frame changes, loop limits, rewinds on a changed frame set and
 * the rule against changes during Update. Animate builds an animation from a list of frame
 * durations for these tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PeltaRia.Geometry;
using PeltaRia.Media;
using Xunit;

namespace Torrevan.Tests
{
    public class MediaTests
    {
        // An .argb stream is big-endian width, height, then width*height pixels as A,R,G,B.
        [Fact]
        public void ReadsAnArgbImage()
        {
            // The first eight bytes give the 2 by 1 size the next assert expects; the two
            // four-byte groups are the pixels in row order.
            var bytes = new byte[] { 0, 0, 0, 2, 0, 0, 0, 1, 0xFF, 0xFF, 0, 0, 0x80, 0, 0xFF, 0 };
            var bitmap = Argb32Image.FromStream(new MemoryStream(bytes));
            Assert.Equal(new Vector2I(2, 1), bitmap.Size);
            Assert.Equal(Argb32Color.Red, bitmap.GetPixel(new Vector2I(0, 0)));
            Assert.Equal(Argb32Color.FromArgb(0x80, 0, 0xFF, 0), bitmap.GetPixel(new Vector2I(1, 0)));
        }

        [Fact]
        public void ColoursPackAsAarrggbb()
        {
            // Alpha 128 is 0x80 in the top byte; the cast is unchecked because 0x80FFFFFF is above
            // int.MaxValue.
            Assert.Equal(unchecked((int)0x80FFFFFF), Argb32Color.FromArgb(128, Argb32Color.White).Argb);
            // At 0.5 each channel is the midpoint: (22+10)/2=16, (64+32)/2=48, (130+60)/2=95.
            Assert.Equal(Argb32Color.FromRgb(16, 48, 95), LinearGradient.GetColor(Argb32Color.FromRgb(22, 64, 130), Argb32Color.FromRgb(10, 32, 60), 0.5));
        }

        [Fact]
        public void BitmapCopyAndFillClipToBothBitmaps()
        {
            var source = new Argb32Bitmap(new Vector2I(3, 2));
            source.Fill(Argb32Color.Red, new Rectangle2I(-5, -5, 20, 20));
            source.SetPixel(new Vector2I(2, 1), Argb32Color.Lime);
            var target = new Argb32Bitmap(new Vector2I(4, 1));
            // Only the 3 by 1 overlap is copied, which is row 0's three reds; the lime pixel in
            // row 1 falls outside it, and target column 3 stays 0.
            target.Copy(source);
            Assert.Equal(new[] { Argb32Color.Red.Argb, Argb32Color.Red.Argb, Argb32Color.Red.Argb, 0 }, target.Pixels);
            var same = new Argb32Bitmap(new Vector2I(3, 2));
            same.Copy(source);
            Assert.Equal(source.Pixels, same.Pixels);
            Assert.Throws<ArgumentOutOfRangeException>(() => target.GetPixel(new Vector2I(0, 1)));
        }

        static Animation Animate(bool loop, int loopCount, params int[] durations)
        {
            var frames = new AnimationFrameSet { FrameCount = durations.Length };
            for (int i = 0; i < durations.Length; i++) frames.SetDurationMilliseconds(i, durations[i]);
            return new Animation { FrameSet = frames, Loop = loop, LoopCount = loopCount };
        }

        // Frames step by their durations; an endless loop wraps to frame 0.
        [Fact]
        public void AnimationStepsThroughFrames()
        {
            var animation = Animate(true, 0, 100, 100, 100);
            var changes = new List<int>();
            animation.CurrentFrameIndexChanged += (s, e) => changes.Add(animation.CurrentFrameIndex);
            // Of 250 ms, 100 moves to frame 1 and 200 to frame 2, with 50 left. Adding 100 passes
            // frame 2's end and wraps to frame 0 with 50 over. The event fires once per step, not
            // once per Update.
            animation.Update(250);
            animation.Update(100);
            Assert.Equal(new[] { 1, 2, 0 }, changes);
            Assert.Equal(50, animation.CurrentFrameTimeMilliseconds);
        }

        [Fact]
        public void AnimationStopsOnTheLastFrame()
        {
            var once = Animate(false, 0, 100, 200);
            // Without looping, the clock stops at the end of the last frame: index 1, with the
            // time clamped to its 200 ms.
            once.Update(1000);
            Assert.Equal(new[] { 1, 200 }, new[] { once.CurrentFrameIndex, once.CurrentFrameTimeMilliseconds });

            var counted = Animate(true, 2, 100, 100);
            counted.Update(10000);
            Assert.Equal(new[] { 1, 2 }, new[] { counted.CurrentFrameIndex, counted.CurrentLoopCount });
        }

        [Fact]
        public void AnimationRules()
        {
            var animation = Animate(true, 0, 100, 100);
            animation.Update(150);
            animation.FrameSet.SetDurationMilliseconds(0, 50); // a changed frame set rewinds
            Assert.Equal(new[] { 0, 0 }, new[] { animation.CurrentFrameIndex, animation.CurrentFrameTimeMilliseconds });

            Assert.Throws<ArgumentOutOfRangeException>(() => animation.CurrentFrameIndex = 2);
            Assert.Throws<ArgumentOutOfRangeException>(() => animation.Update(-1));
            animation.CurrentFrameIndexChanged += (s, e) => animation.Loop = false;
            // With frame 0 now 50 ms long, 60 ms crosses into frame 1; the change event then sets
            // Loop inside Update, and that throws.
            Assert.Throws<InvalidOperationException>(() => animation.Update(60)); // no changes while updating

            var still = Animate(true, 0, 0, 0); // no durations: Update does not move
            still.Update(1000);
            Assert.Equal(0, still.CurrentFrameIndex);
        }
    }
}
