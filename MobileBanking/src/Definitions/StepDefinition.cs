/*
 * Defines bindable steps that each have a Name, plus a list that turns any change into one
 * collection-level ItemStepChanged event. Setting a step's Name raises its StepChanged. The
 * collection subscribes to each step it takes in and unsubscribes from each step it removes or
 * replaces. It also raises ItemStepChanged after every add, insert, replace, clear and successful
 * remove. Listeners learn only that something changed, not which step, because the event always
 * carries the collection as sender and empty arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.BindableProperty;
using static Xamarin.Forms.BindingMode;

namespace MobileBanking.Definitions
{
    /// <summary>
    /// Function similar to <see cref="Xamarin.Forms.View"/>, handles logic for step definitions
    /// </summary>
    public class StepDefinition : BindableObject
    {
        /// <summary>
        /// Gets or sets the name of the step
        /// </summary>
        public string Name
        {
            get => (string)GetValue( NameProperty );
            set => SetValue( NameProperty, value );
        }

        /// <summary>
        /// The property-changed callback fires only when the new value differs from the old one, so
        /// assigning the same name raises no StepChanged.
        /// </summary>
        public static readonly BindableProperty NameProperty = Create("Name", typeof(string), typeof(StepDefinition), default(string), OneWay,
            propertyChanged: ( bindable, oldValue, newValue ) => ((StepDefinition)bindable).OnStepChanged());

        // Raised when necessary on our StepDefinitionCollection
        public event EventHandler StepChanged;
        private void OnStepChanged() => StepChanged?.Invoke( this, EventArgs.Empty );
    }

    public sealed class StepDefinitionCollection : IList<StepDefinition>
    {
        private readonly List<StepDefinition> _internalList = new List<StepDefinition>();

        public StepDefinition this[int index]
        {
            get => _internalList[index];
            set
            {
                // Detach if there's already a step
                if( index < _internalList.Count && index >= 0 && _internalList[index] != null )
                {
                    _internalList[index].StepChanged -= OnItemStepChanged;
                }
                _internalList[index] = value;

                // Attach
                value.StepChanged += OnItemStepChanged;
                OnItemStepChanged( this, EventArgs.Empty );
            }
        }

        public int Count => _internalList.Count;

        public bool IsReadOnly => false;

        public void Add( StepDefinition item )
        {
            _internalList.Add( item );

            // If the same step is added twice it is subscribed twice, so one Name change then
            // raises ItemStepChanged twice.
            item.StepChanged += OnItemStepChanged;

            OnItemStepChanged( this, EventArgs.Empty );
        }

        public void Clear()
        {
            // Every held step is detached before the list is emptied, so steps that were cleared
            // stop raising ItemStepChanged.
            foreach( var itm in _internalList )
            {
                itm.StepChanged -= OnItemStepChanged;
            }

            _internalList.Clear();

            OnItemStepChanged( this, EventArgs.Empty );
        }

        public bool Contains( StepDefinition item )
            => _internalList.Contains( item );

        public void CopyTo( StepDefinition[] array, int arrayIndex )
            => _internalList.CopyTo( array, arrayIndex );

        IEnumerator IEnumerable.GetEnumerator()
            => _internalList.GetEnumerator();

        public IEnumerator<StepDefinition> GetEnumerator()
            => _internalList.GetEnumerator();

        public int IndexOf( StepDefinition item )
            => _internalList.IndexOf( item );

        public void Insert( int index, StepDefinition item )
        {
            _internalList.Insert( index, item );

            item.StepChanged += OnItemStepChanged;

            OnItemStepChanged( this, EventArgs.Empty );
        }

        public bool Remove( StepDefinition item )
        {
            // If the step is not in the list, unsubscribing does nothing and no event is raised.
            item.StepChanged -= OnItemStepChanged;

            var result = _internalList.Remove( item );

            if( result )
            {
                OnItemStepChanged( this, EventArgs.Empty );
            }

            return result;
        }

        public void RemoveAt( int index )
        {
            // The step is read before RemoveAt so that it can still be detached after it leaves
            // the list.
            var item = _internalList[index];
            _internalList.RemoveAt( index );

            item.StepChanged -= OnItemStepChanged;

            OnItemStepChanged( this, EventArgs.Empty );
        }

        public event EventHandler ItemStepChanged;

        private void OnItemStepChanged( object sender, EventArgs e ) => ItemStepChanged?.Invoke( this, EventArgs.Empty );
    }
}
