/*
 * Drives the main accounts web view on top of the shared web view base. Until the web login
 * completes, the "source" navigation parameter picks the starting page, and the home command
 * points at the accounts listing. Navigations inside the browser are intercepted: statement links
 * are cancelled and turned into a native PDF download, which is saved to a temporary file and
 * handed to the document viewer. Transfer links are cancelled and rerouted to the transfer tab
 * with the original URL as its source. The first completed page load counts as the web login,
 * which publishes a login event once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using HomeBanking.Api.Gateway.Shared;
using MobileBanking.Events;
using MobileBanking.Helpers;
using MobileBanking.Services;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Events;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class HomeBankingPageViewModel : WebViewPageViewModel
    {
        private IStatementService _statementService;
        private IDocumentViewerService _documentViewerService;

        public HomeBankingPageViewModel(
            INavigationService navigationService, 
            IPageDialogService pageDialogService,
            IEventAggregator eventAggregator,
            ISessionService sessionService,
            IDeviceOrientation deviceOrientation,
            IStatementService statementService,
            IDocumentViewerService documentViewerService)
            : base(navigationService, pageDialogService, eventAggregator, sessionService, deviceOrientation)
        {
            _statementService = statementService;
            _documentViewerService = documentViewerService;

            Title = "Accounts";
             Icon = "bank.png";
        }

        /// <summary>
        /// Runs the base setup first, then lets "source" set the starting page only while _didLogin
        /// is false; after that, the base OnNavigatedTo handles new source values.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // once logged in, page source cannot be changed from parameter (specifically for app switch navigation)
            if (!_didLogin && parameters.TryGetValue("source", out string url))
            {
                SourceUrl = url;
            }
        }

        protected override void ExecuteGoHomeCommand()
        {
            // prevent reloading of current account listing
            if (string.IsNullOrEmpty(SourceUrl) ||
                !(SourceUrl.Equals(_urlCatalog.MobileUrl, StringComparison.OrdinalIgnoreCase) ||
                SourceUrl.Contains(_urlCatalog.AccountsUrl, StringComparison.OrdinalIgnoreCase)))
            {
                // Joins the two catalog parts with exactly one slash, so a MobileUrl ending in "/"
                // and an AccountsUrl starting with "/" do not produce "//" between them.
                SourceUrl = _urlCatalog.MobileUrl.TrimEnd('/') + '/' + _urlCatalog.AccountsUrl.TrimStart('/');
            }
        }

        /// <summary>
        /// The base handles logout, app-scheme and external links first; if it cancelled the
        /// navigation, this method does nothing more.
        /// </summary>
        protected override async void ExecuteNavigatingCommand(WebNavigatingEventArgs eventArgs)
        {
            base.ExecuteNavigatingCommand(eventArgs);

            if (eventArgs.Cancel)
            {
                return;
            }

            var uri = new Uri(eventArgs.Url);

            // download document?
            if (uri.AbsolutePath.Contains(_urlCatalog.StatementUrl, StringComparison.OrdinalIgnoreCase))
            {
                eventArgs.Cancel = true;

                // IsBusy stays true through the whole download and viewer hand-off, because the
                // await holds the rest of this method until DownloadPdf finishes.
                IsBusy = true;
                await DownloadPdf(uri);
                IsBusy = false;
            }
            // navigate to transfer screen?
            else if (_urlCatalog.TransferUrls.Any(url => uri.AbsolutePath.Contains(url, StringComparison.OrdinalIgnoreCase)))
            {
                eventArgs.Cancel = true;
                // The full original URL, query included, is passed to the transfer tab as its
                // "source" parameter.
                var navigationParameters = new NavigationParameters { { "source", eventArgs.Url } };
                await NavigationService.SelectTabAsync("TransferPage", navigationParameters);
            }
            else if (!eventArgs.Url.Contains("#") && !IsRefreshing) // allow html anchors from group picker dropdown menu
            {
                // Shows the busy indicator for an ordinary page load; the base
                // ExecuteNavigatedCommand clears it when the load completes.
                IsBusy = true;
            }
        }

        protected override void ExecuteNavigatedCommand(WebNavigatedEventArgs eventArgs)
        {
            base.ExecuteNavigatedCommand(eventArgs);

            // Treats the first completed navigation as the end of the web login: the event is
            // published once, and _didLogin then stops Initialize from changing SourceUrl.
            if (!_didLogin)
            {
                _eventAggregator.GetEvent<WebLoginEvent>().Publish();
                _didLogin = true;
            }
        }

        /// <summary>
        /// Reads type, year, month and id from the query string and asks the statement service for
        /// a statement, an insert or a tax form. The file name is type-year-month with the month
        /// padded to two digits, so type "statement", year Y and month "3" give
        /// "statement-Y-03.pdf".
        /// </summary>
        private async Task DownloadPdf(Uri uri)
        {
            var query = HttpUtility.ParseQueryString(uri.Query);

            var documentType = query["type"]; // membership-statement
            var friendlyDocumentType = documentType;
            var year = int.Parse(query["year"]);
            var month = query["month"];
            var taxIndex = int.Parse(query["id"]);
            var filename = $"{documentType}-{year}-{month.PadLeft(2, '0')}";

            ApiStreamResponse response;

            // "statement" and "insert" share one call whose last argument is true only for an
            // insert; every other type goes to the tax-form branch.
            if (documentType == "statement" || documentType == "insert")
            {
                response = await _statementService.GetStatementAsync(year, int.Parse(query["month"]), documentType == "insert");
            }
            else // tax-document
            {
                friendlyDocumentType = "tax form";

                // The id is one-based: id 1 keeps the plain name and is sent as index 0, while id
                // 3 adds "-3" to the name and is sent as index 2.
                if (taxIndex > 1)
                {
                    filename += $"-{taxIndex}";
                }

                response = await _statementService.GetTaxFormAsync(year, query["month"], taxIndex - 1);
            }

            if (response.IsSuccessStatusCode && response.HasResponseStream)
            {
                filename += ".pdf";
                // FileMode.Create overwrites any earlier download with the same name in the
                // temporary folder.
                var filePath = DependencyService.Get<IFileHelper>().GetTempFilePath(filename);

                // Both streams are disposed when the copy ends, so the file is fully written and
                // closed before the viewer opens it.
                using (var fileStream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                using (response.ResponseStream)
                {
                    await response.ResponseStream.CopyToAsync(fileStream);
                }

                await _documentViewerService.ShowDocumentFileAsync(filePath);
            }
            else
            {
                ShowErrorAsync("There was a problem retrieving your " + friendlyDocumentType + ".");
            }
        }
    }
}
