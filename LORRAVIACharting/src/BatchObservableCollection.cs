/*
 * An ObservableCollection that can mute its change events, so that a batch of inserts raises one
 * Reset instead of one Add per item. AddRange does this by suppressing, appending each item, then
 * resuming.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.ObjectModel;

public class BatchObservableCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// While true, collection-change events are dropped; the base class still raises its
    /// property-change events for Count and the indexer.
    /// </summary>
    private bool _suppressNotifications;

    public void SuppressNotifications()
    {
        _suppressNotifications = true;
    }

    public void ResumeNotifications()
    {
        _suppressNotifications = false;
        // Reset tells listeners to reread the whole collection, and it is raised even when nothing
        // was added.
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public void AddRange(IEnumerable<T> items)
    {
        SuppressNotifications();
        try
        {
            foreach (var item in items)
            {
                InsertItem(Items.Count, item);
            }
        }
        finally
        {
            // The finally block turns notifications back on even if enumerating items throws;
            // items inserted before the failure stay and are covered by the Reset.
            ResumeNotifications();
        }
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (!_suppressNotifications)
        {
            base.OnCollectionChanged(e);
        }
    }
}
