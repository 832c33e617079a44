using System;
using Xamarin.Forms;

namespace MobileBanking.Behaviors
{
    /// <summary>
    /// Checks each change to an entry's text and puts the earlier text back when the change is
    /// refused. It binds against the entry's binding context.
    /// </summary>
    public abstract class EntryBehavior : Behavior<Entry>
    {
        private Entry _entry;

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            _entry = entry;
            BindingContext = entry.BindingContext;
            entry.BindingContextChanged += OnEntryBindingContextChanged;
            entry.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            entry.BindingContextChanged -= OnEntryBindingContextChanged;
            _entry = null;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _entry.BindingContext;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue) && !Accepts(e.NewTextValue))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        protected abstract bool Accepts(string text);
    }
}
