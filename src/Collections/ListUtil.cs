/*
 * Index-based helpers for IList<T>: building runs of consecutive indexes, searching forward or
 * backward by predicate, slicing, comparing two lists position by position and removing matching
 * items in place. Searches report failure as -1 for indexes and default(T) for items. GetElements
 * and Reverse are iterators, so their argument checks and list reads wait until enumeration.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Collections
{
	public static class ListUtil
	{
		/// <summary>
		/// Ascending run from startIndex; e.g. (3, 4) gives 3, 4, 5, 6, and a count of 0 gives an
		/// empty array.
		/// </summary>
		public static int[] GetIndexes( int startIndex, int count ) 
		{
			if ( startIndex < 0 )	throw new ArgumentOutOfRangeException( "startIndex" );
			if ( count < 0 )		throw new ArgumentOutOfRangeException( "count" );
			
			var indexes = new int[ count ];
			for ( int i = 0; i < indexes.Length; ++i )
			{
				indexes[i] = startIndex + i;
			}
			return indexes;
		}
		
		public static int[] GetIndexes<T>( IList<T> source )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			
			return GetIndexes( 0, source.Count );
		}
		
		/// <summary>
		/// Same run in descending order: the loop fills slot Length-1-i with startIndex+i, so (3,
		/// 4) gives 6, 5, 4, 3.
		/// </summary>
		public static int[] GetIndexesLast( int startIndex, int count ) 
		{
			if ( startIndex < 0 )	throw new ArgumentOutOfRangeException( "startIndex" );
			if ( count < 0 )		throw new ArgumentOutOfRangeException( "count" );
			
			var indexes = new int[ count ];
			for ( int i = indexes.Length - 1; i >= 0; --i )
			{
				indexes[indexes.Length - 1 - i] = startIndex + i;
			}
			return indexes;
		}
		
		public static int[] GetIndexesLast<T>( IList<T> source )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			
			return GetIndexesLast( 0, source.Count );
		}

		public static T FindLast<T>( IList<T> source, Predicate<T> match )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			if ( match == null )	throw new ArgumentNullException( "match" );
			
			for ( int i = source.Count - 1; i >= 0; --i )
			{
				if ( match( source[i] ) )return source[i];
			}
			return default( T );
		}
		
		public static int FindIndex<T>( IList<T> source, Predicate<T> match )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			if ( match == null )	throw new ArgumentNullException( "match" );
			
			var count = source.Count;
			for ( int i = 0; i < count; ++i )
			{
				if ( match( source[i] ) )return i;
			}
			return -1;
		}
		
		/// <summary>
		/// Indexes come back in ascending order; an empty array means no match.
		/// </summary>
		public static int[] FindAllIndexes<T>( IList<T> source, Predicate<T> match )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			if ( match == null )	throw new ArgumentNullException( "match" );
			
			var indexes = new List<int>();
			var count = source.Count;
			for ( int i = 0; i < count; ++i )
			{
				if ( match( source[i] ) )indexes.Add( i );
			}
			return indexes.ToArray();
		}
		
		public static int FindIndexLast<T>( IList<T> source, Predicate<T> match )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			if ( match == null )	throw new ArgumentNullException( "match" );
			
			for ( int i = source.Count - 1; i >= 0; --i )
			{
				if ( match( source[i] ) )return i;
			}
			return -1;
		}

		/// <summary>
		/// Requires a non-empty in-range slice: startIndex must be below Count and count at least
		/// 1, so an empty list always throws. With Count 5, (3, 2) yields items 3 and 4, while (3,
		/// 3) throws because 6 &gt; 5; the throw happens on the first MoveNext.
		/// </summary>
		public static IEnumerable<T> GetElements<T>( IList<T> source, int startIndex, int count )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			if ( startIndex < 0 || startIndex >= source.Count )
									throw new ArgumentOutOfRangeException( "startIndex" );
			if ( count <= 0 || startIndex + count > source.Count )
									throw new ArgumentOutOfRangeException( "count" );
			
			for ( int i = 0; i < count; ++i )
			{
				yield return source[ startIndex + i ];
			}
		}
		
		public static IEnumerable<T> Reverse<T>( IList<T> source )
		{
			if ( source == null )	throw new ArgumentNullException( "source" );
			
			for ( int i = source.Count - 1; i >= 0; --i )
			{
				yield return source[i];
			}
		}
		
		/// <summary>
		/// Lists are equivalent when they are the same reference, both null included, or have equal
		/// counts and equal items at every position; order matters.
		/// </summary>
		public static bool AreEquivalent<T>( IList<T> list1, IList<T> list2 )
			where T : struct, IEquatable<T>
		{
			if ( object.ReferenceEquals( list1, list2 ) )return true;
			if ( list1 == null )return false;
			if ( list2 == null )return false;
			if ( list1.Count != list2.Count )return false;
			
			var equality = EqualityComparer<T>.Default;
			var count = list1.Count;
			for ( int i = 0; i < count; ++i )
			{
				if ( !equality.Equals( list1[i], list2[i] ) )return false;
			}
			return true;
		}

		/// <summary>
		/// Null slots must line up: both null passes, one null fails, otherwise a.Equals(b)
		/// decides. The == and != here compare references, since T is only constrained to class.
		/// </summary>
		public static bool AreEquivalentNullable<T>( IList<T> list1, IList<T> list2 )
			where T : class, IEquatable<T>
		{
			if ( object.ReferenceEquals( list1, list2 ) )return true;
			if ( list1 == null )return false;
			if ( list2 == null )return false;
			if ( list1.Count != list2.Count )return false;
			
			var count = list1.Count;
			for ( int i = 0; i < count; ++i )
			{
				var a = list1[i];
				var b = list2[i];
				// Both-null positions skip the inner test; inside it the first two clauses return
				// false before a null a could be dereferenced.
				if ( a != null || b != null )
				{
					if ( ( a == null && b != null ) ||
						( a != null && b == null ) ||
						!a.Equals( b ) )
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public static void Trim<T>( IList<T> target, Predicate<T> match )
		{
			Trim( null, target, match );
		}
		
		/// <summary>
		/// Walks backward so RemoveAt never shifts an index still to be visited. Removed items
		/// reach output in reverse order; e.g. [1,2,3,4] with an even test leaves [1,3] and adds 4
		/// then 2. A null output discards them.
		/// </summary>
		public static void Trim<T>( IList<T> output, IList<T> target, Predicate<T> match )
		{
			if ( target == null )		throw new ArgumentNullException( "target" );
			if ( match == null )		throw new ArgumentNullException( "match" );
			
			for ( int i = target.Count - 1;i >= 0; --i )
			{
				var item = target[i];
				if ( match( item ) )
				{
					if ( output != null )output.Add( item );
					target.RemoveAt( i );
				}
			}
		}
	}
}
