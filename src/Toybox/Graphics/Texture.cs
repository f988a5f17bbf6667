using System;
using System.Runtime.InteropServices;
using System.Security;
using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.Toybox.Graphics {
  /// <summary>
  /// Provides a texture management service.
  /// </summary>
  public class Texture : IDisposable {
    private bool disposed;
    private IntPtr nativeInstance;
    private Vector2I size;
    private Rectangle2I textureBounds;
    private Vector2I imageSize;
    private bool locked;

    public GraphicsDevice Device {
      get;
      private set;
    }

    /// <summary>
    /// Gets the internal texture size.
    /// </summary>
    public Vector2I Size {
      get { return size; }
    }

    /// <summary>
    /// Gets the specified image size in this texture.
    /// </summary>
    public Vector2I ImageSize {
      get { return imageSize; }
    }

    /// <summary>
    /// Gets the texture usage.
    /// </summary>
    public TextureUsage Usage {
      get;
      private set;
    }

    /// <summary>
    /// Gets the texture pool.
    /// </summary>
    public TexturePool Pool {
      get;
      private set;
    }

    /// <summary>
    /// Gets whether to be able to lock.
    /// </summary>
    public bool IsLockable {
      get {
        switch (this.Pool) {
          case TexturePool.Device:
            return this.Usage == TextureUsage.Dynamic;
          case TexturePool.Managed:
          case TexturePool.SystemMemory:
            return true;
          default:
            return false;
        }
      }
    }

    internal IntPtr NativeInstancePointer {
      get {
        try {
          return nativeInstance;
        }
        finally {
          GC.KeepAlive(this);
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the Texture class with specified imageSize.
    /// </summary>
    /// <param name="device">The graphics device.</param>
    /// <param name="imageSize">The image size.</param>
    public Texture(GraphicsDevice device, Vector2I imageSize)
      : this(device, imageSize, TextureUsage.None, TexturePool.Managed) {
    }

    /// <summary>
    /// Initializes a new instance of the Texture class with specified imageSize, usage and pool.
    /// </summary>
    /// <param name="device">The graphics device.</param>
    /// <param name="imageSize">The image size.</param>
    /// <param name="usage">The texture usage.</param>
    /// <param name="pool">The texture pooling kind.</param>
    public Texture(GraphicsDevice device, Vector2I imageSize, TextureUsage usage, TexturePool pool) {
      this.Reset(device, imageSize, usage, pool);
    }

    ~Texture() {
      this.Dispose(false);
    }

    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    public void Reset(GraphicsDevice device, Vector2I imageSize, TextureUsage usage, TexturePool pool) {
      this.AssertNotDisposed();
      this.AssertNotLocked();

      if (device == null) {
        throw new ArgumentNullException("device");
      }
      if (imageSize.X <= 0 || imageSize.Y <= 0) {
        throw new ArgumentOutOfRangeException("imageSize");
      }
      var maximumSize = device.TextureCaps.MaximumSize;
      if (imageSize.X > maximumSize.X || imageSize.Y > maximumSize.Y) {
        throw new ArgumentOutOfRangeException("imageSize");
      }

      this.DisposeNativeInstance();

      this.Device = device;
      this.imageSize = imageSize;
      this.size = imageSize;
      if (!device.TextureCaps.NonPowerOfTwo) {
        this.size = GetPowerOfTwo(this.size);
      }
      if (!device.TextureCaps.NonSquare) {
        this.size = GetSquare(this.size);
      }
      if (this.size.X > maximumSize.X || this.size.Y > maximumSize.Y) {
        throw new InvalidOperationException("Cannot create a texture.");
      }
      this.textureBounds = new Rectangle2I(this.size);

      if (usage == TextureUsage.Dynamic
        && pool != TexturePool.Device
        && pool != TexturePool.SystemMemory) {
        throw new ArgumentException("Invalid value.", "pool");
      }

      this.Usage = usage;
      this.Pool = pool;

      this.nativeInstance = NativeMethods.Toybox_Texture_New();
      if (this.nativeInstance == IntPtr.Zero) {
        throw new InvalidOperationException("Cannot create a texture.");
      }
      var hr = NativeMethods.Toybox_Texture_Reset(
        this.nativeInstance,
        device.NativeInstancePointer,
        ref this.size,
        (UInt32)usage,
        GetNativeTexturePool(pool));
      if (HResultUtil.Failed(hr)) {
        throw new InvalidOperationException("Cannot create a texture.");
      }
    }

    /// <summary>
    /// Clear texture with specified color.
    /// </summary>
    /// <param name="color">A color to clear.</param>
    public unsafe void Clear(Argb32Color color) {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();
      this.AssertIsLockable();
      this.AssertNotLocked();

      var data = this.Lock();
      try {
        if (data != null) {
          var target = (Int32*)data.Bits;
          var targetStride = data.Stride / 4;

          var rectangle = new Rectangle2I(this.imageSize);
          rectangle.Scan((point) => {
            target[point.X + point.Y * targetStride] = color.Argb;
          });
        }
      }
      finally {
        this.Unlock();
      }
    }

    /// <summary>
    /// Lock the texture contents and returns a texture block information.
    /// </summary>
    /// <returns>
    /// The texture block data.
    /// If this texture can not be locked, then this function returns null.
    /// </returns>
    public TextureBlockData Lock() {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();
      this.AssertIsLockable();
      this.AssertNotLocked();
      return this.LockCore(ref this.textureBounds);
    }

    /// <summary>
    /// Lock the texture contents with specified bounds and returns a texture block information.
    /// </summary>
    /// <param name="bounds">The lock bounds.</param>
    /// <returns>
    /// The texture block data.
    /// If this texture can not be locked, then this function returns null.
    /// </returns>
    public TextureBlockData Lock(Rectangle2I bounds) {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();
      this.AssertIsLockable();
      this.AssertNotLocked();

      bounds.Intersect(this.textureBounds);
      if (bounds.IsEmpty) {
        return null;
      }
      return this.LockCore(ref bounds);
    }

    /// <summary>
    /// Unlock the texture contents.
    /// </summary>
    public void Unlock() {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();

      if (this.locked) {
        var hr = NativeMethods.Toybox_Texture_Unlock(this.nativeInstance);
        if (HResultUtil.Succeeded(hr)) {
          this.locked = false;
        }
      }
    }

    /// <summary>
    /// Change the texture contents to the specified data.
    /// </summary>
    /// <param name="data">The modifying value.</param>
    public void SetData(Byte[] data) {
      this.SetData(data, this.textureBounds);
    }

    /// <summary>
    /// Change the texture contents to the specified data.
    /// </summary>
    /// <param name="data">The modifying value.</param>
    /// <param name="bounds">The modifying bounds.</param>
    public unsafe void SetData(Byte[] data, Rectangle2I bounds) {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();
      this.AssertIsLockable();
      this.AssertNotLocked();

      if (data == null) {
        throw new ArgumentNullException("data");
      }

      bounds.Intersect(this.textureBounds);
      if (bounds.IsEmpty) {
        return;
      }

      if (data.Length < bounds.SizeX * Argb32Color.Size * bounds.SizeY) {
        throw new ArgumentException("Invalid data length.", "data");
      }

      var textureData = this.LockCore(ref bounds);
      try {
        if (textureData != null) {
          var rowSize = bounds.SizeX * Argb32Color.Size;

          var target = (Byte*)textureData.Bits;

          var index = 0;
          for (var y = 0; y < bounds.SizeY; y++) {
            for (var x = 0; x < rowSize; x++) {
              target[x] = data[index + x];
            }
            target += textureData.Stride;
            index += rowSize;
          }
        }
      }
      finally {
        this.Unlock();
      }
    }

    public void Update(Texture source, Rectangle2I bounds) {
      this.AssertNotDisposed();
      this.AssertNativeInstanceIsNotZero();
      this.AssertNotLocked();
      if (this.Pool != TexturePool.Device) {
        throw new InvalidOperationException("Invalid pool type.");
      }
      if (source == null) {
        throw new ArgumentNullException("source");
      }
      if (source.Pool != TexturePool.SystemMemory) {
        throw new ArgumentException("Invalid pool type.", "source");
      }
      if (source == this) {
        return;
      }
      if (source.size != this.size) {
        throw new ArgumentException("Invalid size.", "source");
      }
      bounds.Intersect(this.textureBounds);
      if (bounds.IsEmpty) {
        return;
      }

      var targetLocation = bounds.Location;
      this.Device.UpdateSurface(source, ref bounds, this, ref targetLocation);
    }

    /// <summary>
    /// Releases the resources.
    /// </summary>
    /// <param name="disposing">
    /// If true, then also release the managed resources;
    /// otherwise, only the unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing) {
      this.DisposeNativeInstance();
      this.disposed = true;
    }

    /// <summary>
    /// Assert!(!disposed).
    /// </summary>
    protected void AssertNotDisposed() {
      if (this.disposed) {
        throw new ObjectDisposedException(null);
      }
    }

    /// <summary>
    /// Assert!(nativeInstance != 0).
    /// </summary>
    protected void AssertNativeInstanceIsNotZero() {
      if (this.nativeInstance == IntPtr.Zero) {
        throw new InvalidOperationException("Not initialized.");
      }
    }

    /// <summary>
    /// Assert!(IsLockable).
    /// </summary>
    protected void AssertIsLockable() {
      if (!this.IsLockable) {
        throw new InvalidOperationException("Texture is not lockable.");
      }
    }

    /// <summary>
    /// Assert!(!locked).
    /// </summary>
    protected void AssertNotLocked() {
      if (this.locked) {
        throw new InvalidOperationException("Texture is locking.");
      }
    }

    private void DisposeNativeInstance() {
      if (this.nativeInstance != IntPtr.Zero) {
        NativeMethods.Toybox_Texture_Delete(this.nativeInstance);
        this.nativeInstance = IntPtr.Zero;
      }
    }

    private TextureBlockData LockCore(ref Rectangle2I bounds) {
      var nativeBounds = new ToyboxRectangle(ref bounds);
      ToyboxTextureData data;
      var hr = NativeMethods.Toybox_Texture_Lock(this.nativeInstance, ref nativeBounds, out data);
      if (HResultUtil.Succeeded(hr) && data.Bits != IntPtr.Zero) {
        this.locked = true;
        return new TextureBlockData(bounds, data);
      }
      return null;
    }

    /// <summary>
    /// Create a new texture instance from an Argb32Bitmap type.
    /// </summary>
    /// <param name="device">The device that is used to drawing.</param>
    /// <param name="source">The source image.</param>
    /// <returns>
    /// A new texture instance that consists the image.
    /// </returns>
    public static unsafe Texture FromBitmap(GraphicsDevice device, Argb32Bitmap source) {
      if (device == null) {
        throw new ArgumentNullException("device");
      }
      if (source == null) {
        throw new ArgumentNullException("source");
      }

      var imageSize = source.Size;
      var texture = new Texture(device, imageSize);
      var data = texture.Lock();
      try {
        if (data != null) {
          var sourceBuffer = source.Pixels;

          var target = (Int32*)data.Bits;
          var sourceStride = imageSize.X;
          var targetStride = data.Stride / 4;

          var rectangle = new Rectangle2I(imageSize);
          rectangle.Scan((point) => {
            target[point.X + point.Y * targetStride] = sourceBuffer[point.X + point.Y * sourceStride];
          });
        }
      }
      finally {
        texture.Unlock();
      }

      return texture;
    }

    private static Vector2I GetPowerOfTwo(Vector2I value) {
      var x = BitUtil.GetNextHighestPowerOfTwo(value.X);
      var y = BitUtil.GetNextHighestPowerOfTwo(value.Y);
      return new Vector2I(x, y);
    }

    private static Vector2I GetSquare(Vector2I value) {
      var a = Math.Max(value.X, value.Y);
      return new Vector2I(a, a);
    }

    private static UInt32 GetNativeTexturePool(TexturePool value) {
      if (value == default(TexturePool)) {
        value = TexturePool.Managed;
      }
      return (UInt32)value - 1;
    }

    [System.Security.SuppressUnmanagedCodeSecurity]
    private static class NativeMethods {
      [DllImport("ToyboxApi.dll", EntryPoint = "Toybox_Texture_New")]
      public static extern IntPtr Toybox_Texture_New();

      [DllImport("ToyboxApi.dll", EntryPoint = "Toybox_Texture_Delete")]
      public static extern void Toybox_Texture_Delete(IntPtr instance);

      [DllImport("ToyboxApi.dll", EntryPoint = "Toybox_Texture_Reset")]
      public static extern Int32 Toybox_Texture_Reset(
        IntPtr instance,
        IntPtr graphicsDevice,
        ref Vector2I size,
        UInt32 usage,
        UInt32 pool);

      [DllImport("ToyboxApi.dll", EntryPoint = "Toybox_Texture_Lock")]
      public static extern Int32 Toybox_Texture_Lock(
        IntPtr instance,
        ref ToyboxRectangle bounds,
        out ToyboxTextureData output);

      [DllImport("ToyboxApi.dll", EntryPoint = "Toybox_Texture_Unlock")]
      public static extern Int32 Toybox_Texture_Unlock(
        IntPtr instance);
    }
  }
}
