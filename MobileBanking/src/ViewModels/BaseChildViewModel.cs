/*
 * Base for view models that Prism marks active or inactive; each time one becomes active, it
 * publishes its Title through the event aggregator's NavigateEvent.
 */
using System;
using Prism;
using Prism.Events;
using Prism.Services;
using Prism.Navigation;
using MobileBanking.Events;

namespace MobileBanking.ViewModels
{
    public abstract class BaseChildViewModel : BaseDialogViewModel, IActiveAware
    {
        #region --- IActiveAware implementation ---

        public event EventHandler IsActiveChanged;

        private bool _isActive;

        #endregion

        public BaseChildViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IEventAggregator eventAggregator) : base(navigationService, pageDialogService)
        {
            EventAggregator = eventAggregator;

            // Subscribes to its own event, so every IsActive change goes through the overridable
            // OnIsActiveChanged.
            IsActiveChanged += OnIsActiveChanged;
        }

        protected IEventAggregator EventAggregator;

        protected virtual void OnIsActiveChanged(object sender, EventArgs e)
        {
            if (IsActive)
            {
                // The sender is this instance, since a C# event can only be raised by its
                // declaring class.
                EventAggregator.GetEvent<NavigateEvent>().Publish(((BaseChildViewModel)sender).Title);
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            // SetProperty skips equal values, so the event fires only on a real change.
            set { SetProperty(ref _isActive, value, () => IsActiveChanged?.Invoke(this, EventArgs.Empty)); }
        }
    }
}
