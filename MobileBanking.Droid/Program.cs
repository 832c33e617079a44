// The program's entry on the stand-in host: the host starts the MainLauncher activity, as a device does.
namespace MobileBanking.Droid
{
    public static class Program
    {
        public static int Main() =>
            Xamarin.Forms.Platform.Android.Launcher.Run(typeof(Program).Assembly, System.Console.In, System.Console.Out);
    }
}
