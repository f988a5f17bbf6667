/*
 * Converts lengths among points, pixels, inches and millimetres; conversions to or from pixels
 * need a positive pixels-per-inch value. A point is 1/72 inch, so 12 pt at 96 ppi gives 16 px, and
 * an inch is 25.4 mm, so 96 px at 96 ppi gives 25.4 mm.
 */
using System;

namespace PeltaRia
{
	public static class UnitConverter
	{
		private const double millimetersPerInch = 25.4;

		public static double PointsToPixels(double value, double pixelsPerInch)
		{
			if (pixelsPerInch <= 0)
				throw new ArgumentOutOfRangeException("pixelsPerInch");

			return (value * (pixelsPerInch / 72));
		}

		public static double InchesToMillimeters(double value)
		{
			return value * UnitConverter.millimetersPerInch;
		}

		public static double MillimetersToInches(double value)
		{
			return value / UnitConverter.millimetersPerInch;
		}

		public static double PixelsToMillimeters(double value, double pixelsPerInch)
		{
			if (pixelsPerInch <= 0)
				throw new ArgumentOutOfRangeException("pixelsPerInch");

			return UnitConverter.InchesToMillimeters(value / pixelsPerInch);
		}

		public static double MillimetersToPixels(double value, double pixelsPerInch)
		{
			if (pixelsPerInch <= 0)
				throw new ArgumentOutOfRangeException("pixelsPerInch");

			// Millimetres go through inches first: 25.4 mm at 300 ppi becomes 1 inch and then 300
			// px.
			return UnitConverter.MillimetersToInches(value) * pixelsPerInch;
		}
	}
}
