/*
 * Base class for pages that host the banking website in a web view. It takes permissions and the
 * URL catalog from the session. Logout, timeout and login addresses go back to the native login
 * page, and other schemes and foreign hosts go to outside apps or the system browser. Open web
 * pages keep their sessions alive through the event aggregator: a completed load publishes a
 * refresh tagged with the page's id, and each other page runs the catalog's refresh script through
 * RefreshSessionCommand. A session-expire event logs out with the timeout flag.
 */
using System;
using System.Windows.Input;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Events;
using MobileBanking.Extensions;
using MobileBanking.Helpers;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Plugin.DeviceOrientation;
using MobileBanking.Services;
using HomeBanking.Api.Models.Client.Website;

namespace MobileBanking.ViewModels
{
    public abstract class WebViewPageViewModel : BaseChildViewModel
    {
        /// <summary>
        /// Identifies this instance in SessionRefreshEvent, so it can ignore refreshes it published
        /// itself.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Set by a subclass once the web login completes; OnNavigatedTo accepts a new "source"
        /// only after that.
        /// </summary>
        protected bool _didLogin;
        protected ISessionService _sessionService;
        protected IDeviceOrientation _deviceOrientation;
        protected IEventAggregator _eventAggregator;
        protected UserPermissions _permissions;
        protected UrlCatalog _urlCatalog;

        private string _sourceUrl;
        private string _pageTitle;
        private bool _isRefreshing;
        /// <summary>
        /// True from running the refresh script for another page until the next completed
        /// navigation, so that navigation does not publish a refresh of its own and set off the
        /// others again.
        /// </summary>
        private bool _isSessionRefreshing;

        private DelegateCommand _logoutCommand;
        private DelegateCommand _refreshPageCommand;
        private DelegateCommand _goHomeCommand;
        private DelegateCommand<WebNavigatingEventArgs> _navigatingCommand;
        private DelegateCommand<WebNavigatedEventArgs> _navigatedCommand;

        protected WebViewPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IEventAggregator eventAggregator,
            ISessionService sessionService,
            IDeviceOrientation deviceOrientation)
            : base(navigationService, pageDialogService, eventAggregator)
        {
            _id = Guid.NewGuid();
            _sessionService = sessionService;
            _deviceOrientation = deviceOrientation;
            _eventAggregator = eventAggregator;
            _permissions = sessionService.Permissions;
            _urlCatalog = sessionService.UrlCatalog;

            eventAggregator.GetEvent<SessionExpireEvent>().Subscribe(OnSessionExpire);

            // The filter drops events whose caller id is this instance's own _id.
            eventAggregator.GetEvent<SessionRefreshEvent>()
                .Subscribe(OnSessionRefresh, callerId => callerId != _id);
        }

        /// <summary>
        /// When the page becomes active with a known title, only the title is announced. In every
        /// other case, including deactivation, the base handles the change and the home command
        /// runs.
        /// </summary>
        protected override void OnIsActiveChanged(object sender, EventArgs e)
        {
            if (IsActive && !string.IsNullOrEmpty(PageTitle))
            {
                EventAggregator.GetEvent<NavigateEvent>().Publish(PageTitle);
                return;
            }

            base.OnIsActiveChanged(sender, e);
            ExecuteGoHomeCommand();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Replaces the page only after login, and only when the requested URL differs from the
            // current one ignoring case; SourceUrl must be non-null for the comparison.
            if (_didLogin && parameters.TryGetValue("source", out string url) &&
                !SourceUrl.Equals(url, StringComparison.OrdinalIgnoreCase))
            {
                SourceUrl = url;
            }
        }

        public string SourceUrl
        {
            get { return _sourceUrl; }
            set { SetProperty(ref _sourceUrl, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                // A blank or whitespace title is replaced by "Mobile Banking", so PageTitle never
                // holds an empty value after a set.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = "Mobile Banking";
                }

                // On a change, the title is announced only while the page is active, and copied to
                // Title only when the permissions lead to a layout without tabbed pages.
                SetProperty(ref _pageTitle, value, () => {

                    if (IsActive)
                    {
                        EventAggregator.GetEvent<NavigateEvent>().Publish(PageTitle);
                    }
                    
                    if (!NavigationHelper.UsesTabbedPage(_permissions))
                    {
                        Title = PageTitle;
                    }
                });
            }
        }

        public DelegateCommand LogoutCommand =>
            _logoutCommand ?? (_logoutCommand = new DelegateCommand(ExecuteLogoutCommand));

        private void ExecuteLogoutCommand()
        {
            Logout(false);
        }

