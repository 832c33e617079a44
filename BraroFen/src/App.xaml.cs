using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using BraroFen.DroidNORLERA;
using BraroFen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace BraroFen
{
    public partial class App : Application
    {
        private static string LocalFile(string name) =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);

        public static DbRegistration Database { get; } = new DbRegistration(LocalFile("RegistrationDet.db3"));
        public static DbUserAddDet UserAddDetDatabase { get; } = new DbUserAddDet(LocalFile("UserAdditionDet.db3"));
        public static DbBillPayment BillPaymentDatabase { get; } = new DbBillPayment(LocalFile("MyBillPayees.db3"));
        public static DbCurrentClient CurrentClientDatabase { get; } = new DbCurrentClient(LocalFile("CurrentClientDet.db3"));

        /// <summary>The signed-in menu page; null while signed out.</summary>
        public MainNavPage AppNavigation { get; set; }

        /// <summary>Runs when the app's assembly loads, so the services exist before MainActivity first asks for one.</summary>
        [ModuleInitializer]
        internal static void RegisterPlatformServices()
        {
            DependencyService.Register<INative, NativePages>();
            DependencyService.Register<IToast, Toast_Android>();
            DependencyService.Register<IProgressInterface, ProgressLoader>();
            DependencyService.Register<ICheckMobStatHelper, CheckMobStatHelper>();
            DependencyService.Register<IKeyboardHelper, KeyboardHelper>();
            DependencyService.Register<IMinimizeHelper, MinimizeAppHelper>();
            DependencyService.Register<ILocDetHelper, LocDetHelper>();
            DependencyService.Register<MySessionManager, SessionManager>();
            DependencyService.Register<ISessionExpiredHelper, SessionExpiredHelper>();
            DependencyService.Register<IGIAUserHelper, GIAUserHelper>();
            DependencyService.Register<IProgressBarHelper, MyProgressBar>();
        }

        /// <summary>BRAROFEN_HOST, when set, replaces the server address (with its trailing slash).</summary>
        public App()
        {
            InitializeComponent();

            HelperClasses.host = Environment.GetEnvironmentVariable("BRAROFEN_HOST") ?? HelperClasses.host;
            var native = DependencyService.Get<INative>();
            HelperClasses.companyDetails = native.GetProject();
            // One client for the app, so the session cookie set at login goes with later requests.
            HelperClasses.client = new HttpClient();
            HelperClasses.Phone_Id = native.GetPhoneId();
            HelperClasses.Phone_Manufacturer = native.GetManufacturer();
            HelperClasses.Phone_Model = native.GetModel();

            // The institution chosen on the selection screen is kept; without one the user chooses first.
            var chosen = CurrentClientDatabase.GetCurrClientDetailsAsync().Result;
            if (chosen != null)
            {
                HelperClasses.companyDetails.serial = chosen.CurrentClientSerial;
                HelperClasses.companyDetails.subpath = chosen.CurrentClientVersion;
                HelperClasses.companyDetails.CreditUnionCompanyLogo = chosen.CurrentClientLogo;
            }
            MainPage = new NavigationPage(chosen == null ? new AppSelectionScreen() : (Page)new MainPage());
        }
    }
}
