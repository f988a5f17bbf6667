using System;
using System.Diagnostics;
using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.Media;
using PeltaRia.Toybox.Graphics;
using PeltaRia.Toybox.Windows;
using PeltaRia.UI.Widgets.ToyboxGraphics;
using MethodInvoker = PeltaRia.Toybox.Windows.MethodInvoker;

namespace PeltaRia.Toybox.Framework
{
	/// <summary>
	/// Provides the base of a game engine: a graphics device on a window and a frame loop on the UI thread.
	/// </summary>
	public abstract class GameEngineBase : IDisposable
	{
		/// <summary>
		/// The number of frames the measured times and frame rate are averaged over.
		/// </summary>
		private const int AverageSampleCount = 30;

		private readonly MovingAverage elapsedAverage = new MovingAverage(AverageSampleCount);
		private readonly MovingAverage updateAverage = new MovingAverage(AverageSampleCount);
		private readonly MovingAverage renderAverage = new MovingAverage(AverageSampleCount);
		private readonly MovingAverage framesPerSecondAverage = new MovingAverage(AverageSampleCount);

		private GraphicsDeviceParameters parameters;
		private System.Windows.Forms.Timer timer;
		private long lastFrameTimestamp;

		/// <summary>
		/// Gets the timer that paces and counts the frames.
		/// </summary>
		public FrameTimer FrameTimer { get; private set; }

		/// <summary>
		/// Gets the rendering context for the widgets. Every widget is drawn in every frame.
		/// </summary>
		public ToyboxGraphicsRenderingContext RenderingContext { get; private set; }

		/// <summary>
		/// Gets the graphics device, or null until <see cref="Run"/> creates it.
		/// </summary>
		public GraphicsDevice GraphicsDevice { get; private set; }

		/// <summary>
		/// Gets or sets the size of the viewport the device is created with, in pixels.
		/// </summary>
		public Vector2I ViewportSize { get; set; }

		/// <summary>
		/// Gets or sets the color the viewport is cleared with at the start of each frame.
		/// </summary>
		public Argb32Color ViewportBackgroundColor { get; set; }

		/// <summary>
		/// Gets or sets whether frames keep running while the window's form is not the active form.
		/// </summary>
		public bool KeepFocus { get; set; }

		/// <summary>
		/// Gets the time the last frames took, from the device state check to the present, in milliseconds.
		/// </summary>
		public int ElapsedMilliseconds { get; private set; }

		/// <summary>
		/// Gets the time the last updates took, in milliseconds.
		/// </summary>
		public int UpdateMilliseconds { get; private set; }

		/// <summary>
		/// Gets the time the last renderings took, from the clear to the present, in milliseconds.
		/// </summary>
		public int RenderMilliseconds { get; private set; }

		/// <summary>
		/// Gets the number of frames drawn per second.
		/// </summary>
		public int FramesPerSecond { get; private set; }

		/// <summary>
		/// Gets or sets the window the device is created on; set by <see cref="WidgetControl.Engine"/>.
		/// </summary>
		internal Control Window { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="GameEngineBase"/>.
		/// </summary>
		protected GameEngineBase()
		{
			this.FrameTimer = new FrameTimer();
			this.RenderingContext = new ToyboxGraphicsRenderingContext() { ForceUpdate = true, SaveInvalidBounds = false };
			this.KeepFocus = true;
		}

		/// <summary>
		/// Creates the graphics device on the window, loads the content and starts the frames.
		/// </summary>
		public void Run()
		{
			this.parameters = new GraphicsDeviceParameters() { ViewportSize = this.ViewportSize };
			this.GraphicsDevice = new GraphicsDevice(new WindowContext(this.Window.Handle), this.parameters);
			this.Load();

			this.timer = new System.Windows.Forms.Timer() { Interval = 1 };
			this.timer.Tick += this.Timer_Tick;
			this.timer.Start();
		}

		/// <summary>
		/// Runs an action between frames.
		/// </summary>
		/// <param name="action">The action.</param>
		public void LockWindow(MethodInvoker action)
		{
			// The frames run on the UI thread too, so no frame is in progress here.
			action();
		}

		/// <summary>
		/// Stops the frames, unloads the content and releases the graphics device.
		/// </summary>
		public void Dispose()
		{
			ContentUtil.Dispose(this.timer);
			this.Unload();
			ContentUtil.Dispose(this.GraphicsDevice);
		}

		/// <summary>
		/// Loads the content, after the graphics device is created.
		/// </summary>
		protected abstract void Load();

		/// <summary>
		/// Unloads the content, before the graphics device is released.
		/// </summary>
		protected abstract void Unload();

		/// <summary>
		/// Advances the game by one frame.
		/// </summary>
		protected abstract void UpdateFrame();

		/// <summary>
		/// Draws the frame, between the clear and the present.
		/// </summary>
		protected abstract void RenderFrame();

		private void Timer_Tick(object sender, EventArgs e)
		{
			if (this.FrameTimer.BeginFrame() && (this.KeepFocus || Form.ActiveForm == this.Window.FindForm()))
			{
				this.RunFrame();
			}
		}

		private void RunFrame()
		{
			long frameStart = Stopwatch.GetTimestamp();

			if (this.GraphicsDevice.CheckCurrentState() == GraphicsDeviceState.LostNotReset)
			{
				this.GraphicsDevice.Reset(this.parameters);
			}

			// A device that is still lost skips the frame.
			if (!this.GraphicsDevice.IsReady)
			{
				return;
			}

			long updateStart = Stopwatch.GetTimestamp();
			this.UpdateFrame();

			long renderStart = Stopwatch.GetTimestamp();
			this.GraphicsDevice.Clear(this.ViewportBackgroundColor);
			this.RenderFrame();
			this.GraphicsDevice.Present();

			long frameEnd = Stopwatch.GetTimestamp();
			this.FrameTimer.EndFrame();

			this.ElapsedMilliseconds = Average(this.elapsedAverage, (frameEnd - frameStart) * 1000.0 / Stopwatch.Frequency);
			this.UpdateMilliseconds = Average(this.updateAverage, (renderStart - updateStart) * 1000.0 / Stopwatch.Frequency);
			this.RenderMilliseconds = Average(this.renderAverage, (frameEnd - renderStart) * 1000.0 / Stopwatch.Frequency);

			if (this.lastFrameTimestamp != 0)
			{
				this.FramesPerSecond = Average(this.framesPerSecondAverage, (double)Stopwatch.Frequency / (frameStart - this.lastFrameTimestamp));
			}

			this.lastFrameTimestamp = frameStart;
		}

		private static int Average(MovingAverage average, double sample)
		{
			return (int)Math.Round(average.UpdateAverage(sample));
		}
	}
}
