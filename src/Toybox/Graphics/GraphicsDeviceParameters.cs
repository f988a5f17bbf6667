using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Represents the parameters of a graphics device.
  /// </summary>
  public struct GraphicsDeviceParameters {
    /// <summary>
    /// Gets or sets the size of viewport, in pixels.
    /// </summary>
    public Vector2I ViewportSize {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets whether to use the stencil buffer.
    /// </summary>
    public bool UseStencil {
      get;
      set;
    }
  }
}
