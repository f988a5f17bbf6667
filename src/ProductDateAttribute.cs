/*
 * Assembly-level attribute that carries a date written as text in year-month-day form with dashes.
 * Text in any other form, or an impossible date, leaves Date at its default DateTime.MinValue
 * instead of throwing; only null or empty text throws.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace PeltaRia
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ProductDateAttribute : Attribute
	{
		public DateTime Date { get; private set; }
		
		public ProductDateAttribute(string dateSource)
		{
			if (dateSource == null)
				throw new ArgumentNullException("dateSource");
			if (dateSource.Length == 0)
				throw new ArgumentException("Value must be a non-empty string.", "dateSource");

			DateTime date;
			if (DateTime.TryParseExact(dateSource, "yyyy-MM-dd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out date))
			{
				this.Date = date;
			}
		}
	}
}
