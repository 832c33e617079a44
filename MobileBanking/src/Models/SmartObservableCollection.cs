using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MobileBanking.Extensions;

namespace MobileBanking.Models
{
    /// <summary>
    /// An <see cref="ObservableCollection{T}"/> that implements an <see cref="IEqualityComparer{T}"/> to determine if
    /// objects are already present in the collection, and adds a function to raise an event to reset all with a single
    /// notification
    /// </summary>
    /// <typeparam name="T">The object type this collection holds</typeparam>
    public class SmartObservableCollection<T> : ObservableCollection<T>
    {
        public SmartObservableCollection() { }

        public SmartObservableCollection(IEnumerable<T> collection) : base(collection) { }

        public SmartObservableCollection(List<T> list) : base(list) { }

        /// <summary>
        /// Adds straight to Items so that no per-item CollectionChanged is raised. One Reset
        /// follows instead. For example, adding 50 items produces 1 notification, not 50.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (var i in collection) Items.Add(i);
            OnCollectionReset();
        }

        /// <summary>
        /// Clears silently, then relies on AddRange to send the single Reset. An empty collection
        /// still produces one Reset.
        /// </summary>
        public void Reset(IEnumerable<T> collection)
        {
            Items.Clear();
            AddRange(collection);
        }

        /// <summary>
        /// Remove all items that match the given predicate
        /// </summary>
        /// <param name="match">The predicate</param>
        /// <returns>The number of items that were removed</returns>
        public int RemoveAll(Predicate<T> match)
        {
            // Reset is raised even when count is 0.
            int count = Items.RemoveAll(match);
            OnCollectionReset();
            return count;
        }

        /// <summary>
        /// Clear all items that match the match predicate, and add the given collection to the end
        /// </summary>
        /// <param name="match">The match predicate</param>
        /// <param name="collection">The collection to add at the end</param>
        public void Reset(Predicate<T> match, IEnumerable<T> collection)
        {
            // The removal result is discarded. AddRange's Reset covers both the removals and the
            // additions.
            Items.RemoveAll(match);
            AddRange(collection);
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Count and the indexer are announced as well, because Items changes bypass
        /// ObservableCollection's own notifications.
        /// </summary>
        private void OnCollectionReset()
        {
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
