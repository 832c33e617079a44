// Stand-in for the HomeBanking gateway's back end: the institution's data and live state, seeded from seed.json and kept between starts.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.RemoteDeposit;
using HomeBanking.Api.Models.Client.Security;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Shared;
using Newtonsoft.Json;

namespace HomeBankingServer;

public class Institution
{
    public int ClientId, PasswordLengthMin, PasswordLengthMax, SessionSeconds = 600, MaxFailedAttempts = 5;
    public string Name, CUWebsite, CUContactEmail, CUContactPhone, CUContactHours, DepositAlertMessage, DepositSubmitMessage, AppLogo, LoginImage;
    public ControlAccountFormat ControlAccountFormat;
    public SecurityQuestionMode SecurityQuestionMode;
    public bool PasswordRequireCapital, PasswordRequireNumber, PasswordRequireSpecial, UseSavingsChecking, AllowCheckPickup, AllowCheckWithdrawal, HasAtmLocator, RequireMfa, OfferMfaSetup, DepositAutoApprove;
    public Version MinimumAppVersion;
    public double ClientTimezone;
    public decimal DepositLimit;
    public List<AuthenticationMode> AuthModes = new();
    public UserPermissions Permissions;
    public AppSettings MobileAppSettings;
}

public class Answer { public int QuestionId; public string Text; }
public class Factor { public AuthenticationMode Mode; public string ContactPoint, Secret; public bool IsDefault; }
public class Device { public string DeviceId, DeviceVerification, Name; public bool Trusted; [JsonIgnore] public DateTime PassUntil; }

public class UserRec
{
    public string Username, Password, FirstName, LastName, EmailAddress;
    /// <summary>The institution the user belongs to; 0 is the seed's own.</summary>
    public int ClientId;
    public List<string> Members = new(), AppIds = new();
    public List<Answer> SecurityAnswers = new();
    public SecurityImage SecurityImage;
    public List<Factor> Factors = new();
    public List<Device> Devices = new();
    public UserPermissions Permissions;
    public bool NeedsNewPassword, EStatementRegistered, TaxFormRegistered;
    public int FailedAttempts;
    public DateTime LastLoginTime;
    [JsonIgnore] public Factor Pending;
}

public class AccountRec : Account { public bool IsLoan; }
public class MemberRec { public string RecordNumber, ControlAccount, Name, FirstName, LastName; public int Last4Ssn; public List<AccountRec> Accounts = new(); }
public class Notice : Notification { public NotificationDisplay Display; }
public class Disclosure { public string Content; public bool AllowPaper; }
public class DepositUser { public string Username, PhoneNumber; public RemoteDepositUserStatus Status; }
public class DepositItem : RemoteDepositItem { public string Username, AccountNumber; public int DaysAgo; public byte[] Front, Back; }
public class TaxForm { public string Member, Type, Text; public int Year; public decimal Amount; }
public class Txn { public DateTime Date; public string Account, Text; public decimal Amount; }
public class SessionRec { public string Id, Username, DeviceId, Theme; public DateTime Expires; }

public class Seed
{
    public Institution Institution;
    public List<SecurityQuestion>[] SecurityQuestions;
    public List<HelpfulLink> HelpfulLinks = new();
    public Dictionary<int, Disclosure> Disclosures = new();
    public List<Notice> Notifications = new();
    public List<ClientLocation> Locations = new();
    public List<MemberRec> Members = new();
    public List<UserRec> Users = new();
    public List<DepositUser> DepositUsers = new();
    public List<DepositItem> DepositItems = new();
    public List<TaxForm> TaxForms = new();
}

