/*
 * Collection<T> subclass that raises CollectionChanging before and CollectionChanged after each
 * insert, set, remove and clear routed through the base class. Each override builds one event-args
 * object, only when at least one handler is subscribed, and passes that same object to both
 * events. A handler that throws during CollectionChanging stops the change, because the base
 * mutation runs after it. Subscribing and unsubscribing are Synchronized, so they lock on the
 * collection instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace PeltaRia.Collections
{
	public class ObservableCollection<T> : Collection<T>
	{
		EventHandler<ObservableCollectionChangeEventArgs<T>> collectionChanging;
		EventHandler<ObservableCollectionChangeEventArgs<T>> collectionChanged;
		
		// add to public inteface
		public event EventHandler<ObservableCollectionChangeEventArgs<T>>
			CollectionChanging
				{
					[MethodImpl( MethodImplOptions.Synchronized )]
					add { collectionChanging += value; }
					[MethodImpl( MethodImplOptions.Synchronized )]
					remove { collectionChanging -= value; }
				}
		
		public event EventHandler<ObservableCollectionChangeEventArgs<T>>
			CollectionChanged
				{
					[MethodImpl( MethodImplOptions.Synchronized )]
					add { collectionChanged += value; }
					[MethodImpl( MethodImplOptions.Synchronized )]
					remove { collectionChanged -= value; }
				}
		
		// overriding methods to fire events.
		protected override void ClearItems()
		{
			// Stays null when nobody listens, so an override of OnCollectionChanging or
			// OnCollectionChanged may receive a null e.
			ObservableCollectionChangeEventArgs<T> args = null;
			if ( collectionChanging != null || collectionChanged != null )
			{
				args = new ObservableCollectionChangeEventArgs<T>(
					ObservableCollectionChangeAction.Clear );
			}
			
			this.OnCollectionChanging( args );
			base.ClearItems();
			this.OnCollectionChanged( args );
		}
		
		protected override void InsertItem( int index, T item )
		{
			ObservableCollectionChangeEventArgs<T> args = null;
			if ( collectionChanging != null || collectionChanged != null )
			{
				// OldItem is default(T), since no item is replaced.
				args = new ObservableCollectionChangeEventArgs<T>(
					ObservableCollectionChangeAction.Insert, index, default(T), item );
			}
			
			this.OnCollectionChanging( args );
			base.InsertItem( index, item );
			this.OnCollectionChanged( args );
		}
		
		protected override void SetItem( int index, T item )
		{
			ObservableCollectionChangeEventArgs<T> args = null;
			if ( collectionChanging != null || collectionChanged != null )
			{
				// The current item is read before base.SetItem so OldItem holds the value being
				// replaced.
				args = new ObservableCollectionChangeEventArgs<T>(
					ObservableCollectionChangeAction.Set, index, this[ index ], item );
			}
			
			this.OnCollectionChanging( args );
			base.SetItem( index, item );
			this.OnCollectionChanged( args );
		}
		
		protected override void RemoveItem( int index )
		{
			// An index outside 0..Count-1 is ignored: no event is raised and nothing is removed.
			if ( 0 <= index && index < Count )
			{
				ObservableCollectionChangeEventArgs<T> args = null;
				if ( collectionChanging != null || collectionChanged != null )
				{
					args = new ObservableCollectionChangeEventArgs<T>(
						ObservableCollectionChangeAction.Remove, index, this[ index ], default(T) );
				}
				
				this.OnCollectionChanging( args );
				base.RemoveItem( index );
				this.OnCollectionChanged( args );
			}
		}
		
		protected virtual void OnCollectionChanging(
			ObservableCollectionChangeEventArgs<T> e )
		{
			if ( collectionChanging != null )
			{
				collectionChanging( this, e );
			}
		}
		
		protected virtual void OnCollectionChanged(
			ObservableCollectionChangeEventArgs<T> e )
		{
			if ( collectionChanged != null )
			{
				collectionChanged( this, e );
			}
		}
	}
}
