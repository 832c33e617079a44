// Stand-in for BraroFen's REST server: every MobileConnect path HelperClasses calls, answered from the state in Bank.cs.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using BraroFenServer;

var builder = WebApplication.CreateBuilder(args);
// The port comes from BRAROFEN_SERVER_PORT unless --urls (or ASPNETCORE_URLS) names the address.
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("BRAROFEN_SERVER_PORT") ?? "5181"));
var app = builder.Build();
var bank = new Bank(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var gate = new SemaphoreSlim(1);
var json = new JsonSerializerOptions(); // names as the app's classes have them (no camel case)
const StringComparison NoCase = StringComparison.OrdinalIgnoreCase;

// One request at a time over the shared state, saved after each; failures answer {"Message": ..., "RegistrationId": 0}.
app.Use(async (c, next) =>
{
    await gate.WaitAsync();
    try { await next(c); }
    catch (Exception e)
    {
        if (e is not Fail) Console.WriteLine($"[error] {c.Request.Path}: {e}");
        c.Response.StatusCode = e is Fail f ? f.Code : 400;
        await c.Response.WriteAsJsonAsync(new { e.Message, RegistrationId = 0 }, json);
    }
    finally
    {
        bank.Save();
        gate.Release();
    }
});

IResult Json(object o) => Results.Json(o, json);
static string Str(string s) => string.IsNullOrWhiteSpace(s) ? null : s.Trim();
static string S(JsonNode n, string key) => Str(n?[key]?.ToString());
static double D(JsonNode n, string key) => double.Parse(S(n, key) ?? "0", CultureInfo.InvariantCulture);
static long L(JsonNode n, string key) => (long)D(n, key);
static async Task<JsonNode> Body(HttpContext c) => await JsonNode.ParseAsync(c.Request.Body) ?? throw new Fail("Invalid request");
// The MConnect header: JSON whose Info is the app's RegistrationDet.
static JsonNode Info(HttpContext c) => c.Request.Headers["MConnect"].ToString() is { Length: > 0 } h ? JsonNode.Parse(h)?["Info"] : null;
static bool Email(HttpContext c) => c.Request.Query["SendEmail"] == "1";
static long NewRegId() => Random.Shared.NextInt64(100_000_000, 1_000_000_000);

// The session a login starts: a cookie, the only identity Balances, Statement and SMSVerification carry.
string Start(HttpContext c, Member m)
{
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
    bank.Sessions[token] = m;
    c.Response.Cookies.Append("MConnect", token, new CookieOptions { HttpOnly = true });
    m.SmsCode = Random.Shared.Next(100000).ToString("D5");
    Bank.Send("SMS to " + m.Phone, "Your verification code is " + m.SmsCode);
    return token;
}

Member Me(HttpContext c)
{
    var m = c.Request.Cookies["MConnect"] is { } t && bank.Sessions.TryGetValue(t, out var x) ? x : throw new Fail("Account Expired", 401);
    Bank.Active(m);
    return m;
}

// The IDs given must match the member's, and at least `need` of them must be given.
void Verify(Member m, Func<string, string> given, int need)
{
    var ids = new[] { (m.NationalID, given("NationalID")), (m.DriverPermit, given("DriverPermit")), (m.Passport, given("Passport")),
        (m.TaxNumber, given("TaxNumber")), (m.BirthCertificate, given("BirthCertificate")) }.Where(x => x.Item2 != null).ToList();
    if (ids.Count < need) throw new Fail("Security check found insufficient IDs");
    if (!ids.All(x => Bank.Same(x.Item1, x.Item2))) throw new Fail("Unable to Verify Personal Information");
    Bank.Active(m);
}

// A phone number registered by another member can't be registered again.
long Phone(Member m, string phone)
{
    long p = long.TryParse(phone, out var n) && n > 0 ? n : m.Phone;
    if (bank.Data.Members.Any(o => o != m && o.RegPhone == p)) throw new Fail("Unable to Register");
    return p;
}

string Branch(JsonNode pickup) =>
    (string)bank.Data.Branches.FirstOrDefault(b => (long)b["Id"] == L(pickup, "Id"))?["Name"] ?? throw new Fail("Invalid pickup location");

var v1 = app.MapGroup("/MobileConnect/v1");

// Account-number ("GIA") logins send the plain password; email logins send the form the app stores (see EmailSealed).
v1.MapPost("/Login/{company}", async (HttpContext c) =>
{
    var b = await Body(c);
    long regId = L(Info(c), "RegistrationId");
    string user = S(b, "Username"), pw = S(b, "Password");
    Member m;
    if (c.Request.Query["loginType"] == "GIA")
    {
        m = bank.ByLogin(user);
        if (m == null || pw != m.Password) throw new Fail("Invalid GIA userid or Password");
        Bank.Active(m);
        if (m.GiaRegId == 0 || regId != m.GiaRegId) throw new Fail("Account not Registered");
    }
    else
    {
        m = bank.ByEmail(user);
        if (m == null || regId != m.RegId) throw new Fail("Account not Registered");
        if (pw == null || pw != m.EmailPass && pw != (m.EmailSealed ?? pw)) throw new Fail("Invalid Username/Password Combination");
        if (pw != m.EmailPass) m.EmailSealed = pw;
        Bank.Active(m);
    }
    return Json(bank.LoginResults(m, Start(c, m)));
});

v1.MapPost("/SMSVerification/{company}", (HttpContext c) =>
{
    var m = Me(c);
    if (m.SmsCode == null || c.Request.Query["code"] != m.SmsCode) throw new Fail("Invalid verification code");
    m.SmsCode = null;
    return Results.Ok();
});

v1.MapPost("/Register/{company}", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    var info = Info(c);
    var m = bank.ByMemberId(f["MemberID"]) ?? throw new Fail("Unable to Verify Personal Information");
    Verify(m, k => Str(f[k]) ?? S(info, k), int.TryParse(c.Request.Query["IDCount"], out var n) ? n : 2);
    string user = Str(f["UserName"]), pw = Str(f["Password"]);
    if (user == null || pw == null) throw new Fail("User name and password are required");
    if (bank.ByEmail(user) is { } other && other != m) throw new Fail("Already Registered");
    m.RegPhone = Phone(m, f["Phonenumber"]);
    (m.EmailUser, m.EmailPass, m.EmailSealed, m.Email, m.RegId) = (user, pw, null, user, NewRegId());
    Console.WriteLine($"[Register] member {m.MemberId} as {user}, registration {m.RegId}");
    return Results.Text(m.RegId.ToString());
});

