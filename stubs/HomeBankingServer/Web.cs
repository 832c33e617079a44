// Stand-in for the bank's mobile web site shown in the app's web views: plain pages computed from the session's accounts.
using System.Net;
using System.Text;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;

namespace HomeBankingServer;

public static class Web
{
    const string Cookie = "hb_session", Anchor = "#keepalive";

    // The app intercepts these paths by substring, so none of them contains another; it joins AccountsUrl and TransferUrls to MobileUrl.
    public static UrlCatalog Catalog(string host, string origin) => new()
    {
        BaseDomain = host, MobileUrl = origin + "/m/", AccountsUrl = "accounts", TransferUrls = { "transfer" }, StatementUrl = "/m/docs/get",
        LoginBypassUrl = origin + "/m/sso", LogoutUrl = "/m/signoff", TimeoutUrl = "/m/timeout", LoginUrl = "/m/signin",
        RefreshSessionScript = "typeof hbKeepAlive=='function'&&hbKeepAlive(true);", RefreshSessionAnchor = Anchor
    };

    public static UserMenu Menu(string origin, UserPermissions p)
    {
        var items = new List<UserMenuItem> { new("Accounts", new Uri("accounts", UriKind.Relative)) };
        if (p.HasTransfer) items.Add(new("Transfers", new Uri("transfer", UriKind.Relative)));
        if (p.HasStatements || p.HasTaxForms) items.Add(new("Statements & Tax Forms", new Uri("docs", UriKind.Relative)));
        return new UserMenu(new Uri(origin + "/m/"), items) { Name = "Online Banking" };
    }

    static string E(object s) => WebUtility.HtmlEncode(s?.ToString());

