/*
 * Bootstraps the Prism application and applies branding colors. It registers every layer in the
 * container, then on initialization copies the XAML resources into a light and a dark default set,
 * loads branding settings (downloading them synchronously when none are stored) and navigates to
 * the login page with flags saying what still needs loading. Colors from the settings are written
 * into the application Resources, falling back to the current theme's defaults when a setting is
 * empty, and are reapplied whenever the system theme changes on start or resume. On resume, the
 * time spent asleep is compared with the session lifetime, and an expired session is logged out
 * and sent back to login. Two small EventArgs types carry old and new map pins and map areas.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading;
using FFImageLoading.Forms;
using HomeBanking.Api.Models.Client.Entity;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MobileBanking.Extensions;
using MobileBanking.Helpers;
using MobileBanking.Views;
using MobileBanking.Views.Controls;
using Plugin.DeviceOrientation.Abstractions;
using Prism;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using System;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Slot 0 holds the resources as loaded from XAML and slot 1 the same keys with DarkTheme
        /// values substituted; the integer value of _theme selects the slot.
        /// </summary>
        private ResourceDictionary[] _defaultResources;
        /// <summary>
        /// Theme whose defaults and branding are currently applied; SetTheme compares against it so
        /// resources are rewritten only when the system theme changes.
        /// </summary>
        private ThemeMode _theme;
        /// <summary>
        /// Wall-clock time recorded in OnSleep and used by OnResume to measure how long the app
        /// stayed in the background.
        /// </summary>
        private DateTime _sleepTime;

        public bool ShouldBlurOnHide { get; set; } = true;

        /* 
         * The Xamarin Forms XAML Previewer in Visual Studio uses System.Activator.CreateInstance.
         * This imposes a limitation in which the App class must have a default constructor. 
         * App(IPlatformInitializer initializer = null) cannot be handled by the Activator.
         */
        public App() : this(null) { }

        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override void OnInitialized()
        {
            InitializeComponent();

            // Size of one physical pixel in device-independent units, e.g. density 3 gives about
            // 0.333; it is set before SetDefaultResources so both default sets include it.
            Resources["OneActualPixel"] = 1.0d / DeviceDisplay.MainDisplayInfo.Density;

            FlowListView.Init();

            SetOrientationLock();

            // Must run before any SetResources or SetColorResource call, because restoring an
            // empty setting reads from _defaultResources.
            SetDefaultResources();

            WellKnownData.SetVersion(Assembly.GetAssembly(typeof(App)).GetName().Version);

            var settingsService = Container.Resolve<Services.ISettingsService>();

            var needsSettings = true;
            var parms = new NavigationParameters();

            if (settingsService.Settings == null)
            {
                // No stored settings, so this blocks until the web download completes, letting
                // colors be applied before the first page appears.
                var updateResult = Task.Run(() => settingsService.UpdateSettingsFromWebAsync()).Result;

                if (updateResult.IsSuccessful)
                {
                    needsSettings = false;

                    SetResources(settingsService.Settings);

                    if (updateResult.NeedsLoginImage)
                    {
                        parms.Add("loginImageDate", updateResult.LoginImageDate);
                    }
                }
            }
            else
            {
                SetResources(settingsService.Settings);
            }

            // needsSettings stays true only when settings were missing and the download failed.
            parms.Add("needsSettings", needsSettings);
            parms.Add("needsNotifications", true);

            NavigationService.NavigateAsync("/Navigation/Login", parms);
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registers this App so other types can resolve it, for example to call SetResources.
            containerRegistry.RegisterInstance(this);

            containerRegistry = containerRegistry.RegisterDataAccessLayer();

            containerRegistry = containerRegistry.RegisterBusinessLayer();

            // Each registration extension returns the registry used for the next layer; the
            // service layer receives the event aggregator resolved from the container at this
            // point.
            containerRegistry = containerRegistry.RegisterServiceAccessLayer(Container.Resolve<IEventAggregator>());

            containerRegistry = containerRegistry.RegisterUserInterfaceLayer();

            containerRegistry.RegisterPlugins();
        }

        protected override void OnStart()
        {
            // Starts App Center analytics and crash reporting before the current system theme is
            // applied.
            AppCenter.Start("ios={Your iOS App secret here};" +
                  "android={Your Android App secret here};" +
                  "uwp={Your UWP App secret here}", typeof(Analytics), typeof(Crashes));

            SetTheme();
        }

        protected override void OnSleep()
        {
            _sleepTime = System.DateTime.Now;
        }

        protected override void OnResume()
        {
            var sessionService = Container.Resolve<Services.ISessionService>();
            var session = sessionService.Session;

            // An ExpiresIn of zero or less disables the inactivity check. Example: ExpiresIn 300
            // and six minutes asleep gives 360 ≥ 300, so the user is logged out.
            if (session != null && session.ExpiresIn > 0)
            {
                var elapsedTime = (System.DateTime.Now - _sleepTime).TotalSeconds;

                if (elapsedTime >= session.ExpiresIn)
                {
                    sessionService.Logout();

                    var parms = new NavigationParameters();
                    parms.Add("timeout", true);

                    SetOrientationLock();

                    NavigationService.NavigateAsync("/Navigation/Login", parms);
                }
            }

            // Runs whether or not the session expired, so a theme change made while the app slept
            // is picked up.
            SetTheme();
        }

        private void SetOrientationLock()
        {
            var orienter = Container.Resolve<IDeviceOrientation>();

            // Only devices that DeviceHelper does not report as large displays are locked to
            // portrait.
            if (!DeviceHelper.IsLargeDisplay)
            {
                orienter.LockOrientation(DeviceOrientations.Portrait);
            }
        }

        private void SetDefaultResources()
        {
            _defaultResources = new ResourceDictionary[2];

            _defaultResources[0] = new ResourceDictionary();
            _defaultResources[1] = new ResourceDictionary();

            var darkTheme = new DarkTheme();

            // Walks the XAML resources, so any DarkTheme key absent from Resources is ignored and
            // every key has an entry in both slots.
            foreach (var res in Resources)
            {
                _defaultResources[0].Add(res.Key, res.Value);

                if (darkTheme.ContainsKey(res.Key))
                {
                    _defaultResources[1].Add(res.Key, darkTheme[res.Key]);
                }
                else
                {
                    _defaultResources[1].Add(res.Key, res.Value);
                }
            }
        }

        private void SetTheme()
        {
            // Any requested theme other than Dark, including an unspecified one, maps to Light.
            var theme = (AppInfo.RequestedTheme == AppTheme.Dark ? ThemeMode.Dark : ThemeMode.Light);

            if (_theme != theme)
            {
                _theme = theme;

                var settings = Container.Resolve<Services.ISettingsService>().Settings;

                // Settings are reapplied so theme-dependent choices such as LinkColor and
                // IconTintColor follow the new theme.
                if (settings != null)
                {
                    SetResources(settings);
                }

                // These keys have no branding setting, so passing null resets them to the new
                // theme's default.
                SetColorResource("IosEntryOutlineColor", null);
                SetColorResource("EntryPlaceholderColor", null);
                SetColorResource("AndroidTabBarBackgroundColor", null);
                SetColorResource("AndroidUnselectedTabColor", null);
            }
        }

        /// <summary>
        /// Writes a branding color or restores the theme default. A non-empty hex string is parsed
        /// and stored only if it differs from the current value; a null or empty one restores
        /// _defaultResources[_theme][key] when that differs. The key must already exist in
        /// Resources and in the default sets, which holds for keys defined in XAML before
        /// SetDefaultResources ran.
        /// </summary>
        private void SetColorResource(string key, string hexColor)
        {
            if (!string.IsNullOrEmpty(hexColor))
            {
                var color = Color.FromHex(hexColor);

                if (!color.Equals((Color)Resources[key]))
                {
                    Resources[key] = color;
                }
            }
            else if (!Resources[key].Equals(_defaultResources[(int)_theme][key]))
            {
                Resources[key] = _defaultResources[(int)_theme][key];
            }
        }

        /// <summary>
        /// Must be called after SetDefaultResources. Keys with an empty setting fall back to the
        /// theme default through SetColorResource, while derived keys are copied directly from
        /// other resources, so later assignments depend on the earlier ones.
        /// </summary>
        public void SetResources(Models.Entity.Settings settings)
        {
            SetColorResource("BackgroundColor", settings.BackgroundColor);
            SetColorResource("TextColor", settings.TextColor);
            // DarkModeLinkColor is used only in dark theme and only when non-blank; otherwise
            // LinkColor applies.
            SetColorResource("LinkColor", string.IsNullOrWhiteSpace(settings.DarkModeLinkColor) || _theme == ThemeMode.Light
                                            ? settings.LinkColor : settings.DarkModeLinkColor);
            SetColorResource("EntryTextColor", settings.EntryTextColor);
            SetColorResource("BorderColor", settings.BorderColor);
            SetColorResource("ContainerBackgroundColor", settings.ContainerBackgroundColor);
            SetColorResource("PrimaryColor", settings.PrimaryColor);
            SetColorResource("PrimaryTextColor", settings.PrimaryTextColor);
            SetColorResource("SecondaryColor", settings.SecondaryColor);
            SetColorResource("SecondaryTextColor", settings.SecondaryTextColor);

            // Example: with both navigation bar settings blank, the bar background becomes
            // PrimaryColor and its text PrimaryTextColor, and the logo bar then copies both when
            // its own settings are blank too.
            SetColorResource("NavigationBarBackgroundColor", string.IsNullOrWhiteSpace(settings.NavigationBarBackgroundColor)
                                  ? settings.PrimaryColor : settings.NavigationBarBackgroundColor);
            if (!string.IsNullOrWhiteSpace(settings.NavigationBarTextColor))
            {
                SetColorResource("NavigationBarTextColor", settings.NavigationBarTextColor);
            }
            else
            {
                if (string.IsNullOrWhiteSpace(settings.NavigationBarBackgroundColor))
                {
                    Resources["NavigationBarTextColor"] = Resources["PrimaryTextColor"];
                }
                else
                {
                    // A custom navigation bar background without a text color gets PrimaryColor as
                    // its text color.
                    Resources["NavigationBarTextColor"] = Resources["PrimaryColor"];
                }
            }
            if (!string.IsNullOrWhiteSpace(settings.LogoBarBackgroundColor))
            {
                SetColorResource("LogoBarBackgroundColor", settings.LogoBarBackgroundColor);
            }
            else
            {
                Resources["LogoBarBackgroundColor"] = Resources["NavigationBarBackgroundColor"];
            }
            if (!string.IsNullOrWhiteSpace(settings.LogoBarTextColor))
            {
                SetColorResource("LogoBarTextColor", settings.LogoBarTextColor);
            }
            else
            {
                Resources["LogoBarTextColor"] = Resources["NavigationBarTextColor"];
            }
            SetColorResource("MenuBackgroundColor", settings.MenuBackgroundColor);
            SetColorResource("MenuTextColor", settings.MenuTextColor);
            SetColorResource("MenuHeadingColor", settings.MenuHeadingColor);
            SetColorResource("MenuHeadingTextColor", settings.MenuHeadingTextColor);

            // If the primary color is flagged light while in light theme, or dark while in dark
            // theme, icons take SecondaryColor and alternate button text takes PrimaryTextColor;
            // otherwise both take PrimaryColor.
            Resources["IconTintColor"] = ((settings.IsLightPrimary && _theme == ThemeMode.Light) || (settings.IsDarkPrimary && _theme == ThemeMode.Dark))
                                            ? Resources["SecondaryColor"] : Resources["PrimaryColor"];
            Resources["AltButtonTextColor"] = ((settings.IsLightPrimary && _theme == ThemeMode.Light) || (settings.IsDarkPrimary && _theme == ThemeMode.Dark))
                                            ? Resources["PrimaryTextColor"] : Resources["PrimaryColor"];
            // Dark theme uses white here regardless of branding.
            Resources["PrimaryOrWhiteColor"] = (_theme == ThemeMode.Dark) ? Color.White : Resources["PrimaryColor"];
        }
    }

    /// <summary>
    /// Carries a map's previous and new LocationPin collections for a change notification; both are
    /// set only through the constructor.
    /// </summary>
    public class MapPinsChangedEventArgs : System.EventArgs
    {
        public MapPinsChangedEventArgs(System.Collections.ObjectModel.ObservableCollection<Views.Controls.LocationPin> oldPinsValue,
                                System.Collections.ObjectModel.ObservableCollection<Views.Controls.LocationPin> newPinsValue)
        {
            OldPinsValue = oldPinsValue;
            NewPinsValue = newPinsValue;
        }

        public System.Collections.ObjectModel.ObservableCollection<Views.Controls.LocationPin> NewPinsValue { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<Views.Controls.LocationPin> OldPinsValue { get; private set; }
    }

    /// <summary>
    /// Carries a map's previous and new MapSpan for a change notification; both are set only
    /// through the constructor.
    /// </summary>
    public class MapAreaChangedEventArgs : System.EventArgs
    {
        public MapAreaChangedEventArgs(Xamarin.Forms.Maps.MapSpan oldMapAreaValue, Xamarin.Forms.Maps.MapSpan newMapAreaValue)
        {
            OldMapAreaValue = oldMapAreaValue;
            NewMapAreaValue = newMapAreaValue;
        }

        public Xamarin.Forms.Maps.MapSpan NewMapAreaValue { get; private set; }

        public Xamarin.Forms.Maps.MapSpan OldMapAreaValue { get; private set; }
    }
}
