/*
 * Index-based list helpers that walk from the last position to the first, reading list[i] on every
 * step instead of enumerating.
 */
using System;
using System.Collections.Generic;

namespace PeltaRia.Collections
{
	public static class LightweightListUtil
	{
		public static void ReversedForEach<T>( IList<T> list, Action<T> action )
		{
			if ( list == null )		throw new ArgumentNullException( "list" );
			if ( action == null )	throw new ArgumentNullException( "action" );
			
			for ( int i = list.Count - 1; i >= 0; --i )
			{
				action( list[i] );
			}
		}
		
		/// <summary>
		/// Returns the match with the highest index, or default(T) when none matches or the list is
		/// empty.
		/// </summary>
		public static T FindLast<T>( IList<T> list, Predicate<T> match )
		{
			if ( list == null )		throw new ArgumentNullException( "list" );
			if ( match == null )	throw new ArgumentNullException( "match" );
			
			for ( int i = list.Count - 1; i >= 0; --i )
			{
				if ( match( list[i] ) )return list[i];
			}
			return default( T );
		}
	}
}
