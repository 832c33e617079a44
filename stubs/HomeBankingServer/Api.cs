// Stand-in for the HomeBanking API gateway: every path the gateway client services post to, under /api/v1.
using System.IO.Compression;
using System.Text;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.About;
using HomeBanking.Api.Models.Client.Enroll;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.Forgot;
using HomeBanking.Api.Models.Client.Inquiry;
using HomeBanking.Api.Models.Client.Login;
using HomeBanking.Api.Models.Client.Notifications;
using HomeBanking.Api.Models.Client.Profile;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Client.Statement;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Shared;
using Newtonsoft.Json;
using RdVerifyUserResponse = HomeBanking.Api.Models.Client.RemoteDeposit.VerifyUserResponse;
using VerifyUserResponse = HomeBanking.Api.Models.Client.Login.VerifyUserResponse;

namespace HomeBankingServer;

public class Call
{
    public HttpContext Http;
    public Header Header;
    public SessionRec Session;
    public UserRec User;
    public Dictionary<string, byte[]> Files = new();
}

public static class Api
{
    const string BadLogin = "The User ID or Password is incorrect.", LockedOut = "Your account is locked. Please reset your password or contact us.",
        BadAnswer = "The answer to the security question is not correct.", BadCode = "The verification code is not valid.";
    static Institution I => Bank.I;

    public static IResult Json(object o, int status = 200) => Results.Text(JsonConvert.SerializeObject(o), "application/json", Encoding.UTF8, status);

    public static IResult Fail(int status, string message) => Json(Msg(new ClientResponse(new Header(I.ClientId)), message), status);

    static T Msg<T>(T r, string message) where T : Response
    {
        r.ResponseMessage = message;
        r.Errors = new List<Error> { new() { Message = message } };
        return r;
    }

    static IResult Bad(Response r, IEnumerable<string> errors)
    {
        r.Errors = errors.Select(e => new Error { Message = e }).ToList();
        r.ResponseMessage = r.Errors.Count == 1 ? r.Errors[0].Message : "Please correct the errors in your request.";
        return Json(r, 400);
    }

    static void Post<T>(WebApplication app, string path, Func<Call, T, object> handle, bool session = false) where T : IRequest =>
        app.MapPost("/api/v1" + path, async (HttpContext http) =>
        {
            var c = new Call { Http = http, Header = new Header(int.Parse(http.Request.Headers["X-HomeBanking-ClientId"].ToString())) };
            string body;
            if (http.Request.HasFormContentType)
            {
                var form = await http.Request.ReadFormAsync();
                foreach (var f in form.Files)
                {
                    using var ms = new MemoryStream();
                    await f.CopyToAsync(ms);
                    c.Files[f.Name] = ms.ToArray();
                }
                body = form["BaseRequest"];
            }
            else body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            T request;
            try { request = JsonConvert.DeserializeObject<T>(body ?? ""); }
            catch (JsonException) { request = default; }
            lock (Bank.Gate)
            {
                if (request == null) return Fail(400, "The request could not be read.");
                if (session)
                {
                    c.Session = Bank.Live(http.Request.Headers["X-HomeBanking-SessionId"]);
                    if (c.Session == null || !string.Equals(c.Session.DeviceId, http.Request.Headers["X-HomeBanking-DeviceId"], StringComparison.OrdinalIgnoreCase))
                        return Fail(401, "Your session has expired. Please log in again.");
                    Bank.Touch(c.Session);
                    c.User = Bank.User(c.Session.Username);
                }
                var result = handle(c, request);
                return result as IResult ?? Json(result);
            }
        });

