// Stand-in for the remote services the apps call: the lineup builder's (LHQX) data files, player news and game logs, and live projections.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Services;

static class Lhqx
{
    // Site hashtag → the builder's site id in a player's schedule.sites (DraftKings 20, FanDuel 2).
    static readonly Dictionary<string, string> SiteIds = new() { ["dk"] = "20", ["fd"] = "2" };

    // Live projections set by POST .../projections/{grid}/players/{id}: (slate importId, player.id) → fpts, until the server stops.
    static readonly ConcurrentDictionary<(string importId, string playerId), double> Overrides = new();

    // Open projection sockets per grid id, each with a gate so that sends to it never overlap.
    static readonly ConcurrentDictionary<string, ConcurrentDictionary<WebSocket, SemaphoreSlim>> Sockets = new();

    // GET s3 .../lhqx/sports/{yyyy}/{MM}/{dd}.json: the builder's sports per site (lower-case site name → sport names).
    public static IResult Sports(string yyyy, string mm, string dd) =>
        Results.Text(File.ReadAllText(Path.Combine(Paths.DataDir, "lhqx_sports.json")), "application/json");

    // GET s3 .../lhqx/slates/{site}/{sport}.json: the slates of a site (dk, fd) and sport (nfl, mlb); none → [].
    public static IResult Slates(string site, string sport) =>
        Json(Read("lhqx_slates.json")?[$"{site}/{sport}".ToLowerInvariant()] ?? new JsonArray());

    // GET s3 .../lhqx/slate/{importId}.json: the slate's players (those of its games' teams), sites cut to the slate's site,
    // live projections applied; with the slate's expert lists (expertFilters, filters) when data/experts.json has them.
    public static IResult SlateData(string importId)
    {
        if (FindSlate(s => (string?)s["importId"] == importId) is not var (siteId, slate)) return NotFound("route");
        var data = new JsonObject
        {
            ["importId"] = importId, ["rg_grid"] = slate["rg_grid"]?.DeepClone(), ["salaryCap"] = slate["salaryCap"]?.DeepClone(),
            ["players"] = new JsonArray(SlatePlayers(slate, siteId).Select(p => (JsonNode)Player(p, siteId, importId)).ToArray()),
        };
        if (Read("experts.json")?[importId] is JsonObject experts)
        {
            data["expertFilters"] = experts["expertFilters"]?.DeepClone();
            data["filters"] = experts["filters"]?.DeepClone();
        }
        return Json(data);
    }

    // GET api.lineups.example /players/{id}/updates: the player's news from data/player_notes.json as stored (unsorted); none → [].
    public static IResult PlayerNotes(string id) =>
        Json(new JsonObject { ["data"] = new JsonObject { ["results"] = Read("player_notes.json")?[id]?.DeepClone() ?? new JsonArray() } });

    // GET fantasy-data.example /gamelogs/{sport}/{xmlId}.json: the player's games from data/gamelogs.json as stored; none → [].
    public static IResult GameLogs(string sport, string xmlId) =>
        Json(Read("gamelogs.json")?[sport.ToLowerInvariant()]?[xmlId]?.DeepClone() ?? new JsonArray());

