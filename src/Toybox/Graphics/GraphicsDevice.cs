using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Windows;
using PeltaRia.Win32;

namespace PeltaRia.Toybox.Graphics
{
	/// <summary>
	/// Provides methods and properties to handle graphics device.
	/// </summary>
	public class GraphicsDevice : IDisposable
	{
		/// <summary>
		/// Provides the native functions.
		/// </summary>
		[SuppressUnmanagedCodeSecurity]
		private static class NativeMethods
		{
			/// <summary>
			/// Represents Direct3D error code and same as D3DERR_OUTOFVIDEOMEMORY.
			/// </summary>
			public const Int32 Direct3DErrorOutOfMemory = unchecked((Int32)0x8876017C) /*-2005532292*/;

			/// <summary>
			/// Represents Direct3D error code and same as D3DERR_DEVICELOST.
			/// </summary>
			public const Int32 Direct3DErrorDeviceLost = unchecked((Int32)0x88760868) /*-2005530520*/;

			/// <summary>
			/// Represents Direct3D error code and same as D3DERR_DEVICENOTRESET.
			/// </summary>
			public const Int32 Direct3DErrorDeviceNotReset = unchecked((Int32)0x88760869) /*-2005530519*/;

			#region Toybox API

			/// <summary>
			/// Toybox_GraphicsDevice_New function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <returns>Returns the pointer value of instance.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern IntPtr Toybox_GraphicsDevice_New();

			/// <summary>
			/// Toybox_GraphicsDevice_Delete function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_Delete(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_Initialize function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="moduleHandle">The handle of library.</param>
			/// <param name="parameters">Device parameters.</param>
			/// <returns>Returns TRUE on success, otherwise is FALSE.</returns>
			[DllImport(@"ToyboxApi.dll")]
			[return:MarshalAs(UnmanagedType.U1)]
			public static extern Boolean Toybox_GraphicsDevice_Initialize(IntPtr instance, IntPtr moduleHandle, ref GraphicsDevice.ToyboxGraphicsDeviceParameters parameters);

			/// <summary>
			/// Toybox_GraphicsDevice_Reset function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="parameters">Device parameters.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_Reset(IntPtr instance, ref GraphicsDevice.ToyboxGraphicsDeviceParameters parameters);

			/// <summary>
			/// Toybox_GraphicsDevice_GetTextureCaps function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="output">Receives texture capabilities.</param>
			/// <returns>Returns TRUE on success, otherwise is FALSE.</returns>
			[DllImport(@"ToyboxApi.dll")]
			[return:MarshalAs(UnmanagedType.U1)]
			public static extern Boolean Toybox_GraphicsDevice_GetTextureCaps(IntPtr instance, out ToyboxTextureCaps output);

			/// <summary>
			/// Toybox_GraphicsDevice_GetAvailableTextureMemorySize function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <returns>Returns available texture memory size, in bytes.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern UInt32 Toybox_GraphicsDevice_GetAvailableTextureMemorySize(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_SetViewport function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="viewport">Specifies the viewport parameters for Direct3D device.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_SetViewport(IntPtr instance, ref GraphicsDevice.ToyboxViewport viewport);

			/// <summary>
			/// Toybox_GraphicsDevice_SetTransform function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="target">Specifies the transform type for Direct3D device.</param>
			/// <param name="matrix">The elements of the matrix.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_SetTransform(IntPtr instance, UInt32 target, [MarshalAs(UnmanagedType.LPArray)] Single[] matrix);

			/// <summary>
			/// Toybox_GraphicsDevice_SetTexture function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="texture">The pointer of texture instance.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_SetTexture(IntPtr instance, IntPtr texture);

			/// <summary>
			/// Toybox_GraphicsDevice_SetRenderState function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="stateType">Specifies state type for Direct3D device.</param>
			/// <param name="value">Specifies value for Direct3D device.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_SetRenderState(IntPtr instance, UInt32 stateType, UInt32 value);

			/// <summary>
			/// Toybox_GraphicsDevice_Clear function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="color">The display color.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_Clear(IntPtr instance, UInt32 color);

			/// <summary>
			/// Toybox_GraphicsDevice_BeginScene function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_BeginScene(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_EndScene function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_EndScene(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_Present function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_Present(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_TestCooperativeLevel function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <returns>Returns S_OK on success, otherwise returns Direct3D error code.</returns>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_TestCooperativeLevel(IntPtr instance);

