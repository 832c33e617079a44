/*
 * Backs the help page and sets only its title.
 */
using Prism.Navigation;

namespace MobileBanking.ViewModels
{
    public class HelpPageViewModel : BaseViewModel
    {
        public HelpPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = "Help";
        }
    }
}
