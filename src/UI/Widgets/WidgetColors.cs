using System;
using System.Collections.Generic;
using PeltaRia.Media;

namespace PeltaRia.UI.Widgets
{
	/// <summary>
	/// Specifies a set of colors that is married to <see cref="Widget"/>.
	/// </summary>
	public class WidgetColors
	{
		Dictionary<Widget, ColorTheme> entries;
		Dictionary<Widget, Dictionary<string, string>> colorNames;



		/// <summary>
		/// Creates an instance of <see cref="WidgetColors"/>.
		/// </summary>
		public WidgetColors()
		{
			this.entries = new Dictionary<Widget, ColorTheme>();
			this.colorNames = new Dictionary<Widget, Dictionary<string, string>>();

			this.ColorTheme = new ColorTheme();
			this.ColorTheme.SetColor("Window", Argb32Color.White);
			this.ColorTheme.SetColor("WindowText", Argb32Color.Black);
			this.ColorTheme.SetColor("WindowFrame", Argb32Color.FromRgb(100, 149, 237));
			this.ColorTheme.SetColor("WindowFrameText", Argb32Color.White);
			this.ColorTheme.SetColor("Workspace", Argb32Color.Gray);
			this.ColorTheme.SetColor("Control", Argb32Color.FromRgb(211, 211, 211));
			this.ColorTheme.SetColor("ControlActive", Argb32Color.FromRgb(255, 165, 0));
		}



		/// <summary>
		/// Gets a source <see cref="ColorTheme"/>.
		/// </summary>
		public ColorTheme ColorTheme
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the target <see cref="Widgets.RenderingContext"/>.
		/// </summary>
		public RenderingContext RenderingContext
		{
			get { return this.ColorTheme.RenderingContext; }
			set { this.ColorTheme.RenderingContext = value; }
		}



		/// <summary>
		/// Specifies the color settings of the widget to the initial state.
		/// </summary>
		public void Clear()
		{
			this.entries.Clear();
			this.colorNames.Clear();

			if (this.RenderingContext != null) {
				this.RenderingContext.Invalidate();
			}
		}

		/// <summary>
		/// Determines whether the target has a color for the specified name.
		/// </summary>
		/// <param name="target">The widget whose color setting to check.</param>
		/// <param name="name">The name of the color to Set.</param>
		/// <returns><see langword="true"/> if the theme has a color; otherwise, <see langword="false"/>.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public bool HasColor(Widget target, string name)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			ColorTheme theme;
			return this.entries.TryGetValue(target, out theme) && theme.HasColor(name);
		}

		/// <summary>
		/// Gets the color for the target.
		/// </summary>
		/// <param name="target">The widget to get the setting.</param>
		/// <param name="name">The name of the color to get.</param>
		/// <returns>
		/// Returns the specified color on success.
		/// Or <see cref="F:PeltaRia.Media.Argb32Color.Transparent"/> if it fails.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public Argb32Color GetColor(Widget target, string name)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			Argb32Color result;
			if (GetColorCore(target, name, out result)) {
				return result;
			}
			return Argb32Color.Transparent;
		}

		/// <summary>
		/// Adds a color for the target.
		/// </summary>
		/// <param name="target">The widget to set the color.</param>
		/// <param name="name">The name of the color to set.</param>
		/// <param name="value">The color value to set.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public void SetColor(Widget target, string name, Argb32Color value)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			ColorTheme theme;
			if (!this.entries.TryGetValue(target, out theme)) {
				theme = new ColorTheme();
				this.entries.Add(target, theme);
			}

			theme.SetColor(name, value);
			target.Invalidate();
		}

		/// <summary>
		/// Checks whether the specified color has already been set for the target,
		/// Adds if not.
		/// </summary>
		/// <param name="target">The instance of <see cref="Widget"/>.</param>
		/// <param name="name">The name of the color to append.</param>
		/// <param name="value">The color value to attach.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public void AppendColor(Widget target, string name, Argb32Color value)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			if (!this.HasColor(target, name)) {
				this.SetColor(target, name, value);
			}
		}

		/// <summary>
		/// Determines whether the target has a reference to a system
		/// color for the specified name.
		/// </summary>
		/// <param name="target">The widget whose color setting to check.</param>
		/// <param name="name">The name of the color to gets.</param>
		/// <returns><see langword="true"/> if the target has a color; otherwise, <see langword="false"/>.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public bool HasColorName(Widget target, string name)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			Dictionary<string, string> dic;
			return this.colorNames.TryGetValue(target, out dic) && dic.ContainsKey(name);
		}

		/// <summary>
		/// Gets a reference to a system color for the target.
		/// </summary>
		/// <param name="target">The widget to get the setting.</param>
		/// <param name="name">The name of the color to gets.</param>
		/// <returns>
		/// Returns the specified color on success.
		/// Or <see cref="String.Empty"/> if it fails.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		public string GetColorName(Widget target, string name)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			Dictionary<string, string> dic;
			string result;
			if (this.colorNames.TryGetValue(target, out dic) && dic.TryGetValue(name, out result)) {
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets a reference to a system color for the target.
		/// </summary>
		/// <param name="target">The widget to set the color.</param>
		/// <param name="name">The name of the color to set.</param>
		/// <param name="value">The color reference to set.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public void SetColorName(Widget target, string name, string value)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			Dictionary<string, string> dic;
			if (!this.colorNames.TryGetValue(target, out dic)) {
				dic = new Dictionary<string, string>();
				this.colorNames.Add(target, dic);
			}
			if (dic.ContainsKey(name)) {
				dic[name] = value;
			}
			else {
				dic.Add(name, value);
			}

			target.Invalidate();
		}

		/// <summary>
		/// Checks whether the specified color name has already been set for the target,
		/// Adds if not.
		/// </summary>
		/// <param name="target">The instance of <see cref="Widget"/>.</param>
		/// <param name="name">The name of the color to append.</param>
		/// <param name="value">The color name to attach.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="name"/> is <see langword="null"/>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="value"/> is <see langword="null"/>.</exception>
		public void AppendColorName(Widget target, string name, string value)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}
			if (value == null) {
				throw new ArgumentNullException("value");
			}

			if (!this.HasColorName(target, name)) {
				this.SetColorName(target, name, value);
			}
		}

		/// <summary>
		/// Goes back through the parameters of the target
		/// and recursively searches for a color value that matches the name.
		/// </summary>
		/// <param name="target">The target of the search.</param>
		/// <param name="name">The name of the color to find.</param>
		/// <returns>Returns the specified color on success. Or if it fails <see cref="F:PeltaRia.Media.Argb32Color.Transparent"/>.</returns>
		public Argb32Color FindColor(Widget target, string name)
		{
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			if (name == null) {
				throw new ArgumentNullException("name");
			}

			for (Widget current = target; current != null; current = current.Parent) {
				Argb32Color result;
				if (this.GetColorCore(current, name, out result)) {
					return result;
				}
			}
			return Argb32Color.Transparent;
		}

		private bool GetColorCore(Widget target, string name, out Argb32Color value)
		{
			ColorTheme theme;
			if (this.entries.TryGetValue(target, out theme) && theme.HasColor(name)) {
				value = theme.GetColor(name);
				return true;
			}

			string systemColorName = this.GetColorName(target, name);
			if (!string.IsNullOrEmpty(systemColorName) && this.ColorTheme.HasColor(systemColorName)) {
				value = this.ColorTheme.GetColor(systemColorName);
				return true;
			}

			value = new Argb32Color();
			return false;
		}
	}
}