			/// <summary>
			/// Toybox_GraphicsDevice_DrawSpritePrimitives function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="vertices">The pointer value of vertices.</param>
			/// <param name="indices">The pointer value of indices.</param>
			/// <param name="spriteStartIndex">The start index of sprite.</param>
			/// <param name="spriteCount">The number of sprite.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_DrawSpritePrimitives(IntPtr instance, IntPtr vertices, IntPtr indices, UInt32 spriteStartIndex, UInt32 spriteCount);

			/// <summary>
			/// Toybox_GraphicsDevice_UpdateSurface function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="sourceTexture">The source texture.</param>
			/// <param name="sourceBounds">The source rectangle.</param>
			/// <param name="destinationTexture">The destination texture.</param>
			/// <param name="destinationPoint">The destination point.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern void Toybox_GraphicsDevice_UpdateSurface(IntPtr instance, IntPtr sourceTexture, ref ToyboxRectangle sourceBounds, IntPtr destinationTexture, ref Vector2I destinationPoint);

			/// <summary>
			/// Toybox_GraphicsDevice_SetupStencil function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="mode">The mode number.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_SetupStencil(IntPtr instance, Byte mode);

			/// <summary>
			/// Toybox_GraphicsDevice_SetRenderTarget function is exported function from "ToyboxApi.dll".
			/// </summary>
			/// <param name="instance">The pointer value of instance.</param>
			/// <param name="texture">The pointer value of texture.</param>
			[DllImport(@"ToyboxApi.dll")]
			public static extern Int32 Toybox_GraphicsDevice_SetRenderTarget(IntPtr instance, IntPtr texture);

			#endregion
		}

		/// <summary>
		/// Represents device parameters in unmanaged code.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct ToyboxGraphicsDeviceParameters
		{
			/// <summary>
			/// The handle of window.
			/// </summary>
			public IntPtr WindowHandle;

			/// <summary>
			/// The size of viewport.
			/// </summary>
			public Vector2I ViewportSize;

			/// <summary>
			/// Whether to use the stencil.
			/// </summary>
			public Boolean UseStencil;

			/// <summary>
			/// Initializes this instance with specified values.
			/// </summary>
			/// <param name="windowContext">The instance of window context.</param>
			/// <param name="source">The structure of parameter.</param>
			public ToyboxGraphicsDeviceParameters(WindowContext windowContext, ref GraphicsDeviceParameters source)
			{
				if (windowContext == null)
				{
					throw new ArgumentNullException("windowContext");
				}

				this.WindowHandle = windowContext.WindowHandle;
				this.ViewportSize = source.ViewportSize;
				this.UseStencil = source.UseStencil;
			}
		}

		/// <summary>
		/// Represents viewport parameters in unmanaged code.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		private struct ToyboxViewport
		{
			/// <summary>
			/// The X-coordinate value of upper-left corner.
			/// </summary>
			public Int32 X;

			/// <summary>
			/// The Y-coordinate value of upper-left corner.
			/// </summary>
			public Int32 Y;

			/// <summary>
			/// The width of viewport.
			/// </summary>
			public Int32 SizeX;

			/// <summary>
			/// The height of viewport.
			/// </summary>
			public Int32 SizeY;

			/// <summary>
			/// The lower bound value.
			/// </summary>
			public Single MinZ;

			/// <summary>
			/// The upper bound value.
			/// </summary>
			public Single MaxZ;
		}

		/// <summary>
		/// true if the object has been disposed; otherwise, false.
		/// </summary>
		private Boolean disposed;

		/// <summary>
		/// true if the object has been initialized; otherwise, false.
		/// </summary>
		private Boolean initialized;

		/// <summary>
		/// The loaded Direct3D library.
		/// </summary>
		private NativeLibrary nativeLibrary;

		/// <summary>
		/// Device parameters.
		/// </summary>
		private GraphicsDeviceParameters parameters;

		/// <summary>
		/// The pointer value of internal instance.
		/// </summary>
		private IntPtr nativeInstance;

		/// <summary>
		/// The curent target buffer.
		/// </summary>
		private GraphicsBuffer renderTarget;

		/// <summary>
		/// The current view matrix.
		/// </summary>
		private Matrix4F view;

		/// <summary>
		/// The current projection matrix.
		/// </summary>
		private Matrix4F projection;

