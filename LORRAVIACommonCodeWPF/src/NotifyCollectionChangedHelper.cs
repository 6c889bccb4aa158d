/*
 * Runs one action for each item that enters an observable collection and another for each item
 * that leaves it. The Subscribe extension wraps the helper class. Its constructor replays every
 * existing item as added and then listens to CollectionChanged. Disposing stops listening and
 * replays every current item as removed, so add and remove calls stay paired over the
 * subscription's life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LORRAVIA.CommonCode_WPF
{
    public static class NotifyCollectionChangedHelper
    {
        public static IDisposable Subscribe<T>(this System.Collections.ObjectModel.ObservableCollection<T> toSubscribeTo, Action<T> handleNewItem, Action<T> handleOldItem)
        {
            return new NotifyCollectionChangedHelper<T>(toSubscribeTo, handleNewItem, handleOldItem);
        }
    }

    public class NotifyCollectionChangedHelper<T> : IDisposable
    {
        private readonly IEnumerable<T> collection;
        private readonly INotifyCollectionChanged collectionNotify;
        private readonly Action<T> handleItemAdded;
        private readonly Action<T> handleItemRemoved;
        /// <summary>
        /// Snapshot of the collection after the last change. Reset needs it because the event
        /// carries no old items then, so the snapshot is the only record of what was removed.
        /// </summary>
        private List<T> items;

        /// <summary>
        /// Throws InvalidOperationException unless the collection raises CollectionChanged.
        /// Existing items go to handleItemAdded before the event handler is attached.
        /// </summary>
        public NotifyCollectionChangedHelper(IEnumerable<T> collection, Action<T> handleItemAdded, Action<T> handleItemRemoved)
        {
            collectionNotify = collection as INotifyCollectionChanged;
            if (collectionNotify == null)
            {
                throw new InvalidOperationException("collection must be INotifyCollectionChanged");
            }

            this.collection = collection;
            this.collectionNotify = collectionNotify;
            this.handleItemAdded = handleItemAdded;
            this.handleItemRemoved = handleItemRemoved;

            foreach (T item in collection)
            {
                handleItemAdded(item);
            }

            items = collection.ToList();
            collectionNotify.CollectionChanged += CollectionChanged;
        }

        private void CollectionChanged(Object s, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // OfType drops null entries and entries not of type T, so callbacks never
                    // receive them.
                    foreach (T o in (e.NewItems != null ? e.NewItems.OfType<T>() : Enumerable.Empty<T>()))
                    {
                        handleItemAdded(o);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (T o in (e.OldItems != null ? e.OldItems.OfType<T>() : Enumerable.Empty<T>()))
                    {
                        handleItemRemoved(o);
                    }
                    break;
                // Replace reports the old items as removed before the new ones as added; swapping
                // A for B calls remove(A) then add(B).
                case NotifyCollectionChangedAction.Replace:
                    foreach (T o in (e.OldItems != null ? e.OldItems.OfType<T>() : Enumerable.Empty<T>()))
                    {
                        handleItemRemoved(o);
                    }
                    foreach (T o in (e.NewItems != null ? e.NewItems.OfType<T>() : Enumerable.Empty<T>()))
                    {
                        handleItemAdded(o);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (T o in items)
                    {
                        handleItemRemoved(o);
                    }
                    foreach (T o in collection)
                    {
                        handleItemAdded(o);
                    }
                    break;
                // Move calls neither callback.
                case NotifyCollectionChangedAction.Move:
                default:
                    break;
            }
            // The snapshot is refreshed after every action, Move included, so a later Reset
            // removes exactly what was present.
            items = collection.ToList();
        }

        public void Dispose()
        {
            collectionNotify.CollectionChanged -= CollectionChanged;

            foreach (T item in collection)
            {
                handleItemRemoved(item);
            }
        }
    }
}
