using PeltaRia.Geometry;
using PeltaRia.Media;

namespace PeltaRia.UI.Widgets.ToyboxGraphics
{
	/// <summary>
	/// Displays an value with a bar chart.
	/// </summary>
	public class IndicatorBar : Widget
	{
		int maximumValue;
		int value;



		/// <summary>
		/// Gets or sets the value to be fully displayed.
		/// </summary>
		public int MaximumValue
		{
			get
			{
				return this.maximumValue;
			}
			set
			{
				if (value != this.maximumValue) {
					this.maximumValue = value;
					this.OnPropertyChanged(new PropertyChangeEventArgs("MaximumValue"));
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the current value.
		/// </summary>
		public int Value
		{
			get
			{
				return this.value;
			}
			set
			{
				if (value != this.value) {
					this.value = value;
					this.OnPropertyChanged(new PropertyChangeEventArgs("Value"));
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		public Argb32Color BackgroundColor
		{
			get
			{
				return this.GetColorProperty("Background");
			}
			set
			{
				this.SetColorProperty("Background", value);
			}
		}

		/// <summary>
		/// Gets or sets the color of the minimum value.
		/// </summary>
		public Argb32Color MinimumValueColor
		{
			get
			{
				return this.GetColorProperty("MinimumValue");
			}
			set
			{
				this.SetColorProperty("MinimumValue", value);
			}
		}

		/// <summary>
		/// Gets or sets the color of the maximum value.
		/// </summary>
		public Argb32Color MaximumValueColor
		{
			get
			{
				return this.GetColorProperty("MaximumValue");
			}
			set
			{
				this.SetColorProperty("MaximumValue", value);
			}
		}



		/// <summary>
		/// Called when the rendering context is changed.
		/// </summary>
		protected override void SetupRenderingContextCore()
		{
			var renderingCtx = this.RenderingContext;
			if (renderingCtx != null) {
				renderingCtx.Colors.AppendColor(this, "Background", Argb32Color.Black);
				renderingCtx.Colors.AppendColor(this, "MinimumValue", Argb32Color.Lime);
				renderingCtx.Colors.AppendColor(this, "MaximumValue", Argb32Color.Red);
			}
		}
	}
}
