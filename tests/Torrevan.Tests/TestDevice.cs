using System;
using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Windows;

namespace Torrevan.Tests
{
    /// <summary>
    /// A graphics device on a real window (a Form under Xvfb) owned by the calling thread.
    /// Dispose it on that thread.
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

        /// <summary>
        /// The screen rectangle of a sprite in the buffer, read back from its vertices.
        /// </summary>
        public static unsafe Rectangle2I Target(SpriteBuffer sprites, int sprite)
        {
            var v = (SpriteVertex*)sprites.VertexBufferPointer + sprite * 4;
            return Rectangle2I.FromVertices((int)v[0].X, (int)-v[0].Y, (int)v[3].X, (int)-v[3].Y);
        }

        /// <summary>
        /// The texel rectangle of a sprite in the buffer, read back from its texture coordinates.
        /// </summary>
        public static unsafe Rectangle2I Source(SpriteBuffer sprites, int sprite, Texture texture)
        {
            var v = (SpriteVertex*)sprites.VertexBufferPointer + sprite * 4;
            return Rectangle2I.FromVertices(
                (int)Math.Round(v[0].TextureU * texture.Size.X), (int)Math.Round(v[0].TextureV * texture.Size.Y),
                (int)Math.Round(v[3].TextureU * texture.Size.X), (int)Math.Round(v[3].TextureV * texture.Size.Y));
        }
    }
}