public static class Bank
{
    public static readonly object Gate = new();
    /// <summary>The demo institution, which the app switches to for its review user; it is served with the seed's settings.</summary>
    public const int DemoClientId = 9997;
    public static Seed S;
    public static string SeedDir;
    public static Institution I => S.Institution;
    public static readonly Dictionary<string, SessionRec> Sessions = new();
    public static readonly Dictionary<string, DateTime> Tokens = new();
    public static readonly List<Txn> Ledger = new();
    static readonly Dictionary<string, (string User, DateTime Until)> Temps = new();
    static readonly Dictionary<(string, AuthenticationMode), (string Code, DateTime Until, Factor To)> Codes = new();
    static readonly byte[] Salt = RandomNumberGenerator.GetBytes(16);
    static readonly AuthenticationMode[] Order = { AuthenticationMode.Totp, AuthenticationMode.Sms, AuthenticationMode.SmsAlternate, AuthenticationMode.Email };
    /// <summary>Where the state is kept between starts, beside the apps' data (XDG_DATA_HOME); a fresh data folder starts from the seed.</summary>
    static readonly string StatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "HomeBankingServer.json");
    static string saved;

    class State { public Seed S; public List<Txn> Ledger; }

    public static void Load(string path)
    {
        SeedDir = Path.GetDirectoryName(Path.GetFullPath(path));
        if (File.Exists(StatePath))
        {
            var state = JsonConvert.DeserializeObject<State>(saved = File.ReadAllText(StatePath));
            S = state.S;
            Ledger.AddRange(state.Ledger);
            return;
        }
        S = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
        foreach (var m in S.Members)
            foreach (var a in m.Accounts)
            {
                a.MemberRecordNumber = m.RecordNumber;
                a.ControlAccount = m.ControlAccount;
                a.HashValue ??= Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(a.Number)))[..16].ToLowerInvariant();
            }
        foreach (var d in S.DepositItems)
        {
            var a = S.Members.SelectMany(m => m.Accounts).First(x => x.Number == d.AccountNumber);
            (d.Created, d.Account, d.AccountType) = (DateTime.Now.AddDays(-d.DaysAgo), As<Account>(a), a.Type);
        }
    }

    /// <summary>Writes the state when a request changed it.</summary>
    public static void Save()
    {
        lock (Gate)
        {
            var now = JsonConvert.SerializeObject(new State { S = S, Ledger = Ledger });
            if (now != saved) File.WriteAllText(StatePath, saved = now);
        }
    }

    public static string Token() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    public static T As<T>(object o) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o));
    public static string Money(decimal d) => d.ToString("$#,##0.00;-$#,##0.00", CultureInfo.InvariantCulture);
    public static string Plain(string html) => Regex.Replace(System.Net.WebUtility.HtmlDecode(Regex.Replace(html ?? "", "<[^>]+>", " ")), @"\s+", " ").Trim();
    public static string Digits(string s) => new((s ?? "").Where(char.IsDigit).ToArray());

    public static UserRec User(string name) => S.Users.FirstOrDefault(u => string.Equals(u.Username, name?.Trim(), StringComparison.OrdinalIgnoreCase));
    // A user signs in only through their own institution's client.
    public static UserRec User(string name, int client) => User(name) is { } u && (u.ClientId == 0 ? I.ClientId : u.ClientId) == client ? u : null;
    public static string UsernameHash(UserRec u) => Convert.ToHexString(HMACSHA256.HashData(Salt, Encoding.UTF8.GetBytes(u.Username.ToLowerInvariant())));
    public static UserRec ByHash(string hash) => S.Users.FirstOrDefault(u => UsernameHash(u) == hash);
    public static UserPermissions Perms(UserRec u) => u.Permissions ?? I.Permissions;
    public static MemberRec Member(string number) => S.Members.FirstOrDefault(m => m.RecordNumber == number?.Trim());
    public static MemberRec Member(string number, string lastName, int last4Ssn) =>
        S.Members.FirstOrDefault(m => m.RecordNumber == number?.Trim() && string.Equals(m.LastName, lastName?.Trim(), StringComparison.OrdinalIgnoreCase) && m.Last4Ssn == last4Ssn);
    // The first member a user holds is their own; any later one they are joint on.
    public static UserRec Owner(MemberRec m) => S.Users.FirstOrDefault(u => u.Members.FirstOrDefault() == m.RecordNumber);
    public static IEnumerable<AccountRec> AccountsOf(UserRec u) => u.Members.Select(Member).SelectMany(m => m.Accounts);
    public static List<Member> Members(UserRec u, Func<AccountRec, bool> keep) => u.Members.Select((n, i) => (m: Member(n), i))
        .Select(x => new Member(x.m.RecordNumber, x.m.ControlAccount, x.i == 0 ? MemberType.Main : MemberType.Joint, x.m.Name) { Accounts = x.m.Accounts.Where(keep).Select(As<Account>).ToList() })
        .Where(m => m.Accounts.Count > 0).ToList();
    public static bool CanDeposit(AccountRec a) => !a.IsLoan && (a.AccessLevel & (AccessLevel.Full | AccessLevel.TransferInOnly)) != 0;
    public static DepositUser DepositUser(UserRec u) => S.DepositUsers.FirstOrDefault(d => d.Username == u.Username);
    public static List<TaxForm> TaxForms(UserRec u, int year) => S.TaxForms.Where(t => t.Year == year && u.Members.Contains(t.Member)).ToList();
    public static Device Device(UserRec u, string id, string verification) =>
        u.Devices.FirstOrDefault(d => string.Equals(d.DeviceId, id, StringComparison.OrdinalIgnoreCase) && d.DeviceVerification == verification);

    public static SessionRec NewSession(UserRec u, string deviceId)
    {
        var s = new SessionRec { Id = Token(), Username = u.Username, DeviceId = deviceId };
        Sessions[s.Id] = s;
        Touch(s);
        return s;
    }

    public static void Touch(SessionRec s) => s.Expires = DateTime.UtcNow.AddSeconds(I.SessionSeconds);

    public static SessionRec Live(string id)
    {
        if (id == null || !Sessions.TryGetValue(id, out var s)) return null;
        if (s.Expires > DateTime.UtcNow) return s;
        Sessions.Remove(id);
        return null;
    }

    public static string NewTemp(UserRec u)
    {
        var key = Token();
        Temps[key] = (u.Username, DateTime.UtcNow.AddMinutes(15));
        return key;
    }

    public static UserRec TempUser(string key) => key != null && Temps.TryGetValue(key, out var t) && t.Until > DateTime.UtcNow ? User(t.User) : null;

    public static bool Locked(UserRec u) => u.FailedAttempts >= I.MaxFailedAttempts;

    public static void Fail(UserRec u)
    {
        if (u != null && ++u.FailedAttempts == I.MaxFailedAttempts) Console.WriteLine($"[Lockout] {u.Username} is locked after {u.FailedAttempts} failed attempts");
    }

    public static bool HasQuestions(UserRec u) => I.SecurityQuestionMode != SecurityQuestionMode.NotUsed && u.SecurityAnswers.Count == 3;

    // Whether a new device is verified by a security question rather than by a code.
    public static bool QuestionFirst(UserRec u) => HasQuestions(u) && !(I.RequireMfa && u.Factors.Count == 0)
        && !(u.Factors.Count > 0 && I.SecurityQuestionMode == SecurityQuestionMode.RequireFirstLoginIfNoMfa);

    public static SecurityQuestion Question(UserRec u)
    {
        var g = RandomNumberGenerator.GetInt32(3);
        return S.SecurityQuestions[g].First(q => q.SecurityQuestionId == u.SecurityAnswers[g].QuestionId);
    }

    public static bool AnswerOk(UserRec u, SecurityQuestionGroup g, string answer) => (int)g is >= 0 and < 3 && u.SecurityAnswers.Count == 3
        && !string.IsNullOrWhiteSpace(answer) && string.Equals(u.SecurityAnswers[(int)g].Text?.Trim(), answer.Trim(), StringComparison.OrdinalIgnoreCase);

    public static IEnumerable<string> PasswordErrors(string p)
    {
        p ??= "";
        if (p.Length < I.PasswordLengthMin || p.Length > I.PasswordLengthMax) yield return $"The password must be {I.PasswordLengthMin} to {I.PasswordLengthMax} characters long.";
        if (I.PasswordRequireCapital && !Regex.IsMatch(p, WellKnownData.Enroll.MatchCapitalLetter)) yield return "The password must contain an uppercase letter.";
        if (I.PasswordRequireNumber && !Regex.IsMatch(p, WellKnownData.Enroll.MatchNumber)) yield return "The password must contain a number.";
        if (I.PasswordRequireSpecial && !Regex.IsMatch(p, WellKnownData.Enroll.MatchSpecialCharacter)) yield return "The password must contain a special character.";
    }

    public static string TempPassword() => ("Tp#" + RandomNumberGenerator.GetInt32(100000000).ToString("D8")).PadRight(I.PasswordLengthMin, 'x');

    public static string Mask(string c) => string.IsNullOrEmpty(c) ? null
        : c.Contains('@') ? c[0] + "***" + c[c.IndexOf('@')..] : "(***) ***-" + c[^Math.Min(4, c.Length)..];

    public static AuthenticationFactor Info(Factor f, bool setup = false) =>
        new(f.Mode, Array.IndexOf(Order, f.Mode) + 1, TotpKey.DefaultDigits, setup) { MaskedContactPoint = Mask(f.ContactPoint) };

    public static List<AuthenticationFactor> Addable(UserRec u) =>
        I.AuthModes.Where(m => u.Factors.All(f => f.Mode != m)).Select(m => Info(new Factor { Mode = m }, true)).ToList();

    // The user's factors, with a code sent at once to the one in use unless it is an authenticator app.
    public static MultiFactorAuthentication Mfa(UserRec u, AuthenticationMode requested, bool send)
    {
        var f = u.Factors.FirstOrDefault(x => x.Mode == requested) ?? u.Factors.FirstOrDefault(x => x.IsDefault) ?? u.Factors[0];
        if (send && f.Mode != AuthenticationMode.Totp) SendCode(u, f);
        return new() { IsRequired = true, CurrentMode = f.Mode, CanSetDefaultMode = true, IsEmailEverAllowed = I.AuthModes.Contains(AuthenticationMode.Email),
            Factors = u.Factors.Select(x => Info(x)).ToList(), AddableFactors = Addable(u) };
    }

    // A user without factors who must set one up before logging in; the app offers the factors in Factors.
    public static MultiFactorAuthentication Forced(UserRec u) => new() { IsRequired = true, IsForcedSetup = true, CanSetDefaultMode = true,
        IsEmailEverAllowed = I.AuthModes.Contains(AuthenticationMode.Email), Factors = Addable(u), AddableFactors = Addable(u) };

    // Factors a logged-in user may add.
    public static MultiFactorAuthentication Offer(UserRec u, bool required) => new() { IsRequired = required, ShouldAddFactors = true, CanSetDefaultMode = true,
        IsEmailEverAllowed = I.AuthModes.Contains(AuthenticationMode.Email), AddableFactors = Addable(u) };

    public static void SendCode(UserRec u, Factor f)
    {
        var code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
        Codes[(u.Username, f.Mode)] = (code, DateTime.UtcNow.AddMinutes(10), f);
        Console.WriteLine($"[{f.Mode} to {f.ContactPoint}] {I.Name} verification code for {u.Username}: {code}");
    }

    // Checks a code for the mode; a code matching the factor being set up makes it active.
    public static bool CheckCode(UserRec u, AuthenticationMode mode, string code, bool pendingOnly = false)
    {
        code = code?.Trim();
        Factor hit = null;
        if (mode == AuthenticationMode.Totp)
            hit = new[] { pendingOnly ? null : u.Factors.FirstOrDefault(f => f.Mode == mode), u.Pending }.FirstOrDefault(f => f?.Mode == mode && Totp.Check(f.Secret, code));
        else if (Codes.TryGetValue((u.Username, mode), out var c) && c.Until > DateTime.UtcNow && c.Code == code && (!pendingOnly || c.To == u.Pending))
        {
            hit = c.To;
            Codes.Remove((u.Username, mode));
        }
        if (hit == null || hit != u.Pending) return hit != null;
        u.Factors.RemoveAll(f => f.Mode == hit.Mode);
        u.Factors.Add(hit);
        hit.IsDefault = u.Factors.Count == 1;
        u.Pending = null;
        Console.WriteLine($"[Factor] {u.Username} added {hit.Mode} {hit.ContactPoint}");
        return true;
    }

    public static void MakeDefault(UserRec u, AuthenticationMode mode)
    {
        if (u.Factors.Any(f => f.Mode == mode)) u.Factors.ForEach(f => f.IsDefault = f.Mode == mode);
    }

    public static string Transfer(UserRec u, string from, string to, string amount)
    {
        var f = AccountsOf(u).FirstOrDefault(a => a.HashValue == from);
        var t = AccountsOf(u).FirstOrDefault(a => a.HashValue == to);
        if (f == null || t == null || f == t || f.IsLoan || f.AccessLevel != AccessLevel.Full || (t.AccessLevel & (AccessLevel.Full | AccessLevel.TransferInOnly)) == 0)
            return "Please choose two different accounts.";
        if (!decimal.TryParse(amount, NumberStyles.Number, CultureInfo.InvariantCulture, out var x) || x <= 0 || decimal.Round(x, 2) != x) return "Please enter an amount.";
        if (x > f.AvailableBalance) return "The amount is more than the available balance.";
        if (t.IsLoan && x > t.CurrentBalance) return "The amount is more than the balance owed.";
        f.AvailableBalance -= x;
        f.CurrentBalance -= x;
        if (t.IsLoan) t.CurrentBalance -= x;
        else (t.AvailableBalance, t.CurrentBalance) = (t.AvailableBalance + x, t.CurrentBalance + x);
        Ledger.Add(new Txn { Date = DateTime.Now, Account = f.HashValue, Amount = -x, Text = "Transfer to " + t.Name });
        Ledger.Add(new Txn { Date = DateTime.Now, Account = t.HashValue, Amount = x, Text = "Transfer from " + f.Name });
        Console.WriteLine($"[Transfer] {u.Username}: {Money(x)} from {f.Number} to {t.Number}");
        return $"Transferred {Money(x)} from {f.Name} to {t.Name}.";
    }

    public static byte[] Statement(UserRec u, int year, int month, bool insertOnly)
    {
        var start = new DateTime(year, month, 1);
        var lines = new List<string> { I.Name, $"{(insertOnly ? "Statement insert" : "Statement")} for {start:MMMM yyyy}", $"{u.FirstName} {u.LastName}", "" };
        if (insertOnly) lines.Add(Plain(S.Disclosures.GetValueOrDefault((int)DisclosureType.Statement)?.Content));
        else
            foreach (var m in u.Members.Select(Member))
            {
                lines.Add($"Member {m.Name} #{m.RecordNumber}");
                foreach (var a in m.Accounts)
                {
                    lines.Add($"   {a.Name} {a.DisplayNumber}   {(a.IsLoan ? "balance owed" : "balance")} {Money(a.CurrentBalance)}");
                    lines.AddRange(Ledger.Where(t => t.Account == a.HashValue && t.Date >= start && t.Date < start.AddMonths(1)).Select(t => $"      {t.Date:MM/dd} {t.Text} {Money(t.Amount)}"));
                    lines.AddRange(S.DepositItems.Where(d => d.Account.HashValue == a.HashValue && d.Created >= start && d.Created < start.AddMonths(1))
                        .Select(d => $"      {d.Created:MM/dd} Mobile deposit {d.ItemId} ({d.Status}) {Money(d.Amount)}"));
                }
                lines.Add("");
            }
        return Pdf(lines);
    }

    public static byte[] TaxPdf(UserRec u, TaxForm t) => Pdf(new[] { I.Name, $"Form {t.Type} for tax year {t.Year}", "", $"Recipient: {u.FirstName} {u.LastName}",
        $"Member {Member(t.Member).Name} #{t.Member}", $"{t.Text}: {Money(t.Amount)}" });

    // A one-page PDF of text lines in Helvetica.
    public static byte[] Pdf(IEnumerable<string> lines)
    {
        static string Esc(string s) => new(s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Select(ch => ch < 256 ? ch : '?').ToArray());
        var text = "BT /F1 11 Tf 50 770 Td 15 TL " + string.Concat(lines.Take(48).Select(l => $"({Esc(l)}) ' ")) + "ET";
        var objects = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>", $"<< /Length {text.Length} >>\nstream\n{text}\nendstream" };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }
}

