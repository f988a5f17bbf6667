namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Counts what sprite buffers handed to a device since the frame began.
  /// </summary>
  public class SpriteBufferDebugInformation {
    /// <summary>
    /// Gets the number of sprites.
    /// </summary>
    public int SpriteCount {
      get;
      internal set;
    }

    /// <summary>
    /// Sets the counts to zero.
    /// </summary>
    public void Reset() {
      this.SpriteCount = 0;
    }
  }
}