v1.MapPost("/RegisterWithGIALogin/{company}", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    string user = Str(f["GIAUserName"]), pw = Str(f["GIAPassword"]) ?? Str(f["Password"]);
    var m = bank.ByLogin(user);
    if (m == null || pw != m.Password) throw new Fail("Invalid GIA userid or Password");
    Bank.Active(m);
    m.RegPhone = Phone(m, f["Phonenumber"]);
    m.Email = Str(f["UserName"]) ?? S(Info(c), "Email") ?? m.Email;
    m.GiaRegId = NewRegId();
    Console.WriteLine($"[RegisterWithGIALogin] member {m.MemberId} as {user}, registration {m.GiaRegId}");
    var reg = new { Memberid = m.MemberId, m.Email, VerificationCode = "", Phonenumber = m.RegPhone, RegistrationId = m.GiaRegId, GIAUsername = user };
    return Json(new { LoginResultsInfo = bank.LoginResults(m, Start(c, m)), registrationInfo = reg });
});

v1.MapPost("/PasswordReset/{company}", async (HttpContext c) =>
{
    if (c.Request.Query["GIALogin"] == "true")
    {
        var b = await Body(c);
        if (b["QuestionNumber"] == null) // a RegistrationDet: asks for the member's security questions
        {
            var q = bank.ByMemberId(S(b, "Memberid")) ?? bank.ByLogin(S(b, "GIAUsername")) ?? throw new Fail("Account not Registered");
            Bank.Active(q);
            return Json(q.Questions.Select(x => x.Question));
        }
        var a = bank.ByMemberId(S(b, "Account")) ?? throw new Fail("Account not Registered");
        Bank.Active(a);
        int n = (int)L(b, "QuestionNumber");
        if (n < 0 || n >= a.Questions.Count || !string.Equals(a.Questions[n].Answer.Trim(), S(b, "Answer"), NoCase))
            throw new Fail("Invalid information provided");
        a.Password = $"Bf{Random.Shared.Next(100000, 1000000)}x";
        Bank.Send("email to " + a.Email, "Your password was reset. Your new password is " + a.Password);
        return Results.Ok();
    }
    // Email logins: the app makes the reset code and sends it in the header; the server mails it.
    var f = await c.Request.ReadFormAsync();
    var m = bank.ByEmail(f["Username"]) ?? throw new Fail("Account not Registered");
    if (!Bank.Same(m.MemberId, f["MSDID"]) || f["Phonenumber"] != m.RegPhone.ToString()) throw new Fail("Unable to Verify Personal Information");
    Verify(m, k => Str(f[k]), 0);
    m.ResetCode = S(Info(c), "VerificationCode") ?? throw new Fail("Invalid request");
    Bank.Send("email to " + m.EmailUser, "Your password reset code is " + m.ResetCode);
    return Results.Ok();
});

