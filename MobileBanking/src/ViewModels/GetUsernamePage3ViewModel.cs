/*
 * Backs the last step of user ID recovery. It takes the step list passed from page two so the
 * progress display continues, and it has no commands.
 */
using MobileBanking.Definitions;
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class GetUsernamePage3ViewModel : BaseViewModel
    {
        #region Fields

        private StepDefinitionCollection _stepDefinitions;

        #endregion

        #region Constructor

        public GetUsernamePage3ViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Retrieve User ID";
        }

        #endregion

        #region Properties

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // If the parameter is absent, StepDefinitions stays null and no progress list is
            // shown.
            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }
        }

        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        #endregion
    }
}
