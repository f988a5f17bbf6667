/*
 * Describes one change to an ObservableCollection: the action and, for item changes, the index and
 * old and new items; only the constructors set them.
 */
using System;

namespace PeltaRia.Collections
{
	public class ObservableCollectionChangeEventArgs<T> : EventArgs
	{
		public ObservableCollectionChangeAction Action
		{
			get;
			private set;
		}
		
		public int Index
		{
			get;
			private set;
		}
		
		public T OldItem
		{
			get;
			private set;
		}
		
		public T NewItem
		{
			get;
			private set;
		}

		/// <summary>
		/// Used for Clear; Index stays 0 and both items stay default(T).
		/// </summary>
		public ObservableCollectionChangeEventArgs( ObservableCollectionChangeAction action )
		{
			Action = action;
		}
			
		public ObservableCollectionChangeEventArgs( ObservableCollectionChangeAction action,
			int index, T oldItem, T newItem )
		{
			Action = action;
			Index = index;
			OldItem = oldItem;
			NewItem = newItem;
		}
	}
}
