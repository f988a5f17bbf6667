/*
 * Decides whether this is the first running copy by creating a named system mutex and trying to
 * take it without waiting. The name comes from the caller or from the entry assembly's name
 * followed by its public key token in hexadecimal. A copy that gets the mutex keeps owning it
 * until Dispose closes the handle or the process ends, so the monitor should live as long as the
 * program does.
 */
using System;
using System.Reflection;
using System.Threading;

namespace PeltaRia
{
	public class AppInstanceMonitor : IDisposable
	{
		private Mutex mutex;

		public bool IsFirstInstance { get; private set; }

		public AppInstanceMonitor()
		{
			string mutexName = AppInstanceMonitor.GetAssemblyMutexName(Assembly.GetEntryAssembly());

			if (string.IsNullOrEmpty(mutexName))
			{
				throw new InvalidOperationException();
			}

			this.IsFirstInstance = this.OpenMutex(mutexName);
		}

		public AppInstanceMonitor(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (name.Length == 0)
				throw new ArgumentException("Value must be a non-empty string.", "name");

			this.IsFirstInstance = this.OpenMutex(name);
		}

		#region IDisposable メンバ

		public void Dispose()
		{
			this.Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.mutex != null)
				{
					this.mutex.Close();
				}
			}
		}

		#endregion

		private bool OpenMutex(string name)
		{
			string globalName = GetGlobalMutexName(name);

			try
			{
				// A failure to create the mutex under this name is caught and treated the same as
				// "another copy is running".
				this.mutex = new Mutex(false, globalName);
			}
			catch (ApplicationException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}

			// A zero timeout makes WaitOne return at once: true only when no other holder owns the
			// mutex, and then this instance becomes the owner. A mutex that an ended copy left
			// unreleased is abandoned, and the wait takes it over.
			try
			{
				return this.mutex.WaitOne(0, false);
			}
			catch (AbandonedMutexException)
			{
				return true;
			}
		}

		private static string GetAssemblyMutexName(Assembly assembly)
		{
			AssemblyName assemblyName = assembly.GetName();
			string key = Text.Serializer.EncodeBytes(assemblyName.GetPublicKeyToken(), Text.SerializerByteArrayFormat.Hexadecimal);

			return assemblyName.Name + key;
		}

		private static string GetGlobalMutexName(string name)
		{
			// Terminal Services が有効な環境かチェックします

			const PlatformID MinimumTerminalServices = PlatformID.Win32NT;

			OperatingSystem os = Environment.OSVersion;
			// On Windows NT version 5 or later the name gets the "Global\" prefix, so copies
			// started in different user sessions on one machine share the same mutex.
			if (os.Platform == MinimumTerminalServices && os.Version.Major >= 5)
			{
				return "Global\\" + name;
			}

			return name;
		}
	}
}
