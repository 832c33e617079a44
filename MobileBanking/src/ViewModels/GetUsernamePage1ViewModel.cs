/*
 * Drives step one of user ID recovery. The user enters an account number, last name and the last
 * four SSN digits. A validator built from the settings service checks the entries, and the user
 * service then looks up the account. If the account is valid and offers a security question or at
 * least one multi-factor option, the step list, username hash and full response are passed on to
 * GetUsernamePage2. Otherwise the server's message is shown. The account number length limit and
 * tooltip come from the control account format in settings.
 */
using FluentValidation;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client.Forgot;
using MobileBanking.Definitions;
using MobileBanking.Extensions;
using MobileBanking.Services;
using MobileBanking.Validators;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace MobileBanking.ViewModels
{
    public class GetUsernamePage1ViewModel : BaseDialogViewModel
    {
        #region Fields

        private IUserService _userService;
        private ISettingsService _settingsService;
        /// <summary>
        /// Validates this whole view model before any request is sent.
        /// </summary>
        private GetUsernamePage1Validator _validator;

        private StepDefinitionCollection _stepDefinitions;

        private string _accountNumber;
        private FormattedString _accountNumberTooltip;
        private int _accountNumberMaxLength;
        private string _lastName;
        private string _last4SsnEntry;

        private DelegateCommand _goNextCommand;

        #endregion

        #region Constructor
        public GetUsernamePage1ViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUserService userService, ISettingsService settingsService) : base(navigationService, pageDialogService)
        {
            _userService = userService;
            _settingsService = settingsService;
            _validator = new GetUsernamePage1Validator(settingsService);

            Title = "Recover User ID";

            // The three step names are created here and passed forward, so later pages show the
            // same progress list.
            StepDefinitions = new StepDefinitionCollection
            {
                new StepDefinition {Name = "Member Info"},
                new StepDefinition {Name = "Verify"},
                new StepDefinition {Name = "Retrieve"}
            };

            var settings = settingsService.Settings;
            // Item2 of the format's length range is used as the maximum entry length.
            AccountNumberMaxLength = settings.ControlAccountFormat.GetLengthRange().Item2;
            AccountNumberTooltip = settings.ControlAccountFormat.GetFormattedTooltip();
        }
        #endregion

        #region Properties

        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        public string AccountNumber
        {
            get => _accountNumber;
            set => SetProperty(ref _accountNumber, value);
        }

        public FormattedString AccountNumberTooltip
        {
            get => _accountNumberTooltip;
            set => SetProperty(ref _accountNumberTooltip, value);
        }

        public int AccountNumberMaxLength
        {
            get => _accountNumberMaxLength;
            set => SetProperty(ref _accountNumberMaxLength, value);
        }

        public string LastName
        {
            get => _lastName;
            set => SetProperty(ref _lastName, value);
        }

        public string Last4SsnEntry
        {
            get => _last4SsnEntry;
            // Last4Ssn is derived from this text, so its change is raised along with it.
            set => SetProperty(ref _last4SsnEntry, value, () =>
                RaisePropertyChanged(nameof(Last4Ssn)));
        }

        /// <summary>
        /// Parsed on every read, and text that is not an integer (including null or empty) yields
        /// null. For example, "0123" yields 123, so leading zeros are not kept, while "12a4" yields
        /// null.
        /// </summary>
        public int? Last4Ssn => int.TryParse(_last4SsnEntry, out var result) ? result : (int?)null;

        public DelegateCommand GoNextCommand
        {
            get => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));
        }

        private async void ExecuteGoNextCommand()
        {
            var validationResult = _validator.Validate(this);
            if (validationResult.IsValid)
            {
                IsBusy = true;
                // Last4Ssn.Value is read only after the validator has passed.
                var response = await _userService.ForgotUsernameAsync(AccountNumber, LastName, Last4Ssn.Value);
                // The call must succeed, the account must be valid, and there must be either a
                // security question or a non-empty factor list. If MultiFactorAuthentication is
                // null, the lifted comparison evaluates to false instead of throwing.
                if (response.IsSuccessStatusCode && response.Response.IsAccountValid && (response.Response.SecurityQuestion != null ||
                                                                                          response.Response.MultiFactorAuthentication?.Factors.Count > 0))
                {
                    var parameters = new NavigationParameters{ {"stepDefinitions", StepDefinitions}, {"usernameHash", response.Response.UsernameHash}, {"authOptionsResponse", response.Response} };
                    await NavigationService.NavigateAsync("GetUsernamePage2", parameters);
                }
                else
                {
                    // Response can be null when the call fails, so the message is read with ?. and
                    // may itself be null.
                    await ShowErrorAsync(response.Response?.ResponseMessage, "");
                }
                // Cleared only after the navigation or the error dialog has been awaited.
                IsBusy = false;
            }
            else
            {
                // Only the first validation error is shown.
                await ShowErrorAsync(validationResult.Errors[0].ErrorMessage, "");
            }
        }

        #endregion
    }
}
