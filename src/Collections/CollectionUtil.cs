/*
 * Static helpers that make one pass over a sequence, collection or dictionary to test, count,
 * find, filter, reverse or copy items, throwing ArgumentNullException for null arguments first.
 * The array and list conversions share private builders that copy into a fresh List<T>, so callers
 * get a new list they can change without touching the source. FindAll and Reverse are iterators,
 * so nothing in them, not even their argument checks, runs until the result is first enumerated.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Collections
{
	public static class CollectionUtil
	{
		public static bool IsNullOrEmpty<T>( ICollection<T> items )
		{
			return items == null || items.Count == 0;
		}
		
		/// <summary>
		/// Stops at the first item the predicate accepts, so later items are never passed to it.
		/// </summary>
		public static bool Contains<T>( IEnumerable<T> items, Predicate<T> match )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			if ( match == null )		throw new ArgumentNullException( "match" );
			
			foreach ( var item in items )
			{
				if ( match( item ) )return true;
			}
			return false;
		}
		
		/// <summary>
		/// Calls the predicate once for every item, with no early exit.
		/// </summary>
		public static int Count<T>( IEnumerable<T> items, Predicate<T> match )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			if ( match == null )		throw new ArgumentNullException( "match" );
			
			int count = 0;
			foreach ( var item in items )
			{
				if ( match( item ) )++count;
			}
			return count;
		}
		
		/// <summary>
		/// Returns default(T) when nothing matches, which cannot be told apart from a match whose
		/// value is itself default(T), such as null or 0.
		/// </summary>
		public static T Find<T>( IEnumerable<T> items, Predicate<T> match )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			if ( match == null )		throw new ArgumentNullException( "match" );
			
			foreach ( var item in items )
			{
				if ( match( item ) )return item;
			}
			return default( T );
		}
		
		/// <summary>
		/// Lazy: the null checks throw on the first MoveNext rather than at the call, and the
		/// source is read only as the result is enumerated.
		/// </summary>
		public static IEnumerable<T> FindAll<T>( IEnumerable<T> items, Predicate<T> match )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			if ( match == null )		throw new ArgumentNullException( "match" );
			
			foreach ( var item in items )
			{
				if ( match( item ) )yield return item;
			}
		}

		/// <summary>
		/// Buffers the whole sequence on a stack before yielding, so the first item comes out only
		/// after the last one is read; e.g. 1, 2, 3 yields 3, 2, 1.
		/// </summary>
		public static IEnumerable<T> Reverse<T>( IEnumerable<T> items )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			
			var stack = new Stack<T>();
			foreach ( var item in items )
			{
				stack.Push( item );
			}
			while ( stack.Count > 0 )
			{
				yield return stack.Pop();
			}
		}
		
		public static T[] ToArray<T>( IEnumerable<T> items )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			
			var list = ToListCore( items );
			return list.ToArray();
		}
				
		public static IList<T> ToList<T>( IEnumerable<T> items )
		{
			if ( items == null )		throw new ArgumentNullException( "items" );
			
			return ToListCore( items );
		}
		
		public static TKey[] KeysToArray<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			if ( dictionary == null )	throw new ArgumentNullException( "dictionary" );
			
			var list = KeysToListCore( dictionary );
			return list.ToArray();
		}
		
		public static IList<TKey> KeysToList<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			if ( dictionary == null )	throw new ArgumentNullException( "dictionary" );
			
			return KeysToListCore( dictionary );
		}
		
		public static TValue[] ValuesToArray<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			if ( dictionary == null )	throw new ArgumentNullException( "dictionary" );
			
			var list = ValuesToListCore( dictionary );
			return list.ToArray();
		}
		
		public static IList<TValue> ValuesToList<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			if ( dictionary == null )	throw new ArgumentNullException( "dictionary" );
			
			return ValuesToListCore( dictionary );
		}
		
		/// <summary>
		/// Appends to whatever target already holds; it neither clears target nor skips duplicates.
		/// </summary>
		public static void Copy<T>( ICollection<T> source, ICollection<T> target )
		{
			if ( source == null )		throw new ArgumentNullException( "source" );
			if ( target == null )		throw new ArgumentNullException( "target" );
			
			if ( source.Count > 0 )
			{
				foreach ( var item in source )
				{
					target.Add( item );
				}
			}
		}
		
		private static List<T> ToListCore<T>( IEnumerable<T> items )
		{
			var list = new List<T>();
			foreach ( var item in items )
			{
				list.Add( item );
			}
			return list;
		}
		
		private static List<TKey> KeysToListCore<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			// Presized to the dictionary's count so adding keys never grows the list; keys come in
			// the dictionary's own enumeration order.
			var list = new List<TKey>( dictionary.Count );
			if ( dictionary.Count > 0 )
			{
				foreach ( var item in dictionary )
				{
					list.Add( item.Key );
				}
			}
			return list;
		}
		
		private static List<TValue> ValuesToListCore<TKey,TValue>( IDictionary<TKey,TValue> dictionary )
		{
			var list = new List<TValue>( dictionary.Count );
			if ( dictionary.Count > 0 )
			{
				foreach ( var item in dictionary )
				{
					list.Add( item.Value );
				}
			}
			return list;
		}
	}
}
