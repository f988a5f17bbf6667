using System;

namespace PeltaRia.UI.Widgets
{
	/// <summary>
	/// Provides data for a property change notification.
	/// </summary>
	/// <seealso cref="Widget.PropertyChanged"/>
	public class PropertyChangeEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the name of the property that changed.
		/// </summary>
		public string PropertyName
		{
			get;
			private set;
		}

		/// <summary>
		/// Creates an instance of <see cref="PropertyChangeEventArgs"/>.
		/// </summary>
		/// <param name="propertyName">The name of the property that changed.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="propertyName"/> is a <see langword="null"/> reference.</exception>
		public PropertyChangeEventArgs(string propertyName)
		{
			if (propertyName == null) {
				throw new ArgumentNullException("propertyName");
			}

			this.PropertyName = propertyName;
		}
	}
}
