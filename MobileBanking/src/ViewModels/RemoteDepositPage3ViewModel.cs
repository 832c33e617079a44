/*
 * Shows the success step of a deposit and offers two ways out. Each goes back to the first step
 * with a "destination" parameter, which RemoteDepositPage1ViewModel.OnNavigatedTo turns into
 * opening the history page or switching to the home tab.
 */
using MobileBanking.Definitions;
using MobileBanking.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Xamarin.Essentials;

namespace MobileBanking.ViewModels
{
    public class RemoteDepositPage3ViewModel : BaseViewModel
    {
        public RemoteDepositPage3ViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Mobile Deposit";
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // Reuses the step collection passed along from the earlier steps so that the indicator
            // stays consistent.
            if (parameters.TryGetValue("stepDefinitions", out StepDefinitionCollection stepDefinitions))
            {
                StepDefinitions = stepDefinitions;
            }
        }

        #region Properties

        private StepDefinitionCollection _stepDefinitions;
        public StepDefinitionCollection StepDefinitions
        {
            get => _stepDefinitions;
            set => SetProperty(ref _stepDefinitions, value);
        }

        #endregion

        #region Commands

        private DelegateCommand _navigateHistoryCommand;
        public DelegateCommand NavigateHistoryCommand
        {
            get => _navigateHistoryCommand ?? (_navigateHistoryCommand = new DelegateCommand(ExecuteNavigateHistoryCommand));
        }

        private void ExecuteNavigateHistoryCommand()
        {
            // Goes back without animation, and the first step then opens the history page itself.
            NavigationService.GoBackAsync(new NavigationParameters
            {
                { "destination", "DepositHistory" }
            }, null, false);
        }

        private DelegateCommand _goHomeCommand;
        public DelegateCommand GoHomeCommand
        {
            get => _goHomeCommand ?? (_goHomeCommand = new DelegateCommand(ExecuteGoHomeCommand));
        }

        private void ExecuteGoHomeCommand()
        {
            // The return is animated only on Android, and the first step then switches to the home
            // tab.
            NavigationService.GoBackAsync(new NavigationParameters
            {
                { "destination", "Accounts" }
            }, null, DeviceInfo.Platform == DevicePlatform.Android);
        }

        #endregion
    }
}
