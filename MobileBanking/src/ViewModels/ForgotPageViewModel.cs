/*
 * Serves the forgot-credentials hub page: it builds a password hint from the password rules in the
 * settings service and exposes three commands. Two of the commands simply push the user ID and
 * password reset flows. The enroll command first fetches the enrollment disclosure. It then either
 * goes through the disclosure page, passing along the page to open next, or opens enrollment
 * directly. The hint is computed once, in the constructor.
 */
using FluentValidation;
using FluentValidation.Results;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Definitions;
using MobileBanking.Extensions;
using MobileBanking.Services;
using MobileBanking.Validators;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace MobileBanking.ViewModels
{
    public class ForgotPageViewModel : BaseViewModel
    {
        #region Fields

        private IPageDialogService _pageDialogService;
        private ISettingsService _settingsService;
        private string _passwordHelp;
        private DelegateCommand _getUsernameCommand;
        private DelegateCommand _resetPasswordCommand;
        private DelegateCommand _enrollCommand;

        #endregion

        #region Constructor

        public ForgotPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ISettingsService settingsService) : base(navigationService)
        {
            Title = "Forgot User ID or Password";

            _pageDialogService = pageDialogService;
            _settingsService = settingsService;

            // Runs after _settingsService is assigned, because the hint is read from its Settings.
            SetPasswordHelp();
        }

        #endregion

        #region Properties

        public string PasswordHelp
        {
            get => _passwordHelp;
            // HasPasswordHelp is computed from this value and has no field of its own, so it is
            // raised here to keep bound visibility in step.
            set => SetProperty(ref _passwordHelp, value, 
                () => RaisePropertyChanged(nameof(HasPasswordHelp)));
        }

        public bool HasPasswordHelp => !string.IsNullOrEmpty(PasswordHelp);

        /// <summary>
        /// Appends each required item with a separator chosen from the flags that are still to
        /// come. For example, if capital, number and special are all set, the text grows as "an
        /// UPPERCASE letter", then ", a number", then ", and a special character". Capital and
        /// special alone give "an UPPERCASE letter and a special character". Number alone gives
        /// just "a number". With no flag set the text stays empty and no sentence wrapper is added.
        /// </summary>
        private void SetPasswordHelp()
        {
			var settings = _settingsService.Settings;
			// Reset to empty so the IsNullOrEmpty checks below can tell whether anything has been
			// appended yet.
			PasswordHelp = string.Empty;
			if (settings.PasswordRequireCapital)
			{ 
				PasswordHelp += "an UPPERCASE letter"; 
			}
			if (settings.PasswordRequireNumber)
			{ 
				PasswordHelp += (string.IsNullOrEmpty(PasswordHelp) ? string.Empty : (settings.PasswordRequireSpecial ? ", " : " and ")) + "a number"; 
			}
			if (settings.PasswordRequireSpecial)
			{ 
				PasswordHelp += (string.IsNullOrEmpty(PasswordHelp) ? string.Empty : (settings.PasswordRequireCapital && settings.PasswordRequireNumber ? ", and " : " and ")) + "a special character"; 
			}
			if (!string.IsNullOrEmpty(PasswordHelp))
			{
				PasswordHelp = "Remember that your password contains " + PasswordHelp + ".";
			}
        }

        public DelegateCommand GetUsernameCommand
        {
            // Created on first read and then cached, so every binding gets the same command
            // instance.
            get => _getUsernameCommand ?? (_getUsernameCommand = new DelegateCommand(ExecuteGetUsernameCommand));
        }

        private void ExecuteGetUsernameCommand()
        {
            NavigationService.NavigateAsync("GetUsernamePage1");
        }

        public DelegateCommand ResetPasswordCommand
        {
            get => _resetPasswordCommand ?? (_resetPasswordCommand = new DelegateCommand(ExecuteResetPasswordCommand));
        }

        private void ExecuteResetPasswordCommand()
        {
            NavigationService.NavigateAsync("ResetPasswordPage1");
        }

        public DelegateCommand EnrollCommand
        {
            // ObservesCanExecute disables the command while IsBusy is set, so a second tap cannot
            // start another disclosure fetch.
            get =>
                _enrollCommand ?? (_enrollCommand =
                    new DelegateCommand(ExecuteEnrollCommand)
                        .ObservesCanExecute(() => IsNotBusy));
        }

        private async void ExecuteEnrollCommand()
        {
            IsBusy = true;
            var disclosureResponse = await _settingsService.GetDiclosureAsync(DisclosureType.Enroll);
            // The busy state covers only the network call and is cleared before any navigation or
            // alert.
            IsBusy = false;

            if (disclosureResponse.IsSuccessStatusCode)
            {
                if (disclosureResponse.Response.HasDisclosure)
                {
                    // The disclosure page gets the content and the name of the page to open after
                    // the user has seen it.
                    var parameters = new NavigationParameters {{"disclosure", disclosureResponse.Response.DisclosureContent}, {"nextPage", "EnrollPage"}};
                    await NavigationService.NavigateAsync("DisclosurePage", parameters);
                }
                else
                {
                    await NavigationService.NavigateAsync("EnrollPage");
                }
            }
            else
            {
                // Any unsuccessful status code leads to this same generic connection alert.
                await _pageDialogService.DisplayAlertAsync(string.Empty,
                    "Could not connect to server. Please try again.", "OK");
            }
        }

        #endregion

    }
}
