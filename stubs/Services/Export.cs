// Stand-in for the remote services the apps call: lineup export (upload CSV), FanDuel contests, DraftKings entries and site pages.
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Services;

/// <summary>
/// Export and site endpoints. They parse request JSON or read fixed files from Paths.DataDir, build
/// CSV or JSON text, and reject bad input with an "errors" object.
/// </summary>
static class Export
{
    record DkPlayer(string Id, string Name, string Pos, int Salary);

    // POST api-p .../lhqx/csv: the site's upload CSV (header = first lineup's slot names; FanDuel cells "id:Name").
    public static async Task<IResult> Csv(HttpRequest http)
    {
        string site; List<string> header; List<List<(string id, string name)>> lineups;
        try
        {
            // "positions" must be an array of slot-name arrays, and only the first one is used as
            // the header; each lineup is an array of objects whose id and name may be strings or
            // numbers.
            var body = await JsonNode.ParseAsync(http.Body) as JsonObject ?? throw new JsonException("object expected");
            site = Scalar(body["site"], "site") ?? throw new JsonException("site: missing");
            var positions = Arr(body["positions"], "positions");
            header = positions.Count > 0 ? Arr(positions[0], "positions[0]").Select(n => Scalar(n, "positions[0]") ?? "").ToList() : [];
            lineups = Arr(body["lineups"], "lineups").Select(l => Arr(l, "lineups[]").Select(c => c as JsonObject
                ?? throw new JsonException("lineups[][]: object expected")).Select(c => (Scalar(c["id"], "id") ?? "", Scalar(c["name"], "name") ?? "")).ToList()).ToList();
        }
        catch (Exception e) when (e is JsonException or InvalidOperationException)
        {
            // Any shape error becomes a 400 whose body field holds the parser's message, such as
            // "lineups[][]: object expected".
            return Results.Json(new { errors = new { body = e.Message } }, statusCode: 400);
        }
        if (lineups.Count == 0 || header.Count == 0) return Results.Json(new { errors = new { csv = "No lineups to export" } }, statusCode: 400);
        // A lineup is rejected if its length differs from the header's or any cell has an empty
        // id; bad + 1 numbers lineups from 1. Example: with 9 slots and an 8-cell second lineup
        // the reply is "Lineup 2 does not fill the 9 slots".
        var bad = lineups.FindIndex(l => l.Count != header.Count || l.Any(c => c.id == ""));
        if (bad >= 0) return Results.Json(new { errors = new { csv = $"Lineup {bad + 1} does not fill the {header.Count} slots" } }, statusCode: 400);
        // When site is "2" a cell is "id:name", otherwise the id alone; cells pass through Cell,
        // so id 12 with name "Smith, J" becomes "12:Smith, J" wrapped in quotes.
        var lines = new[] { string.Join(",", header.Select(Cell)) }
            .Concat(lineups.Select(l => string.Join(",", l.Select(c => Cell(site == "2" ? $"{c.id}:{c.name}" : c.id)))));
        // Every line, the last too, ends in "\n", and the whole text is sent as the "csv" string
        // of a JSON object.
        return Results.Text(new JsonObject { ["csv"] = string.Concat(lines.Select(l => l + "\n")) }.ToJsonString(Store.Compact), "application/json");
    }

    // GET api.fanduel.com /contests?fixture_list=..&status=..: the slate's contests from data/fd_contests.json; unknown → 404.
    public static IResult FdContests(string? fixture_list) =>
        fixture_list != null && Read("fd_contests.json")?[fixture_list] is JsonArray list
            ? Results.Text(new JsonObject { ["contests"] = list.DeepClone() }.ToJsonString(Store.Compact), "application/json")
            : Results.Json(new { errors = new { fixture_list = "Not found" } }, statusCode: 404);

