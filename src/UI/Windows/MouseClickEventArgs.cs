using System;
using PeltaRia.Geometry;

namespace PeltaRia.UI.Windows
{
	/// <summary>
	/// Provides data for mouse click event.
	/// </summary>
	public class MouseClickEventArgs : EventArgs
	{
		/// <summary>
		/// The position of the pointer at the time of the click operation.
		/// </summary>
		public Vector2I CursorLocation
		{
			get;
			set;
		}

		/// <summary>
		/// The mouse button is clicked.
		/// </summary>
		public MouseButton Button
		{
			get;
			private set;
		}

		/// <summary>
		/// Number of continuous clicks.
		/// </summary>
		public int ClickCount
		{
			get;
			private set;
		}



		/// <summary>
		/// Creates an instance of <see cref="T:MouseClickEventArgs"/>.
		/// </summary>
		/// <param name="cursorLocation">The position of the pointer at the time of the click operation.</param>
		/// <param name="button">The mouse button is clicked.</param>
		/// <param name="clickCount">The number of continuous clicks.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="clickCount"/> is less than zero.</exception>
		public MouseClickEventArgs(Vector2I cursorLocation, MouseButton button, int clickCount)
		{
			if (clickCount < 0) {
				throw new ArgumentOutOfRangeException("clickCount");
			}

			this.CursorLocation = cursorLocation;
			this.Button = button;
			this.ClickCount = clickCount;
		}
	}
}