// RFC 6238 time-based codes: HMAC-SHA1, 6 digits, 30-second steps, one step of drift either way.
public static class Totp
{
    const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

    public static string NewSecret()
    {
        var bytes = RandomNumberGenerator.GetBytes(20);
        return string.Concat(Enumerable.Range(0, 32).Select(i => Alphabet[Enumerable.Range(i * 5, 5).Aggregate(0, (v, b) => v << 1 | bytes[b / 8] >> 7 - b % 8 & 1)]));
    }

    static byte[] Decode(string s)
    {
        var bytes = new List<byte>();
        int buffer = 0, bits = 0;
        foreach (var v in s.ToUpperInvariant().Select(ch => Alphabet.IndexOf(ch)).Where(v => v >= 0))
        {
            buffer = (buffer << 5 | v) & 0xFFFF;
            if ((bits += 5) >= 8) bytes.Add((byte)(buffer >> (bits -= 8)));
        }
        return bytes.ToArray();
    }

    public static string Code(string secret, long step)
    {
        var counter = BitConverter.GetBytes(step);
        if (BitConverter.IsLittleEndian) Array.Reverse(counter);
        var h = HMACSHA1.HashData(Decode(secret), counter);
        var o = h[^1] & 15;
        return (((h[o] & 0x7f) << 24 | h[o + 1] << 16 | h[o + 2] << 8 | h[o + 3]) % 1000000).ToString("D6");
    }

    public static bool Check(string secret, string code)
    {
        var step = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30;
        return secret != null && code != null && Enumerable.Range(-1, 3).Any(w => Code(secret, step + w) == code);
    }
}