    // GET www.draftkings.com /bulkentryedit: DKEntries.csv for dk-nfl-main, 4 entries over 2 contests (2 share a lineup, 1 has a locked cell).
    public static IResult DkEntries(HttpResponse response)
    {
        var slate = (Read("lhqx_slates.json")?["dk/nfl"] as JsonArray ?? new()).OfType<JsonObject>().FirstOrDefault(s => (string?)s["importId"] == "dk-nfl-main");
        if (slate == null) return Results.Json(new { errors = new { slate = "Not found" } }, statusCode: 404);
        // The teams of every game on the slate, away and home, decide which players enter the
        // pool.
        var teams = (slate["games"] as JsonArray ?? new()).SelectMany(g => new[] { (string?)g?["teamAwayId"], (string?)g?["teamHomeId"] }).ToHashSet();
        // A slate without salaryCap is taken to cap at 50000.
        int cap = (int?)slate["salaryCap"] ?? 50000;
        // Only players with a "20" entry under schedule.sites are kept. Sorting by salary, then by
        // id in ordinal order, makes the cheapest-first choices below repeatable.
        var pool = (Read("nfl_players.json") as JsonArray ?? new()).OfType<JsonObject>()
            .Where(p => teams.Contains((string?)p["player"]?["team_id"]) && p["schedule"]?["sites"]?["20"] is JsonObject)
            .Select(p => new DkPlayer((string)p["schedule"]!["sites"]!["20"]!["player_id"]!, $"{p["player"]!["first_name"]} {p["player"]!["last_name"]}",
                (string)p["schedule"]!["sites"]!["20"]!["position"]!, (int?)p["schedule"]!["sites"]!["20"]!["salary"] ?? 0))
            .OrderBy(p => p.Salary).ThenBy(p => p.Id, StringComparer.Ordinal).ToList();
        List<DkPlayer> Take(string pos, int skip, int n) => pool.Where(p => p.Pos == pos).Skip(skip).Take(n).ToList();
        // Lineup k: the k-th cheapest QB/TE/DST and RBs/WRs from the k-th cheapest on; FLEX the cheapest RB/WR/TE left.
        var built = Enumerable.Range(0, pool.Count).Select(k =>
        {
            // Candidate k skips the k cheapest players of each position. A candidate counts only
            // with all 9 players and a total within the cap; the first 3 such candidates are kept,
            // and short lists at large k simply drop out.
            var l = Take("QB", k, 1).Concat(Take("RB", k, 2)).Concat(Take("WR", k, 3)).Concat(Take("TE", k, 1)).ToList();
            // FLEX is the cheapest RB, WR or TE not already in the lineup, taken from the
            // salary-ordered pool.
            if (pool.FirstOrDefault(p => p.Pos is "RB" or "WR" or "TE" && !l.Contains(p)) is { } flex) l.Add(flex);
            return l.Concat(Take("DST", k, 1)).ToList();
        }).Where(l => l.Count == 9 && l.Sum(p => p.Salary) <= cap).Take(3).ToList();
        // Fewer than 3 valid lineups give a 404 instead of a partial file.
        if (built.Count < 3) return Results.Json(new { errors = new { slate = "Too few players for 3 lineups" } }, statusCode: 404);
        // Each cell is "Name (Id)"; with lockFirst only the lineup's first cell gets " (LOCKED)".
        string Cells(List<DkPlayer> l, bool lockFirst) => string.Join(",", l.Select((p, i) => $"{p.Name} ({p.Id})" + (lockFirst && i == 0 ? " (LOCKED)" : "")));
        // Each string fills the Contest Name, Contest ID and Entry Fee columns.
        var (c1, c2) = ("NFL $5 Double Up,170001001,$5", "NFL $20 Sunday Special,170001002,$20");
        // Entries 2 and 3 both use built[1], the shared lineup, and entry 4 carries the locked
        // cell. An empty column precedes Instructions, whose text appears only on the first row.
        var csv = "Entry ID,Contest Name,Contest ID,Entry Fee,QB,RB,RB,WR,WR,WR,TE,FLEX,DST,,Instructions\n"
            + $"4000000001,{c1},{Cells(built[0], false)},,1. Locate the player you want to select in the list below\n"
            + $"4000000002,{c1},{Cells(built[1], false)},,\n"
            + $"4000000003,{c2},{Cells(built[1], false)},,\n"
            + $"4000000004,{c2},{Cells(built[2], true)},,\n";
        // The header makes clients save the body as DKEntries.csv instead of showing it.
        response.Headers.ContentDisposition = "attachment; filename=\"DKEntries.csv\"";
        return Results.Text(csv, "text/csv");
    }

    // GET www.draftkings.com / www.fanduel.com / jallatra.com / the ParlayIQ pages, any other path: a bare page naming the site and the path.
    public static IResult Page(HttpRequest http)
    {
        // Known hosts map to a fixed title, and any other host gets the default title.
        var site = http.Host.Host.ToLowerInvariant() switch { "www.draftkings.com" => "DraftKings", "www.fanduel.com" => "FanDuel", "velridor.com" => "ParlayIQ",
            "velridor.zendesk.com" => "ParlayIQ Support", "responsiblegambling.org" => "Responsible Gambling", _ => "JallaTra" };
        // The path is HTML-encoded before it goes into the page, and an empty path is shown as
        // "/".
        return Results.Text($"<html><head><title>{site}</title></head><body><h1>{site}</h1><p>{WebUtility.HtmlEncode(http.Path.Value is { Length: > 0 } p ? p : "/")}</p></body></html>", "text/html");
    }

    static JsonArray Arr(JsonNode? n, string what) => n as JsonArray ?? throw new JsonException($"{what}: array expected");

    // A string or number as text; null stays null.
    static string? Scalar(JsonNode? n, string what) => n switch
    {
        null => null,
        JsonValue v when v.GetValueKind() is JsonValueKind.String or JsonValueKind.Number => v.ToString(),
        _ => throw new JsonException($"{what}: string or number expected"),
    };

    /// <summary>
    /// A cell containing a comma, quote or line break is quoted with inner quotes doubled; for
    /// example a"b becomes "a""b".
    /// </summary>
    static string Cell(string s) => s.IndexOfAny([',', '"', '\n', '\r']) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;

    /// <summary>
    /// A missing file gives null, which the callers above turn into a 404.
    /// </summary>
    static JsonNode? Read(string name) =>
        File.Exists(Path.Combine(Paths.DataDir, name)) ? JsonNode.Parse(File.ReadAllText(Path.Combine(Paths.DataDir, name))) : null;
}