v1.MapPost("/ChangePassword/{company}", async (HttpContext c) =>
{
    var b = await Body(c);
    string user = S(b, "Username"), old = S(b, "OldPassword"), pw = S(b, "Password") ?? throw new Fail("Invalid request");
    Member m;
    if (c.Request.Query["GIALogin"] == "true")
    {
        m = bank.ByMemberId(user) ?? bank.ByLogin(user) ?? throw new Fail("Account not Registered");
        Bank.Active(m);
        if (old != m.Password) throw new Fail("The old password doesn't match");
        m.Password = pw;
    }
    else
    {
        m = bank.ByEmail(user) ?? throw new Fail("Account not Registered");
        Bank.Active(m);
        // After a reset the header carries the code the server mailed; otherwise the old password must match.
        bool reset = m.ResetCode != null && S(Info(c), "VerificationCode") == m.ResetCode;
        if (!reset && (old == null || old != m.EmailPass && old != m.EmailSealed)) throw new Fail("The old password doesn't match");
        (m.EmailPass, m.EmailSealed, m.ResetCode) = (pw, null, null);
    }
    Console.WriteLine($"[ChangePassword] member {m.MemberId}");
    return Results.Ok();
});

v1.MapGet("/Balances/{company}", (HttpContext c) => Json(bank.Balances(Me(c), bank.NextId())));

v1.MapGet("/Statement/{company}", (HttpContext c) =>
{
    var m = Me(c);
    var a = bank.Find(m, c.Request.Query["product"], long.Parse(c.Request.Query["subAccount"].ToString())) ?? throw new Fail("Account not found");
    if (!bank.Flag(a.Product, "StatementRequest")) throw new Fail("Statement not available for this account");
    var id = bank.NextId();
    return Json(new { Statement = bank.Statement(a), ConfirmationID = id, Message = (string)null, newBalances = bank.Balances(m, id) });
});

v1.MapGet("/Locations/{company}", () => Json(new { ATMLocations = bank.Data.ATMs, BranchLocations = bank.Data.Branches }));

// Own transfers and loan payments (TransferWithinMember), to another member (TransferAnotherMember), bill payments.
v1.MapPost("/TransferFunds/{company}", async (HttpContext c) =>
{
    var m = Me(c);
    var t = await Body(c);
    string type = S(t, "Type");
    double amt = Math.Round(D(t, "Amount"), 2);
    if (type == "BillPayment")
    {
        var id = S(t["Company"], "CompanyId");
        var name = (string)bank.Data.BillCompanies.FirstOrDefault(x => (string)x["CompanyId"] == id)?["CompanyName"] ?? throw new Fail("Unknown bill company");
        var acct = S(t, "BillingAccountNumber") ?? throw new Fail("Billing account number is required");
        var src = bank.Source(m, S(t, "SourceProduct"), L(t, "SourceSubAccount"), "BillPayment");
        bank.Charge(src, amt, bank.Fee("BillPayment", amt), $"Bill payment - {name} {acct}");
        bank.CompanyTotals[name] = bank.CompanyTotals.GetValueOrDefault(name) + amt;
        return Json(bank.Done(m, type, $"Payment of {Bank.Money(amt)} to {name} for account {acct} was successful.", Email(c)));
    }
    bool other = type == "TransferAnotherMember";
    if (!other && type != "TransferWithinMember") throw new Fail("Unknown transfer type");
    var to = other ? bank.ByMemberId(S(t, "DestinationMember")) ?? throw new Fail("Invalid destination account") : m;
    var dst = bank.Find(to, S(t, "DestinationProduct"), L(t, "DestinationSubAccount")) ?? throw new Fail("Invalid destination account");
    if (other && (S(t, "DestinationFirstName") is { } fn && !fn.Equals(to.Firstname, NoCase) || S(t, "DestinationLastName") is { } ln && !ln.Equals(to.Surname, NoCase)))
        throw new Fail("The name given does not match the destination account");
    var from = bank.Source(m, S(t, "SourceProduct"), L(t, "SourceSubAccount"), other ? "MembertoMemberSourceProduct" : "TransferFundsSourceProduct");
    if (from == dst) throw new Fail("Source and destination accounts are the same");
    if (!bank.Flag(dst.Product, other ? "MembertoMemberDestinationProduct" : "TransferFundsDestinationProduct")) throw new Fail("Transaction not allowed on this account");
    double fee = bank.Fee(type, amt);
    if (dst.IsLoan && amt > dst.Balance + dst.Interest + dst.Fees + 0.0001) throw new Fail("Amount exceeds the loan balance");
    string what = dst.IsLoan ? "Loan payment" : "Transfer", desc = bank.Description(dst.Product);
    bank.Charge(from, amt, fee, other ? $"{what} to member {to.MemberId}" : $"{what} to {desc}");
    dst.Post(amt, other ? $"{what} from member {m.MemberId}" : $"{what} from {bank.Description(from.Product)}");
    return Json(bank.Done(m, type, $"{what} of {Bank.Money(amt)} to {desc}{(other ? " of member " + to.MemberId : "")} was successful.", Email(c)));
});

