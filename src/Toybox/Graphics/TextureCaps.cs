/*
 * Holds a device's texture limits copied from a native caps record; Texture.Reset uses them to pad
 * image sizes to powers of two or squares and to reject oversized ones.
 */
using System;
using PeltaRia.Geometry;

namespace PeltaRia.Toybox.Graphics {
  public sealed class TextureCaps {
    public Boolean NonPowerOfTwo {
      get;
      private set;
    }

    public Boolean NonSquare {
      get;
      private set;
    }

    public Vector2I MaximumSize {
      get;
      private set;
    }

    internal TextureCaps(ToyboxTextureCaps source) {
      this.NonPowerOfTwo = source.NonPowerOfTwo;
      this.NonSquare = source.NonSquare;
      this.MaximumSize = new Vector2I((Int32)source.MaximumSizeX, (Int32)source.MaximumSizeY);
    }
  }
}
