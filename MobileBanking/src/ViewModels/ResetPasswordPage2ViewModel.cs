/*
 * Second step of password reset, built on the shared authentication view model. Initialize takes
 * the step list, username and auth options from the first page and sets up authentication from
 * them. It returns to the root if either of the last two is absent. The next command validates the
 * entry, then resets the password with either a verification code and auth mode or the security
 * question number and answer. On success it navigates to the third page under a new navigation
 * stack rooted at Login.
 */
using FluentValidation;
using FluentValidation.Results;
using HomeBanking.Api.Models.Client;
using MobileBanking.Definitions;
using MobileBanking.Helpers;
using MobileBanking.Services;
using MobileBanking.Validators;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace MobileBanking.ViewModels
{
    public class ResetPasswordPage2ViewModel : AuthenticateUserViewModel
    {
        private StepDefinitionCollection _stepDefinitions;
        private DelegateCommand _goNextCommand;

        public ResetPasswordPage2ViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUserService userService) : base(navigationService, pageDialogService, userService)
        {
            Title = "Reset Password";
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }

            if (parameters.TryGetValue("authOptionsResponse", out UserAuthOptionsResponse authOptionsResponse) &&
                parameters.TryGetValue("username", out string username))
            {
                InitializeAuth(username, authOptionsResponse.TempDeviceKey, authOptionsResponse.SecurityQuestion, authOptionsResponse.MultiFactorAuthentication);
            }
            else
            {
                // Without both the username and the auth options there is nothing to verify, so
                // the flow is abandoned.
                NavigationService.GoBackToRootAsync();
            }
        }

        public StepDefinitionCollection StepDefinitions { get => _stepDefinitions; set => SetProperty(ref _stepDefinitions, value); }

        public DelegateCommand GoNextCommand => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));

        async void ExecuteGoNextCommand()
        {
            var validationResult = _validator.Validate(this);
            if (validationResult.IsValid)
            {
                IsBusy = true;

                // A numeric entry is treated as a verification code; otherwise it is the answer to
                // the security question.
                var response = IsNumericEntry switch
                {
                    true =>  await _userService.ResetPasswordAsync(_username, SecurityEntry, _authMode, MakeDefaultAuthMode),
                    false => await _userService.ResetPasswordAsync(_username, SecurityQuestion.SecurityQuestionNum, SecurityEntry)
                };

                if (response.IsSuccessStatusCode && response.Response.WasReset)
                {
                    var parameters = new NavigationParameters();
                    parameters.Add("stepDefinitions", StepDefinitions);
                    parameters.Add("noFingerprint", true);

                    // The absolute path starting with '/' replaces the navigation stack, so the
                    // user cannot go back into the reset flow.
                    await NavigationService.NavigateAsync($"/Navigation/Login/{nameof(Views.ResetPasswordPage3)}", parameters);
                }
                else
                {
                    await ShowErrorAsync(response.Response?.ResponseMessage);
                }

                IsBusy = false;
            }
            else
            {
                // Only the first validation error is shown.
                await ShowErrorAsync(validationResult.Errors[0].ErrorMessage);
            }
        }
    }
}
