using PeltaRia.Collections;
using PeltaRia.Toybox.Graphics;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Represents a rendering context for <see cref="ToyboxGraphics"/>.
	/// </summary>
	public class ToyboxGraphicsRenderingContext : RenderingContext
	{
		/// <summary>
		/// Gets or sets the buffer object to store the content drawn.
		/// </summary>
		public SpriteBuffer RenderTarget
		{
			get { return this.WindowDrawer.RenderTarget; }
			set { this.WindowDrawer.RenderTarget = value; }
		}

		/// <summary>
		/// Gets a drawer for the window.
		/// </summary>
		public WindowDrawer WindowDrawer
		{
			get;
			private set;
		}



		/// <summary>
		/// Creates an instance of <see cref="ToyboxGraphicsRenderingContext"/>.
		/// </summary>
		public ToyboxGraphicsRenderingContext()
		{
			this.WindowDrawer = new WindowDrawer();
		}
	}
}
