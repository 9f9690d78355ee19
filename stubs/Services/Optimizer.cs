// Stand-in for the remote services the apps call: the lineup builder's optimizer, each lineup solved with OR-Tools CP-SAT.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Google.OrTools.Sat;

namespace Stubs.Services;

static class Optimizer
{
    record Slot(string? PosName, List<string>? PosOpts);
    record Player(string? Id, List<string>? Positions, double Salary, double Projection, string? Team, string? Opponent, double MinExposure, double? MaxExposure);
    record QuickStack(string? Key, int PrimaryStackSize, int SecondaryStackSize, double Exposure);
    record StackRule(List<string>? PairWith, string? Team, double Value);
    record NflStack(bool Enabled, double Exposure, List<string>? Teams, Dictionary<string, StackRule?>? Rules);
    record Spot(string? Player, string? PosName);
    record Lineup(long? Id, List<Spot?>? Positions);
    record Req(double SalaryCap, List<Slot?>? Slots, List<Player?>? Players, List<string?>? Locked, List<string?>? Excluded,
        int PlayersPerTeam, double Randomness, int UniquePlayers, bool NoOffenseVsDefense, List<QuickStack?>? QuickStacks,
        List<NflStack?>? NflQuickStacks, int NumLineups, int OutputCount, List<Lineup?>? Lineups);

    // Client ids may come as numbers; numbers may come as strings.
    sealed class Str : JsonConverter<string>
    {
        public override string? Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => r.TokenType switch
        {
            JsonTokenType.String => r.GetString(),
            JsonTokenType.Number => r.TryGetInt64(out var l) ? l.ToString() : r.GetDouble().ToString(System.Globalization.CultureInfo.InvariantCulture),
            JsonTokenType.Null => null,
            _ => throw new JsonException("string expected"),
        };
        public override void Write(Utf8JsonWriter w, string v, JsonSerializerOptions o) => w.WriteStringValue(v);
    }

    static readonly JsonSerializerOptions In = new()
    {
        PropertyNameCaseInsensitive = true, NumberHandling = JsonNumberHandling.AllowReadingFromString, Converters = { new Str() },
    };
    static readonly StringComparer Ci = StringComparer.OrdinalIgnoreCase;
    static readonly HashSet<string> Defense = new(Ci) { "DST", "D" }, Pitchers = new(Ci) { "P", "SP", "RP" };

    // POST api-p .../lhqx/optimizer: the request's lineups followed by up to outputCount new ones; none buildable → just the old ones.
    public static async Task<IResult> Optimize(HttpRequest http)
    {
        JsonArray? oldNodes; Req req;
        try
        {
            var body = await JsonNode.ParseAsync(http.Body) as JsonObject ?? throw new JsonException("object expected");
            req = body.Deserialize<Req>(In) ?? throw new JsonException("empty body");
            oldNodes = body.FirstOrDefault(kv => Ci.Equals(kv.Key, "lineups")).Value as JsonArray;
        }
        catch (Exception e) when (e is JsonException or NotSupportedException or InvalidOperationException)
        {
            return Results.Json(new { errors = new { body = e.Message } }, statusCode: 400);
        }
        var output = new JsonArray(oldNodes?.Select(n => n?.DeepClone()).ToArray() ?? []);
        var earlier = (req.Lineups ?? []).Select(l => (l?.Positions ?? []).Select(s => s?.Player).OfType<string>().ToHashSet()).ToList();
        long nextId = (req.Lineups ?? []).Select(l => l?.Id ?? 0).DefaultIfEmpty(0).Max() + 1;
        int count = Math.Max(1, req.OutputCount), total = req.NumLineups > 0 ? req.NumLineups : earlier.Count + count;
        for (int i = 0; i < count; i++)
        {
            if (Solve(req, earlier, earlier.Count, total) is not { } built) break;
            earlier.Add(built.Select(b => b.p.Id!).ToHashSet());
            output.Add(new JsonObject
            {
                ["id"] = nextId++,
                ["positions"] = new JsonArray(built.Select(b => (JsonNode)new JsonObject { ["player"] = b.p.Id, ["posName"] = b.slot }).ToArray()),
                ["projPts"] = Math.Round(built.Sum(b => b.p.Projection), 2),
                ["salary"] = built.Sum(b => (long)Math.Round(b.p.Salary)),
            });
        }
        return Results.Text(new JsonObject { ["lineups"] = output }.ToJsonString(Store.Compact), "application/json");
    }