        /// <summary>
        /// isTimeout adds a "timeout" flag for the login page. Before navigating to the absolute
        /// login route, orientation is unlocked on large displays and held to portrait elsewhere.
        /// </summary>
        protected void Logout(bool isTimeout)
        {
            _sessionService.Logout();

            var navigationParameters = new NavigationParameters();
            navigationParameters.Add("noFingerprint", true);

            if (isTimeout)
            {
                navigationParameters.Add("timeout", true);
            }

            if (DeviceHelper.IsLargeDisplay)
            {
                _deviceOrientation.UnlockOrientation();
            }
            else
            {
                _deviceOrientation.LockOrientation(DeviceOrientations.Portrait, DeviceOrientations.PortraitFlipped);
            }

            NavigationService.NavigateAsync("/Navigation/Login", navigationParameters);
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public DelegateCommand RefreshPageCommand =>
            _refreshPageCommand ?? (_refreshPageCommand = new DelegateCommand(ExecuteRefreshPageCommand));

        private void ExecuteRefreshPageCommand()
        {
            // Raises a change for SourceUrl without changing its value, so bindings on SourceUrl
            // read the same address again.
            RaisePropertyChanged(nameof(SourceUrl));
        }

        /// <summary>
        /// Assigned from outside; while it is null, this page ignores session refresh events.
        /// </summary>
        public ICommand RefreshSessionCommand { get; set; }

        private void OnSessionExpire(HttpEventArgs args)
        {
            // Every open web page hears the event; only the first, while a session is still held, signs out.
            if (_sessionService.Session != null) Logout(true);
        }

        private void OnSessionRefresh(Guid callerId)
        {
            // Marks the refresh as coming from another page before running the script, so the
            // navigation it causes does not publish a new refresh.
            if (RefreshSessionCommand != null)
            {
                _isSessionRefreshing = true;
                RefreshSessionCommand.Execute(_urlCatalog.RefreshSessionScript);
            }
        }

        public DelegateCommand GoHomeCommand =>
            _goHomeCommand ?? (_goHomeCommand = new DelegateCommand(ExecuteGoHomeCommand));

        protected virtual void ExecuteGoHomeCommand()
        {

        }

        public DelegateCommand<WebNavigatingEventArgs> NavigatingCommand =>
            _navigatingCommand ?? (_navigatingCommand = new DelegateCommand<WebNavigatingEventArgs>(ExecuteNavigatingCommand));

        /// <summary>
        /// Branches are tried in order, so a logout, timeout or login path wins over the scheme and
        /// host checks. A cancelled navigation leaves the web view where it is, and subclasses
        /// check eventArgs.Cancel after calling this.
        /// </summary>
        protected virtual async void ExecuteNavigatingCommand(WebNavigatingEventArgs eventArgs)
        {
            IsBusy = false;

            var uri = new Uri(eventArgs.Url);

            // logout web user and redirect to native login?
            if (uri.AbsolutePath.Contains(_urlCatalog.LogoutUrl, StringComparison.OrdinalIgnoreCase) ||
                uri.AbsolutePath.Contains(_urlCatalog.TimeoutUrl, StringComparison.OrdinalIgnoreCase) ||
                uri.AbsolutePath.Contains(_urlCatalog.LoginUrl, StringComparison.OrdinalIgnoreCase))
            {
                eventArgs.Cancel = true;
                // Only the logout path counts as a user logout; timeout and login paths both log
                // out with the timeout flag.
                Logout(!uri.AbsolutePath.Contains(_urlCatalog.LogoutUrl, StringComparison.OrdinalIgnoreCase));
            }
            // launch request in another app?
            else if (uri.Scheme.Equals(_permissions.RemoteDepositUrlScheme, StringComparison.OrdinalIgnoreCase))
            {
                eventArgs.Cancel = true;

                if (!await Xamarin.Essentials.Launcher.TryOpenAsync(uri))
                {
                    await ShowErrorAsync("Please download the Mobile Deposit app before attempting to submit a deposit.");
                }
            }
            // launch request in an external system browser?
            else if (!uri.Host.EndsWith(_urlCatalog.BaseDomain, StringComparison.OrdinalIgnoreCase))
            {
                eventArgs.Cancel = true;

                // TryOpenAsync will fail if this app isn't registered to open the uri
                if (uri.IsHttpScheme())
                {
                    await Xamarin.Essentials.Browser.OpenAsync(uri, Xamarin.Essentials.BrowserLaunchMode.External);
                }
                else if (!await Xamarin.Essentials.Launcher.TryOpenAsync(uri))
                {
                    await ShowErrorAsync("Could not open the requested link. Please contact the credit union.", "Error");
                }
            }
            // note: post javascript cannot be intercepted as a navigation event
            // refresh session for mobile cookies if finished loading?
            else if (eventArgs.Url.EndsWith(_urlCatalog.RefreshSessionAnchor, StringComparison.OrdinalIgnoreCase))
            {
                // Reaching the refresh anchor, unless caused by another page's refresh, tells the
                // other web pages to refresh their sessions; this page's own id keeps it out of the handler.
                if (!_isSessionRefreshing)
                {
                    EventAggregator.GetEvent<SessionRefreshEvent>().Publish(_id);
                }
            }
        }

        public DelegateCommand<WebNavigatedEventArgs> NavigatedCommand =>
            _navigatedCommand ?? (_navigatedCommand = new DelegateCommand<WebNavigatedEventArgs>(ExecuteNavigatedCommand));

        protected virtual void ExecuteNavigatedCommand(WebNavigatedEventArgs eventArgs)
        {
            // Records the address the page ended up on without raising a SourceUrl change, so the
            // comparison in OnNavigatedTo uses the page actually shown.
            _sourceUrl = eventArgs.Url;

            IsBusy = false;
            IsRefreshing = false;

            // Every completed load not caused by another page's refresh publishes a refresh, so
            // other pages keep their cookies alive as long as this one is used.
            if (_isSessionRefreshing)
            {
                _isSessionRefreshing = false;
            }
            else
            {
                _eventAggregator.GetEvent<SessionRefreshEvent>().Publish(_id);
            }
        }
    }
}
