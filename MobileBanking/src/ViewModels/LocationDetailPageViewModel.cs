/*
 * Backs the location detail page and sets only its title on top of BaseViewModel.
 */
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class LocationDetailPageViewModel : BaseViewModel
    {
        public LocationDetailPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Location Details";
        }
    }
}
