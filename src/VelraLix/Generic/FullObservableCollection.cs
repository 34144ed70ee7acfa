using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace VelraLix.Generic
{
    /// <summary>
    /// Also raises a Replace event when a property of any contained item changes, so views bound to
    /// the collection refresh on item edits.
    /// </summary>
    public sealed class FullObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        public FullObservableCollection()
            : base()
        {
            // Subscribes to its own event so that every added item is hooked and every removed
            // item is unhooked. Clear() raises Reset with no OldItems, so ClearItems unhooks the
            // items it clears.
            CollectionChanged += (FullObservableCollectionCollectionChanged);
        }

        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Object item in e.NewItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged += (ItemPropertyChanged);
                }
            }
            if (e.OldItems != null)
            {
                foreach (Object item in e.OldItems)
                {
                    ((INotifyPropertyChanged)item).PropertyChanged -= (ItemPropertyChanged);
                }
            }
        }
        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= (ItemPropertyChanged);
            }
            base.ClearItems();
        }

        /// <summary>
        /// The sender is reported as both the new and the old item at its current index.
        /// </summary>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(
                NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender));
            OnCollectionChanged(args);
        }
    }
}
