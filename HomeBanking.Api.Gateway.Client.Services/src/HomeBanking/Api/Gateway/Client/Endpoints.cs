/*
 * Holds the relative route of every gateway operation the service classes call, grouped by feature
 * into nested static classes of string constants. Most routes are built at compile time by joining
 * a prefix constant with a suffix, so changing a prefix moves every route built from it.
 */
namespace HomeBanking.Api.Gateway.Client
{
    /// <summary>
    /// Internal, so only code in this assembly, such as the service classes, can refer to these
    /// routes.
    /// </summary>
    internal static class Endpoints
    {
        public static class AboutEndpoints
        {
            private const string About = "/About";
            /// <summary>
            /// About + "/Disclosure" yields "/About/Disclosure"; the other About routes follow the
            /// same pattern.
            /// </summary>
            public const string Disclosure = About + "/Disclosure";
            public const string Settings = About + "/Settings";
            public const string Locations = About + "/Locations";
            public const string AppLogo = About + "/AppLogo";
            public const string LoginImage = About + "/LoginImage";
        }

        public static class EnrollEndpoints
        {
            public const string Enroll = "/Enroll";
            /// <summary>
            /// Written out in full rather than built from Enroll, so changing Enroll does not
            /// change this route.
            /// </summary>
            public const string CheckUsername = "/Enroll/CheckUsername";
        }

        public static class ForgotEndpoints
        {
            private const string Forgot = "/Forgot";
            public const string Password = Forgot + "/Password";
            public const string Username = Forgot + "/Username";
            /// <summary>
            /// Nests one level deeper: "/Forgot" + "/Username/Verify" gives
            /// "/Forgot/Username/Verify".
            /// </summary>
            public const string UsernameVerify = Forgot + "/Username/Verify";
        }

        public static class InquiryEndpoints
        {
            private const string Inquiry = "/Inquiry";
            public const string Accounts = Inquiry + "/Accounts";
        }

        public static class LoginEndpoints
        {
            /// <summary>
            /// Public, unlike the other prefixes, because it is itself the login route as well as
            /// the base of the routes below it.
            /// </summary>
            public const string Login = "/Login";
            public const string VerifyUser = Login + "/VerifyUser";
            public const string VerifyPassword = Login + "/VerifyPassword";
            public const string AuthenticateUserDevice = Login + "/AuthenticateUserDevice";
            public const string NewPassword = Login + "/NewPassword";
            public const string SendAuthCode = Login + "/SendAuthCode";
            public const string UpdateAuthFactor = Login + "/UpdateAuthFactor";
        }

        public static class LogoutEndpoints
        {
            public const string Logout = "/Logout";
        }

        public static class NotificationEndpoints
        {
            public const string Notifications = "/Notifications";
        }

        public static class ProfileEndpoints
        {
            private const string Profile = "/Profile";
            public const string Update = Profile + "/Update";
            /// <summary>
            /// Distinct from LoginEndpoints.UpdateAuthFactor: this resolves to
            /// "/Profile/UpdateAuthFactor", that one to "/Login/UpdateAuthFactor".
            /// </summary>
            public const string UpdateAuthFactor = Profile + "/UpdateAuthFactor";
            public const string VerifyAuthFactor = Profile + "/VerifyAuthFactor";
        }

        public static class RemoteDepositEndpoints
        {
            private const string RemoteDeposit = "/RemoteDeposit";
            /// <summary>
            /// Shares its suffix with LoginEndpoints.VerifyUser but resolves to
            /// "/RemoteDeposit/VerifyUser".
            /// </summary>
            public const string VerifyUser = RemoteDeposit + "/VerifyUser";
            public const string AddUser = RemoteDeposit + "/AddUser";
            public const string Submit = RemoteDeposit + "/Submit";
            public const string History = RemoteDeposit + "/History";
            public const string Images = RemoteDeposit + "/Images";
        }

        public static class StatementEndpoints
        {
            private const string Statements = "/Statements";
            public const string GetStatement = Statements + "/GetStatement";
            public const string GetTaxForm = Statements + "/GetTaxForm";
        }
    }
}
