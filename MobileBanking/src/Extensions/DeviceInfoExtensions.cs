/*
 * Maps the Xamarin.Essentials platform onto the API's own DeviceType. An alias picks the API's
 * DeviceType over the Essentials type of the same name.
 */
using HomeBanking.Api.Models.Shared;
using Xamarin.Essentials;
using DeviceType = HomeBanking.Api.Models.Shared.DeviceType;

namespace MobileBanking.Extensions
{
    public static class DeviceInfoExtensions
    {
        public static DeviceType ToDeviceType(this DevicePlatform platform)
        {
            // An if-chain is used because DevicePlatform values are static properties, not
            // constants, so they cannot be switch case labels.
            if (platform == DevicePlatform.iOS)
            {
                return DeviceType.Ios;
            }
            else if (platform == DevicePlatform.Android)
            {
                return DeviceType.Android;
            }
            else if (platform == DevicePlatform.UWP)
            {
                return DeviceType.Uwp;
            }

            // Any other platform, such as macOS or tvOS, maps to Unknown.
            return DeviceType.Unknown;
        }
    }
}
