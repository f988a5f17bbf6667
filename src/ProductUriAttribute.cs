/*
 * Assembly-level attribute that carries one absolute address written as text. Text that does not
 * parse as an absolute URI leaves Uri null instead of throwing, while null or empty text throws.
 */
using System;
using System.Reflection;

namespace PeltaRia
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ProductUriAttribute : Attribute
	{
		public Uri Uri { get; private set; }

		public ProductUriAttribute(string uriSource)
		{
			if (uriSource == null)
				throw new ArgumentNullException("uriSource");
			if (uriSource.Length == 0)
				throw new ArgumentException("Value must be a non-empty string.", "uriSource");

			Uri uri;
			if (Uri.TryCreate(uriSource, UriKind.Absolute, out uri))
			{
				this.Uri = uri;
			}
		}
	}
}