    // One lineup (lineup index k of total) as (player, slot name) in slot order, or null when the rules leave none.
    static List<(Player p, string? slot)>? Solve(Req req, List<HashSet<string>> earlier, int k, int total)
    {
        var slots = (req.Slots ?? []).OfType<Slot>().ToList();
        if (slots.Count == 0) return null;
        var locked = (req.Locked ?? []).OfType<string>().ToHashSet();
        var excluded = (req.Excluded ?? []).OfType<string>().ToHashSet();
        var all = (req.Players ?? []).OfType<Player>().Where(p => p.Id != null).DistinctBy(p => p.Id).ToList();
        var opponentOf = all.Where(p => !string.IsNullOrEmpty(p.Team) && !string.IsNullOrEmpty(p.Opponent))
            .GroupBy(p => p.Team!, Ci).ToDictionary(g => g.Key, g => g.First().Opponent!, Ci);
        bool Fits(Player p, Slot s) => (p.Positions ?? []).Intersect(s.PosOpts ?? [], Ci).Any();
        int Floor(double x) => (int)Math.Floor(x + 1e-9);
        int Ceil(double x) => (int)Math.Ceiling(x - 1e-9);

        var model = new CpModel();
        var players = all.Where(p => !excluded.Contains(p.Id!) && slots.Any(s => Fits(p, s))).ToList();
        var used = new Dictionary<Player, BoolVar>();
        var fill = slots.Select(_ => new List<(Player p, BoolVar x)>()).ToList();
        var rnd = Math.Clamp(req.Randomness, 0, 100) / 200;
        var objective = new List<(BoolVar x, long c)>();
        foreach (var p in players)
        {
            var u = used[p] = model.NewBoolVar($"u{p.Id}");
            var xs = new List<BoolVar>();
            for (int s = 0; s < slots.Count; s++)
                if (Fits(p, slots[s])) { var x = model.NewBoolVar($"x{p.Id}_{s}"); xs.Add(x); fill[s].Add((p, x)); }
            model.Add(LinearExpr.Sum(xs) == u);                                          // 1. at most one slot each
            objective.Add((u, (long)Math.Round(p.Projection * (1 + (Random.Shared.NextDouble() * 2 - 1) * rnd) * 100))); // 5.
            int seen = earlier.Count(l => l.Contains(p.Id!));                            // 7. exposure
            int cap = Floor((p.MaxExposure ?? 100) / 100 * total);
            if (locked.Contains(p.Id!)) cap = Math.Max(cap, 1);
            if (seen >= cap) model.Add(u == 0);
            int need = p.MinExposure > 0 ? Ceil(p.MinExposure / 100 * total) - seen : 0;
            if (need > 0 && total - k <= need) model.Add(u == 1);
            if (locked.Contains(p.Id!)) model.Add(u == 1);                               // 3. locks
        }
        if (locked.Any(id => !players.Any(p => p.Id == id))) return null;                // locked but excluded or unplayable
        foreach (var f in fill) { if (f.Count == 0) return null; model.AddExactlyOne(f.Select(e => e.x)); }
        LinearExpr Count(IEnumerable<Player> ps) => LinearExpr.Sum(ps.Select(p => used[p]));

        if (req.SalaryCap > 0)                                                           // 2. salary cap
            model.Add(LinearExpr.WeightedSum(players.Select(p => used[p]), players.Select(p => (long)Math.Round(p.Salary))) <= (long)req.SalaryCap);
        int share = slots.Count - Math.Max(1, req.UniquePlayers);                        // 6. distinct lineups
        foreach (var l in earlier)
            model.Add(Count(players.Where(p => l.Contains(p.Id!))) <= share);
        var teams = players.Where(p => !string.IsNullOrEmpty(p.Team)).GroupBy(p => p.Team!, Ci).ToList();
        if (req.PlayersPerTeam > 0)                                                      // 4. players per team
            foreach (var t in teams) model.Add(Count(t) <= req.PlayersPerTeam);
        if (req.NoOffenseVsDefense)                                                      // 8. no offense vs. a defense
            foreach (var d in players.Where(p => (p.Positions ?? []).Any(Defense.Contains)))
                foreach (var o in players.Where(p => !(p.Positions ?? []).Any(Defense.Contains) && Ci.Equals(p.Opponent, d.Team) && !string.IsNullOrEmpty(d.Team)))
                    model.Add(used[o] + used[d] <= 1);

        int n = 0;
        foreach (var st in (req.NflQuickStacks ?? []).OfType<NflStack>().Where(s => s.Enabled && k < Ceil(s.Exposure / 100 * total)))
        {                                                                                // 9. NFL quick stacks: one team T per stack
            var names = (st.Teams ?? []).Where(t => !string.IsNullOrEmpty(t)).Distinct(Ci).ToList();
            if (names.Count == 0) names = teams.Select(t => t.Key).ToList();
            var pick = names.Select(t => (team: t, b: model.NewBoolVar($"nfl{n}_{t}"))).ToList();
            n++;
            if (pick.Count == 0) return null;
            model.AddExactlyOne(pick.Select(x => x.b));
            foreach (var rule in (st.Rules ?? []).Values.OfType<StackRule>().Where(r => r.Value > 0))
                foreach (var (team, b) in pick)
                {
                    var of = Ci.Equals(rule.Team, "opp") ? opponentOf.GetValueOrDefault(team) : team;
                    var ps = players.Where(p => of != null && Ci.Equals(p.Team, of) && (p.Positions ?? []).Intersect(rule.PairWith ?? [], Ci).Any()).ToList();
                    model.Add(Count(ps) >= Ceil(rule.Value)).OnlyEnforceIf(b);
                }
        }
        foreach (var qs in (req.QuickStacks ?? []).OfType<QuickStack>().Where(s => k < Ceil(s.Exposure * total)))
        {                                                                                // 10. MLB quick stacks: primary + secondary team
            int primary = qs.PrimaryStackSize, secondary = qs.SecondaryStackSize;
            if (primary <= 0 && qs.Key?.Split('-') is [var a, var b])
            { int.TryParse(a, out primary); int.TryParse(b, out secondary); }
            if (primary <= 0 && secondary <= 0) continue;
            var hitters = teams.Select(t => (t.Key, ps: t.Where(p => (p.Positions ?? []).Any(x => !Pitchers.Contains(x))).ToList())).ToList();
            var first = hitters.Select(t => model.NewBoolVar($"qs{n}a_{t.Key}")).ToList();
            var second = hitters.Select(t => model.NewBoolVar($"qs{n}b_{t.Key}")).ToList();
            n++;
            if (hitters.Count == 0) return null;
            model.AddExactlyOne(first);
            if (secondary > 0) model.AddExactlyOne(second); else foreach (var s in second) model.Add(s == 0);
            for (int t = 0; t < hitters.Count; t++)
            {
                model.Add(first[t] + second[t] <= 1);
                model.Add(Count(hitters[t].ps) >= Math.Max(primary, 0)).OnlyEnforceIf(first[t]);
                model.Add(Count(hitters[t].ps) >= Math.Max(secondary, 0)).OnlyEnforceIf(second[t]);
            }
        }

        model.Maximize(LinearExpr.WeightedSum(objective.Select(o => o.x), objective.Select(o => o.c)));
        using var solver = new CpSolver { StringParameters = "max_time_in_seconds:5.0 num_workers:2" };
        var status = solver.Solve(model);
        if (status != CpSolverStatus.Optimal && status != CpSolverStatus.Feasible) return null;
        return fill.Select((f, s) => (f.First(e => solver.BooleanValue(e.x)).p, slots[s].PosName)).ToList();
    }
}
