using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Represents a render target for <see cref="GraphicsDevice.RenderTarget"/>.
  /// </summary>
  public class GraphicsBuffer {
    /// <summary>
    /// Gets or sets the target texture (a render target in the device pool); null is the back buffer.
    /// </summary>
    public Texture Texture {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the color the target is cleared with when it is bound.
    /// </summary>
    public Argb32Color BackgroundColor {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the viewport size used while the target is bound.
    /// </summary>
    public Vector2I Size {
      get;
      set;
    }
  }
}