		/// <summary>
		/// The current transform matrix.
		/// </summary>
		private Matrix4F transform;

		/// <summary>
		/// true if device lost for debugging mode; otherwise, false.
		/// </summary>
		private Boolean debugDeviceLost;

		/// <summary>
		/// Occurs when the device has been reset with new parameters.
		/// </summary>
		public event EventHandler Resized;

		#region Properties

		/// <summary>
		/// Gets the instance of window context.
		/// </summary>
		public WindowContext WindowContext
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the size of viewport, in pixels.
		/// </summary>
		public Vector2I ViewportSize
		{
			get
			{
				return this.parameters.ViewportSize;
			}
		}

		/// <summary>
		/// Gets the texture capabilities.
		/// </summary>
		public TextureCaps TextureCaps
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the amount of total memory available to resources, in bytes.
		/// </summary>
		public Int64 AvailableTextureMemorySize
		{
			get
			{
				try
				{
					this.AssertNotDisposed();
					this.AssertNativeInstanceIsNotZero();
					this.AssertInitialized();

					return NativeMethods.Toybox_GraphicsDevice_GetAvailableTextureMemorySize(this.nativeInstance);
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets the device state.
		/// </summary>
		public GraphicsDeviceState State
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether the device is ready to render.
		/// </summary>
		public Boolean IsReady
		{
			get
			{
				switch (this.State)
				{
					case GraphicsDeviceState.Idle:
					case GraphicsDeviceState.Rendering:
						return true;

					default:
						break;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets or sets the current target buffer.
		/// </summary>
		public GraphicsBuffer RenderTarget
		{
			get
			{
				return this.renderTarget;
			}

			set
			{
				try
				{
					this.AssertNotDisposed();
					this.AssertNativeInstanceIsNotZero();
					this.AssertInitialized();

					if (!Object.ReferenceEquals(this.renderTarget, value))
					{
						Texture texture = (value != null) ? value.Texture : null;
						Int32 hr = NativeMethods.Toybox_GraphicsDevice_SetRenderTarget(this.nativeInstance, (texture != null) ? texture.NativeInstancePointer : IntPtr.Zero);

						if (HResultUtil.Failed(hr))
						{
							throw new InvalidOperationException("Cannot set the render target.");
						}

						this.renderTarget = value;

						if ((this.renderTarget != null) && (texture != null))
						{
							this.ClearViewport((UInt32)this.renderTarget.BackgroundColor.Argb);
						}

						Vector2I viewportSize = (this.renderTarget != null) ? this.renderTarget.Size : this.ViewportSize;

						// Update properties.
						this.SetViewport(new Rectangle2I(viewportSize));
						this.SetTransforms(viewportSize);
					}
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the current transformation matrix.
		/// </summary>
		public Matrix4F Transform
		{
			get
			{
				return this.transform;
			}

			set
			{
				try
				{
					this.AssertNotDisposed();
					this.AssertNativeInstanceIsNotZero();
					this.AssertInitialized();

					if (this.transform != value)
					{
						this.transform = value;

						NativeMethods.Toybox_GraphicsDevice_SetTransform(this.nativeInstance, 0, this.transform.GetElements());
					}
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets the instance of debug information.
		/// </summary>
		public SpriteBufferDebugInformation DebugInformation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the instance pointer of internal class.
		/// </summary>
		internal IntPtr NativeInstancePointer
		{
			get
			{
				try
				{
					return this.nativeInstance;
				}
				finally
				{
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Gets the number of primitive device can handle for sprite.
		/// </summary>
		internal static Int32 PrimitivesPerSprite
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return 2 /* triangle(s) */;
			}
		}

		/// <summary>
		/// Gets the number of vertex device can handle for sprite.
		/// </summary>
		internal static Int32 VerticesPerSprite
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return GraphicsDevice.PrimitivesPerSprite * 2 /* vertex */;
			}
		}

		/// <summary>
		/// Gets the number of index device can handle for sprite.
		/// </summary>
		internal static Int32 IndicesPerSprite
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return GraphicsDevice.PrimitivesPerSprite * 3 /* index */;
			}
		}
		#endregion Properties

		/// <summary>
		/// Initializes a new instance of the <see cref="GraphicsDevice"/>.
		/// </summary>
		/// <param name="windowContext">The window context.</param>
		/// <param name="parameters">Device parameters.</param>
		public GraphicsDevice(WindowContext windowContext, GraphicsDeviceParameters parameters)
		{
			if (windowContext == null)
			{
				throw new ArgumentNullException("windowContext");
			}

			this.AssertNotCrossThreadOperation();

			this.WindowContext = windowContext;

			// Initialize all fields.
			this.parameters = parameters;
			this.view = Matrix4F.Identity;
			this.projection = Matrix4F.Identity;
			this.transform = Matrix4F.Identity;
			this.DebugInformation = new SpriteBufferDebugInformation();

			try
			{
				// Load the Direct3D library before the device is created.
				this.nativeLibrary = new NativeLibrary(Win32Dll.DirectXGraphics);
			}
			catch (ArgumentException exception)
			{
				throw new ToyboxException("Cannot find the library.", exception);
			}

			this.nativeInstance = NativeMethods.Toybox_GraphicsDevice_New();

			if (this.nativeInstance == IntPtr.Zero)
			{
				throw new ToyboxException("Cannot create the device.");
			}

			// Get the structure.
			var nativeParameters = new ToyboxGraphicsDeviceParameters(windowContext, ref parameters);

			// Try to initialize with the module of the Direct3D library.
			// The native device is deleted with Dispose() method.
			if (NativeMethods.Toybox_GraphicsDevice_Initialize(this.nativeInstance, this.nativeLibrary.ModuleHandle, ref nativeParameters))
			{
				// Try to get texture capabilities from native device now.
				ToyboxTextureCaps textureCaps;

				if (NativeMethods.Toybox_GraphicsDevice_GetTextureCaps(this.nativeInstance, out textureCaps))
				{
					this.TextureCaps = new TextureCaps(textureCaps);
				}
				else
				{
					throw new ToyboxException("Cannot get a texture caps.");
				}

				// Set the viewport and transforms.
				this.SetViewport(new Rectangle2I(parameters.ViewportSize));
				this.SetTransforms(parameters.ViewportSize);

				this.initialized = true;
				this.State = GraphicsDeviceState.Idle;
			}
			else
			{
				throw new ToyboxException("Cannot initialize the device.");
			}
		}

		/// <summary>
		/// Releases unmanaged resources and performs other cleanup operations before the <see cref="GraphicsDevice"/> is 
		/// reclaimed by garbage collection.
		/// </summary>
		~GraphicsDevice()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Releases all unmanaged and managed resources used by the current instance.
		/// </summary>
		public void Dispose()
		{
			// As given Dispose()-pattern.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Updates and gets the device state.
		/// </summary>
		/// <returns>Returns current device state.</returns>
		public GraphicsDeviceState CheckCurrentState()
		{
			this.AssertNotDisposed();
			this.AssertNotCrossThreadOperation();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			// Debugging purpose.
			if (this.debugDeviceLost)
			{
				this.State = GraphicsDeviceState.LostNotReset;

				// Reset the debugging flag.
				this.debugDeviceLost = false;

				return this.State;
			}

			Int32 hr = NativeMethods.Toybox_GraphicsDevice_TestCooperativeLevel(this.nativeInstance);

			switch (hr)
			{
				case NativeMethods.Direct3DErrorDeviceLost:
				{
					this.State = GraphicsDeviceState.Lost;

					break;
				}

				case NativeMethods.Direct3DErrorDeviceNotReset:
				{
					this.State = GraphicsDeviceState.LostNotReset;

					break;
				}

				default:
				{
					if (HResultUtil.Failed(hr))
					{
						this.State = GraphicsDeviceState.Unknown;
					}
					else
					{
						this.State = GraphicsDeviceState.Idle;
					}

					break;
				}
			}

			return this.State;
		}

		/// <summary>
		/// This function does simulate the device lost for testing purposes.
		/// </summary>
		public void DoDeviceLost()
		{
			this.AssertNotDisposed();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			this.debugDeviceLost = true;
			this.State = GraphicsDeviceState.LostNotReset;
		}

		/// <summary>
		/// Resets the device with specified parameter.
		/// </summary>
		/// <param name="parameters">Device parameters.</param>
		public void Reset(GraphicsDeviceParameters parameters)
		{
			this.AssertNotDisposed();
			this.AssertNotCrossThreadOperation();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			// Get the structure.
			var nativeParameters = new ToyboxGraphicsDeviceParameters(this.WindowContext, ref parameters);

			// Try to reset Direct3D device with unmanaged code.
			Int32 hr = NativeMethods.Toybox_GraphicsDevice_Reset(this.nativeInstance, ref nativeParameters);

			if (hr == NativeMethods.Direct3DErrorDeviceLost)
			{
				this.State = GraphicsDeviceState.Lost;
			}
			else if (HResultUtil.Failed(hr))
			{
				throw new ToyboxException("Cannot reset the device.", Marshal.GetExceptionForHR(hr));
			}
			else
			{
				// Update.
				this.parameters = parameters;
				this.SetViewport(new Rectangle2I(parameters.ViewportSize));
				this.SetTransforms(parameters.ViewportSize);
				this.transform = Matrix4F.Identity; // Transform will be overwritten.
				this.State = GraphicsDeviceState.Idle;

				this.OnResized(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Clears the viewport color.
		/// </summary>
		/// <param name="color">The color.</param>
		public void Clear(Argb32Color color)
		{
			this.AssertNotDisposed();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			if ((this.State == GraphicsDeviceState.Lost) ||
			    (this.State == GraphicsDeviceState.LostNotReset))
			{
				return;
			}

			this.AssertStateIsValid(GraphicsDeviceState.Idle);

			this.ClearViewport((UInt32)color.Argb);

			// Reset now.
			this.DebugInformation.Reset();

			Int32 hr = NativeMethods.Toybox_GraphicsDevice_BeginScene(this.nativeInstance);

			if (HResultUtil.Failed(hr))
			{
				throw new ToyboxException("BeginScene method error.", Marshal.GetExceptionForHR(hr));
			}

			this.State = GraphicsDeviceState.Rendering;
		}

		/// <summary>
		/// Presents the device output buffer.
		/// </summary>
		public void Present()
		{
			this.AssertNotDisposed();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			if ((this.State == GraphicsDeviceState.Lost) ||
			    (this.State == GraphicsDeviceState.LostNotReset))
			{
				return;
			}

			this.AssertStateIsValid(GraphicsDeviceState.Rendering);

			// End scene for writing to surface.
			Int32 hr = NativeMethods.Toybox_GraphicsDevice_EndScene(this.nativeInstance);

			if (HResultUtil.Failed(hr))
			{
				throw new ToyboxException("EndScene method error.", Marshal.GetExceptionForHR(hr));
			}

			hr = NativeMethods.Toybox_GraphicsDevice_Present(this.nativeInstance);

			if (hr == NativeMethods.Direct3DErrorDeviceLost)
			{
				this.State = GraphicsDeviceState.Lost;
			}
			else if (HResultUtil.Failed(hr))
			{
				throw new ToyboxException("Present method error.", Marshal.GetExceptionForHR(hr));
			}
			else
			{
				this.State = GraphicsDeviceState.Idle;
			}
		}

		/// <summary>
		/// Draws sprites from a sprite buffer.
		/// </summary>
		/// <param name="sprites">A sprite buffer.</param>
		internal void DrawSprites(SpriteBuffer sprites)
		{
			this.AssertNotDisposed();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			if ((this.State == GraphicsDeviceState.Lost) ||
			    (this.State == GraphicsDeviceState.LostNotReset))
			{
				return;
			}

			this.AssertStateIsValid(GraphicsDeviceState.Rendering);

			if (sprites == null)
			{
				throw new ArgumentNullException("sprites");
			}

			if (sprites.Count > 0)
			{
				IList<SpriteBufferCommand> commands = sprites.Commands;
				SpriteBufferCommandParameters parameters = sprites.CommandParameters;

				// Process commands.
				Int32 commandCount = commands.Count;

				for (Int32 i = 0; i < commandCount; i++)
				{
					SpriteBufferCommand command = commands[i];

					// Handling.
					switch (command.Operation)
					{
						case SpriteBufferCommandOperation.SetBlendMode:
						{
							// Set the device blend mode.
							this.SetBlendMode((BlendMode)command.Parameter);

							break;
						}

						case SpriteBufferCommandOperation.SetTexture:
						{
							// Get the next value.
							Texture texture = parameters.GetTexture(command.Parameter);

							NativeMethods.Toybox_GraphicsDevice_SetTexture(this.nativeInstance, (texture != null) ? texture.NativeInstancePointer : IntPtr.Zero);

							break;
						}

						case SpriteBufferCommandOperation.SetStencilMode:
						{
							if (!this.parameters.UseStencil)
							{
								continue;
							}

							// Valid only.
							NativeMethods.Toybox_GraphicsDevice_SetupStencil(this.nativeInstance, (Byte)command.Parameter);

							break;
						}

						case SpriteBufferCommandOperation.DrawSegments:
						{
							// Get the next value.
							SpriteSegment segment = parameters.GetSegment(command.Parameter);

							NativeMethods.Toybox_GraphicsDevice_DrawSpritePrimitives(this.nativeInstance, sprites.VertexBufferPointer, sprites.IndexBufferPointer, (UInt32)segment.StartIndex, (UInt32)segment.Count);

							break;
						}

						default:
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates a texture surface to another texture.
		/// </summary>
		/// <param name="source">The source texture.</param>
		/// <param name="sourceBounds">The source rectangle.</param>
		/// <param name="destination">The destination texture.</param>
		/// <param name="destinationPoint">The destination point.</param>
		internal void UpdateSurface(Texture source, ref Rectangle2I sourceBounds, Texture destination, ref Vector2I destinationPoint)
		{
			this.AssertNotDisposed();
			this.AssertNativeInstanceIsNotZero();
			this.AssertInitialized();

			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}

			// Cast.
			var nativeSourceBounds = new ToyboxRectangle(ref sourceBounds);

			NativeMethods.Toybox_GraphicsDevice_UpdateSurface(this.nativeInstance, source.NativeInstancePointer, ref nativeSourceBounds, destination.NativeInstancePointer, ref destinationPoint);
		}

		#region Helpers

		/// <summary>
		/// Releases all resources used by this object.
		/// </summary>
		/// <param name="disposing">true if Dispose method was called explicitly.</param>
		protected virtual void Dispose(Boolean disposing)
		{
			if (disposing && this.initialized)
			{
				// Check only if it has been initialized, and not in the finalizer, which runs on its own thread.
				this.AssertNotCrossThreadOperation();
			}

			if (this.nativeInstance != IntPtr.Zero)
			{
				NativeMethods.Toybox_GraphicsDevice_Delete(this.nativeInstance);
				this.nativeInstance = IntPtr.Zero;
			}

			// Delete managed memory here.
			if (disposing && (this.nativeLibrary != null))
			{
				this.nativeLibrary.Dispose();
			}

			// As given Dispose-pattern.
			this.disposed = true;
		}

		/// <summary>
		/// Invokes the Resized event.
		/// </summary>
		/// <param name="e">The EventArgs that contains no event data.</param>
		protected virtual void OnResized(EventArgs e)
		{
			var handler = this.Resized;

			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Asserts object life-time is expires (marked as disposed).
		/// </summary>
		/// <exception cref="ObjectDisposedException">Thrown if a reference is dangling (not available) object.</exception>
		protected void AssertNotDisposed()
		{
			if (this.disposed)
			{
				throw new ObjectDisposedException(null);
			}
		}

		/// <summary>
		/// Asserts the cross-thread operations.
		/// </summary>
		protected void AssertNotCrossThreadOperation()
		{
			if (this.WindowContext != null)
			{
				this.WindowContext.AssertNotCrossThreadOperation();
			}
		}

		/// <summary>
		/// Asserts the native instance is not zero.
		/// </summary>
		protected void AssertNativeInstanceIsNotZero()
		{
			if (this.nativeInstance == IntPtr.Zero)
			{
				throw new InvalidOperationException("Not initialized.");
			}
		}

		/// <summary>
		/// Asserts the instance has been initialized.
		/// </summary>
		protected void AssertInitialized()
		{
			if (!this.initialized)
			{
				throw new InvalidOperationException("Not initialized.");
			}
		}

		/// <summary>
		/// Asserts the current state matches the expected state.
		/// </summary>
		/// <param name="expectedState">The expected state.</param>
		protected void AssertStateIsValid(GraphicsDeviceState expectedState)
		{
			if (this.State != expectedState)
			{
				throw new InvalidOperationException("State is not valid.");
			}
		}

		/// <summary>
		/// Sets the drawing viewport with specified values.
		/// </summary>
		/// <param name="bounds">The viewport size and position.</param>
		private void SetViewport(Rectangle2I bounds)
		{
			var nativeValue = new ToyboxViewport
			{
				X = bounds.X1,
				Y = bounds.Y1,
				SizeX = bounds.SizeX,
				SizeY = bounds.SizeY,
				MinZ = 0.0f,
				MaxZ = 1.0f
			};

			NativeMethods.Toybox_GraphicsDevice_SetViewport(this.nativeInstance, ref nativeValue);

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Sets the view and projection matrices.
		/// </summary>
		/// <param name="viewportSize">The size of viewport.</param>
		private void SetTransforms(Vector2I viewportSize)
		{
			Single fieldOfView = (Single)Degrees.ToRadians(45.0);
            Single halfWidth = (Single)viewportSize.X / 2.0f;
            Single halfHeight = (Single)viewportSize.Y / 2.0f;
            Single depth = halfHeight / (Single)Math.Tan(fieldOfView / 2.0f);
			Single aspectRatio = (Single)viewportSize.X / (Single)viewportSize.Y;

			Vector3F eye = new Vector3F(halfWidth, -halfHeight, -depth);
			Vector3F at = new Vector3F(halfWidth, -halfHeight, 0.0f);
			Vector3F up = new Vector3F(0.0f, 1.0f, 0.0f);

			// Left-handed cartesian.
			this.view = Matrix4F.CreateLookAtLeftHanded(eye, at, up);
			NativeMethods.Toybox_GraphicsDevice_SetTransform(this.nativeInstance, 1 /* view */, this.view.GetElements());

			// projection (View -> Screen -> Depth)
			Matrix4F viewVsDepth = Matrix4F.CreateTranslation(-0.5f, 0.5f, -0.5f);
			Matrix4F screenVsDepth = Matrix4F.CreatePerspectiveFieldOfViewLeftHanded(fieldOfView, aspectRatio, 1.0f, depth * 2);

			// Combine translation and perspective.
			this.projection = viewVsDepth * screenVsDepth;

			NativeMethods.Toybox_GraphicsDevice_SetTransform(this.nativeInstance, 2 /* projection */, this.projection.GetElements());

			GC.KeepAlive(this);
		}

		/// <summary>
		/// Clears the viewport with specified color.
		/// </summary>
		/// <param name="color">The display color.</param>
		private void ClearViewport(UInt32 color)
		{
			Int32 hr = NativeMethods.Toybox_GraphicsDevice_Clear(this.nativeInstance, color);

			if (HResultUtil.Failed(hr))
			{
				throw new ToyboxException("Clear method error.", Marshal.GetExceptionForHR(hr));
			}
		}

		/// <summary>
		/// Sets the blend mode.
		/// </summary>
		/// <param name="value">The blend mode.</param>
		private void SetBlendMode(BlendMode value)
		{
			const UInt32 D3DRS_ALPHABLENDENABLE = 27;
			const UInt32 D3DRS_SRCBLEND = 19;
			const UInt32 D3DRS_DESTBLEND = 20;
			const UInt32 D3DBLEND_ZERO = 1;
			const UInt32 D3DBLEND_ONE = 2;
			const UInt32 D3DBLEND_INVDESTCOLOR = 10;
			const UInt32 D3DBLEND_SRCALPHA = 5;
			const UInt32 D3DBLEND_INVSRCALPHA = 6;

			switch (value)
			{
				case BlendMode.Copy:
				{
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_ALPHABLENDENABLE, 0);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_SRCBLEND, D3DBLEND_ONE);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_DESTBLEND, D3DBLEND_ZERO);

					break;
				}

				case BlendMode.Never:
				{
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_ALPHABLENDENABLE, 1);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_SRCBLEND, D3DBLEND_ZERO);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_DESTBLEND, D3DBLEND_ONE);

					break;
				}

				case BlendMode.Add:
				{
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_ALPHABLENDENABLE, 1);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_SRCBLEND, D3DBLEND_SRCALPHA);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_DESTBLEND, D3DBLEND_ONE);

					break;
				}

				case BlendMode.Invert:
				{
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_ALPHABLENDENABLE, 1);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_SRCBLEND, D3DBLEND_INVDESTCOLOR);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_DESTBLEND, D3DBLEND_ZERO);

					break;
				}

				case BlendMode.Normal:
				default:
				{
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_ALPHABLENDENABLE, 1);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_SRCBLEND, D3DBLEND_SRCALPHA);
					NativeMethods.Toybox_GraphicsDevice_SetRenderState(this.nativeInstance, D3DRS_DESTBLEND, D3DBLEND_INVSRCALPHA);

					break;
				}
			}
		}
		#endregion Helpers
	}
}
