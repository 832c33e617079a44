/*
 * Transfer tab backed by a web view and held to the transfer pages of the site. Navigations
 * outside the catalog's transfer paths are cancelled, and the HomeBankingPage tab is selected with
 * the URL. Going home, including after a web login event, loads the first transfer URL under the
 * mobile base URL unless the current source already contains it.
 */
using System;
using System.Linq;
using MobileBanking.Events;
using MobileBanking.Extensions;
using MobileBanking.Services;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Events;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class TransferPageViewModel : WebViewPageViewModel
    {
        public TransferPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IEventAggregator eventAggregator, ISessionService sessionService, IDeviceOrientation deviceOrientation) : base(navigationService, pageDialogService, eventAggregator, sessionService, deviceOrientation)
        {
            Title = "Transfer";
            Icon = new FileImageSource { File = "transfer.png" };

            eventAggregator.GetEvent<WebLoginEvent>().Subscribe(OnWebLogin);

            IsBusy = true;
        }

        void OnWebLogin()
        {
            _didLogin = true;

            ExecuteGoHomeCommand();
        }

        protected override void ExecuteNavigatingCommand(WebNavigatingEventArgs eventArgs)
        {
            base.ExecuteNavigatingCommand(eventArgs);

            // Respect a cancel already set by the base handling.
            if (eventArgs.Cancel) return;

            var uri = new Uri(eventArgs.Url);

            if (!_urlCatalog.TransferUrls.Any(url => uri.AbsolutePath.Contains(url, StringComparison.OrdinalIgnoreCase)))
            {
                eventArgs.Cancel = true;

                var parameters = new NavigationParameters();
                parameters.Add("source", eventArgs.Url);

                NavigationService.SelectTabAsync("HomeBankingPage", parameters);
            }
            else if (!eventArgs.Url.Contains("#") && !IsRefreshing)
            {
                IsBusy = true;
            }
        }

        protected override void ExecuteGoHomeCommand()
        {
            // The comparison with true also treats a null SourceUrl as not on the transfer page.
            if (SourceUrl?.Contains(_urlCatalog.TransferUrls.First(), StringComparison.OrdinalIgnoreCase) != true)
            {
                // A base ending in '/' and a path starting with '/' are joined with exactly one
                // slash between them.
                SourceUrl = $"{_urlCatalog.MobileUrl.TrimEnd('/')}/{_urlCatalog.TransferUrls.First().TrimStart('/')}";
            }
        }
    }
}