    // WS api-p .../projections/{grid}: a grid's live projections; the server speaks only when a projection changes.
    public static async Task<IResult> Socket(HttpContext http, string grid)
    {
        if (!http.WebSockets.IsWebSocketRequest)
            return Results.Json(new { errors = new { socket = "WebSocket upgrade expected" } }, statusCode: 400);
        using var ws = await http.WebSockets.AcceptWebSocketAsync();
        var gate = new SemaphoreSlim(1, 1);
        var clients = Sockets.GetOrAdd(grid, _ => new());
        clients[ws] = gate;
        // The server stopping ends the socket too (else shutdown would wait for every client to hang up).
        var stopping = http.RequestServices.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping;
        using var ended = CancellationTokenSource.CreateLinkedTokenSource(http.RequestAborted, stopping);
        try
        {
            var buffer = new byte[4096];
            while (ws.State == WebSocketState.Open)
            {
                if ((await ws.ReceiveAsync(buffer, ended.Token)).MessageType != WebSocketMessageType.Close) continue;
                await gate.WaitAsync();
                try { await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None); }
                finally { gate.Release(); }
            }
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException or IOException) { }
        finally { clients.TryRemove(ws, out _); }
        return Results.Empty;
    }

    // POST api-p .../projections/{grid}/players/{playerId} {"fpts":30.5}: the player's new projection on the grid's slate,
    // pushed to the grid's sockets as an update (as a removal when fpts ≤ 0); answers how many sockets got it.
    public static async Task<IResult> SetProjection(HttpRequest http, string grid, string playerId)
    {
        double fpts;
        try
        {
            fpts = (await JsonNode.ParseAsync(http.Body))?["fpts"]?.GetValue<double>() ?? throw new JsonException("fpts: missing");
        }
        catch (Exception e) when (e is JsonException or InvalidOperationException or FormatException)
        {
            return Results.Json(new { errors = new { body = e.Message } }, statusCode: 400);
        }
        if (FindSlate(s => (string?)s["rg_grid"] == grid) is not var (siteId, slate)) return NotFound("grid");
        var importId = (string)slate["importId"]!;
        if (SlatePlayers(slate, siteId).FirstOrDefault(p => (string?)p["player"]?["id"] == playerId) is not { } raw) return NotFound("player");
        Overrides[(importId, playerId)] = fpts;
        var message = new JsonObject { ["adds"] = new JsonObject(), ["removals"] = new JsonObject(), ["updates"] = new JsonObject() };
        message[fpts > 0 ? "updates" : "removals"]![playerId] = Player(raw, siteId, importId);
        return Json(new JsonObject { ["pushed"] = await Push(grid, message.ToJsonString(Store.Compact)) });
    }

    // Sends a text message to every open socket of the grid; a socket that fails is left to its own loop to drop.
    static async Task<int> Push(string grid, string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        int sent = 0;
        foreach (var (ws, gate) in Sockets.TryGetValue(grid, out var clients) ? clients.ToArray() : [])
        {
            await gate.WaitAsync();
            try
            {
                if (ws.State != WebSocketState.Open) continue;
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                await ws.SendAsync(bytes, WebSocketMessageType.Text, true, timeout.Token);
                sent++;
            }
            catch (Exception e) when (e is WebSocketException or OperationCanceledException or IOException or ObjectDisposedException) { }
            finally { gate.Release(); }
        }
        return sent;
    }

    // The first slate that matches, with its site's id; none (or an unknown site) → null.
    static (string siteId, JsonObject slate)? FindSlate(Func<JsonObject, bool> match) =>
        (Read("lhqx_slates.json") as JsonObject ?? new()).SelectMany(kv => (kv.Value as JsonArray ?? new())
            .OfType<JsonObject>().Select(s => (site: kv.Key.Split('/')[0], slate: s)))
            .Where(x => match(x.slate))
            .Select(x => SiteIds.TryGetValue(x.site, out var id) ? (id, x.slate) : ((string, JsonObject)?)null)
            .FirstOrDefault();

    // The players of the slate's games' teams that the slate's site lists, as stored in data/{sport}_players.json.
    static IEnumerable<JsonObject> SlatePlayers(JsonObject slate, string siteId)
    {
        var teams = (slate["games"] as JsonArray ?? new()).SelectMany(g => new[] { (string?)g?["teamAwayId"], (string?)g?["teamHomeId"] }).ToHashSet();
        return (Read($"{slate["sport"]}_players.json") as JsonArray ?? new()).OfType<JsonObject>()
            .Where(p => teams.Contains((string?)p["player"]?["team_id"]) && p["schedule"]?["sites"]?[siteId] is JsonObject);
    }

    // A player as the slate data serves him: sites cut to the slate's site, its fpts the live one if set, and fpts/projection/ptsPerSalary on top.
    static JsonObject Player(JsonObject p, string siteId, string importId)
    {
        var copy = p.DeepClone().AsObject();
        var site = p["schedule"]!["sites"]![siteId]!.DeepClone().AsObject();
        if (Overrides.TryGetValue((importId, (string?)p["player"]?["id"] ?? ""), out var live)) site["fpts"] = live;
        copy["schedule"]!["sites"] = new JsonObject { [siteId] = site };
        double fpts = (double?)site["fpts"] ?? 0, salary = (double?)site["salary"] ?? 0;
        copy["fpts"] = fpts;
        copy["projection"] = fpts;
        copy["ptsPerSalary"] = salary > 0 ? Math.Round(fpts / (salary / 1000), 2) : 0;
        return copy;
    }

    // GET parlay-api .../parlayiq/{sport}.json: the day's games of a sport, each with its markets' odds and the sims they are scored on.
    public static IResult ParlayIQ(string sport) =>
        Read("parlayiq_" + sport.ToLowerInvariant() + ".json") is { } games ? Json(games) : NotFound("sport");

    static IResult NotFound(string what) => Results.Json(new Dictionary<string, object> { ["errors"] = new Dictionary<string, string> { [what] = "Not found" } }, statusCode: 404);

    static JsonNode? Read(string name) =>
        File.Exists(Path.Combine(Paths.DataDir, name)) ? JsonNode.Parse(File.ReadAllText(Path.Combine(Paths.DataDir, name))) : null;

    static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(Store.Compact), "application/json");
}
