using System;
using System.Collections.Generic;
using PeltaRia.Media;

namespace PeltaRia.UI.Widgets
{
	/// <summary>
	/// Specifies a set of colors for <see cref="RenderingContext"/>.
	/// </summary>
	public class ColorTheme
	{
		Dictionary<string, Argb32Color> colors;



		/// <summary>
		/// Gets or sets the target <see cref="Widgets.RenderingContext"/>.
		/// </summary>
		public RenderingContext RenderingContext
		{
			get;
			set;
		}



		/// <summary>
		/// Creates an instance of <see cref="ColorTheme"/>.
		/// </summary>
		public ColorTheme()
		{
			this.colors = new Dictionary<string, Argb32Color>();
		}



		/// <summary>
		/// Removes all of the registered colors.
		/// </summary>
		public void Clear()
		{
			this.colors.Clear();
			if (this.RenderingContext != null) {
				this.RenderingContext.Invalidate();
			}
		}

		/// <summary>
		/// Determines if the theme has a color for the specified name.
		/// </summary>
		/// <param name="name">The name of the color to find.</param>
		/// <returns><see langword="true"/> if the theme has the color; otherwise, <see langword="false"/>.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is null.</exception>
		public bool HasColor(string name)
		{
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			return this.colors.ContainsKey(name);
		}

		/// <summary>
		/// Gets the color for the specified name.
		/// </summary>
		/// <param name="name">The name of the color to get.</param>
		/// <returns>
		/// 指定した名前を表す値を取得します。
		/// 見つからない場合は<see cref="F:PeltaRia.Media.Argb32Color.Transparent"/>。
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is null.</exception>
		public Argb32Color GetColor(string name)
		{
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			Argb32Color result;
			if (this.colors.TryGetValue(name, out result)) {
				return result;
			}
			return Argb32Color.Transparent;
		}

		/// <summary>
		/// Adds a color to the class.
		/// </summary>
		/// <param name="name">The name of the color to get.</param>
		/// <param name="value">The value to set.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is null.</exception>
		public void SetColor(string name, Argb32Color value)
		{
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			if (this.colors.ContainsKey(name)) {
				this.colors[name] = value;
			}
			else {
				this.colors.Add(name, value);
			}

			if (this.RenderingContext != null) {
				this.RenderingContext.Invalidate();
			}
		}
	}
}
