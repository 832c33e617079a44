/*
 * Shows the review step of a mobile check deposit and submits it. Initialize copies the amount,
 * account, both photo arrays and the submit message passed from the first step. GoNextCommand
 * sends these through IRemoteDepositService. On success it publishes a ResetEvent aimed at
 * RemoteDepositPage1ViewModel and replaces this page with the success page. A failed submit shows
 * an error and returns to the first step with its form intact. CancelDepositCommand instead
 * returns with reset=true so the first step clears itself.
 */
using System.IO;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using MobileBanking.Definitions;
using MobileBanking.Events;
using MobileBanking.Services;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositPage2ViewModel : BaseDialogViewModel
    {
        private IRemoteDepositService _remoteDepositService;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The raw arrays are kept for SubmitDepositAsync, while the view only binds to the image
        /// sources built from them.
        /// </summary>
        private byte[] _frontPhoto;
        private byte[] _backPhoto;

        public RemoteDepositPage2ViewModel(INavigationService navigationService, IPageDialogService pageDialogService,
            IRemoteDepositService remoteDepositService, IEventAggregator eventAggregator)
            : base(navigationService, pageDialogService)
        {
            _remoteDepositService = remoteDepositService;
            _eventAggregator = eventAggregator;

            Title = "Mobile Deposit";
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }

            Amount = parameters.GetValue<decimal>("amount");
            Account = parameters.GetValue<Account>("accountTo");

            _frontPhoto = parameters.GetValue<byte[]>("photoFront");
            // The stream factory wraps the stored array again each time the image loads.
            FrontPhotoSource = ImageSource.FromStream(() => new MemoryStream(_frontPhoto));

            _backPhoto = parameters.GetValue<byte[]>("photoBack");
            BackPhotoSource = ImageSource.FromStream(() => new MemoryStream(_backPhoto));

            // The first step sends its submit message under the "disclosure" key. HasSubmitMessage
            // lets the view hide it when the message is empty.
            SubmitMessage = parameters.GetValue<string>("disclosure");
        }

        #region Properties

        private StepDefinitionCollection _stepDefinitions;
        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        private decimal _amount;
        public decimal Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        private Account _account;
        public Account Account
        {
            get => _account;
            set => SetProperty(ref _account, value);
        }

        private ImageSource _frontPhotoSource;
        public ImageSource FrontPhotoSource
        {
            get => _frontPhotoSource;
            set => SetProperty(ref _frontPhotoSource, value);
        }

        private ImageSource _backPhotoSource;
        public ImageSource BackPhotoSource
        {
            get => _backPhotoSource;
            set => SetProperty(ref _backPhotoSource, value);
        }

        private string _submitMessage;
        public string SubmitMessage
        {
            get => _submitMessage;
            set => SetProperty(ref _submitMessage, value, () => RaisePropertyChanged(nameof(HasSubmitMessage)));
        }

        public bool HasSubmitMessage => !string.IsNullOrEmpty(SubmitMessage);

        #endregion

        #region Commands

        private DelegateCommand _goNextCommand;
        public DelegateCommand GoNextCommand
        {
            // ObservesCanExecute disables the button while IsBusy is set, so a deposit in flight
            // cannot be submitted twice.
            get => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand).ObservesCanExecute(() => IsNotBusy));
        }

        private async void ExecuteGoNextCommand()
        {
            IsBusy = true;

            var depositApi = await _remoteDepositService.SubmitDepositAsync(Amount, Account, _frontPhoto, _backPhoto);

            // Both the HTTP status and the service's own WasSuccessful flag must be true to count
            // as a deposit.
            if (depositApi.IsSuccessStatusCode && depositApi.Response.WasSuccessful)
            {
                // Only RemoteDepositPage1ViewModel accepts this event, because its subscription
                // filters on the published type.
                _eventAggregator.GetEvent<ResetEvent>().Publish(typeof(RemoteDepositPage1ViewModel));

                //show success page
                var p = new NavigationParameters();
                p.Add("stepDefinitions", StepDefinitions);

                // The "../" prefix removes this review page before pushing the success page. Going
                // back from there lands on the first step.
                await NavigationService.NavigateAsync("../RemoteDepositPage3", p);
            }
            else
            {
                // Falls back to a generic text when there is no Response or no message. Going back
                // without reset keeps the amount and photos for another try.
                await ShowErrorAsync(depositApi.Response?.ResponseMessage ?? "There was an error submitting your deposit.", string.Empty);
                await NavigationService.GoBackAsync();
            }

            IsBusy = false;
        }

        private DelegateCommand _cancelDepositCommand;
        public DelegateCommand CancelDepositCommand
        {
            get => _cancelDepositCommand ?? (_cancelDepositCommand = new DelegateCommand(ExecuteCancelDepositCommand).ObservesCanExecute(() => IsNotBusy));
        }

        private async void ExecuteCancelDepositCommand()
        {
            // RemoteDepositPage1ViewModel.OnNavigatedTo sees reset=true and clears its form.
            await NavigationService.GoBackAsync(new NavigationParameters
            {
                { "reset", true }
            });
        }

        #endregion
    }
}
