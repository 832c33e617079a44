using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileBanking.Helpers
{
    /// <summary>
    /// Helper methods related to display devices
    /// </summary>
    public static class DeviceHelper
    {
        #region Properties

        /// <summary>
        /// Returns true if the display is considered larger; otherwise, false
        /// </summary>
        public static bool IsLargeDisplay =>
            Device.Idiom == TargetIdiom.Desktop
            || Device.Idiom == TargetIdiom.TV
            || Device.Idiom == TargetIdiom.Watch;
        #endregion
    }
}
