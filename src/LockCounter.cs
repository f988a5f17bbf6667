/*
 * Counts nested holders so callers can check IsLocked, for example to suppress work while any
 * holder is active. It never blocks a thread. The delegate overload increments, runs the method
 * and decrements in finally, so the count comes back even when the method throws.
 */
using System;
using System.Threading;

namespace PeltaRia
{
	public class LockCounter
	{
		public delegate void MethodInvoker();

		private int lockCount;

		public bool IsLocked
		{
			get { return this.lockCount > 0; }
		}

		public int LockCount
		{
			get { return this.lockCount; }
		}

		public void Lock()
		{
			Interlocked.Increment(ref this.lockCount);
		}

		public void Lock(LockCounter.MethodInvoker method)
		{
			if (method == null)
				throw new ArgumentNullException("method");

			this.Lock();

			try
			{
				method.Invoke();
			}
			finally
			{
				this.Unlock();
			}
		}

		public bool Unlock()
		{
			// The count never goes below zero: an extra Unlock returns false and changes nothing.
			// The return value is true only when this call brought the count to zero.
			if (this.lockCount > 0)
			{
				Interlocked.Decrement(ref this.lockCount);
				return this.lockCount == 0;
			}

			return false;
		}
	}
}
