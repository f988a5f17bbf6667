using System;
using PeltaRia.Geometry;

namespace PeltaRia.UI.Windows
{
	/// <summary>
	/// Provides data for a mouse event.
	/// </summary>
	public class MouseEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the current cursor position.
		/// </summary>
		public Vector2I CursorLocation
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the button that is pressed or released.
		/// </summary>
		public MouseButton Button
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the number of notches the mouse wheel has been rotated.
		/// </summary>
		public int WheelNotches
		{
			get;
			private set;
		}



		/// <summary>
		/// Creates an instance of <see cref="MouseEventArgs"/>.
		/// </summary>
		/// <param name="cursorLocation">The current cursor position.</param>
		public MouseEventArgs(Vector2I cursorLocation)
		{
			this.CursorLocation = cursorLocation;
		}

		/// <summary>
		/// Creates an instance of <see cref="MouseEventArgs"/>.
		/// </summary>
		/// <param name="cursorLocation">The current cursor position.</param>
		/// <param name="button">Member of <see cref="MouseButton"/>.</param>
		public MouseEventArgs(Vector2I cursorLocation, MouseButton button)
		{
			this.CursorLocation = cursorLocation;
			this.Button = button;
		}

		/// <summary>
		/// Creates an instance of <see cref="MouseEventArgs"/>.
		/// </summary>
		/// <param name="cursorLocation">The current cursor position.</param>
		/// <param name="wheelNotches">The amount the mouse wheel has been moved.</param>
		public MouseEventArgs(Vector2I cursorLocation, int wheelNotches)
		{
			this.CursorLocation = cursorLocation;
			this.WheelNotches = wheelNotches;
		}
	}
}
