namespace PeltaRia.UI.Windows
{
	/// <summary>
	/// Provides helper methods for <see cref="MouseButton"/> and <see cref="MouseButtons"/>.
	/// </summary>
	public static class MouseButtonHelper
	{
		/// <summary>
		/// Convert the <see cref="T:PeltaRia.UI.Windows.MouseButton"/> to <see cref="T:PeltaRia.UI.Windows.MouseButtons"/>.
		/// </summary>
		/// <param name="button">Source <see cref="T:PeltaRia.UI.Windows.MouseButton"/>.</param>
		/// <returns>
		/// This will return corresponding <see cref="T:PeltaRia.UI.Windows.MouseButtons"/> for the passed <see cref="T:PeltaRia.UI.Windows.MouseButton"/>.
		/// </returns>
		public static MouseButtons Convert(MouseButton button)
		{
			switch (button)
			{
				case MouseButton.Primary:
					return MouseButtons.Primary;

				case MouseButton.Secondary:
					return MouseButtons.Secondary;

				case MouseButton.Tertiary:
					return MouseButtons.Tertiary;

				case MouseButton.X1:
					return MouseButtons.X1;

				case MouseButton.X2:
					return MouseButtons.X2;

				default:
					return MouseButtons.None;
			}
		}

		/// <summary>
		/// Checks whether the specified flags are set to mouse buttons.
		/// </summary>
		/// <param name="buttons">Values of <see cref="T:PeltaRia.UI.Windows.MouseButtons"/>.</param>
		/// <param name="button">Value to check.</param>
		/// <returns>
		/// True if the specified flags are set to mouse buttons.
		/// </returns>
		public static bool Contains(MouseButtons buttons, MouseButton button)
		{
			var value = Convert(button);
			return (value != MouseButtons.None && (buttons & value) == value);
		}

		/// <summary>
		/// Checks whether the specified flags are set to mouse buttons.
		/// </summary>
		/// <param name="buttons">Values of <see cref="T:PeltaRia.UI.Windows.MouseButtons"/>.</param>
		/// <param name="value">Value to check.</param>
		/// <returns>
		/// True if the specified flags are set to mouse buttons.
		/// </returns>
		public static bool Contains(MouseButtons buttons, MouseButtons value)
		{
			return (BitUtil.GetPopCount((int)(buttons & value)) > 0);
		}

		/// <summary>
		/// Add flags to mouse buttons.
		/// </summary>
		/// <param name="buttons">Values of <see cref="T:PeltaRia.UI.Windows.MouseButtons"/>.</param>
		/// <param name="button">Value to add.</param>
		/// <returns>
		/// The result of add the flag.
		/// </returns>
		public static MouseButtons AttachButton(MouseButtons buttons, MouseButton button)
		{
			return (buttons | Convert(button));
		}

		/// <summary>
		/// Remove flags from mouse buttons.
		/// </summary>
		/// <param name="buttons">Values of <see cref="PeltaRia.UI.Windows.MouseButtons"/>.</param>
		/// <param name="button">Value to remove.</param>
		/// <returns>
		/// The result of remove the flag.
		/// </returns>
		public static MouseButtons DetachButton(MouseButtons buttons, MouseButton button)
		{
			return (buttons & ~Convert(button));
		}
	}
}
