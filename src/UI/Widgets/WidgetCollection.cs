using PeltaRia.Collections;

namespace PeltaRia.UI.Widgets
{
	/// <summary>
	/// Represents a collection for widgets.
	/// </summary>
	public class WidgetCollection : ObservableCollection<Widget>
	{
		/// <summary>
		/// Creates an instance of <see cref="WidgetCollection"/>.
		/// </summary>
		public WidgetCollection()
		{
		}
	}
}