    static void Fill(SessionResponse r, UserRec u, SessionRec s, HttpRequest http)
    {
        var origin = $"{http.Scheme}://{http.Host}";
        r.Session = new Session { SessionId = s.Id, ExpiresIn = I.SessionSeconds, Username = u.Username, EmailAddress = u.EmailAddress, FirstName = u.FirstName,
            LastName = u.LastName, ClientTimezone = I.ClientTimezone, LastLoginTime = u.LastLoginTime, JointMember = u.Members.Count > 1,
            EStatementRegistered = u.EStatementRegistered, TaxFormRegistered = u.TaxFormRegistered };
        r.Permissions = Bank.Perms(u);
        r.UrlCatalog = Web.Catalog(http.Host.Host, origin);
        r.BankingMenu = Web.Menu(origin, r.Permissions);
        u.LastLoginTime = DateTime.UtcNow;
    }

    // What proves a device the user has not verified yet: a security question, or a code from a factor, or setting one up.
    static void Challenge(UserRec u, IUserAuthenticationOptions o, AuthenticationMode mode)
    {
        o.TempDeviceKey = Bank.NewTemp(u);
        if (Bank.QuestionFirst(u)) o.SecurityQuestion = Bank.Question(u);
        else o.MultiFactorAuthentication = u.Factors.Count > 0 ? Bank.Mfa(u, mode, true) : Bank.Forced(u);
    }

    // The ways a user can prove who they are when recovering a User ID or password; a code goes to the factor offered first.
    static void Options(UserRec u, IUserAuthenticationOptions o)
    {
        o.TempDeviceKey = Bank.NewTemp(u);
        if (Bank.HasQuestions(u)) o.SecurityQuestion = Bank.Question(u);
        if (u.Factors.Count > 0) o.MultiFactorAuthentication = Bank.Mfa(u, AuthenticationMode.None, true);
    }

    static bool Verify(UserRec u, AuthenticateUserRequest r, bool questionAllowed)
    {
        var ok = r.RequestedAuthMode == AuthenticationMode.None
            ? questionAllowed && Bank.AnswerOk(u, r.SecurityQuestionNum, r.SecurityAnswer)
            : Bank.CheckCode(u, r.RequestedAuthMode, r.MultiFactorAuthCode);
        if (ok && r.MakeRequestedAuthModeDefault) Bank.MakeDefault(u, r.RequestedAuthMode);
        return ok;
    }

    static bool Credential(UserRec u, string password, string fingerprint) =>
        !string.IsNullOrEmpty(password) ? password == u.Password : fingerprint != null && u.AppIds.Contains(fingerprint);

    static List<Answer> Answers(ProfileRequest r, List<string> errors)
    {
        var ids = new[] { r.SecurityQuestion1, r.SecurityQuestion2, r.SecurityQuestion3 };
        var texts = new[] { r.SecurityAnswer1, r.SecurityAnswer2, r.SecurityAnswer3 };
        if (ids.All(id => id == 0)) return null;
        for (var g = 0; g < 3; g++)
            if (Bank.S.SecurityQuestions[g].All(q => q.SecurityQuestionId != ids[g]) || string.IsNullOrWhiteSpace(texts[g]))
                errors.Add($"Please choose and answer security question {g + 1}.");
        return ids.Select((id, g) => new Answer { QuestionId = id, Text = texts[g]?.Trim() }).ToList();
    }

    static object Profile(Call c, UpdateProfileRequest r, string fingerprint)
    {
        var u = c.User;
        var errors = new List<string>();
        if (!string.IsNullOrEmpty(r.Password))
        {
            if (!Credential(u, r.CurrentPassword, fingerprint)) errors.Add("The current password is not correct.");
            else if (r.Password == u.Password) errors.Add("The new password must differ from the current one.");
            errors.AddRange(Bank.PasswordErrors(r.Password));
        }
        var answers = Answers(r, errors);
        if (errors.Count > 0) return Bad(new UpdateProfileResponse(c.Header), errors);
        if (!string.IsNullOrEmpty(r.Password)) (u.Password, u.NeedsNewPassword) = (r.Password, false);
        if (answers != null) u.SecurityAnswers = answers;
        if (r.SecurityImage != null) u.SecurityImage = r.SecurityImage;
        return new UpdateProfileResponse(c.Header, true);
    }

