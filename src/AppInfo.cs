using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace PeltaRia
{
	public class AppInfo
	{
		private string title;
		private Version version;
		private string caption;
		private string copyright;

		public string BaseName { get; private set; }

		public string Title
		{
			get { return title ?? string.Empty; }
		}

		public Version Version
		{
			get { return version ?? new Version(); }
		}

		public string Caption
		{
			get { return caption ?? Title; }
		}

		public string Copyright
		{
			get { return copyright ?? string.Empty; }
		}

		/// <summary>
		/// Stays null when no ProductDateAttribute is applied. An attribute whose text failed to
		/// parse still counts and contributes DateTime.MinValue.
		/// </summary>
		public DateTime? ProductDate { get; private set; }
		public Uri ProductUri { get; private set; }

		public string ImageRuntimeVersion { get; private set; }
		public string CurrentRuntimeVersion { get; private set; }

		protected Assembly Assembly { get; private set; }

		public AppInfo()
		{
			this.Assembly = Assembly.GetEntryAssembly();
			this.InitializeInfo();
		}

		private void InitializeInfo()
		{
			AssemblyName assemblyName = this.Assembly.GetName();
			this.BaseName = assemblyName.Name;
			this.version = assemblyName.Version;

			this.ImageRuntimeVersion = this.Assembly.ImageRuntimeVersion;
			this.CurrentRuntimeVersion = RuntimeEnvironment.GetSystemVersion();

			foreach (Object attr in this.Assembly.GetCustomAttributes(false))
			{
				Attribute attribute = attr as Attribute;
				if (attribute != null)
				{
					if (string.IsNullOrEmpty(this.title))
					{
						AssemblyTitleAttribute titleAttribute = attribute as AssemblyTitleAttribute;
						if (titleAttribute != null) this.title = titleAttribute.Title;
					}

					ProductDateAttribute dateAttribute = attribute as ProductDateAttribute;
					if (dateAttribute != null)
					{
						DateTime date = dateAttribute.Date;
						if (!this.ProductDate.HasValue || this.ProductDate < date)
						{
							this.ProductDate = date;
						}
					}

					if (this.ProductUri == null)
					{
						ProductUriAttribute uriAttribute = attribute as ProductUriAttribute;
						if (uriAttribute != null) this.ProductUri = uriAttribute.Uri;
					}

					if (string.IsNullOrEmpty(this.copyright))
					{
						AssemblyCopyrightAttribute copyrightAttribute = attribute as AssemblyCopyrightAttribute;
						if (copyrightAttribute != null) this.copyright = copyrightAttribute.Copyright;
					}
				}
			}

			if (!string.IsNullOrEmpty(this.title) && this.version != null)
			{
				this.caption = this.title + ' ' + this.version.ToString();
			}
		}
	}
}
