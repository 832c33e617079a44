/*
 * Registers the app's dependencies with the Prism container in layers: local data access, business
 * services, gateway services, navigation pages and device plugins. RegisterInstance shares one
 * object built here. RegisterSingleton creates one instance on first resolution. Register creates
 * a new instance on every resolution. RegisterServiceAccessLayer needs the event aggregator so
 * that gateway session events can be republished to the rest of the app.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using HomeBanking.Api.Gateway.Client.Services;
using HomeBanking.Api.Gateway.Shared;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.User;
using MobileBanking.Databases;
using MobileBanking.Events;
using MobileBanking.Helpers;
using MobileBanking.Repositories;
using MobileBanking.Services;
using MobileBanking.Views;
using Plugin.DeviceOrientation;
using Plugin.DeviceOrientation.Abstractions;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using SQLite;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Extensions
{
    public static class CompositionRoot
    {
        public static IContainerRegistry RegisterDataAccessLayer(this IContainerRegistry container)
        {
            // An IFileHelper must be registered with DependencyService for the running platform;
            // otherwise Get returns null and this call throws.
            string databasePath = DependencyService.Get<IFileHelper>().GetLocalFilePath("MobileBanking.db3");

            // Both the sync and the async connection open the same database file, and each is one
            // shared instance. The false argument is sqlite-net's storeDateTimeAsTicks, so
            // DateTime values are stored as text.
            container.RegisterInstance(new SQLiteConnection(databasePath, false));
            container.RegisterInstance(new SQLiteAsyncConnection(databasePath, false));

            // The database is one shared instance, while each repository is created anew on every
            // resolution.
            container.RegisterSingleton<IDatabase, MobileBankingDatabase>();

            container.Register<ISettingsRepository, SettingsRepository>();
            container.Register<ISecurityQuestionRepository, SecurityQuestionRepository>();
            container.Register<IUserRepository, UserRepository>();
            container.Register<IPositionRepository, PositionRepository>();
            container.Register<INotificationRepository, NotificationRepository>();
            container.Register<IHelpfulLinkRepository, HelpfulLinkRepository>();

            return container;
        }

        public static IContainerRegistry RegisterBusinessLayer(this IContainerRegistry container)
        {
            // Most business services are singletons and keep state for the app's lifetime;
            // UserService is transient.
            container.RegisterSingleton<ISettingsService, SettingsService>();
            container.Register<IUserService, UserService>();
            // UserPermissions and Session are registered as concrete types, so every consumer
            // resolves the same instance and sees the same state.
            container.RegisterSingleton<UserPermissions>();
            container.RegisterSingleton<Session>();
            container.RegisterSingleton<ISessionService, SessionService>();
            // Fully qualified because the gateway client namespace also defines IStatementService
            // and IRemoteDepositService; those are registered in RegisterServiceAccessLayer.
            container.RegisterSingleton<MobileBanking.Services.IStatementService, MobileBanking.Services.StatementService>();
            container.RegisterSingleton<IAccountService, AccountService>();
            container.RegisterSingleton<MobileBanking.Services.IRemoteDepositService, MobileBanking.Services.RemoteDepositService>();
            container.RegisterSingleton<ILocationService, LocationService>();

            return container;
        }

        public static IContainerRegistry RegisterServiceAccessLayer(this IContainerRegistry container, IEventAggregator eventAggregator)
        {
            // The gateway client is built once with the HttpServices credentials and addresses and
            // shared as a single instance.
            var gatewayService = new GatewayClient(HttpServices.ProjectID, HttpServices.QueueName, HttpServices.PrivateKey, HttpServices.ClientCode, HttpServices.ApiUri, HttpServices.TokenUri);

            // Republishes the client's session events on the aggregator. Refresh always publishes
            // Guid.Empty, so subscribers get no data from the client's event args.
            gatewayService.SessionExpired += (obj, args) => eventAggregator.GetEvent<SessionExpireEvent>().Publish(args);
            gatewayService.SessionRefreshed += (obj, args) => eventAggregator.GetEvent<SessionRefreshEvent>().Publish(Guid.Empty);

            // Every resolution of IGatewayClient returns this one client.
            container.RegisterInstance<IGatewayClient>(gatewayService);
            container.RegisterSingleton<IAboutService, AboutService>();
            container.RegisterSingleton<ILoginService, LoginService>();
            container.RegisterSingleton<IEnrollService, EnrollService>();
            container.RegisterSingleton<IForgotService, ForgotService>();
            container.RegisterSingleton<HomeBanking.Api.Gateway.Client.Services.IStatementService, HomeBanking.Api.Gateway.Client.Services.StatementService>();
            container.RegisterSingleton<INotificationService, NotificationService>();
            container.RegisterSingleton<IInquiryService, InquiryService>();
            container.RegisterSingleton<HomeBanking.Api.Gateway.Client.Services.IRemoteDepositService, HomeBanking.Api.Gateway.Client.Services.RemoteDepositService>();
            container.RegisterSingleton<IProfileService, ProfileService>();

            return container;
        }

        public static IContainerRegistry RegisterUserInterfaceLayer(this IContainerRegistry container)
        {
            // NavigationPage, LoginPage and MainPage are registered under the keys "Navigation",
            // "Login" and "Index". The other pages use Prism's default key, their type name, and
            // navigation URIs must use these exact keys.
            container.RegisterForNavigation<NavigationPage>("Navigation");
            container.RegisterForNavigation<LoginPage>("Login");
            container.RegisterForNavigation<ForgotPage>();
            container.RegisterForNavigation<EnrollPage>();
            container.RegisterForNavigation<DisclosurePage>();
            container.RegisterForNavigation<LocationsPage>();
            container.RegisterForNavigation<LocationDetailPage>();
            container.RegisterForNavigation<ContactPage>();
            container.RegisterForNavigation<HelpPage>();
            container.RegisterForNavigation<GetUsernamePage1>();
            container.RegisterForNavigation<GetUsernamePage2>();
            container.RegisterForNavigation<GetUsernamePage3>();
            container.RegisterForNavigation<ResetPasswordPage1>();
            container.RegisterForNavigation<ResetPasswordPage2>();
            container.RegisterForNavigation<ResetPasswordPage3>();
            container.RegisterForNavigation<MainPage>("Index");
            container.RegisterForNavigation<TabbedMainPage>();
            container.RegisterForNavigation<HomeBankingPage>();
            container.RegisterForNavigation<TransferPage>();
            container.RegisterForNavigation<RemoteDepositPage1>();
            container.RegisterForNavigation<RemoteDepositPage2>();
            container.RegisterForNavigation<RemoteDepositPage3>();
            container.RegisterForNavigation<RemoteDepositPhotoPage>();
            container.RegisterForNavigation<RemoteDepositTransitionPage>();
            container.RegisterForNavigation<RemoteDepositHistoryPage>();

            return container;
        }

        public static IContainerRegistry RegisterPlugins(this IContainerRegistry container)
        {
            // Registered under the static types of the Current properties, IFingerprint and
            // IDeviceOrientation, so consumers ask for those interfaces.
            container.RegisterInstance(CrossFingerprint.Current);
            container.RegisterInstance(CrossDeviceOrientation.Current);

            return container;
        }
    }
}
