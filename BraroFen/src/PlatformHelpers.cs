using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraroFen
{
    // Services the platform head registers for DependencyService.

    public interface IToast
    {
        void Show(string message);
    }

    public interface IProgressInterface
    {
        void Show(string title = "Loading");
        void Hide();
    }

    public interface ICheckMobStatHelper
    {
        /// <summary>Logs the user out when the error names a blocked mobile status; "" then, else "not_specified".</summary>
        Task<string> LogoutUserCheck(ContentPage page, Page currentPage, string errorResponse, bool animation = false);
    }

    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }

    public interface IMinimizeHelper
    {
        void MinimizeApp();
    }

    /// <summary>Flags for the location-details page, the signed-in state and the express app.</summary>
    public interface ILocDetHelper
    {
        bool CheckIfLocDet();
        void SetLocDetFlag();
        void UnsetLocDetFlag();
        void SetLoggedIn();
        void UnsetLoggedIn();
        bool CheckLoggedInStatus();
        void SetIXMETORAppExpress();
        void UnsetIXMETORAppExpress();
        bool CheckIfIXMETORAppExpress();
    }

    public interface ISessionExpiredHelper
    {
        Task<bool> SessionExp(ContentPage page, bool animation = false);
        Task<bool> SessionExp();
    }

    public interface IGIAUserHelper
    {
        void GIAUserPrompt();
    }

    public interface IProgressBarHelper
    {
        void SetProgressBar();
    }

    /// <summary>The idle session timeout.</summary>
    public interface MySessionManager
    {
        void setSessionTimeOut(TimeSpan sessionDur);
        Task StartTrackSessionAsync();
        void EndTrackSession();
    }
}
