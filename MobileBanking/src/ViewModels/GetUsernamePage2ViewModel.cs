/*
 * Drives step two of user ID recovery, building on AuthenticateUserViewModel. Initialize takes the
 * step list, username hash and authentication options from page one and passes them to
 * InitializeAuth. The next command then verifies what the user entered. The validator, entry
 * fields, username and auth mode come from the base class. Whether the entry is numeric decides
 * which ForgotUsernameVerifyAsync overload is called. On success the app navigates to page three
 * by an absolute path.
 */
using FluentValidation;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Forgot;
using MobileBanking.Definitions;
using MobileBanking.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace MobileBanking.ViewModels
{
    public class GetUsernamePage2ViewModel : AuthenticateUserViewModel
    {
        #region Fields

        private StepDefinitionCollection _stepDefinitions;

        private DelegateCommand _goNextCommand;

        #endregion

        #region Constructor

        public GetUsernamePage2ViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUserService userService) : base(navigationService, pageDialogService, userService)
        {
            Title = "Retrieve User ID";
        }

        #endregion

        #region Properties

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // Optional: if it is absent, StepDefinitions stays null.
            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }

            // Both the options response and the hash are needed to set up authentication. If
            // either is missing, the page sends the user back to the root.
            if (parameters.TryGetValue("authOptionsResponse", out UserAuthOptionsResponse authOptionsResponse)
                && parameters.TryGetValue("usernameHash", out string usernameHash))
            {
                InitializeAuth(usernameHash, 
                    authOptionsResponse.TempDeviceKey, 
                    authOptionsResponse.SecurityQuestion, 
                    authOptionsResponse.MultiFactorAuthentication);
            }
            else
            {
                NavigationService.GoBackToRootAsync();
            }
        }

        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        public DelegateCommand GoNextCommand
        {
            get => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));
        }

        private async void ExecuteGoNextCommand()
        {
            // The validator is applied to this instance seen as the base
            // AuthenticateUserViewModel.
            var validationResult = _validator.Validate((AuthenticateUserViewModel)this);
            if (validationResult.IsValid)
            {
                IsBusy = true;
                ApiResponse<ForgotUsernameVerifyResponse> response;
                // A numeric entry sends the code, the current auth mode and the make-default flag.
                // Otherwise the security question number and the typed answer are sent.
                if (IsNumericEntry)
                {
                    response = await _userService.ForgotUsernameVerifyAsync(_username, SecurityEntry, _authMode, MakeDefaultAuthMode);
                }
                else
                {
                    response = await _userService.ForgotUsernameVerifyAsync(_username, SecurityQuestion.SecurityQuestionNum, SecurityEntry);
                }
                // Success requires both a success status and the server reporting that the
                // username was sent.
                if (response.IsSuccessStatusCode && response.Response.WasUsernameSent)
                {
                    var parameters = new NavigationParameters { {"stepDefinitions", StepDefinitions}, {"noFingerprint", true} };
                    // The leading slash makes this an absolute navigation, so the stack is rebuilt
                    // as Navigation, Login and page three, with noFingerprint set to true.
                    await NavigationService.NavigateAsync("/Navigation/Login/GetUsernamePage3", parameters);
                }
                else
                {
                    await ShowErrorAsync(response.Response?.ResponseMessage, "");
                }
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