v1.MapPost("/MobileTopUp/Digicel/TTO/{company}", async (HttpContext c) =>
{
    var m = Me(c);
    var t = await Body(c);
    double amt = Math.Round(D(t, "Amount"), 2);
    string phone = S(t, "TargetMSISDN");
    if (phone == null || phone.Length is < 7 or > 11 || !phone.All(char.IsDigit)) throw new Fail("Invalid phone number");
    var src = bank.Source(m, S(t, "Product"), L(t, "SubAccount"), "TransferFundsSourceProduct");
    bank.Charge(src, amt, bank.Fee("DigicelMobileTopUp", amt), "Digicel top up " + phone);
    Bank.Send("SMS to " + phone, $"Your phone was topped up with {Bank.Money(amt)}");
    return Json(bank.Done(m, "MobileTopUp", $"Top up of {Bank.Money(amt)} to {phone} was successful.", Email(c)));
});

// Confirms a recorded request of the logged-in member by its confirmation id.
IResult Confirm(HttpContext c, string kind)
{
    var m = Me(c);
    var r = long.TryParse(c.Request.Query["Reference"], out var id) && bank.Requests.TryGetValue(id, out var x) && x.Member == m && (kind == null || x.Kind == kind)
        ? x : throw new Fail("Reference not found");
    r.Confirmed = true;
    return Json(new { ConfirmationID = id, newBalances = bank.Balances(m, id), ResponseMessage = $"Request {id} is confirmed." });
}
v1.MapMethods("/ConfirmRequest/{company}", ["GET", "POST"], (HttpContext c) => Confirm(c, null));
v1.MapMethods("/MobileTopUp/Digicel/TTO/Confirm/{company}", ["GET", "POST"], (HttpContext c) => Confirm(c, "MobileTopUp"));

// Quick cash (SubType LoanTopUp) and moratorium requests on a loan.
v1.MapPost("/LoanRequest/{company}", async (HttpContext c) =>
{
    var m = Me(c);
    var r = await Body(c);
    string product = S(r, "SourceProduct"), sub = S(r, "SubType");
    double amt = Math.Round(D(r, "Amount"), 2);
    if (!m.Loans.Any(a => a.Product == product)) throw new Fail("Invalid loan account");
    if (sub is not ("LoanTopUp" or "Moratorium") || !bank.Flag(product, sub)) throw new Fail("Request not available for this loan");
    if (amt <= 0) throw new Fail("Invalid Amount");
    var what = sub == "LoanTopUp" ? "Quick Cash top up" : "moratorium";
    return Json(bank.Done(m, sub, $"Your {what} request of {Bank.Money(amt)} on your {bank.Description(product)} was received.", Email(c)));
});

v1.MapPost("/ChequeRequest/{company}", async (HttpContext c) =>
{
    var m = Me(c);
    var r = await Body(c);
    double amt = Math.Round(D(r, "Amount"), 2);
    string to = S(r, "Recipient") ?? throw new Fail("Recipient is required"), branch = Branch(r["PickupLocation"]);
    var src = bank.Source(m, S(r, "SourceProduct"), L(r, "SourceSubAccount"), "ChequeRequest");
    bank.Charge(src, amt, bank.Fee("ChequeRequest", amt), "Cheque request - " + to);
    return Json(bank.Done(m, "ChequeRequest", $"Your cheque of {Bank.Money(amt)} payable to {to} will be ready for pickup at {branch}.", Email(c)));
});

app.MapPost("/MobileConnect/v2/Letters/{company}", async (HttpContext c) =>
{
    var m = Me(c);
    var r = await Body(c);
    var letter = bank.Data.Letters.FirstOrDefault(l => (long)l["Id"] == L(r["LetterSpecifics"], "Id")) ?? throw new Fail("Invalid letter type");
    // A recipient, a company or both.
    string to = string.Join(", ", new[] { S(r, "Recipient"), S(r, "CompanyName") }.Where(x => x != null)), branch = Branch(r["PickupLocation"]);
    if (to == "") throw new Fail("Recipient is required");
    return Json(bank.Done(m, "Letters", $"Your {letter["Description"]} addressed to {to}, {S(r, "Address")}"
        + $" will be ready for pickup at {branch}. Fee: {Bank.Money((double)letter["Fee"])}.", Email(c)));
});

app.MapFallback(() => Results.Json(new { Message = "Not Found", RegistrationId = 0 }, json, statusCode: 404));

app.Run();
