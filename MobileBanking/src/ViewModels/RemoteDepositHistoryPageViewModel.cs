/*
 * Shows the mobile deposit history. On arrival, it asks the remote deposit service for the history
 * of the members passed as "members" and exposes the result as observable items. Until data
 * arrives, or if none does, the list stays empty and NoHistoryText holds a loading or error
 * message. HasHistory is raised each time the list is replaced. Tapping an item toggles its
 * expanded state and fetches its front and back deposit images the first time it opens, keeping
 * them on the item.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using MobileBanking.Models;
using MobileBanking.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositHistoryPageViewModel : BaseDialogViewModel
    {
        private IRemoteDepositService _remoteDepositService;

        private List<ObservableRemoteDepositItem> _depositItems;
        private string _noHistoryText;

        private DelegateCommand<ObservableRemoteDepositItem> _itemSelectedCommand;

        public RemoteDepositHistoryPageViewModel(
            INavigationService navigationService,
            IPageDialogService pageDialogService,
            IRemoteDepositService remoteDepositService)
            : base(navigationService, pageDialogService)
        {
            _remoteDepositService = remoteDepositService;

            Title = "Mobile Deposit History";

            // HasHistory is false while this list is empty, so the view can show NoHistoryText
            // instead.
            DepositItems = new List<ObservableRemoteDepositItem>();  // start with initial array size of 0 to prevent initial paint
            NoHistoryText = "Loading Mobile Deposit History...";
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            IsBusy = true;

            // If "members" is missing, nonFilteredMembers stays null and is passed to the service
            // as null.
            parameters.TryGetValue("members", out IList<Member> nonFilteredMembers);

            var apiResponse = await _remoteDepositService.GetHistoryAsync(nonFilteredMembers);

            // Items?.Count > 0 is false for both a null and an empty list, so both fall to the
            // message branch; a response without its own message gets the fixed fallback text.
            if (apiResponse.HasResponse && apiResponse.Response.Items?.Count > 0)
            {
                // Assigning a new list, rather than adding to the old one, is what fires the
                // change notification and, through the setter's callback, HasHistory.
                DepositItems = apiResponse.Response.Items
                    .Select(item => new ObservableRemoteDepositItem(item))
                    .ToList<ObservableRemoteDepositItem>();
            }
            else
            {
                NoHistoryText = apiResponse.Response?.ResponseMessage ?? "Could not retrieve your Mobile Deposit history.";
            }

            IsBusy = false;
        }

        public List<ObservableRemoteDepositItem> DepositItems
        {
            get { return _depositItems; }
            set {
                // Prism runs this callback only when SetProperty stores a different value, so
                // HasHistory is refreshed each time another list is assigned.
                SetProperty(ref _depositItems, value, () => {
                    RaisePropertyChanged(nameof(HasHistory));
                }); 
            }
        }

        public bool HasHistory
        {
            get { return DepositItems?.Count > 0; }
        }

        public string NoHistoryText
        {
            get { return _noHistoryText; }
            set { SetProperty(ref _noHistoryText, value); }
        }

        public DelegateCommand<ObservableRemoteDepositItem> ItemSelectedCommand =>
            _itemSelectedCommand ?? (_itemSelectedCommand = new DelegateCommand<ObservableRemoteDepositItem>(ExecuteItemSelectedCommand));

        /// <summary>
        /// Images are fetched only when the item is collapsed and at least one image is missing.
        /// Otherwise the tap just flips IsExpanded, so an item that already has both images
        /// collapses and reopens without another request.
        /// </summary>
        private async void ExecuteItemSelectedCommand(ObservableRemoteDepositItem item)
        {
            if (!item.IsExpanded &&
                (item.FrontImage == null || item.BackImage == null))
            {
                IsBusy = true;

                var apiResponse = await _remoteDepositService.GetImagesAsync(item.ItemId);

                if (apiResponse.IsSuccessStatusCode && apiResponse.Response.HasFiles)
                {
                    if (apiResponse.Response.Front != null)
                    {
                        // Each response stream is copied into a MemoryStream kept on the item. Its
                        // bytes then go into an array, so the ImageSource can build a fresh stream
                        // every time it loads. The using block disposes the response stream after
                        // the copy.
                        using (var frontStream = apiResponse.Response.Front)
                        {
                            item.FrontImage = new MemoryStream();
                            apiResponse.Response.Front.CopyTo(item.FrontImage);
                            item.FrontImage.Position = 0;
                            var frontBytes = ((MemoryStream)item.FrontImage).ToArray();
                            item.FrontImageSource = ImageSource.FromStream(() => new MemoryStream(frontBytes));
                        }
                    }

                    if (apiResponse.Response.Back != null)
                    {
                        using (var backStream = apiResponse.Response.Back)
                        {
                            item.BackImage = new MemoryStream();
                            apiResponse.Response.Back.CopyTo(item.BackImage);
                            item.BackImage.Position = 0;
                            var backBytes = ((MemoryStream)item.BackImage).ToArray();
                            item.BackImageSource = ImageSource.FromStream(() => new MemoryStream(backBytes));
                        }
                    }

                    // The item expands only on success; on failure it stays collapsed and an error
                    // is shown, so the next tap tries the download again.
                    item.IsExpanded = true;
                }
                else
                {
                    await ShowErrorAsync(apiResponse.Response?.ResponseMessage
                        ?? "Could not retrieve your deposit images.");
                }

                IsBusy = false;
            }
            else
            {
                item.IsExpanded = !item.IsExpanded;
            }
        }
    }
}
