using System.Windows.Forms;
using PeltaRia.Geometry;
using PeltaRia.Toybox.Framework;
using PeltaRia.UI.Windows.Utility;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// A Windows Forms control that hosts a game engine's graphics device and passes its input to the widgets.
	/// </summary>
	public class WidgetControl : Control
	{
		private Widget rootWidget;

		/// <summary>
		/// Sets the engine whose graphics device is created on this control.
		/// </summary>
		public GameEngineBase Engine
		{
			set { value.Window = this; }
		}

		/// <summary>
		/// Sets the widget that receives the mouse and key input.
		/// </summary>
		public Widget RootWidget
		{
			set { this.rootWidget = value; }
		}

		/// <summary>
		/// Creates an instance of <see cref="WidgetControl"/>.
		/// </summary>
		public WidgetControl()
		{
			// The device draws the whole client area: Windows Forms neither erases nor paints it.
			this.SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
		}

		/// <inheritdoc/>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			this.rootWidget.PerformMouseMove(new Vector2I(e.X, e.Y));
			base.OnMouseMove(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.rootWidget.PerformMouseDown(new Vector2I(e.X, e.Y), WindowsFormsHelper.Convert(e.Button));
			base.OnMouseDown(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			this.rootWidget.PerformMouseUp(new Vector2I(e.X, e.Y), WindowsFormsHelper.Convert(e.Button));
			base.OnMouseUp(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			this.rootWidget.PerformMouseWheel(new Vector2I(e.X, e.Y), e.Delta / 120);
			base.OnMouseWheel(e);
		}

		/// <inheritdoc/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			this.rootWidget.PerformKeyDown(WindowsFormsHelper.Convert(e.KeyCode));
			base.OnKeyDown(e);
		}

		/// <inheritdoc/>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			this.rootWidget.PerformKeyUp(WindowsFormsHelper.Convert(e.KeyCode));
			base.OnKeyUp(e);
		}
	}
}
