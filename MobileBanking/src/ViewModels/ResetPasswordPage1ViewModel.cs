/*
 * First step of password reset: collects a user ID and checks it with the user service. It builds
 * the three-step definition list shown across the flow and passes it forward with the username and
 * the service response. The flow continues to the second page only when the user is valid and has
 * a security question or at least one multi-factor factor. Otherwise the service's response
 * message is shown as an error.
 */
using MobileBanking.Definitions;
using MobileBanking.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace MobileBanking.ViewModels
{
    public class ResetPasswordPage1ViewModel : BaseDialogViewModel
    {
        private IUserService _userService;
        private StepDefinitionCollection _stepDefinitions;
        private string _username;
        private DelegateCommand _goNextCommand;

        public ResetPasswordPage1ViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IUserService userService) : base(navigationService, pageDialogService)
        {
            _userService = userService;

            Title = "Reset Password";

            // This collection is handed to the later pages so they show the same steps.
            StepDefinitions = new StepDefinitionCollection
            {
                new StepDefinition { Name = "User ID" },
                new StepDefinition { Name = "Verify" },
                new StepDefinition { Name = "Reset" },
            };
        }

        public StepDefinitionCollection StepDefinitions { get => _stepDefinitions; set => SetProperty(ref _stepDefinitions, value); }
        public string Username { get => _username; set => SetProperty(ref _username, value); }

        public DelegateCommand GoNextCommand => _goNextCommand ?? (_goNextCommand = new DelegateCommand(ExecuteGoNextCommand));

        async void ExecuteGoNextCommand()
        {
            if (!string.IsNullOrWhiteSpace(Username))
            {
                IsBusy = true;

                var response = await _userService.VerifyUserAsync(Username);

                if (response.IsSuccessStatusCode && response.Response.IsUserValid)
                {
                    // The null-conditional on MultiFactorAuthentication makes the count comparison
                    // false when it is null, so only the security question can qualify in that
                    // case.
                    if (response.Response.SecurityQuestion != null || response.Response.MultiFactorAuthentication?.Factors.Count > 0)
                    {
                        var parameters = new NavigationParameters();
                        parameters.Add("stepDefinitions", StepDefinitions);
                        parameters.Add("username", Username);
                        parameters.Add("authOptionsResponse", response.Response);

                        await NavigationService.NavigateAsync(nameof(Views.ResetPasswordPage2), parameters);
                    }
                    // If both SecurityQuestion and MultiFactorAuthentication are null this user is unable to reset themseves online
                    else
                    {
                        await ShowErrorAsync(response.Response?.ResponseMessage);
                    }
                }
                else
                {
                    await ShowErrorAsync(response.Response?.ResponseMessage);
                }

                // Busy is cleared after every service outcome; a blank ID never sets it.
                IsBusy = false;
            }
            else
            {
                await ShowErrorAsync("Please enter your User ID.");
            }
        }
    }
}
