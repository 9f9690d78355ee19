// Stand-in for the remote services the apps call: the lineup builder's (LHQX) data files.
using System.Text.Json.Nodes;

namespace Stubs.Services;

static class Lhqx
{
    // Site hashtag → the builder's site id in a player's schedule.sites (DraftKings 20, FanDuel 2).
    static readonly Dictionary<string, string> SiteIds = new() { ["dk"] = "20", ["fd"] = "2" };

    // GET s3 .../lhqx/sports/{yyyy}/{MM}/{dd}.json: the builder's sports per site (lower-case site name → sport names).
    public static IResult Sports(string yyyy, string mm, string dd) =>
        Results.Text(File.ReadAllText(Path.Combine(Paths.DataDir, "lhqx_sports.json")), "application/json");

    // GET s3 .../lhqx/slates/{site}/{sport}.json: the slates of a site (dk, fd) and sport (nfl); none → [].
    public static IResult Slates(string site, string sport) =>
        Json(Read("lhqx_slates.json")?[$"{site}/{sport}".ToLowerInvariant()] ?? new JsonArray());

    // GET s3 .../lhqx/slate/{importId}.json: the slate's players (those of its games' teams), sites cut to the slate's site.
    public static IResult SlateData(string importId)
    {
        var found = (Read("lhqx_slates.json") as JsonObject ?? new()).SelectMany(kv => (kv.Value as JsonArray ?? new())
            .OfType<JsonObject>().Select(s => (site: kv.Key.Split('/')[0], slate: s)))
            .FirstOrDefault(x => (string?)x.slate["importId"] == importId);
        if (found.slate is not { } slate || !SiteIds.TryGetValue(found.site, out var siteId))
            return Results.Json(new { errors = new { route = "Not found" } }, statusCode: 404);
        var teams = (slate["games"] as JsonArray ?? new()).SelectMany(g => new[] { (string?)g?["teamAwayId"], (string?)g?["teamHomeId"] }).ToHashSet();
        var players = new JsonArray();
        foreach (var p in (Read($"{slate["sport"]}_players.json") as JsonArray ?? new()).OfType<JsonObject>())
        {
            if (!teams.Contains((string?)p["player"]?["team_id"]) || p["schedule"]?["sites"]?[siteId] is not JsonObject site) continue;
            var copy = p.DeepClone().AsObject();
            copy["schedule"]!["sites"] = new JsonObject { [siteId] = site.DeepClone() };
            double fpts = (double?)site["fpts"] ?? 0, salary = (double?)site["salary"] ?? 0;
            copy["fpts"] = fpts;
            copy["projection"] = fpts;
            copy["ptsPerSalary"] = salary > 0 ? Math.Round(fpts / (salary / 1000), 2) : 0;
            players.Add(copy);
        }
        return Json(new JsonObject { ["importId"] = importId, ["rg_grid"] = slate["rg_grid"]?.DeepClone(), ["salaryCap"] = slate["salaryCap"]?.DeepClone(), ["players"] = players });
    }

    static JsonNode? Read(string name) =>
        File.Exists(Path.Combine(Paths.DataDir, name)) ? JsonNode.Parse(File.ReadAllText(Path.Combine(Paths.DataDir, name))) : null;

    static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(Store.Compact), "application/json");
}
