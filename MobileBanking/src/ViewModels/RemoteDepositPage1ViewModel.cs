/*
 * Runs the first step of the mobile check deposit flow. It checks the user's enrollment with the
 * remote deposit service, loads the deposit accounts, collects an amount and front and back check
 * photos, and passes them to the review step. When the tab becomes active, GetAccountsAsync
 * verifies the user. Depending on the returned status it fills Accounts, sets an error, enrolls
 * the user directly, or opens the disclosure page. OnNavigatedTo is the single return point for
 * the disclosure, photo transition, review and success pages, and it acts on whichever parameter
 * each one passes back. The _gotAccounts and _navigatedDisclosure flags carry state across these
 * round trips.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using FluentValidation.Results;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.User;
using MobileBanking.Definitions;
using MobileBanking.Events;
using MobileBanking.Extensions;
using MobileBanking.Models;
using MobileBanking.Services;
using MobileBanking.Validators;
using Plugin.DeviceOrientation.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Navigation.TabbedPages;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositPage1ViewModel : BaseChildViewModel
    {
        private IRemoteDepositService _remoteDepositService;
        private RemoteDepositPage1Validator _validator;
        private UserPermissions _userPermissions;

        /// <summary>
        /// Both values are filled only when the service reports the user as Active. _alertMessage
        /// is shown before the first photo is taken, and _submitMessage is forwarded to the review
        /// page under the "disclosure" key.
        /// </summary>
        private string _alertMessage, _submitMessage;
        /// <summary>
        /// Set just before GetAccountsAsync opens the disclosure page and cleared when the user
        /// agrees or gives up. OnNavigatedTo uses it to recognise a return without agreement, and
        /// OnIsActiveChanged uses it to skip fetching accounts while that flow is pending.
        /// </summary>
        private bool _navigatedDisclosure;
        /// <summary>
        /// Kept so that choosing Try Again can reopen the disclosure page with the same text
        /// without asking the service again.
        /// </summary>
        private string _disclosureContent;

        /// <summary>
        /// Raw member list kept next to Accounts because the history page takes it as its "members"
        /// parameter.
        /// </summary>
        private IList<Member> _members;

        public RemoteDepositPage1ViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IEventAggregator eventAggregator,
            IRemoteDepositService remoteDepositService, ISessionService sessionService)
            : base(navigationService, pageDialogService, eventAggregator)
        {
            _remoteDepositService = remoteDepositService;
            // ExecuteGoNextCommand runs this validator against this view model, so the properties
            // it reads must stay in sync with it.
            _validator = new RemoteDepositPage1Validator();

            _userPermissions = sessionService.Permissions;

            Title = "Mobile Deposit";
            Icon = "camera.png";

            // The review and success pages receive this same collection, so all three steps show
            // one shared step indicator.
            StepDefinitions = new StepDefinitionCollection()
            {
                new StepDefinition() { Name = "Details" },
                new StepDefinition() { Name = "Review" },
                new StepDefinition() { Name = "Deposited" }
            };

            // Assigning an empty collection runs the Accounts callback, so ErrorMessage starts out
            // as NoValidAccounts. OnIsActiveChanged clears it when the tab is shown.
            Accounts = new ObservableCollection<MemberAccount>();

            // The filter only accepts events published with this exact type.
            // RemoteDepositPage2ViewModel publishes typeof(RemoteDepositPage1ViewModel) after a
            // successful deposit, which clears the form.
            eventAggregator.GetEvent<ResetEvent>().Subscribe(type => ResetForm(),
                type => GetType() == type);
        }

        protected async override void OnIsActiveChanged(object sender, EventArgs e)
        {
            base.OnIsActiveChanged(sender, e);

            if (IsActive)
            {
                // Clears any message left from an earlier visit. GetAccountsAsync may set a new
                // one straight after.
                ErrorMessage = null;

                //We only get accounts if we are entering this view for the first time.
                if (!_navigatedDisclosure)
                {
                    await GetAccountsAsync();
                }
            }
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            //coming back from agreement
            if (parameters.GetValue<bool>("agreed"))
            {
                _navigatedDisclosure = false;
                // Enrolls the user with the phone number handed back by the disclosure page.
                await AddUserAsync(parameters.GetValue<string>("phoneNumber"));
            }
            else if (_navigatedDisclosure)
            {
                //the user has denied us to be able to use remote deposit.
                //check if they want to agree, or if they really want to deny.
                if (await PageDialogService.DisplayAlertAsync("Agreement Required", "You must accept the Signup Agreement to use Mobile Deposit.",
                    "Try Again", "Not Now"))
                {
                    // Try Again reopens the disclosure with the stored text. _navigatedDisclosure
                    // stays true, so another return without agreement asks the same question
                    // again.
                    var p = new NavigationParameters();
                    p.Add("disclosure", _disclosureContent);
                    p.Add("collectPhoneNumber", _userPermissions.RemoteDepositRequirePhoneNumber);

                    await NavigationService.NavigateAsync("DisclosurePage", p);
                }
                else
                {
                    // Clearing the flag lets the next activation of this tab run GetAccountsAsync
                    // again, which sends the still-Inactive user back to the disclosure.
                    _navigatedDisclosure = false;
                    //send them to accounts
                    ExecuteNavigateAccountsCommand();
                }
            }

            //coming back from review or being reset
            if (parameters.GetValue<bool>("reset"))
            {
                // The review page's cancel command sends reset=true.
                ResetForm();
            }

            //coming back from photo step 1
            if (parameters.TryGetValue("photoFront", out byte[] frontData))
            {
                FrontPhoto = frontData;

                // The first capture starts with no back photo, so the flow continues straight to
                // the back shot and carries the orientation of the front shot with it. If a back
                // photo already exists, the flow stops here.
                if (!HasBackPhoto)
                {
                    var p = new NavigationParameters();
                    p.Add("transition", RemoteDepositTransition.TakeBack);
                    p.Add("orientation", parameters.GetValue<DeviceOrientations>("orientation"));

                    // The trailing false turns off the page animation.
                    await NavigationService.NavigateAsync("RemoteDepositTransitionPage", p, null, false);
                }
            }
            else if (parameters.TryGetValue("photoBack", out byte[] backData))
            {
                //coming back from photo step 2
                BackPhoto = backData;
            }

            //returning from deposit history page
            if (parameters.TryGetValue("destination", out string destination) &&
                destination == "DepositHistory")
            {
                // The success page sends "DepositHistory" to open the history list from here. When
                // no destination is passed, destination is null and neither branch runs.
                ExecuteNavigateHistoryCommand();
            }
            else if (destination == "Accounts")
            {
                // "Accounts" from the success page switches to the home tab.
                ExecuteNavigateAccountsCommand();
            }
        }

        /// <summary>
        /// Called from the ResetEvent subscription and the reset parameter. The photo setters also
        /// rebuild their image sources and raise HasPhoto.
        /// </summary>
        private void ResetForm()
        {
            Amount = null;
            SelectedAccount = null;
            FrontPhoto = null;
            BackPhoto = null;
        }

        /// <summary>
        /// Does nothing once accounts are loaded or while busy, so repeated tab activations make
        /// only one verify call.
        /// </summary>
        private async Task GetAccountsAsync()
        {
            if (!_gotAccounts && IsNotBusy)
            {
                IsBusy = true;

                // Each status sets at most one outcome: accounts, an error, enrollment, or the
                // disclosure page.
                var verifyApi = await _remoteDepositService.VerifyUserAsync();

                if (verifyApi.IsSuccessStatusCode)
                {
                    switch (verifyApi.Response.Status)
                    {
                        case RemoteDepositUserStatus.Active:
                            _members = verifyApi.Response.Members;
                            Accounts = _members.ToMemberAccountCollection();
                            _gotAccounts = true;

                            _alertMessage = verifyApi.Response.DepositAlertMessage;
                            _submitMessage = verifyApi.Response.DepositSubmitMessage;
                            break;

                        case RemoteDepositUserStatus.NeedsApproval:
                            ErrorMessage = Messages.AwaitingApproval;
                            break;

                        case RemoteDepositUserStatus.Inactive:
                            // An Inactive user is enrolled only when the service could connect.
                            // Without disclosure text, the user is added at once with no phone
                            // number. Otherwise the disclosure page must be accepted first.
                            if (verifyApi.Response.CouldConnect)
                            {
                                if (string.IsNullOrEmpty(verifyApi.Response.DisclosureContent))
                                {
                                    await AddUserAsync();
                                }
                                else
                                {
                                    _disclosureContent = verifyApi.Response.DisclosureContent;

                                    var p = new NavigationParameters();
                                    p.Add("disclosure", _disclosureContent);
                                    p.Add("collectPhoneNumber", 
                                        _userPermissions.RemoteDepositRequirePhoneNumber);

                                    // Set before navigating so that OnNavigatedTo sees it when the
                                    // disclosure page returns.
                                    _navigatedDisclosure = true;
                                    await NavigationService.NavigateAsync("DisclosurePage", p);
                                }
                            }
                            else
                            {
                                ErrorMessage = Messages.CouldNotConnect;
                            }
                            break;

                        case RemoteDepositUserStatus.Blacklisted:
                            ErrorMessage = Messages.AccessDenied;
                            break;
                    }
                }
                else
                {
                    ErrorMessage = Messages.CouldNotConnect;
                }

                // Cleared on every completed path. AddUserAsync also sets and clears IsBusy inside
                // this block.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Enrolls the user and maps the response status the same way as GetAccountsAsync. The
        /// differences are that Inactive shows the server's ResponseMessage under the "Could Not
        /// Connect" title, and a failed request also shows a dialog.
        /// </summary>
        private async Task AddUserAsync(string phoneNumber = null)
        {
            IsBusy = true;

            var addApi = await _remoteDepositService.AddUserAsync(phoneNumber);

            if (addApi.IsSuccessStatusCode)
            {
                switch (addApi.Response.Status)
                {
                    case RemoteDepositUserStatus.Active:
                        _members = addApi.Response.Members;
                        Accounts = _members.ToMemberAccountCollection();
                        _gotAccounts = true;

                        _alertMessage = addApi.Response.DepositAlertMessage;
                        _submitMessage = addApi.Response.DepositSubmitMessage;
                        break;

                    case RemoteDepositUserStatus.NeedsApproval:
                        ErrorMessage = Messages.AwaitingApproval;
                        break;

                    case RemoteDepositUserStatus.Inactive:
                        ErrorMessage = new ErrorMessage(addApi.Response.ResponseMessage, Messages.CouldNotConnect?.Title);
                        break;

                    case RemoteDepositUserStatus.Blacklisted:
                        ErrorMessage = Messages.AccessDenied;
                        break;
                }
            }
            else
            {
                ErrorMessage = Messages.CouldNotConnect;
                // Unlike GetAccountsAsync, this path also pops up the error, because it can run
                // right after the disclosure page closes.
                await ShowErrorAsync(ErrorMessage);
            }

            IsBusy = false;
        }

        #region Properties

        private StepDefinitionCollection _stepDefinitions;
        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        private decimal? _amount;
        public decimal? Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        private ErrorMessage _errorMessage;
        public ErrorMessage ErrorMessage
        {
            get => _errorMessage;
            // HasError is computed, so its change is raised whenever ErrorMessage changes.
            set => SetProperty(ref _errorMessage, value, () => RaisePropertyChanged(nameof(HasError)));
        }

        public bool HasError => ErrorMessage != null;

        private bool _gotAccounts;

        private ObservableCollection<MemberAccount> _accounts;
        public ObservableCollection<MemberAccount> Accounts
        {
            get => _accounts;
            // Every assignment of an empty collection sets NoValidAccounts, including a successful
            // verification that returns no accounts.
            set => SetProperty(ref _accounts, value, () => 
            {
                RaisePropertyChanged(nameof(HasAccounts));
                if (!HasAccounts)
                {
                    ErrorMessage = Messages.NoValidAccounts;
                }
            });
        }

        /// <summary>
        /// The constructor assigns an empty collection, so Accounts has a value before anything
        /// reads Count.
        /// </summary>
        public bool HasAccounts => Accounts.Count > 0;

        private MemberAccount _selectedAccount;
        public MemberAccount SelectedAccount
        {
            get => _selectedAccount;
            set => SetProperty(ref _selectedAccount, value);
        }

        private byte[] _frontPhoto;
        public byte[] FrontPhoto
        {
            get => _frontPhoto;
            // The image source keeps a factory that opens a new MemoryStream over the array each
            // time the image loads. HasPhoto is raised too because it depends on both photos.
            set => SetProperty(ref _frontPhoto, value, () =>
            {
                FrontPhotoSource = ImageSource.FromStream(() => new MemoryStream(value));

                RaisePropertyChanged(nameof(HasFrontPhoto));
                RaisePropertyChanged(nameof(HasPhoto));
            });
        }

        private ImageSource _frontPhotoSource;
        public ImageSource FrontPhotoSource
        {
            get => _frontPhotoSource;
            set => SetProperty(ref _frontPhotoSource, value);
        }

        private byte[] _backPhoto;
        public byte[] BackPhoto
        {
            get => _backPhoto;
            // Same pattern as FrontPhoto, which keeps HasBackPhoto and HasPhoto current for the
            // bindings.
            set => SetProperty(ref _backPhoto, value, () =>
            {
                BackPhotoSource = ImageSource.FromStream(() => new MemoryStream(value));
                
                RaisePropertyChanged(nameof(HasBackPhoto));
                RaisePropertyChanged(nameof(HasPhoto));
            });
        }

        private ImageSource _backPhotoSource;
        public ImageSource BackPhotoSource
        {
            get => _backPhotoSource;
            set => SetProperty(ref _backPhotoSource, value);
        }

        public bool HasFrontPhoto => FrontPhoto != null;

        public bool HasBackPhoto => BackPhoto != null;

        /// <summary>
        /// Checked by ExecuteTakePhotosCommand so that the alert appears only before the first
        /// photo of a deposit.
        /// </summary>
        public bool HasPhoto => HasFrontPhoto || HasBackPhoto;

        #endregion

        #region Commands

        private DelegateCommand _takePhotosCommand;
        public DelegateCommand TakePhotosCommand
        {
            get => _takePhotosCommand ?? (_takePhotosCommand = new DelegateCommand(ExecuteTakePhotosCommand));
        }

        /// <summary>
        /// Shows the service's alert, if it sent one, only before any photo exists. It then asks
        /// for camera permission and, if granted, opens the transition page to capture both sides.
        /// </summary>
        private async void ExecuteTakePhotosCommand()
        {
            if (!string.IsNullOrEmpty(_alertMessage) && !HasPhoto)
            {
                await ShowErrorAsync(_alertMessage, "Important");
            }

            if (await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted)
            {
                var p = new NavigationParameters();
                p.Add("transition", RemoteDepositTransition.TakeFrontAndBack);

                await NavigationService.NavigateAsync("RemoteDepositTransitionPage", p, null, false);
            }
            else
            {
                // Shown on any status other than Granted, including a denial the user can still
                // change in Settings.
                await PageDialogService.DisplayAlertAsync("No Camera Access", "Access to the camera is being blocked. Please go to the Settings app and allow camera access, then try again.", "OK");
            }
        }

        private DelegateCommand<string> _retakePhotoCommand;
        public DelegateCommand<string> RetakePhotoCommand
        {
            get => _retakePhotoCommand ?? (_retakePhotoCommand = new DelegateCommand<string>(ExecuteRetakePhotoCommand));
        }

        private async void ExecuteRetakePhotoCommand(string side)
        {
            // showDialog is true straight away when that side has no photo. Otherwise it takes the
            // confirmation answer. For example, "Back" with a back photo asks first, and "No"
            // leaves both photos unchanged.
            var showDialog = (side == "Front" && !HasFrontPhoto) || (side == "Back" && !HasBackPhoto);

            if (!showDialog)
            {
                showDialog = await PageDialogService.DisplayAlertAsync(string.Empty,
               "Are you sure you want to retake a photo of the " + side + " of the check?",
               "Yes", "No");
            }

            if (showDialog)
            {
                var p = new NavigationParameters();

                if (side == "Front")
                {
                    // Retaking the front while a back photo exists uses TakeFrontReplaceBack.
                    // Otherwise only the front is taken.
                    p.Add("transition", HasBackPhoto ?
                        RemoteDepositTransition.TakeFrontReplaceBack :
                        RemoteDepositTransition.TakeFront);
                }
                else
                {
                    p.Add("transition", RemoteDepositTransition.TakeBack);
                }

                await NavigationService.NavigateAsync("RemoteDepositTransitionPage", p, null, false);
            }
        }

        private DelegateCommand _navigateAccountsCommand;
        public DelegateCommand NavigateAccountsCommand
        {
            get => _navigateAccountsCommand ?? (_navigateAccountsCommand = new DelegateCommand(ExecuteNavigateAccountsCommand));
        }

        private void ExecuteNavigateAccountsCommand()
        {
            // Switches to the home tab rather than pushing a page onto this tab's stack.
            NavigationService.SelectTabAsync("HomeBankingPage");
        }

        private DelegateCommand _goNextCommand;
        public DelegateCommand GoNextCommand
        {
            get => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));
        }

        private async void ExecuteGoNextCommand()
        {
            // Uses the current Amount, SelectedAccount and photos as they are bound in the view.
            var validationResult = _validator.Validate(this);

            if (!validationResult.IsValid)
            {
                // Only the first validation error is shown, with an empty title.
                await ShowErrorAsync(validationResult.Errors[0].ErrorMessage, string.Empty);
            }
            else
            {
                var p = new NavigationParameters();
                p.Add("stepDefinitions", StepDefinitions);
                p.Add("amount", Amount);
                // Relies on validation having passed. The review page receives only the account,
                // not the MemberAccount wrapper.
                p.Add("accountTo", SelectedAccount.Account);
                p.Add("photoFront", FrontPhoto);
                p.Add("photoBack", BackPhoto);
                // The submit message goes out under the "disclosure" key, which the review page
                // reads as SubmitMessage.
                p.Add("disclosure", _submitMessage);

                await NavigationService.NavigateAsync("RemoteDepositPage2", p);
            }
        }

        private DelegateCommand _navigateHistoryCommand;
        public DelegateCommand NavigateHistoryCommand
        {
            get => _navigateHistoryCommand ?? (_navigateHistoryCommand = new DelegateCommand(ExecuteNavigateHistoryCommand));
        }

        private void ExecuteNavigateHistoryCommand()
        {
            var p = new NavigationParameters();
            // _members is only set once verification or enrollment returns Active.
            p.Add("members", _members);

            NavigationService.NavigateAsync("RemoteDepositHistoryPage", p);
        }

        #endregion

        /// <summary>
        /// Shared error messages, each built from a message text and a title.
        /// </summary>
        private static class Messages
        {
            public static readonly ErrorMessage CouldNotConnect =
                new ErrorMessage("Could not connect to Mobile Deposit services. Please try again later.",
                    "Could Not Connect");

            public static readonly ErrorMessage AccessDenied =
                new ErrorMessage("The credit union has revoked your access to use Mobile Deposit.",
                    "Access Denied");

            public static readonly ErrorMessage AwaitingApproval =
                new ErrorMessage("You have not yet been approved to use Mobile Deposit. Please check back later.",
                    "Awaiting Approval");

            public static readonly ErrorMessage NoValidAccounts =
                new ErrorMessage("You have no valid accounts to deposit checks into.",
                    "No Valid Accounts");
        }
    }
}
