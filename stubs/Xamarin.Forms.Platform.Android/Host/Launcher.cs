// Stand-in for the Android device starting an app: the program's Main hands it the app; it starts the launcher activity and runs the text screen.
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public static class Launcher
    {
        /// <summary>Creates the app's activity marked MainLauncher, starts it on the main thread as Android does,
        /// and runs the text screen on the commands read from the input until it ends or says quit.</summary>
        public static int Run(Assembly app, TextReader input, TextWriter output) =>
            TextScreen.Run(app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true), input, output);
    }
}
