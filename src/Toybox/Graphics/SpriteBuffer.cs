using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Collects the sprites of a frame and hands them to a graphics device.
  /// </summary>
  /// <remarks>
  /// Each sprite is 4 vertices (top-left, top-right, bottom-left, bottom-right) at X = pixel x, Y = -pixel y, and
  /// 6 indices drawing them as 2 triangles, clockwise on screen.
  /// </remarks>
  public class SpriteBuffer : IDisposable {
    /// <summary>
    /// The maximum number of sprites that 16-bit indices can reach.
    /// </summary>
    private const int MaximumCount = 0x10000 / 4;

    /// <summary>
    /// The corners of the two triangles of a sprite.
    /// </summary>
    private static readonly int[] triangleCorners = { 0, 1, 2, 2, 1, 3 };

    private readonly List<SpriteBufferCommand> commands = new List<SpriteBufferCommand>();
    private readonly SpriteBufferCommandParameters commandParameters = new SpriteBufferCommandParameters();
    private IntPtr vertices;
    private IntPtr indices;
    private bool stateIssued;
    private Texture issuedTexture;
    private BlendMode issuedBlendMode;

    /// <summary>
    /// Gets or sets the device that <see cref="Render"/> draws on.
    /// </summary>
    public GraphicsDevice Device {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the texture of the sprites that are drawn next.
    /// </summary>
    public Texture Texture {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the blend mode of the sprites that are drawn next.
    /// </summary>
    public BlendMode BlendMode {
      get;
      set;
    }

    /// <summary>
    /// Gets the number of sprites.
    /// </summary>
    internal int Count {
      get;
      private set;
    }

    internal IList<SpriteBufferCommand> Commands {
      get { return this.commands; }
    }

    internal SpriteBufferCommandParameters CommandParameters {
      get { return this.commandParameters; }
    }

    internal IntPtr VertexBufferPointer {
      get { return this.vertices; }
    }

    internal IntPtr IndexBufferPointer {
      get { return this.indices; }
    }

    public unsafe SpriteBuffer() {
      this.BlendMode = BlendMode.Normal;
      this.vertices = Marshal.AllocHGlobal(MaximumCount * GraphicsDevice.VerticesPerSprite * sizeof(SpriteVertex));
      this.indices = Marshal.AllocHGlobal(MaximumCount * GraphicsDevice.IndicesPerSprite * sizeof(ushort));

      // Sprite i always uses the vertices 4i..4i+3, so the indices never change.
      var index = (ushort*)this.indices;
      for (var i = 0; i < MaximumCount * GraphicsDevice.IndicesPerSprite; i++) {
        index[i] = (ushort)(i / GraphicsDevice.IndicesPerSprite * GraphicsDevice.VerticesPerSprite + triangleCorners[i % GraphicsDevice.IndicesPerSprite]);
      }
    }

    ~SpriteBuffer() {
      this.Dispose(false);
    }

    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Draws the source bounds of the texture stretched onto the destination bounds.
    /// </summary>
    /// <param name="destinationBounds">The bounds on screen, in pixels.</param>
    /// <param name="sourceBounds">The bounds in the texture, in texels.</param>
    /// <param name="color">The color the texture is multiplied by.</param>
    public void Draw(Rectangle2I destinationBounds, Rectangle2I sourceBounds, Argb32Color color) {
      this.Add(this.Texture, destinationBounds, sourceBounds, color, Matrix3F.Identity);
    }

    /// <summary>
    /// Draws the source bounds of the texture onto the destination bounds, rotated about a point.
    /// </summary>
    /// <param name="destinationBounds">The bounds on screen before the rotation, in pixels.</param>
    /// <param name="sourceBounds">The bounds in the texture, in texels.</param>
    /// <param name="color">The color the texture is multiplied by.</param>
    /// <param name="origin">The center of the rotation, relative to the location of the destination bounds.</param>
    /// <param name="angleInRadians">The angle; a positive angle turns counter-clockwise on screen.</param>
    public void Draw(Rectangle2I destinationBounds, Rectangle2I sourceBounds, Argb32Color color, Vector2I origin, double angleInRadians) {
      // The vertices have y upward, where the rotation matrix turns counter-clockwise.
      var center = destinationBounds.Location + origin;
      var transform = Matrix3F.CreateTranslation(-center.X, center.Y)
        * Matrix3F.CreateRotation(angleInRadians)
        * Matrix3F.CreateTranslation(center.X, -center.Y);
      this.Add(this.Texture, destinationBounds, sourceBounds, color, transform);
    }

    /// <summary>
    /// Draws a solid rectangle, whatever the current texture is.
    /// </summary>
    /// <param name="bounds">The bounds on screen, in pixels.</param>
    /// <param name="color">The color.</param>
    public void DrawRectangle(Rectangle2I bounds, Argb32Color color) {
      this.Add(null, bounds, Rectangle2I.Zero, color, Matrix3F.Identity);
    }

    /// <summary>
    /// Hands the sprites to the device, if there is one, and starts the next batch.
    /// </summary>
    public void Render() {
      if (this.Device != null) {
        this.Device.DrawSprites(this);
        this.Device.DebugInformation.SpriteCount += this.Count;
      }

      // The next batch issues its texture and blend mode again: a device reset forgets them.
      this.Count = 0;
      this.commands.Clear();
      this.commandParameters.Clear();
      this.stateIssued = false;
    }

    /// <summary>
    /// Releases the vertex and index memory.
    /// </summary>
    /// <param name="disposing">true if Dispose method was called explicitly.</param>
    protected virtual void Dispose(bool disposing) {
      Marshal.FreeHGlobal(this.vertices);
      Marshal.FreeHGlobal(this.indices);
      this.vertices = IntPtr.Zero;
      this.indices = IntPtr.Zero;
    }

    private unsafe void Add(Texture texture, Rectangle2I destinationBounds, Rectangle2I sourceBounds, Argb32Color color, Matrix3F transform) {
      if (this.Count == MaximumCount) {
        throw new InvalidOperationException("Too many sprites.");
      }

      if (!this.stateIssued || texture != this.issuedTexture) {
        this.commands.Add(new SpriteBufferCommand(SpriteBufferCommandOperation.SetTexture, this.commandParameters.AddTexture(texture)));
        this.issuedTexture = texture;
      }
      if (!this.stateIssued || this.BlendMode != this.issuedBlendMode) {
        this.commands.Add(new SpriteBufferCommand(SpriteBufferCommandOperation.SetBlendMode, (int)this.BlendMode));
        this.issuedBlendMode = this.BlendMode;
      }
      this.stateIssued = true;

      var last = this.commands[this.commands.Count - 1];
      if (last.Operation == SpriteBufferCommandOperation.DrawSegments) {
        this.commandParameters.ExtendSegment(last.Parameter);
      }
      else {
        this.commands.Add(new SpriteBufferCommand(SpriteBufferCommandOperation.DrawSegments, this.commandParameters.AddSegment(this.Count)));
      }

      var textureSize = (texture != null) ? texture.Size : new Vector2I(1, 1);
      var vertex = (SpriteVertex*)this.vertices + this.Count * GraphicsDevice.VerticesPerSprite;
      for (var i = 0; i < GraphicsDevice.VerticesPerSprite; i++) {
        var right = (i & 1) != 0;
        var bottom = (i & 2) != 0;
        var position = new Vector2F(
          right ? destinationBounds.X2 : destinationBounds.X1,
          -(bottom ? destinationBounds.Y2 : destinationBounds.Y1)) * transform;
        vertex[i] = new SpriteVertex {
          X = position.X,
          Y = position.Y,
          Z = 0.0f,
          Color = color.Argb,
          TextureU = (float)(right ? sourceBounds.X2 : sourceBounds.X1) / textureSize.X,
          TextureV = (float)(bottom ? sourceBounds.Y2 : sourceBounds.Y1) / textureSize.Y,
        };
      }
      this.Count++;
    }
  }
}
