// Stand-in for Forms of the Xamarin.Forms Android platform assembly: sets Xamarin.Forms up on the stand-in host.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The activity Forms was set up with.</summary>
        public static Context Context { get; private set; }

        /// <summary>Hands Forms the phone's services: main thread, timers, sizes, the app's user store in its local data folder.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            var services = new PlatformServices(MainThread.Current ??= new MainThread(e => Console.Error.WriteLine(e)), folder);
            Device.PlatformServices = services;
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(services);
            DependencyService.RegisterSingleton<IDeserializer>(services);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) }); // the apps' exported renderers and effects
        }
    }
}
