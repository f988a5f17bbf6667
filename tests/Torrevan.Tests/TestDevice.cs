using System;
using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Windows;

namespace Torrevan.Tests
{
    /// <summary>
    /// A graphics device on a real window (a Form under Xvfb) owned by the calling thread.
    /// Always dispose it on that thread: the device's finalizer asserts the owning thread.
    /// </summary>
    internal sealed class TestDevice : IDisposable
    {
        public static readonly GraphicsDeviceParameters Parameters = new GraphicsDeviceParameters { ViewportSize = new Vector2I(160, 120) };

        public readonly Form Form = new Form();
        public readonly WindowContext Context;
        public readonly GraphicsDevice Device;

        public TestDevice()
        {
            this.Context = new WindowContext(this.Form.Handle);
            this.Device = new GraphicsDevice(this.Context, Parameters);
        }

        public void Dispose()
        {
            this.Device.Dispose();
            this.Form.Dispose();
        }
    }
}
