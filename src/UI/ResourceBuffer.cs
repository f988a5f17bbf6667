/*
 * Keeps one disposable resource per element, made by the subclass through CreateResource and
 * reused while the element keeps being rendered. Entries sit in two linked lists under sentinel
 * heads: entries used by RenderElement since the last Update (active), and the rest (unused).
 * RenderElement finds or creates an entry, rebuilds the resource when it is missing or IsAlive
 * says it is dead, stamps it with the current tick count and links it into the active list.
 * Update, run each frame, disposes unused entries idle for ResourceExpirationSeconds or longer,
 * then moves the active entries behind the surviving unused ones.
 */
using System;
using System.Collections.Generic;
using PeltaRia.Collections;
using PeltaRia.Win32;

namespace PeltaRia.UI {
	public abstract class ResourceBuffer<TElement, TResource> : IDisposable
		where TElement : class
		where TResource : class, IDisposable {

		/// <summary>
		/// Set by Dispose(bool); after it, methods that call AssertNotDisposed throw.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// Sentinel head of entries used since the last Update; the head holds no Entry, so walks
		/// start at Next.
		/// </summary>
		private BinaryNode<Entry> activeEntries;
		/// <summary>
		/// Sentinel head of entries not used since the last Update; only these can expire.
		/// </summary>
		private BinaryNode<Entry> unusedEntries;
		/// <summary>
		/// Defaults to 60 in the constructor.
		/// </summary>
		private double resourceExpirationSeconds;

		/// <summary>
		/// When null, elements match only by reference identity (see FindNode).
		/// </summary>
		public IEqualityComparer<TElement> ElementEqualityComparer {
			get;
			set;
		}
		public double ResourceExpirationSeconds {
			get { return this.resourceExpirationSeconds; }
			set {
				// Zero is allowed: then every unused entry expires on the next Update.
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value");
				}

				this.resourceExpirationSeconds = value;
			}
		}

		protected abstract TResource CreateResource(TElement source);
		protected abstract bool IsAlive(TResource resource);

		protected ResourceBuffer() {
			this.activeEntries = new BinaryNode<Entry>();
			this.unusedEntries = new BinaryNode<Entry>();
			this.resourceExpirationSeconds = 60;
		}

		public void Dispose() {
			this.Dispose(true);
		}
		/// <summary>
		/// Disposes all cached resources and detaches both lists, but unlike Dispose leaves the
		/// buffer usable.
		/// </summary>
		public void Clear() {
			this.DisposeAllResources();
			this.unusedEntries.Next = null;
			this.activeEntries.Next = null;
		}

		public void Update() {
			this.AssertNotDisposed();

			// Last unused node that survives expiry; the active entries are appended after it.
			BinaryNode<Entry> lastUnused = null;
			long currentTicks = TimeCounter.Instance.TickCount;

			// 使われていなかったリソースのうち、期限切れしたものを削除する。
			for (var node = this.unusedEntries.Next; node != null; ) {
				// Next is read before RemoveElementCore unlinks the node, so the walk can
				// continue.
				var next = node.Next;
				// E.g. 120000 ticks elapsed at 1000 ticks per second gives 120 seconds, which
				// expires under the default 60.
				double elapsedSeconds = (double)(currentTicks - node.Value.Timestamp) / (double)TimeCounter.Instance.TicksPerSecond;
				if (elapsedSeconds >= resourceExpirationSeconds) {
					// 期限が切れたリソースは削除。
					RemoveElementCore(node);
				}
				else {
					lastUnused = node;
				}

				node = next;
			}

			// If no unused node survived, active entries hang directly off the sentinel.
			if (lastUnused == null) {
				lastUnused = this.unusedEntries;
			}

			// 直前のフレームで使用されたリソースを、使用されていないリソースリストの末尾につなぐ。
			var firstActive = this.activeEntries.Next;
			if (firstActive != null) {
				firstActive.Previous = null;
				firstActive.Previous = lastUnused;
			}
		}

		public TResource RenderElement(TElement target) {
			this.AssertNotDisposed();

			if (target == null) {
				throw new ArgumentNullException("target");
			}

			var node = this.FindNode(target);
			if (node == null) {
				// リソース初出の場合は、新しいエントリを生成して、アクティブ状態のエントリリストにつなぐ。
				node = new BinaryNode<Entry>() {
					Value = new Entry() { Source = target }
				};
			}
			else {
				// 生存していないリソースは解放する。
				if (node.Value.Resource != null && !this.IsAlive(node.Value.Resource)) {
					node.Value.Resource.Dispose();
					node.Value.Resource = null;
				}
			}

			// Covers both a new entry and one whose dead resource was just disposed.
			if (node.Value.Resource == null) {
				node.Value.Resource = this.CreateResource(target);
			}
			// Update measures expiry from this timestamp of last use.
			node.Value.Timestamp = TimeCounter.Instance.TickCount;

			node.Link(this.activeEntries);
			return node.Value.Resource;
		}

		public void RemoveElement(TElement target) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}

			var node = this.FindNode(target);
			if (node != null) {
				RemoveElementCore(node);
			}
		}

		/// <summary>
		/// With disposing false, resources are not touched; only the flag is set.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				this.DisposeAllResources();
			}

			this.disposed = true;
		}

		protected void AssertNotDisposed() {
			if (this.disposed) {
				throw new ObjectDisposedException(null);
			}
		}

		private void DisposeAllResources() {
			// Entries whose resource was never created are skipped.
			Action<Entry> action = entry => {
				if (entry != null && entry.Resource != null) {
					entry.Resource.Dispose();
				}
			};
			this.unusedEntries.ForEach(action);
			this.activeEntries.ForEach(action);
		}

		private BinaryNode<Entry> FindNode(TElement source) {
			Predicate<Entry> selector = entry => (
				entry != null && (this.ElementEqualityComparer != null ? this.ElementEqualityComparer.Equals(entry.Source, source) : object.ReferenceEquals(entry.Source, source))
			);

			// Active entries are searched before unused ones.
			var result = this.activeEntries.Find(selector);
			if (result == null) {
				result = this.unusedEntries.Find(selector);
			}

			return result;
		}

		/// <summary>
		/// Works on the node alone: disposes its resource if any, then unlinks it from whichever
		/// list holds it.
		/// </summary>
		private static void RemoveElementCore(BinaryNode<Entry> node) {
			if (node.Value != null && node.Value.Resource != null) {
				node.Value.Resource.Dispose();
			}

			node.Unlink();
		}

		private class Entry {
			public TElement Source {
				get;
				set;
			}
			public TResource Resource {
				get;
				set;
			}
			public long Timestamp {
				get;
				set;
			}
		}
	}
}
