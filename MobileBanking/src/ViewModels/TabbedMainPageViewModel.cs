/*
 * Main tab page model that updates its title from NavigateEvent messages and exposes, once at
 * construction, whether the session allows transfers and full remote deposit.
 */
using MobileBanking.Events;
using MobileBanking.Services;
using Prism.Events;
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class TabbedMainPageViewModel : BaseViewModel
    {
        public TabbedMainPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator, ISessionService sessionService) : base(navigationService)
        {
            eventAggregator.GetEvent<NavigateEvent>().Subscribe(newTitle => Title = newTitle);

            HasTransfer = sessionService.Permissions.HasTransfer;
            HasFullRemoteDeposit = sessionService.Permissions.RemoteDepositMethod == HomeBanking.Api.Models.Client.User.RemoteDepositMethod.Full;

            // Both flags are get-only, so they never change after construction.
            RaisePropertyChanged(nameof(HasTransfer));
            RaisePropertyChanged(nameof(HasFullRemoteDeposit));
        }

        public bool HasTransfer { get; }

        public bool HasFullRemoteDeposit { get; }
    }
}
