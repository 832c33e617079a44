// Stand-in for Xamarin.Essentials: reports this machine and hands what a user would see to the text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using DeviceScreen;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _name;

        DevicePlatform(string name) { _name = name; }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform watchOS { get; } = new DevicePlatform("watchOS");
        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");

        public static DevicePlatform Create(string name) => new DevicePlatform(name);

        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name);
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? string.Empty;
        public static bool operator ==(DevicePlatform a, DevicePlatform b) => a.Equals(b);
        public static bool operator !=(DevicePlatform a, DevicePlatform b) => !a.Equals(b);
    }

    public static class DeviceInfo
    {
        /// <summary>The platform the Forms host runs as.</summary>
        public static DevicePlatform Platform => DevicePlatform.Create(Device.RuntimePlatform);
        public static string VersionString => Environment.OSVersion.Version.ToString();
        public static string Name => Environment.MachineName;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double density) { Density = density; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>The text screen has one pixel per device-independent unit.</summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1);
    }

    public enum AppTheme { Unspecified, Light, Dark }

    public static class AppInfo
    {
        public static AppTheme RequestedTheme => (AppTheme)(int)(Application.Current?.RequestedTheme ?? OSAppTheme.Unspecified);
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        static readonly Dictionary<(string, Type), PermissionStatus> granted = new Dictionary<(string, Type), PermissionStatus>();

        public abstract class BasePermission
        {
            /// <summary>Asks once; the answer is kept for the install (its data folder) like the system keeps it.</summary>
            public virtual async Task<PermissionStatus> RequestAsync()
            {
                var key = (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetType());
                lock (granted)
                    if (granted.TryGetValue(key, out var known)) return known;
                var answer = await Screen.Ask($"Allow the app to use {Describe}?", "allow", "deny");
                var status = answer == "allow" ? PermissionStatus.Granted : PermissionStatus.Denied;
                lock (granted) granted[key] = status;
                return status;
            }

            protected abstract string Describe { get; }
        }

        public class Camera : BasePermission { protected override string Describe => "the camera"; }

        public class LocationWhenInUse : BasePermission { protected override string Describe => "this device's location while in use"; }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new() => new TPermission().RequestAsync();
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The position from the setting DEVICE_LOCATION ("latitude,longitude"), else a fixed one.</summary>
        static Location Here()
        {
            var parts = (Environment.GetEnvironmentVariable("DEVICE_LOCATION") ?? "42.9016,-78.8726").Split(',');
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Here());

        public static Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Here());
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Screen.Notice($"Dialling {number}");
    }

    public static class Email
    {
        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            Screen.Notice($"New email to {string.Join(", ", to)}" + (subject == null ? "" : $": {subject}") + (body == null ? "" : $"\n{body}"));
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode { SystemPreferred, External }

    public static class Browser
    {
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Screen.Notice($"Browser opened {uri}");
            return Task.FromResult(true);
        }
    }

    public static class Launcher
    {
        /// <summary>The schemes the apps of this device handle.</summary>
        static readonly string[] schemes = { "http", "https", "mailto", "tel", "sms", "geo" };

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.IsAbsoluteUri && Array.IndexOf(schemes, uri.Scheme.ToLowerInvariant()) >= 0);

        public static Task OpenAsync(Uri uri)
        {
            Screen.Notice($"Opened {uri}");
            return Task.CompletedTask;
        }

        public static Task<bool> TryOpenAsync(string uri) => TryOpenAsync(new Uri(uri));

        public static async Task<bool> TryOpenAsync(Uri uri)
        {
            if (!await CanOpenAsync(uri)) return false;
            await OpenAsync(uri);
            return true;
        }
    }

    public static class Clipboard
    {
        static string text;

        public static Task SetTextAsync(string text)
        {
            Clipboard.text = text;
            Screen.Notice("Copied to the clipboard");
            return Task.CompletedTask;
        }
    }

    public static class MainThread
    {
        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            Device.BeginInvokeOnMainThread(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => InvokeOnMainThreadAsync<Task>(funcTask).Unwrap();
    }
}
