// Stand-in for BraroFen's server: the bank's state (members, accounts, logins, requests), seeded from seed.json and kept between starts.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BraroFenServer;

/// <summary>An error the server answers with {"Message": ...}.</summary>
class Fail(string message, int code = 400) : Exception(message) { public int Code = code; }

class Line { public int Days; public DateTime Date; public string Description; public double Amount, Balance; }

class Account
{
    public string Product; public long SubAccount;
    /// <summary>Savings: the ledger balance; loans: the principal owed.</summary>
    public double Balance, Hold, Interest, Fees, Repayment; public int DueDays;
    public bool IsLoan; public DateTime NextPayment;
    public List<Line> Lines = new();
    public double Available => Balance - Hold;
    public DateTime Last => Lines.Count == 0 ? default : Lines[^1].Date;

    /// <summary>Books money in (+) or out (-) of a savings account, or a payment (+) on a loan, and adds the statement line.</summary>
    public void Post(double amount, string description)
    {
        amount = Math.Round(amount, 2);
        if (amount < 0 && -amount > Available + 0.0001) throw new Fail("Insufficient Funds");
        if (IsLoan)
        {
            if (amount > Balance + Interest + Fees + 0.0001) throw new Fail("Amount exceeds the loan balance");
            double left = amount, f = Math.Min(left, Fees); Fees -= f; left -= f;
            double i = Math.Min(left, Interest); Interest -= i; left -= i;
            Balance = Math.Round(Balance - left, 2);
        }
        else Balance = Math.Round(Balance + amount, 2);
        Lines.Add(new Line { Date = DateTime.Now, Description = description, Amount = amount, Balance = Balance });
    }
}

class QA { public string Question, Answer; }

class Member
{
    public string MemberId, Firstname, Surname, NationalID, DriverPermit, Passport, TaxNumber, BirthCertificate, Email;
    public long Phone;
    /// <summary>The account-number login (the app's "GIA" login) and its password.</summary>
    public string Login, Password, MobileStatus;
    public int LastLoginDays; public DateTime LastLogin;
    public List<QA> Questions = new();
    public List<Account> Savings = new(), Loans = new();
    /// <summary>The email login made by Register: its user name, the password Register or a change sent (plain),
    /// the stored form the app sends back at login (bound at the first login of the registration it was issued), the registration id.</summary>
    public string EmailUser, EmailPass, EmailSealed, ResetCode, SmsCode;
    public long RegPhone, RegId, GiaRegId;
    public IEnumerable<Account> All => Savings.Concat(Loans);
}

class Seed
{
    public List<Member> Members;
    public JsonArray Products, Features, Letters, BillCompanies, Branches, ATMs;
}

record Request(long Id, Member Member, string Kind, string Details) { public bool Confirmed; }

