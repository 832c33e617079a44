/*
 * Final password reset page, which shows its title and the step list handed over from the second
 * page when one was passed.
 */
using MobileBanking.Definitions;
using Prism.Commands;
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class ResetPasswordPage3ViewModel : BaseViewModel
    {
        private StepDefinitionCollection _stepDefinitions;

        public ResetPasswordPage3ViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Reset Password";
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // Without this parameter StepDefinitions stays null, so the step display receives
            // nothing.
            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }
        }

        public StepDefinitionCollection StepDefinitions { get => _stepDefinitions; set => SetProperty(ref _stepDefinitions, value); }
    }
}
