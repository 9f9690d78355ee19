// Stand-in for the remote services the apps call: one server on 127.0.0.1 routing by Host header and path.
using System.Security.Cryptography.X509Certificates;
using Stubs.Services;

var stubs = Paths.StubsDir;
int httpPort = int.TryParse(Environment.GetEnvironmentVariable("HTTP_PORT"), out var hp) ? hp : 80;
int httpsPort = int.TryParse(Environment.GetEnvironmentVariable("HTTPS_PORT"), out var sp) ? sp : 443;
var certs = Path.Combine(stubs, ".certs");
var cert = X509Certificate2.CreateFromPemFile(Path.Combine(certs, "server.crt"), Path.Combine(certs, "server.key"));

var builder = WebApplication.CreateSlimBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(System.Net.IPAddress.Loopback, httpPort);
    k.Listen(System.Net.IPAddress.Loopback, httpsPort, o => o.UseHttps(cert));
});
var app = builder.Build();
app.UseWebSockets();

// One log line per request; anything no route claims gets the 404 errors JSON.
app.Use(async (ctx, next) =>
{
    if (ctx.GetEndpoint() == null)
        await Results.Json(new { errors = new { route = "Not found" } }, statusCode: 404).ExecuteAsync(ctx);
    else
        await next();
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.Path} -> {ctx.Response.StatusCode}");
});

// Accounts (003_JallaTraAndroid Login/*, MainViewModel; 002_VelriDor PasswordResetFragment).
app.MapPost("/auth-external", Accounts.SignIn).RequireHost("api.lineups.example", "api-p.fantasy-data.example");
app.MapPost("/users", Accounts.Register).RequireHost("api.lineups.example");
app.MapPost("/users/{id:long}", Accounts.UpdateUser).RequireHost("api.lineups.example");
app.MapPost("/forgot-password", Accounts.ForgotPassword).RequireHost("www.lineups.example", "www.velridor.com");

// The lineup builder (003_JallaTraAndroid DataManager.getLHQXSports, its slates and slate players).
app.MapGet("/json.fantasy-data.example/lhqx/sports/{yyyy}/{mm}/{dd}.json", Lhqx.Sports).RequireHost("s3.amazonaws.com");
app.MapGet("/json.fantasy-data.example/lhqx/slates/{site}/{sport}.json", Lhqx.Slates).RequireHost("s3.amazonaws.com");
app.MapGet("/json.fantasy-data.example/lhqx/slate/{importId}.json", Lhqx.SlateData).RequireHost("s3.amazonaws.com");

// The player card (003_JallaTraAndroid LHQPlayerCardFragment, LHQGameLogFragment): a player's news and his game logs.
app.MapGet("/players/{id}/updates", Lhqx.PlayerNotes).RequireHost("api.lineups.example");
app.MapGet("/gamelogs/{sport}/{xmlId}.json", Lhqx.GameLogs).RequireHost("fantasy-data.example");

// Live projections (001_JallaTraCoreModels LHQManager.setupSocket): a grid's web socket, and a projection change pushed to it.
app.Map("/projections/{grid}", Lhqx.Socket).RequireHost("api-p.fantasy-data.example");
app.MapPost("/projections/{grid}/players/{playerId}", Lhqx.SetProjection).RequireHost("api-p.fantasy-data.example");

// The lineup builder's optimizer (003_JallaTraAndroid LHQBuildRulesFragment / LHQManager): lineups solved with OR-Tools CP-SAT.
app.MapPost("/lhqx/optimizer", Optimizer.Optimize).RequireHost("api-p.fantasy-data.example");

// Lineup export (003_JallaTraAndroid LHQExportFragment): the site's upload CSV for the built lineups.
app.MapPost("/lhqx/csv", Export.Csv).RequireHost("api-p.fantasy-data.example");

// FanDuel contests of a slate (003_JallaTraAndroid LHQContestFragment.getFDContests).
app.MapGet("/contests", Export.FdContests).RequireHost("api.fanduel.com");

// DraftKings entries download (003_JallaTraAndroid ManageEntriesFragment): DKEntries.csv as an attachment.
app.MapGet("/bulkentryedit", Export.DkEntries).RequireHost("www.draftkings.com");

// ParlayIQ's markets (002_VelriDor ParlayViewModel via DataManager.getParlayIQ): the day's games, their odds and sims.
app.MapGet("/parlayiq/{sport}.json", Lhqx.ParlayIQ).RequireHost("parlay-api.example");

// Site pages for the apps' web views: any other path on these hosts (the literal routes above take precedence).
app.MapGet("/{**path}", Export.Page).RequireHost("www.draftkings.com", "www.fanduel.com", "jallatra.com", "velridor.com", "velridor.zendesk.com", "responsiblegambling.org");

Console.WriteLine($"stub services: http://127.0.0.1:{httpPort} https://127.0.0.1:{httpsPort} state={Paths.StateDir}");
app.Run();
