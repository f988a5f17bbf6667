/*
 * Cache that evicts least recently used entries once an entry-count limit or a total-size limit is
 * exceeded. A linked list keeps entries from least recent at the head to most recent at the tail,
 * and a dictionary maps each key to its node so lookups and moves avoid scanning the list.
 * TryGetValue, the indexer and Update move an entry to the tail; Contains does not. Every removal,
 * eviction included, goes through Remove, which keeps DataSize equal to the sum of stored entry
 * sizes.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Collections
{
	public class LruCache<TKey,TValue>
	{
		/// <summary>
		/// Entry-count limit, 1024 by default; lowering it evicts at once.
		/// </summary>
		int capacity;
		/// <summary>
		/// Total-size limit, 1024 * 1024 by default, compared against the sum of DataSizeCalculator
		/// results.
		/// </summary>
		int dataSizeCapacity;
		LinkedList<Entry> list;
		Dictionary<TKey, LinkedListNode<Entry>> nodes;
		
		public int Capacity
		{
			get { return capacity; }
			set
			{
				if ( value <= 0 )throw new ArgumentOutOfRangeException( "value" );
				if ( value != capacity )
				{
					capacity = value;
					PurgeItemsForCount();
				}
			}
		}
		
		public int DataSizeCapacity
		{
			get { return dataSizeCapacity; }
			set
			{
				if ( value <= 0 )throw new ArgumentOutOfRangeException( "value" );
				if ( value != dataSizeCapacity )
				{
					dataSizeCapacity = value;
					PurgeItemsForDataSize();
				}
			}
		}
		
		/// <summary>
		/// Sizes are computed only when Update stores a value; changing the calculator later does
		/// not recompute stored sizes. With no calculator every size is 0, so only the count limit
		/// evicts.
		/// </summary>
		public Converter<TValue,int> DataSizeCalculator
		{
			get;
			set;
		}
		
		public int Count
		{
			get { return list.Count; }
		}
		
		public int DataSize
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Missing keys give default(TValue); a hit also marks the entry as most recent.
		/// </summary>
		public TValue this[ TKey key ]
		{
			get
			{
				TValue value;
				TryGetValue( key, out value );
				return value;
			}
		}
		
		public LruCache()
		{
			capacity = 1024;
			dataSizeCapacity = 1024 * 1024 * 1;
			list = new LinkedList<Entry>();
			nodes = new Dictionary<TKey, LinkedListNode<Entry>>();
		}
		
		public void Clear()
		{
			list.Clear();
			nodes.Clear();
			DataSize = 0;
		}

		public bool Contains( TKey key )
		{
			return nodes.ContainsKey( key );
		}
		
		public bool TryGetValue( TKey key, out TValue value )
		{
			LinkedListNode<Entry> node;
			if ( nodes.TryGetValue( key, out node ) )
			{
				value = node.Value.Value;
				list.Remove( node );
				list.AddLast( node );
				return true;
			}
			value = default( TValue );
			return false;
		}
		
		public void Update( TKey key, TValue value )
		{
			LinkedListNode<Entry> node;
			if ( nodes.TryGetValue( key, out node ) )
			{
				DataSize -= node.Value.DataSize;
				node.Value.Value = value;
				node.Value.DataSize = GetDataSize( value );
				DataSize += node.Value.DataSize;
				list.Remove( node );
				list.AddLast( node );
			}
			else
			{
				var entry = new Entry()
				{
					Key = key,
					Value = value,
					DataSize = GetDataSize( value ),
				};
				node = list.AddLast( entry );
				nodes.Add( key, node );
				DataSize += entry.DataSize;
			}
			// The updated entry is already at the tail, so it goes last; one entry of size
			// 2,000,000 under the default limit of 1,048,576 still empties the cache, itself
			// included.
			PurgeItemsForCount();
			PurgeItemsForDataSize();
		}
		
		public void Remove( TKey key )
		{
			LinkedListNode<Entry> node;
			if ( nodes.TryGetValue( key, out node ) )
			{
				list.Remove( node );
				nodes.Remove( key );
				DataSize -= node.Value.DataSize;
			}
		}

		int GetDataSize( TValue value )
		{
			var size = DataSizeCalculator != null ? DataSizeCalculator( value ) : 0;
			// Negative sizes are rejected; zero is allowed.
			if ( size < 0 )throw new InvalidOperationException( "Data size must be greater than zero." );
			return size;
		}
		
		void PurgeItemsForCount()
		{
			while ( list.Count > 0 && list.Count > capacity )
			{
				Remove( list.First.Value.Key );
			}
		}

		void PurgeItemsForDataSize()
		{
			while ( list.Count > 0 && DataSize > dataSizeCapacity )
			{
				Remove( list.First.Value.Key );
			}
		}
		
		/// <summary>
		/// A class, so Update changes Value and DataSize through node.Value without replacing the
		/// node.
		/// </summary>
		sealed class Entry
		{
			public TKey Key { get; set; }
			public TValue Value { get; set; }
			public int DataSize { get; set; }
		}
	}
}