    // Starts setting up a factor: an authenticator key, or a phone or email address that is sent a code.
    static object Setup(Call c, UserRec u, AuthenticationMode mode, string contact)
    {
        var r = new UpdateAuthFactorResponse(c.Header);
        if (!I.AuthModes.Contains(mode)) return Bad(r, new[] { "This authentication method is not offered." });
        var f = new Factor { Mode = mode };
        if (mode == AuthenticationMode.Totp)
        {
            f.Secret = Totp.NewSecret();
            r.TotpKey = new TotpKey(f.Secret, $"{I.Name}:{u.Username}", I.Name);
            r.HadExpiredTotpKey = u.Factors.Any(x => x.Mode == mode);
        }
        else if (mode == AuthenticationMode.Email ? contact?.Contains('@') != true : Bank.Digits(contact).Length != 10)
            return Bad(r, new[] { mode == AuthenticationMode.Email ? "Please enter a valid email address." : "Please enter a 10-digit phone number." });
        else f.ContactPoint = mode == AuthenticationMode.Email ? contact.Trim() : Bank.Digits(contact);
        u.Pending = f;
        r.AuthenticationFactor = Bank.Info(f, true);
        if (mode == AuthenticationMode.Totp) return r;
        Bank.SendCode(u, f);
        r.CouldSendCode = true;
        return r;
    }

    static object Image(string file)
    {
        var path = file == null ? null : Path.Combine(Bank.SeedDir, file);
        return path != null && File.Exists(path) ? Results.File(File.ReadAllBytes(path), path.EndsWith(".png") ? "image/png" : "image/jpeg") : Fail(404, "There is no image.");
    }

    static double Miles(double lat1, double lon1, double lat2, double lon2)
    {
        double rad = Math.PI / 180, a = Math.Sin((lat2 - lat1) * rad / 2), b = Math.Sin((lon2 - lon1) * rad / 2);
        return 2 * 3958.8 * Math.Asin(Math.Sqrt(a * a + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * b * b));
    }

