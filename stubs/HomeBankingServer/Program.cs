// Stand-in for MobileBanking's servers: the HomeBanking API gateway, its token service and the bank's web site, on 127.0.0.1.
// Port: --urls, or HOMEBANKING_SERVER_PORT (default 5182). Client credentials: HOMEBANKING_CLIENT_ID, HOMEBANKING_CLIENT_KEY, HOMEBANKING_SCOPE;
// the demo institution's client (Public-9997) with HOMEBANKING_DEMO_CLIENT_KEY.
using System.Globalization;
using System.Text;
using HomeBankingServer;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
var builder = WebApplication.CreateBuilder(args);
var cfg = builder.Configuration;
if (string.IsNullOrEmpty(cfg["urls"])) builder.WebHost.UseUrls($"http://127.0.0.1:{cfg["HOMEBANKING_SERVER_PORT"] ?? "5182"}");
var app = builder.Build();
Bank.Load(cfg["HOMEBANKING_SEED"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
string clientId = cfg["HOMEBANKING_CLIENT_ID"] ?? "Public-20053", clientKey = cfg["HOMEBANKING_CLIENT_KEY"] ?? "YOUR_API_SECRET",
    scope = cfg["HOMEBANKING_SCOPE"] ?? "HomeBanking.Api.Public", demoKey = cfg["HOMEBANKING_DEMO_CLIENT_KEY"] ?? "YOUR_DEMO_API_SECRET";

app.Use(async (ctx, next) =>
{
    var id = ctx.Request.Headers["X-HomeBanking-RequestId"];
    if (id.Count > 0) ctx.Response.Headers["X-HomeBanking-RequestId"] = id;
    if (ctx.Request.Path.StartsWithSegments("/api/v1"))
    {
        var auth = ctx.Request.Headers.Authorization.ToString();
        bool ok;
        lock (Bank.Gate) ok = auth.StartsWith("Bearer ") && Bank.Tokens.TryGetValue(auth[7..], out var until) && until > DateTime.UtcNow;
        var failure = !ok ? Api.Fail(401, "The access token is missing or has expired.")
            : !new[] { Bank.I.ClientId.ToString(), Bank.DemoClientId.ToString() }.Contains(ctx.Request.Headers["X-HomeBanking-ClientId"].ToString())
                ? Api.Fail(400, "The institution is not known.") : null;
        if (failure != null)
        {
            await failure.ExecuteAsync(ctx);
            return;
        }
    }
    await next();
    Bank.Save();
});

app.MapPost("/connect/token", async (HttpContext ctx) =>
{
    var form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
    var auth = ctx.Request.Headers.Authorization.ToString();
    string credentials = null;
    try { credentials = auth.StartsWith("Basic ") ? Encoding.ASCII.GetString(Convert.FromBase64String(auth[6..])) : null; }
    catch (FormatException) { }
    if (form?["grant_type"].ToString() != "client_credentials") return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
    if (credentials != $"{clientId}:{clientKey}" && credentials != $"Public-{Bank.DemoClientId}:{demoKey}") return Results.Json(new { error = "invalid_client" }, statusCode: 401);
    if (!string.IsNullOrEmpty(form["scope"]) && form["scope"].ToString() != scope) return Results.Json(new { error = "invalid_scope" }, statusCode: 400);
    var token = Bank.Token() + Bank.Token();
    lock (Bank.Gate) Bank.Tokens[token] = DateTime.UtcNow.AddHours(1);
    return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, scope });
});
Api.Map(app);
Web.Map(app);
app.Run();
