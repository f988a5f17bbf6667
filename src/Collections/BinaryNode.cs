/*
 * Node of a doubly linked chain that has no separate list object. Each node holds a value and
 * links to the nodes before and after it, and the Previous and Next setters keep both directions
 * consistent. A node can be attached only where the matching side of the other node is free. Link
 * inserts a node after another, Unlink removes it and joins its neighbours, and ForEach and Find
 * walk forward from the current node.
 */
using System;

namespace PeltaRia.Collections
{
	public class BinaryNode<T>
	{
		private BinaryNode<T> previous;
		private BinaryNode<T> next;

		/// <summary>
		/// 現在の要素の前に位置する要素を、取得または設定します。
		/// </summary>
		public BinaryNode<T> Previous
		{
			get { return this.previous; }
			set
			{
				// A node whose Next is already taken can't become a previous, so chains never
				// branch. The old previous loses its forward link before the new one is joined.
				if (value == this) throw new InvalidOperationException();
				if (value != null && value.next != null) throw new InvalidOperationException();

				if (value != this.previous)
				{
					if (this.previous != null) this.previous.next = null;
					this.previous = value;
					if (this.previous != null) this.previous.next = this;
				}
			}
		}

		/// <summary>
		/// 現在の要素の後ろに位置する要素を、取得または設定します。
		/// </summary>
		public BinaryNode<T> Next
		{
			get { return this.next; }
			set
			{
				if (value == this) throw new InvalidOperationException();
				// Mirror of the Previous setter: the new follower must have no previous, and the
				// old follower is detached before the new one is attached.
				if (value != null && value.previous != null) throw new InvalidOperationException();

				if (value != this.next)
				{
					if (this.next != null) this.next.previous = null;
					this.next = value;
					if (this.next != null) this.next.previous = this;
				}
			}
		}

		/// <summary>
		/// 現在の要素の値を、取得または設定します。
		/// </summary>
		public T Value { get; set; }

		public void Link(BinaryNode<T> newPrevious)
		{
			if (newPrevious == null)
				throw new ArgumentNullException("newPrevious");
			if (newPrevious == this)
				throw new ArgumentException(string.Empty, "newPrevious");

			if (newPrevious != this.previous)
			{
				// This node leaves its old place first. newPrevious is then detached from its
				// follower so Next can accept this node, and that follower is hung behind it: with
				// A-B, C.Link(A) gives A-C-B.
				this.Unlink();

				BinaryNode<T> following = newPrevious.Next;
				newPrevious.Next = null;
				newPrevious.Next = this;
				this.Next = following;
			}
		}

		/// <summary>
		/// 現在の要素をコレクションから外します。
		/// </summary>
		public void Unlink()
		{
			// Both neighbours are saved, detached from this node and then joined: with A-B-C,
			// B.Unlink() gives A-C and a lone B. With no previous node, the old next simply
			// becomes the head of a chain.
			BinaryNode<T> oldPrevious = this.previous;
			BinaryNode<T> oldNext = this.next;
			this.Previous = null;
			this.Next = null;
			if (oldPrevious != null) oldPrevious.Next = oldNext;
		}

		/// <summary>
		/// 現在の要素および後続の要素のそれぞれに対し、指定したデリゲートが表すメソッドを実行します。
		/// </summary>
		/// <param name="action">
		/// 要素の処理を実行する Action&lt;T&gt; デリゲート。要素は、このデリゲートへの引数として渡されます。
		/// </param>
		public void ForEach(Action<T> action)
		{
			if (action == null)
				throw new ArgumentNullException("action");

			// Only this node and the nodes after it are visited; earlier nodes in the chain are
			// skipped.
			for (BinaryNode<T> node = this; node != null; node = node.next)
			{
				action(node.Value);
			}
		}

		/// <summary>
		/// 現在の要素および後続の要素の中で、指定した述語によって定義される条件と一致する要素を検索します。
		/// </summary>
		/// <param name="match">
		/// 検索された要素の条件を定義する Predicate&lt;T&gt; デリゲート。
		/// </param>
		/// <returns>
		/// 指定した述語によって定義される条件と一致する最初の要素が存在する場合はそれを表す BinaryNode&lt;T&gt;。
		/// 一致する要素が存在しない場合は null。
		/// </returns>
		public BinaryNode<T> Find(Predicate<T> match)
		{
			if (match == null) throw new ArgumentNullException("match");

			// Returns the first matching node from here onward, or null when none matches.
			for (BinaryNode<T> node = this; node != null; node = node.next)
			{
				if (match(node.Value))
				{
					return node;
				}
			}

			return null;
		}
	}
}