    public static void Map(WebApplication app)
    {
        Post<DeviceRequest>(app, "/About/Settings", (c, r) =>
        {
            var s = Bank.As<SettingsResponse>(I);
            s.Header = c.Header;
            s.NeedsUpdate = r.AssemblyVersion != null && I.MinimumAppVersion != null && r.AssemblyVersion < I.MinimumAppVersion;
            if (s.NeedsUpdate) return Json(Msg(s, "This version of the app is no longer supported. Please update it."), 400);
            s.SecurityQuestions = Bank.S.SecurityQuestions;
            s.HelpfulLinks = Bank.S.HelpfulLinks;
            return s;
        });
        Post<ClientRequest>(app, "/About/AppLogo", (c, r) => Image(I.AppLogo));
        Post<DeviceRequest>(app, "/About/LoginImage", (c, r) => Image(I.LoginImage));
        Post<DisclosureRequest>(app, "/About/Disclosure", (c, r) => Bank.S.Disclosures.TryGetValue((int)r.DisclosureType, out var d)
            ? new DisclosureResponse(c.Header) { HasDisclosure = true, DisclosureContent = d.Content, AllowPaper = d.AllowPaper } : new DisclosureResponse(c.Header));
        Post<LocationsRequest>(app, "/About/Locations", (c, r) =>
        {
            var found = Bank.S.Locations.Where(l => (r.GetAtms || l.LocationType != LocationType.Atm) && Miles(r.Latitude, r.Longitude, l.Latitude, l.Longitude) <= r.Radius)
                .OrderBy(l => Miles(r.Latitude, r.Longitude, l.Latitude, l.Longitude)).ToList();
            return new LocationsResponse(c.Header, found.Any(l => l.LocationType == LocationType.Atm), found);
        });
        Post<NotificationsRequest>(app, "/Notifications", (c, r) => new NotificationsResponse(c.Header, Bank.S.Notifications.Where(n => n.Display == r.NotificationDisplay)
            .Select(n => Bank.As<Notification>(n)).Select(n => { if (r.ConvertToPlainText) n.NotificationBody = Bank.Plain(n.NotificationBody); return n; }).ToList()));

        Post<VerifyUserRequest>(app, "/Login/VerifyUser", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            var v = new VerifyUserResponse(c.Header);
            if (u == null) return Msg(v, "The User ID was not found.");
            (v.IsUserValid, v.IsLockedOut, v.SecurityImage) = (true, Bank.Locked(u), u.SecurityImage);
            v.IsDeviceValid = Bank.Device(u, r.DeviceId, r.DeviceVerification) != null;
            Options(u, v);
            return v;
        });
        Post<VerifyPasswordRequest>(app, "/Login/VerifyPassword", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            var v = new VerifyPasswordResponse(c.Header);
            if (u != null && Bank.Locked(u)) return Msg(v, LockedOut).With(() => v.IsLockedOut = true);
            if (u == null || u.Password != r.Password)
            {
                Bank.Fail(u);
                v.IsLockedOut = u != null && Bank.Locked(u);
                return Msg(v, BadLogin);
            }
            v.IsPasswordCorrect = true;
            Challenge(u, v, AuthenticationMode.None);
            return v;
        });
        Post<AuthenticateUserDeviceRequest>(app, "/Login/AuthenticateUserDevice", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            var v = new AuthenticateUserDeviceResponse(c.Header);
            if (u == null) return Msg(v, BadLogin);
            if (Bank.Locked(u)) return Msg(v, LockedOut).With(() => v.IsLockedOut = true);
            if (!Verify(u, r, Bank.QuestionFirst(u)))
            {
                Bank.Fail(u);
                v.IsLockedOut = Bank.Locked(u);
                return Msg(v, r.RequestedAuthMode == AuthenticationMode.None ? BadAnswer : BadCode);
            }
            // A verified device may log in once without another challenge; a trusted one is not asked for codes again.
            var d = new Device { DeviceId = Guid.NewGuid().ToString(), DeviceVerification = Bank.Token(), Name = r.DeviceName, Trusted = r.ShouldTrustDevice, PassUntil = DateTime.UtcNow.AddMinutes(5) };
            u.Devices.Add(d);
            u.FailedAttempts = 0;
            (v.IsAnswerValid, v.DeviceId, v.DeviceVerification, v.SecurityImage) = (true, d.DeviceId, d.DeviceVerification, u.SecurityImage);
            return v;
        });
        Post<LoginRequest>(app, "/Login", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            var v = new LoginResponse(c.Header);
            if (u != null && Bank.Locked(u)) return Msg(v, LockedOut).With(() => v.IsLockedOut = true);
            if (u == null || !Credential(u, r.Password, r.Fingerprint))
            {
                Bank.Fail(u);
                v.IsLockedOut = u != null && Bank.Locked(u);
                return Msg(v, string.IsNullOrEmpty(r.Password) ? "Biometric login is not set up for this account. Please log in with your User ID and Password." : BadLogin);
            }
            (v.IsUserValid, v.SecurityImage) = (true, u.SecurityImage);
            var d = Bank.Device(u, r.DeviceId, r.DeviceVerification);
            var fresh = d?.PassUntil > DateTime.UtcNow;
            if (d == null || (I.SecurityQuestionMode == SecurityQuestionMode.RequireEveryLogin && !fresh))
            {
                Challenge(u, v, r.RequestedAuthMode);
                return v;
            }
            v.IsDeviceValid = true;
            if (!fresh && I.RequireMfa && u.Factors.Count == 0)
                return v.With(() => (v.MultiFactorAuthentication, v.TempDeviceKey) = (Bank.Forced(u), Bank.NewTemp(u)));
            if (!fresh && !d.Trusted && u.Factors.Count > 0)
            {
                if (string.IsNullOrEmpty(r.MultiFactorAuthCode)) return v.With(() => v.MultiFactorAuthentication = Bank.Mfa(u, r.RequestedAuthMode, true));
                if (!Bank.CheckCode(u, r.RequestedAuthMode, r.MultiFactorAuthCode))
                {
                    Bank.Fail(u);
                    v.IsLockedOut = Bank.Locked(u);
                    v.MultiFactorAuthentication = Bank.Mfa(u, r.RequestedAuthMode, false);
                    v.MultiFactorAuthentication.IsInvalid = true;
                    return Msg(v, BadCode);
                }
                d.Trusted |= r.ShouldTrustDevice;
                if (r.MakeRequestedAuthModeDefault) Bank.MakeDefault(u, r.RequestedAuthMode);
            }
            (d.PassUntil, u.FailedAttempts) = (default, 0);
            if (!string.IsNullOrEmpty(r.Password) && r.Fingerprint != null && !u.AppIds.Contains(r.Fingerprint)) u.AppIds.Add(r.Fingerprint);
            (v.IsLoginValid, v.NeedsNewPassword) = (true, u.NeedsNewPassword);
            if (I.OfferMfaSetup && u.Factors.Count == 0) v.MultiFactorAuthentication = Bank.Offer(u, false);
            Fill(v, u, Bank.NewSession(u, r.DeviceId), c.Http.Request);
            Console.WriteLine($"[Login] {u.Username} on device {d.Name ?? d.DeviceId}");
            return v;
        });
        Post<NewPasswordRequest>(app, "/Login/NewPassword", (c, r) => Profile(c, r, r.Fingerprint), true);
        Post<MultiFactorAuthRequest>(app, "/Login/SendAuthCode", (c, r) =>
        {
            var v = new MultiFactorAuthResponse(c.Header);
            var u = r.TempDeviceKey != null ? Bank.TempUser(r.TempDeviceKey) : Bank.User(r.Username, c.Header.ClientId);
            if (u == null || (r.TempDeviceKey == null && Bank.Device(u, r.DeviceId, r.DeviceVerification) == null))
                return Msg(v, "Your request could not be verified. Please log in again.");
            var f = u.Factors.FirstOrDefault(x => x.Mode == r.AuthMode) ?? (u.Pending?.Mode == r.AuthMode ? u.Pending : null);
            if (f == null || f.Mode == AuthenticationMode.Totp) return Msg(v, "A code cannot be sent by this method.");
            Bank.SendCode(u, f);
            (v.WasCodeSent, v.Factor) = (true, Bank.Info(f));
            return v;
        });
        Post<ForcedUpdateAuthFactorRequest>(app, "/Login/UpdateAuthFactor", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            return u != null && !Bank.Locked(u) && Credential(u, r.Password, r.Fingerprint) && (Bank.TempUser(r.TempDeviceKey) == u || Bank.Device(u, r.DeviceId, r.DeviceVerification) != null)
                ? Setup(c, u, r.RequestedAuthMode, r.ContactPoint) : Fail(403, "Your login session has timed out. Please log in again.");
        });
        Post<ClientRequest>(app, "/Logout", (c, r) =>
        {
            Bank.Sessions.Remove(c.Session.Id);
            return new LogoutResponse(c.Header) { IsSuccessful = true };
        }, true);

        Post<CheckUsernameRequest>(app, "/Enroll/CheckUsername", (c, r) => new CheckUsernameResponse(c.Header) { DoesUserExist = Bank.User(r.Username) != null });
        Post<EnrollRequest>(app, "/Enroll", (c, r) =>
        {
            var errors = new List<string>();
            var m = Bank.Member(r.AccountNumber, r.LastName, r.Last4Ssn);
            if (m == null) errors.Add("The account number, last name and SSN do not match our records.");
            else if (Bank.Owner(m) != null) errors.Add("This account is already enrolled.");
            if ((r.Username?.Trim().Length ?? 0) < 4) errors.Add("The User ID must be at least 4 characters long.");
            else if (Bank.User(r.Username) != null) errors.Add("This User ID is already taken.");
            if (r.EmailAddress?.Contains('@') != true) errors.Add("Please enter a valid email address.");
            errors.AddRange(Bank.PasswordErrors(r.Password));
            var answers = Answers(r, errors);
            if (answers == null && I.SecurityQuestionMode != SecurityQuestionMode.NotUsed) errors.Add("Please choose and answer three security questions.");
            if (errors.Count > 0) return Bad(new EnrollResponse(c.Header), errors);
            var u = new UserRec { Username = r.Username.Trim(), ClientId = c.Header.ClientId, Password = r.Password, FirstName = m.FirstName, LastName = m.LastName, EmailAddress = r.EmailAddress.Trim(),
                Members = { m.RecordNumber }, SecurityAnswers = answers ?? new(), SecurityImage = r.SecurityImage, EStatementRegistered = true, TaxFormRegistered = true };
            var d = new Device { DeviceId = Guid.NewGuid().ToString(), DeviceVerification = Bank.Token(), Name = r.DeviceName, Trusted = true };
            u.Devices.Add(d);
            Bank.S.Users.Add(u);
            Console.WriteLine($"[Enroll] {u.Username} enrolled member #{m.RecordNumber}");
            var v = new EnrollResponse(c.Header) { WasSuccessful = true, IsLoggedIn = true, DeviceId = d.DeviceId, DeviceVerification = d.DeviceVerification };
            if (I.RequireMfa) v.MultiFactorAuthentication = Bank.Offer(u, true);
            Fill(v, u, Bank.NewSession(u, d.DeviceId), c.Http.Request);
            return v;
        });

        Post<AuthenticateUserRequest>(app, "/Forgot/Password", (c, r) =>
        {
            var u = Bank.User(r.Username, c.Header.ClientId);
            var v = new ForgotPasswordResponse(c.Header);
            if (u == null || !Verify(u, r, Bank.HasQuestions(u)))
            {
                Bank.Fail(u);
                v.IsLockedOut = u != null && Bank.Locked(u);
                return Msg(v, r.RequestedAuthMode == AuthenticationMode.None ? BadAnswer : BadCode);
            }
            (u.Password, u.NeedsNewPassword, u.FailedAttempts) = (Bank.TempPassword(), true, 0);
            Console.WriteLine($"[Email to {u.EmailAddress}] {I.Name}: the temporary password for {u.Username} is {u.Password}");
            (v.WasReset, v.EmailAddress) = (true, Bank.Mask(u.EmailAddress));
            return v;
        });
        Post<ForgotUsernameRequest>(app, "/Forgot/Username", (c, r) =>
        {
            var m = Bank.Member(r.AccountNumber, r.LastName, r.Last4Ssn);
            var u = m == null ? null : Bank.User(Bank.Owner(m)?.Username, c.Header.ClientId);
            var v = new ForgotUsernameResponse(c.Header);
            if (u == null) return Msg(v, "We could not find an enrolled account with that information.");
            (v.IsAccountValid, v.UsernameHash) = (true, Bank.UsernameHash(u));
            Options(u, v);
            return v;
        });
        Post<AuthenticateUserRequest>(app, "/Forgot/Username/Verify", (c, r) =>
        {
            var u = Bank.ByHash(r.Username);
            var v = new ForgotUsernameVerifyResponse(c.Header);
            if (u == null || !Verify(u, r, Bank.HasQuestions(u)))
            {
                Bank.Fail(u);
                return Msg(v, r.RequestedAuthMode == AuthenticationMode.None ? BadAnswer : BadCode);
            }
            Console.WriteLine($"[Email to {u.EmailAddress}] {I.Name}: your User ID is {u.Username}");
            (v.WasUsernameSent, v.EmailAddress) = (true, Bank.Mask(u.EmailAddress));
            return v;
        });

        Post<UpdateProfileRequest>(app, "/Profile/Update", (c, r) => Profile(c, r, null), true);
        Post<UpdateAuthFactorRequest>(app, "/Profile/UpdateAuthFactor", (c, r) => Setup(c, c.User, r.AuthMode, r.ContactPoint), true);
        Post<VerifyAuthFactorRequest>(app, "/Profile/VerifyAuthFactor", (c, r) =>
        {
            var u = c.User;
            var v = new VerifyAuthFactorResponse(c.Header);
            if (u.Pending?.Mode != r.AuthMode || !Bank.CheckCode(u, r.AuthMode, r.VerificationCode, true)) return Msg(v, BadCode);
            if (r.MakeDefault) Bank.MakeDefault(u, r.AuthMode);
            if (r.ShouldTrustDevice) u.Devices.Where(d => string.Equals(d.DeviceId, c.Session.DeviceId, StringComparison.OrdinalIgnoreCase)).ToList().ForEach(d => d.Trusted = true);
            v.WasCodeValid = v.WasUpdated = true;
            return v;
        }, true);

        Post<AccountsRequest>(app, "/Inquiry/Accounts", (c, r) => new AccountsResponse(c.Header,
            Bank.Members(c.User, a => (int)a.AccessLevel >= (int)r.MinimumAccessLevel && (a.Type & r.AccountTypes) != 0)), true);

        Post<ClientRequest>(app, "/RemoteDeposit/VerifyUser", (c, r) =>
        {
            if (Bank.Perms(c.User).RemoteDepositMethod == RemoteDepositMethod.None)
                return Msg(new RdVerifyUserResponse(c.Header, false, RemoteDepositUserStatus.Inactive), "Mobile deposit is not available for your account.");
            var du = Bank.DepositUser(c.User);
            if (du == null) return new RdVerifyUserResponse(c.Header, true, Bank.S.Disclosures.GetValueOrDefault((int)DisclosureType.RemoteDeposit)?.Content);
            if (du.Status != RemoteDepositUserStatus.Active) return new RdVerifyUserResponse(c.Header, true, du.Status);
            return new RdVerifyUserResponse(c.Header, true, Bank.Members(c.User, Bank.CanDeposit), I.DepositAlertMessage, I.DepositSubmitMessage) { LimitAmount = I.DepositLimit };
        }, true);
        Post<AddUserRequest>(app, "/RemoteDeposit/AddUser", (c, r) =>
        {
            var phone = Bank.Digits(r.PhoneNumber);
            if (Bank.Perms(c.User).RemoteDepositMethod == RemoteDepositMethod.None || (Bank.Perms(c.User).RemoteDepositRequirePhoneNumber && phone.Length != 10))
                return Msg(new AddUserResponse(c.Header, RemoteDepositUserStatus.Inactive), "Please enter a 10-digit phone number.");
            var du = Bank.DepositUser(c.User);
            if (du == null) Bank.S.DepositUsers.Add(du = new DepositUser { Username = c.User.Username, Status = I.DepositAutoApprove ? RemoteDepositUserStatus.Active : RemoteDepositUserStatus.NeedsApproval });
            du.PhoneNumber = phone;
            Console.WriteLine($"[Deposit] {du.Username} signed up for mobile deposit ({du.Status})");
            return du.Status == RemoteDepositUserStatus.Active
                ? new AddUserResponse(c.Header, du.Status, Bank.Members(c.User, Bank.CanDeposit), I.DepositAlertMessage, I.DepositSubmitMessage) : new AddUserResponse(c.Header, du.Status);
        }, true);
        Post<SubmitDepositRequest>(app, "/RemoteDeposit/Submit", (c, r) =>
        {
            var a = Bank.AccountsOf(c.User).FirstOrDefault(x => r.Account != null && (x.HashValue == r.Account.HashValue || x.Number == r.Account.Number));
            var errors = new List<string>();
            if (Bank.DepositUser(c.User)?.Status != RemoteDepositUserStatus.Active) errors.Add("You are not signed up for mobile deposit.");
            if (a == null || !Bank.CanDeposit(a)) errors.Add("Please choose an account to deposit to.");
            if (r.Amount <= 0 || r.Amount > I.DepositLimit) errors.Add($"The amount must be more than $0.00 and at most {Bank.Money(I.DepositLimit)}.");
            if (c.Files.GetValueOrDefault("frontImage") is not { Length: > 0 } || c.Files.GetValueOrDefault("backImage") is not { Length: > 0 })
                errors.Add("Photos of the front and back of the check are required.");
            if (errors.Count > 0) return Bad(new SubmitDepositResponse(c.Header), errors);
            var item = new DepositItem { Username = c.User.Username, ItemId = $"D-{1001 + Bank.S.DepositItems.Count}", Created = DateTime.Now, Amount = r.Amount, AccountType = a.Type,
                Status = RemoteDepositItemStatus.Received, Account = Bank.As<Account>(a), Front = c.Files["frontImage"], Back = c.Files["backImage"] };
            Bank.S.DepositItems.Add(item);
            Console.WriteLine($"[Deposit] {item.Username} deposited {Bank.Money(item.Amount)} to {a.Number} as {item.ItemId}");
            return new SubmitDepositResponse(c.Header, true);
        }, true);
        Post<HistoryRequest>(app, "/RemoteDeposit/History", (c, r) =>
        {
            var only = r.Members?.Select(m => m.RecordNumber).ToList();
            var items = Bank.S.DepositItems.Where(d => d.Username == c.User.Username && d.Created >= DateTime.Now.AddDays(-r.Days)
                    && (only == null || only.Count == 0 || only.Contains(d.Account.MemberRecordNumber)))
                .OrderByDescending(d => d.Created).Select(d => Bank.As<RemoteDepositItem>(d)).ToList();
            return new HistoryResponse(c.Header, r.Days, items) { ResponseMessage = items.Count == 0 ? $"You have made no mobile deposits in the last {r.Days} days." : null };
        }, true);
        Post<ImagesRequest>(app, "/RemoteDeposit/Images", (c, r) =>
        {
            var d = Bank.S.DepositItems.FirstOrDefault(x => x.ItemId == r.ItemId && x.Username == c.User.Username);
            if (d == null) return Fail(404, "The deposit was not found.");
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                foreach (var (name, data) in new[] { (WellKnownData.RemoteDeposit.Front, d.Front), (WellKnownData.RemoteDeposit.Back, d.Back) }.Where(x => x.Item2 != null))
                {
                    // The client takes only entries named *.pdf.
                    using var entry = archive.CreateEntry(name + ".pdf").Open();
                    entry.Write(data);
                }
            return Results.File(zip.ToArray(), "application/zip");
        }, true);

        Post<GetStatementRequest>(app, "/Statements/GetStatement", (c, r) =>
        {
            var today = DateTime.Today;
            var ok = Bank.Perms(c.User).HasStatements && r.Month is >= 1 and <= 12 && r.Year >= today.Year - 2 && r.Year <= today.Year && new DateTime(r.Year, r.Month, 1) < new DateTime(today.Year, today.Month, 1);
            return ok ? Results.File(Bank.Statement(c.User, r.Year, r.Month, r.InsertOnly), "application/pdf") : Fail(404, "The statement is not available.");
        }, true);
        Post<GetTaxFormRequest>(app, "/Statements/GetTaxForm", (c, r) =>
        {
            var t = Bank.Perms(c.User).HasTaxForms ? Bank.TaxForms(c.User, r.Year).ElementAtOrDefault(r.Index) : null;
            return t != null ? Results.File(Bank.TaxPdf(c.User, t), "application/pdf") : Fail(404, "The tax form is not available.");
        }, true);
    }

    static T With<T>(this T o, Action set)
    {
        set();
        return o;
    }
}
