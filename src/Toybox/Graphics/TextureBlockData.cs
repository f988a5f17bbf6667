using System;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Represents the locked contents of a texture.
  /// </summary>
  public class TextureBlockData {
    /// <summary>
    /// Gets the address of the first pixel of the locked bounds.
    /// </summary>
    public IntPtr Bits {
      get;
      private set;
    }

    /// <summary>
    /// Gets the number of bytes from one row of pixels to the next.
    /// </summary>
    public int Stride {
      get;
      private set;
    }

    /// <summary>
    /// Gets the locked bounds in texture coordinates.
    /// </summary>
    public Rectangle2I Bounds {
      get;
      private set;
    }

    internal TextureBlockData(Rectangle2I bounds, ToyboxTextureData data) {
      this.Bounds = bounds;
      this.Bits = data.Bits;
      this.Stride = data.Stride;
    }
  }
}
