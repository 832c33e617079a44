/*
 * Backs the app's menu page, whose items come from the session's app menu when the view model is
 * built. Selecting an item navigates by its destination. A login destination logs the user out
 * instead. Relative routes to the accounts or transfer web pages carry the destination URL as a
 * "source" parameter.
 */
using System.Collections.Generic;
using HomeBanking.Api.Models.Client.User;
using MobileBanking.Services;
using Prism.Commands;
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private ISessionService _sessionService;
        private IList<UserMenuItem> _menuItems;
        private UserMenuItem _selectedMenuItem;

        private DelegateCommand _menuItemSelectedCommand;

        public MainPageViewModel(INavigationService navigationService, ISessionService sessionService)
            : base(navigationService)
        {
            _sessionService = sessionService;

            Title = "Main Index Page";

            // The session's AppMenu must already exist when this view model is created.
            MenuItems = sessionService.AppMenu.MenuItems;
        }

        public IList<UserMenuItem> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        public UserMenuItem SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set { SetProperty(ref _selectedMenuItem, value); }
        }

        public DelegateCommand MenuItemSelectedCommand =>
            _menuItemSelectedCommand ?? (_menuItemSelectedCommand = new DelegateCommand(ExecuteMenuItemSelectedCommand));

        /// <summary>
        /// Acts on SelectedMenuItem, so the view must set it before running the command. An
        /// absolute login destination triggers Logout. A relative base ending in HomeBankingPage or
        /// TransferPage opens that page with a source. Anything else navigates straight to
        /// DestinationUri.
        /// </summary>
        private void ExecuteMenuItemSelectedCommand()
        {
            var menuItem = SelectedMenuItem;

            if (menuItem.DestinationUri.IsAbsoluteUri && menuItem.DestinationUri.AbsolutePath == "/Navigation/Login")
            {
                Logout();
                return;
            }

            if (menuItem.BaseUri != null && !menuItem.BaseUri.IsAbsoluteUri)
            {
                if (menuItem.BaseUri.ToString().EndsWith("HomeBankingPage") ||
                    menuItem.BaseUri.ToString().EndsWith("TransferPage"))
                {
                    var navigationParameters = new NavigationParameters { { "source", menuItem.DestinationUri.ToString() } };
                    NavigationService.NavigateAsync(menuItem.BaseUri, navigationParameters);
                    return;
                }
            }

            NavigationService.NavigateAsync(menuItem.DestinationUri);
        }

        /// <summary>
        /// Ends the session and goes to the login route with "noFingerprint" set, but without the
        /// timeout flag or the orientation change of the web view logout.
        /// </summary>
        private void Logout()
        {
            _sessionService.Logout();

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("noFingerprint", true);

            NavigationService.NavigateAsync("/Navigation/Login", navigationParameters);
        }
    }
}
