using System.Windows.Forms;

namespace PeltaRia.UI.Windows.Utility
{
	/// <summary>
	/// Provides a helper class for Windows Forms.
	/// </summary>
	public static class WindowsFormsHelper
	{
		/// <summary>
		/// Converts the specified Windows Forms keycode to <see cref="KeyCode"/>.
		/// </summary>
		/// <param name="source">The source enum.</param>
		/// <returns>The result of the conversion.</returns>
		public static KeyCode Convert(Keys source)
		{
			return (KeyCode)source;
		}

		/// <summary>
		/// Converts the specified Windows Forms mouse button to <see cref="MouseButton"/>.
		/// </summary>
		/// <param name="source">The source enum.</param>
		/// <returns>The result of the conversion.</returns>
		public static MouseButton Convert(System.Windows.Forms.MouseButtons source)
		{
			switch (source)
			{
				case System.Windows.Forms.MouseButtons.Left:
					return MouseButton.Primary;

				case System.Windows.Forms.MouseButtons.Middle:
					return MouseButton.Tertiary;

				case System.Windows.Forms.MouseButtons.Right:
					return MouseButton.Secondary;

				case System.Windows.Forms.MouseButtons.XButton1:
					return MouseButton.X1;

				case System.Windows.Forms.MouseButtons.XButton2:
					return MouseButton.X2;

				default:
					return MouseButton.Unknown;
			}
		}
	}
}
