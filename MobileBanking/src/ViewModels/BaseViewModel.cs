/*
 * Common base for the app's view models. It implements Prism's navigation lifecycle interfaces
 * with empty virtual hooks, holds the injected navigation service, and exposes title, icon and
 * busy state for binding. Its three navigation commands are created on first access and observe
 * IsNotBusy, so setting IsBusy disables them until it is cleared.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public abstract class BaseViewModel : BindableBase, IInitialize, INavigationAware, IDestructible, IConfirmNavigation
    {
        private string _title;
        private FileImageSource _icon;

        private bool _isBusy;

        private DelegateCommand<string> _goBackCommand;
        private DelegateCommand _goBackToRootCommand;
        private DelegateCommand<string> _navigateCommand;

        protected INavigationService NavigationService { get; private set; }

        public BaseViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public FileImageSource Icon
        {
            get { return _icon; }
            set { SetProperty(ref _icon, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            // IsNotBusy is computed, so it is re-raised here; the commands' ObservesCanExecute
            // relies on this notification to refresh their enabled state.
            set { SetProperty(ref _isBusy, value, () => RaisePropertyChanged(nameof(IsNotBusy))); }
        }

        public bool IsNotBusy => !IsBusy;

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {

        }

        public virtual void Initialize(INavigationParameters parameters)
        {

        }

        public virtual bool CanNavigate(INavigationParameters parameters)
        {
            // Allows every navigation unless a derived class overrides this.
            return true;
        }

        public virtual void Destroy()
        {

        }

        /// <summary>
        /// The string command parameter controls whether the back navigation is animated.
        /// </summary>
        public DelegateCommand<string> GoBackCommand => _goBackCommand ?? (_goBackCommand = new DelegateCommand<string>(ExecuteGoBackCommand).ObservesCanExecute(() => IsNotBusy));

        protected async virtual void ExecuteGoBackCommand(string animated)
        {
            bool useAnimations = true;

            // Only "False", in any letter case, turns animation off; null, empty or any other text
            // keeps animation on.
            if (animated?.Equals("False", StringComparison.OrdinalIgnoreCase) ?? false)
            {
                useAnimations = false;
            }

            await NavigationService.GoBackAsync(animated: useAnimations);
        }

        public DelegateCommand GoBackToRootCommand => _goBackToRootCommand ?? (_goBackToRootCommand = new DelegateCommand(ExecuteGoBackToRootCommand).ObservesCanExecute(() => IsNotBusy));

        protected async virtual void ExecuteGoBackToRootCommand()
        {
            await NavigationService.GoBackToRootAsync();
        }

        public DelegateCommand<string> NavigateCommand => _navigateCommand ?? (_navigateCommand = new DelegateCommand<string>(ExecuteNavigateCommand).ObservesCanExecute(() => IsNotBusy));

        protected async virtual void ExecuteNavigateCommand(string name)
        {
            await NavigationService.NavigateAsync(name);
        }
    }
}
