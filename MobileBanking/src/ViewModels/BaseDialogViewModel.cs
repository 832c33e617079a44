/*
 * Adds an injected page dialog service to the base view model, with error alerts built on it that
 * fall back to a generic message.
 */
using System.Threading.Tasks;
using Prism.Navigation;
using Prism.Services;
using MobileBanking.Models;

namespace MobileBanking.ViewModels
{
    public abstract class BaseDialogViewModel : BaseViewModel
    {
        protected IPageDialogService PageDialogService { get; private set; }

        public BaseDialogViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            PageDialogService = pageDialogService;
        }

        protected Task ShowErrorAsync(string errorMessage = null, string title = "")
        {
            // Null or empty messages, such as a missing server response message, get this
            // fallback, so the alert is never blank.
            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "There was an error processing your request. Please try again.";
            }

            return PageDialogService.DisplayAlertAsync(title, errorMessage, "OK");
        }

        protected Task ShowErrorAsync(ErrorMessage errorMessage)
        {
            return ShowErrorAsync(errorMessage.Message, errorMessage.Title);
        }
    }
}
