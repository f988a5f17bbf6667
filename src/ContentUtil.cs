/*
 * Disposes one object or every element of a sequence, skipping null references, and in the
 * non-generic form also skipping elements that are not IDisposable. An exception thrown by one
 * element's Dispose stops the loop, so later elements are not disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaRia
{
	public static class ContentUtil
	{
		public static void Dispose(IDisposable content)
		{
			if (content != null)
			{
				content.Dispose();
			}
		}

		public static void DisposeAll(IEnumerable contents)
		{
			if (contents != null)
			{
				foreach (Object content in contents)
				{
					ContentUtil.Dispose(content as IDisposable);
				}
			}
		}

		public static void DisposeAll<T>(IEnumerable<T> contents) where T : IDisposable
		{
			if (contents != null)
			{
				foreach (T content in contents)
				{
					ContentUtil.Dispose(content);
				}
			}
		}
	}
}