    static IResult Html(string title, string body, SessionRec s = null)
    {
        var a = Bank.I.MobileAppSettings;
        var dark = s?.Theme == "Dark";
        var nav = s == null ? "" : "<header><a href=\"/m/accounts\">Accounts</a>" + (Bank.Perms(Bank.User(s.Username)).HasTransfer ? "<a href=\"/m/transfer\">Transfer</a>" : "")
            + "<a href=\"/m/docs\">Documents</a><a href=\"/m/signoff\">Sign off</a></header>"
            + $"<div id=\"hbWarn\">Your session will time out soon. <a href=\"/m/keepalive{Anchor}\">Stay signed in</a></div>";
        // Idle pages warn a minute before the session times out and then go to the timeout page; any refresh restarts the clock.
        var timer = s == null ? "" : $"<script>var hbT;function hbKeepAlive(ping){{if(ping)fetch('/m/keepalive',{{credentials:'same-origin'}});clearTimeout(hbT);"
            + $"document.getElementById('hbWarn').style.display='none';hbT=setTimeout(function(){{document.getElementById('hbWarn').style.display='block';"
            + $"hbT=setTimeout(function(){{location.href='/m/timeout';}},{Math.Min(60, Bank.I.SessionSeconds) * 1000});}},{Math.Max(0, Bank.I.SessionSeconds - 60) * 1000});}}hbKeepAlive(false);</script>";
        var css = $"body{{font-family:sans-serif;margin:0;background:{(dark ? "#121212" : a.BackgroundColor)};color:{(dark ? "#EEEEEE" : a.TextColor)}}}"
            + $"header{{background:{a.PrimaryColor};padding:10px}}header a{{color:{a.PrimaryTextColor};margin-right:14px}}a{{color:{(dark ? a.DarkModeLinkColor : a.LinkColor)}}}"
            + $"h1,h2,p,ul,form{{margin:12px}}h1{{font-size:1.3em}}h2{{font-size:1.1em}}table{{width:100%;border-collapse:collapse}}td{{padding:8px 12px;border-bottom:1px solid {a.BorderColor}}}"
            + ".r{text-align:right}small{opacity:.7}label{display:block;margin:8px 0}#hbWarn{display:none;background:#FCF3CF;color:#000;padding:10px}";
        return Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width,initial-scale=1\"><title>{E(title)}</title>"
            + $"<style>{css}</style></head><body>{nav}<h1>{E(title)}</h1>{body}{timer}</body></html>", "text/html; charset=utf-8");
    }

    // A page of the signed-in web session; without one the site goes to its sign-in or timeout page, which the app turns into a logout.
    static IResult Page(HttpContext h, string title, Func<SessionRec, UserRec, string> body)
    {
        lock (Bank.Gate)
        {
            var id = h.Request.Cookies[Cookie];
            var s = Bank.Live(id);
            if (s == null) return Results.Redirect(id == null ? "/m/signin" : "/m/timeout");
            Bank.Touch(s);
            var u = Bank.User(s.Username);
            return body(s, u) is { } b ? Html(title, b, s) : Results.NotFound();
        }
    }

    static string Accounts(UserRec u)
    {
        var html = new StringBuilder();
        var transfer = Bank.Perms(u).HasTransfer;
        foreach (var (m, i) in u.Members.Select((n, i) => (Bank.Member(n), i)))
        {
            html.Append($"<h2>{E(m.Name)} <small>#{E(m.RecordNumber)}{(i > 0 ? " (joint)" : "")}</small></h2><table>");
            foreach (var a in m.Accounts.Where(a => a.AccessLevel != AccessLevel.None))
            {
                var detail = a.IsLoan ? $"Owed {Bank.Money(a.CurrentBalance)}<br><small>Payment {Bank.Money(a.LoanPaymentAmount)} due {a.LoanNextPaymentDate:MM/dd/yyyy}</small>"
                    : $"{Bank.Money(a.AvailableBalance)}<br><small>Current {Bank.Money(a.CurrentBalance)}</small>";
                var link = transfer && !a.IsLoan && a.AccessLevel == AccessLevel.Full ? $" <a href=\"/m/transfer?from={a.HashValue}\">Transfer</a>" : "";
                html.Append($"<tr><td>{E(a.Name)}<br><small>{E(a.DisplayNumber)}</small>{link}</td><td class=\"r\">{detail}</td></tr>");
            }
            html.Append("</table>");
        }
        var recent = Bank.Ledger.Where(t => Bank.AccountsOf(u).Any(a => a.HashValue == t.Account)).TakeLast(5).Reverse().ToList();
        if (recent.Count > 0)
            html.Append("<h2>Recent activity</h2><ul>" + string.Concat(recent.Select(t => $"<li>{t.Date:MM/dd} {E(t.Text)} {Bank.Money(t.Amount)}</li>")) + "</ul>");
        return html.ToString();
    }

    static string Documents(UserRec u)
    {
        var p = Bank.Perms(u);
        var html = new StringBuilder();
        if (p.HasStatements)
        {
            html.Append("<h2>Statements</h2><ul>");
            for (var i = 1; i <= 12; i++)
            {
                var d = DateTime.Today.AddMonths(-i);
                html.Append($"<li><a href=\"{E($"/m/docs/get?type=statement&year={d.Year}&month={d.Month}&id=0")}\">{d:MMMM yyyy}</a></li>");
            }
            html.Append("</ul>");
        }
        if (p.HasTaxForms)
        {
            // Tax form links carry the form name in "month" and the 1-based place among the year's forms in "id".
            html.Append("<h2>Tax forms</h2><ul>");
            foreach (var year in Bank.S.TaxForms.Select(t => t.Year).Distinct().OrderDescending())
                html.Append(string.Concat(Bank.TaxForms(u, year).Select((t, i) =>
                    $"<li><a href=\"{E($"/m/docs/get?type=tax-document&year={year}&month={Uri.EscapeDataString(t.Type)}&id={i + 1}")}\">{year} {E(t.Type)}</a></li>")));
            html.Append("</ul>");
        }
        return html.ToString();
    }

    static string TransferForm(UserRec u, string from, string message)
    {
        if (!Bank.Perms(u).HasTransfer) return null;
        string Options(Func<AccountRec, bool> keep, string selected) => string.Concat(Bank.AccountsOf(u).Where(keep).Select(a =>
            $"<option value=\"{a.HashValue}\"{(a.HashValue == selected ? " selected" : "")}>{E(a.Name)} {E(a.DisplayNumber)} ({Bank.Money(a.IsLoan ? a.CurrentBalance : a.AvailableBalance)})</option>"));
        return (message == null ? "" : $"<p><b>{E(message)}</b></p>") + "<form method=\"post\" action=\"/m/transfer\">"
            + $"<label>From<br><select name=\"from\">{Options(a => !a.IsLoan && a.AccessLevel == AccessLevel.Full, from)}</select></label>"
            + $"<label>To<br><select name=\"to\">{Options(a => (a.AccessLevel & (AccessLevel.Full | AccessLevel.TransferInOnly)) != 0, null)}</select></label>"
            + "<label>Amount<br><input name=\"amount\" inputmode=\"decimal\"></label><button type=\"submit\">Transfer</button></form>";
    }

    public static void Map(WebApplication app)
    {
        app.MapGet("/m/sso", (HttpContext h, string apiSessionId, string theme) =>
        {
            lock (Bank.Gate)
            {
                var s = Bank.Live(apiSessionId);
                if (s == null) return Results.Redirect("/m/timeout");
                s.Theme = theme;
                Bank.Touch(s);
                h.Response.Cookies.Append(Cookie, s.Id, new CookieOptions { Path = "/m", HttpOnly = true });
                return Results.Redirect("/m/accounts");
            }
        });
        app.MapGet("/m", () => Results.Redirect("/m/accounts"));
        app.MapGet("/m/accounts", (HttpContext h) => Page(h, "Accounts", (s, u) => Accounts(u)));
        app.MapGet("/m/docs", (HttpContext h) => Page(h, "Statements & Tax Forms", (s, u) => Documents(u)));
        app.MapGet("/m/docs/get", (HttpContext h, string type, int year, string month, int id) =>
        {
            lock (Bank.Gate)
            {
                var u = Bank.User(Bank.Live(h.Request.Cookies[Cookie])?.Username);
                if (u == null) return Results.Redirect("/m/timeout");
                if (type is "statement" or "insert")
                    return Bank.Perms(u).HasStatements && int.TryParse(month, out var mo) && mo is >= 1 and <= 12 && year is > 2000 and < 9999
                        ? Results.File(Bank.Statement(u, year, mo, type == "insert"), "application/pdf", $"{type}-{year}-{month.PadLeft(2, '0')}.pdf") : Results.NotFound();
                var t = Bank.Perms(u).HasTaxForms ? Bank.TaxForms(u, year).ElementAtOrDefault(id - 1) : null;
                return t == null ? Results.NotFound() : Results.File(Bank.TaxPdf(u, t), "application/pdf", $"tax-{year}-{id}.pdf");
            }
        });
        app.MapGet("/m/transfer", (HttpContext h, string from) => Page(h, "Transfer", (s, u) => TransferForm(u, from, null)));
        app.MapPost("/m/transfer", async (HttpContext h) =>
        {
            var f = await h.Request.ReadFormAsync();
            return Page(h, "Transfer", (s, u) => Bank.Perms(u).HasTransfer ? TransferForm(u, f["from"], Bank.Transfer(u, f["from"], f["to"], f["amount"])) : null);
        });
        app.MapGet("/m/keepalive", (HttpContext h) => Page(h, "Session active", (s, u) => "<p>Your session is active.</p><p><a href=\"/m/accounts\">Back to accounts</a></p>"));
        app.MapGet("/m/signoff", (HttpContext h) =>
        {
            lock (Bank.Gate) Bank.Sessions.Remove(h.Request.Cookies[Cookie] ?? "");
            h.Response.Cookies.Delete(Cookie, new CookieOptions { Path = "/m" });
            return Html("Signed off", "<p>You have signed off.</p>");
        });
        app.MapGet("/m/timeout", () => Html("Session timed out", "<p>Your session has timed out. Please sign in again in the app.</p>"));
        app.MapGet("/m/signin", () => Html("Sign in", "<p>Please sign in with the app.</p>"));
    }
}