class Bank
{
    public static readonly JsonSerializerOptions Opt = new() { IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip };
    public Seed Data;
    public Dictionary<string, Member> Sessions = new();
    public Dictionary<long, Request> Requests = new();
    public Dictionary<string, double> CompanyTotals = new();
    long nextId = 100000 + Random.Shared.Next(900000);
    /// <summary>Where the state is kept between starts, beside the apps' data (XDG_DATA_HOME); a fresh data folder starts from the seed.</summary>
    static readonly string StatePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "BraroFenServer.json");
    string saved;

    public Bank(string seedPath)
    {
        if (File.Exists(StatePath))
        {
            Data = JsonSerializer.Deserialize<Seed>(saved = File.ReadAllText(StatePath), Opt);
            return;
        }
        Data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Opt);
        foreach (var m in Data.Members)
        {
            m.LastLogin = DateTime.Now.AddDays(m.LastLoginDays);
            foreach (var a in m.Loans) { a.IsLoan = true; a.NextPayment = DateTime.Today.AddDays(a.DueDays); }
            foreach (var a in m.All)
            {
                // Seed lines give days from now and amounts; the running balances are worked back from today's balance.
                double bal = a.Balance;
                for (int i = a.Lines.Count - 1; i >= 0; i--)
                {
                    var l = a.Lines[i];
                    l.Date = DateTime.Today.AddDays(l.Days).AddHours(9 + i); l.Balance = bal;
                    bal -= a.IsLoan ? -l.Amount : l.Amount;
                }
            }
        }
    }

    public long NextId() => ++nextId;

    /// <summary>Writes the state when a request changed it.</summary>
    public void Save()
    {
        var now = JsonSerializer.Serialize(Data, Opt);
        if (now != saved) File.WriteAllText(StatePath, saved = now);
    }

    public static string Digits(string s) => s == null ? "" : new string(s.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();

    /// <summary>Same account number or ID, whatever the dashes, case or zero padding.</summary>
    public static bool Same(string a, string b) => Digits(a).TrimStart('0') is var x && x != "" && x == Digits(b).TrimStart('0');

    public Member ByMemberId(string id) => Data.Members.FirstOrDefault(m => Same(m.MemberId, id));
    public Member ByLogin(string login) => Data.Members.FirstOrDefault(m => Same(m.Login, login));
    public Member ByEmail(string user) => user == null ? null : Data.Members.FirstOrDefault(m => string.Equals(m.EmailUser, user.Trim(), StringComparison.OrdinalIgnoreCase));

    public static void Active(Member m)
    {
        if (m.MobileStatus != "Active") throw new Fail("Mobile Status is " + m.MobileStatus);
    }

    public JsonNode Product(string code) => Data.Products.FirstOrDefault(p => (string)p["Product"] == code);
    public string Description(string code) => (string)Product(code)?["Description"] ?? code;
    public bool Flag(string code, string flag) => Product(code)?[flag]?.GetValue<bool>() == true;

    /// <summary>The fee of the feature a transaction type names, after checking the amount against its limits.</summary>
    public double Fee(string feature, double amount)
    {
        var f = Data.Features.FirstOrDefault(x => ((string)x["FeatureName"]).StartsWith(feature)) ?? throw new Fail("Service not available");
        double lo = (double)f["LowerLimit"], hi = (double)f["UpperLimit"];
        if (amount <= 0 || amount < lo || (hi > 0 && amount > hi))
            throw new Fail(hi > 0 ? $"Amount must be between {Money(lo)} and {Money(hi)}" : "Invalid Amount");
        return (double)f["Local_CUFee"];
    }

    public static string Money(double d) => d.ToString("C", CultureInfo.GetCultureInfo("en-US"));
    public static string N2(double d) => d.ToString("N2", CultureInfo.InvariantCulture);

    public Account Find(Member m, string product, long sub) => m.All.FirstOrDefault(a => a.Product == product && a.SubAccount == sub);

    public Account Source(Member m, string product, long sub, string flag)
    {
        var a = m.Savings.FirstOrDefault(x => x.Product == product && x.SubAccount == sub) ?? throw new Fail("Invalid source account");
        if (!Flag(a.Product, flag)) throw new Fail("Transaction not allowed on this account");
        return a;
    }

    /// <summary>Takes amount and fee from the account, as two statement lines.</summary>
    public void Charge(Account a, double amount, double fee, string description)
    {
        if (amount + fee > a.Available + 0.0001) throw new Fail("Insufficient Funds");
        a.Post(-amount, description);
        if (fee > 0) a.Post(-fee, "Fee - " + description);
    }

    public object Balances(Member m, long id) => new
    {
        SavingsBalances = m.Savings.Select(a => new { a.Product, a.SubAccount, AvailableBalance = a.Available, LedgerBalance = a.Balance, LastTransactionDate = a.Last, ProductFullName = Description(a.Product), formattedBalance = "$ " + N2(a.Available >= 0 ? a.Available : a.Balance), formattedDateAndTime = When(a.Last) }),
        LoanBalances = m.Loans.Select(a => new { a.Product, a.SubAccount, PrincipalBalance = a.Balance, InterestBalance = a.Interest, FeeBalance = a.Fees, LastTransactionDate = a.Last, RepaymentAmount = a.Repayment, NextPaymentDate = a.NextPayment, ProductFullName = Description(a.Product), formattedBalance = "$ " + N2(a.Balance + a.Interest), formattedDateAndTime = When(a.Last) }),
        ConfirmationID = id
    };

    /// <summary>The date shown under an account's balance, e.g. "4th Dec 2026, 09:00 AM".</summary>
    static string When(DateTime d) => d == default ? "" : d.Day + (d.Day / 10 % 10 == 1 ? "th" : (d.Day % 10) switch { 1 => "st", 2 => "nd", 3 => "rd", _ => "th" }) + d.ToString(" MMM yyyy, hh:mm tt", CultureInfo.InvariantCulture);

    public object Statement(Account a) => a.Lines.Select(l => new
    {
        l.Date, l.Description,
        Debit = l.Amount < 0 ? N2(-l.Amount) : null,
        Credit = l.Amount > 0 ? N2(l.Amount) : null,
        LedgerBalance = N2(l.Balance)
    });

    public object LoginResults(Member m, string authcode)
    {
        var last = m.LastLogin; m.LastLogin = DateTime.Now;
        return new { Data.Products, Data.Letters, LastLoginDate = last, m.Firstname, m.Surname, Authcode = authcode, Data.Features, Data.Branches, Data.BillCompanies, ads = Array.Empty<object>() };
    }

    /// <summary>Records a request and answers it as the app's DefaultResponse.</summary>
    public object Done(Member m, string kind, string message, bool email)
    {
        var id = NextId();
        Requests[id] = new Request(id, m, kind, message);
        message += $" Confirmation number: {id}.";
        Console.WriteLine($"[{kind}] member {m.MemberId}: {message}");
        if (email) Send("email to " + m.Email, message);
        return new { ConfirmationID = id, newBalances = Balances(m, id), ResponseMessage = message };
    }

    /// <summary>What the server would send by email or SMS goes to its console.</summary>
    public static void Send(string to, string text) => Console.WriteLine($"[{to}] {text}");
}
