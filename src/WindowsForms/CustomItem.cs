namespace PeltaRia.WindowsForms
{
	/// <summary>
	/// Represents a list item that carries data and shows a text (for example in a ComboBox with DisplayMember "Text").
	/// </summary>
	/// <typeparam name="T">The type of the data.</typeparam>
	public class CustomItem<T>
	{
		/// <summary>
		/// Gets or sets the data of the item.
		/// </summary>
		public T Data { get; set; }

		/// <summary>
		/// Gets or sets the text shown for the item.
		/// </summary>
		public string Text { get; set; }
	}
}
