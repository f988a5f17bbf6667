/*
 * Drives a GraphicsDevice through TestDevice and checks its states. Clear opens a frame
 * (Rendering), Present closes it (Idle), and drawing outside a frame throws. A lost device skips
 * frames until Reset, and calls from a thread other than the test's are refused, except for the
 * finalizer's Dispose(false).
 */
using System;
using System.Reflection;
using System.Threading;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using Xunit;

namespace Torrevan.Tests
{
    public class GraphicsDeviceTests
    {
        // A device on a window draws frames, survives a simulated device loss and is reset.
        [Fact]
        public void FramesDeviceLostAndReset()
        {
            using (var d = new TestDevice())
            {
                var device = d.Device;
                device.Clear(Argb32Color.Black);
                Assert.Equal(GraphicsDeviceState.Rendering, device.State);
                device.Present();
                Assert.Equal(GraphicsDeviceState.Idle, device.State);

                // After a simulated loss, Clear and Present do not throw; Reset with new
                // parameters returns the device to Idle and applies the viewport size.
                device.DoDeviceLost();
                Assert.Equal(GraphicsDeviceState.LostNotReset, device.CheckCurrentState());
                device.Clear(Argb32Color.Black);   // skipped while lost
                device.Present();
                device.Reset(new GraphicsDeviceParameters { ViewportSize = new Vector2I(80, 60) });
                Assert.Equal(GraphicsDeviceState.Idle, device.CheckCurrentState());
                Assert.Equal(new Vector2I(80, 60), device.ViewportSize);
            }
        }

        [Fact]
        public void DrawingOutsideAFrameIsRejected()
        {
            using (var d = new TestDevice())
            using (var sprites = new SpriteBuffer { Device = d.Device })
            {
                // Present before any Clear, and a sprite Render with no frame open, both throw; so
                // does a second Clear inside the same frame.
                Assert.Throws<InvalidOperationException>(() => d.Device.Present());
                sprites.DrawRectangle(new Rectangle2I(1, 1), Argb32Color.White);
                Assert.Throws<InvalidOperationException>(() => sprites.Render());
                d.Device.Clear(Argb32Color.Black);
                Assert.Throws<InvalidOperationException>(() => d.Device.Clear(Argb32Color.Black));
            }
        }

        [Fact]
        public void OtherThreadsCannotDriveTheDevice()
        {
            using (var d = new TestDevice())
            {
                Exception deviceError = null;
                // Record.Exception keeps the exception inside the thread's own delegate, so the
                // test thread can assert on it after Join.
                var thread = new Thread(() => deviceError = Record.Exception(() => d.Device.CheckCurrentState()));
                thread.Start();
                thread.Join();
                Assert.IsType<InvalidOperationException>(deviceError);

                // The finalizer of a device left undisposed runs Dispose(false) on the collector's thread.
                thread = new Thread(() => deviceError = Record.Exception(() => typeof(GraphicsDevice)
                    .GetMethod("Dispose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d.Device, new object[] { false })));
                // This call must not throw even though it comes from a thread other than the
                // test's.
                thread.Start();
                thread.Join();
                Assert.Null(deviceError);
            }
        }
    }
}
