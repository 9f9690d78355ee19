/*
 * Holds the lineup builder's working state for one site and sport, and moves it between the slate
 * file, the saved settings, optimizer and CSV requests, and a live projections feed. readSlateData
 * fills the player pool, expert lists, slots, teams and games through DataManager.Instance. It
 * then restores the choices saved for that slate and lays out the slots; saveSlateData writes
 * those choices back under a key per slate. Slot filling goes through OpenSlotFor, which
 * setCurrentLineup, addPlayer, checkForSlotForPlayer and parseLineup all use. The locked, liked,
 * excluded and expert lists hold the same projection objects as optimalList, so updateProjections
 * swaps each replacement into every one of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Socket;
using Newtonsoft.Json;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// The lineup builder's state for one site and sport: its slots, the slate, the player pool and entered lineups.
    /// </summary>
    public class LHQManager
    {
        /// <summary>
        /// The slate's importId is appended to this prefix, so each slate keeps its own saved
        /// locks, exclusions and rules.
        /// </summary>
        const string SlateDataSettingsKey = "LHQManager.SlateData.";

        /// <summary>
        /// Salaries, positions and projections are all looked up by this site id.
        /// </summary>
        public long currentSite;
        public long currentSport;
        public Slate currentSlate;
        /// <summary>
        /// The site's slot layout for the slate's sport, set by readSlateData; current_slots are
        /// fresh copies of it that hold the chosen player per slot.
        /// </summary>
        public IEnumerable<LBSlots> slots = new List<LBSlots>();
        public List<LHQSlots> current_slots = new List<LHQSlots>();
        /// <summary>
        /// The player pool; the locked, liked, excluded and expert lists refer to these same
        /// objects, and matching between them is by reference.
        /// </summary>
        public List<IProjection> optimalList = new List<IProjection>();
        public List<IProjection> lockedPlayers = new List<IProjection>();
        public List<IProjection> likedPlayers = new List<IProjection>();
        public List<IProjection> excludedPlayers = new List<IProjection>();
        /// <summary>
        /// One list per expert, in the order of the slate file's filters; isProjectionInFilter
        /// takes its index.
        /// </summary>
        public List<List<IProjection>> filterLists = new List<List<IProjection>>();
        public ExpertTags expertFilters;
        public List<ProjectionSlateGame> gameList = new List<ProjectionSlateGame>();
        public List<ProjectionTeam> teamList = new List<ProjectionTeam>();
        public string rg_grid;
        /// <summary>
        /// There is at most one live connection, because setupSocket closes the previous one first.
        /// </summary>
        ProjectionSocket socket;

        /// <summary>
        /// These two defaults are also what restoreSlateData falls back to when the saved value is
        /// zero or below.
        /// </summary>
        public int num_lineups = 1;
        public int max_exposure = 100;
        public int variability;
        public int randomness;
        public long players_per_team;
        public bool group_captain;
        public bool no_offense_vs_defense;
        public bool no_team_with_captain;
        public bool exclude_low;
        public bool hasMultiplier;
        public long projectionSourceSlot;
        public List<QuickStack> quickStacks = new List<QuickStack>();
        /// <summary>
        /// formatOptimal sends only the stacks that are enabled and whose slateid matches the
        /// current slate.
        /// </summary>
        public Dictionary<string, NFLQuickStackObject> nflQuickStacks = new Dictionary<string, NFLQuickStackObject>();
        /// <summary>
        /// getCurrentLineupForExport fills this list and the next one together, index for index.
        /// </summary>
        public List<IProjection> currentLineupProj = new List<IProjection>();
        public List<string> currentLineupPositions = new List<string>();

        public bool isManage;
        public string manageEntriesCsv;
        public string firstEntryRow;
        public List<EnteredLineup> enteredLineups = new List<EnteredLineup>();

        public LHQManager(long site_id, long sport_id)
        {
            currentSite = site_id;
            currentSport = sport_id;
        }

        /// <summary>the salary cap of the slate, else of the site for the slate's sport.</summary>
        public long salaryTotal
        {
            get
            {
                // Starts at zero, and TryGetValue leaves it at zero when the site has no cap for
                // the sport.
                long cap = 0;
                var siteCaps = DataManager.Instance?.GetLHQXSite(currentSite)?.salary_caps;
                if (currentSlate?.sport != null && siteCaps != null)
                {
                    siteCaps.TryGetValue(currentSlate.sport, out cap);
                }
                // A slate's own cap wins; for example, a slate with sport "nfl" and a null
                // salaryCap on site 20 gets 50000 from the site.
                return currentSlate?.salaryCap ?? cap;
            }
        }

        /// <summary>
        /// Only filled slots count, and the result goes below zero when the chosen salaries pass
        /// the cap.
        /// </summary>
        public long salaryRemaining => salaryTotal - current_slots.Where(slot => slot.proj != null).Sum(slot => Salary(slot.proj));

        /// <summary>what each open slot may spend on average.</summary>
        public long avgRemaining
        {
            get
            {
                int open = current_slots.Count(slot => slot.proj == null);
                // Integer division: 10000 left over 3 open slots gives 3333. With no open slots
                // the answer is 0, so there is no division by zero.
                return open == 0 ? 0 : salaryRemaining / open;
            }
        }

        /// <summary>
        /// The float salary is truncated to a whole number, and it is looked up with the slate's
        /// importId, or null when no slate is set.
        /// </summary>
        long Salary(IProjection proj) => (long)proj.schedule.GetSalaryFloatForSlate(currentSite, currentSlate?.importId);

        /// <summary>the open slot a player goes into: the one with the fewest options that takes one of his positions.</summary>
        LHQSlots OpenSlotFor(IProjection proj)
        {
            // A slot fits when its position options share at least one of the player's positions
            // on this site and it is still empty.
            var positions = proj.schedule.GetPositionArray(currentSite);
            // Fewest options first, so a slot taking only RB fills before a FLEX taking three
            // positions; ties keep slot order, since OrderBy is stable.
            return current_slots.Where(slot => slot.proj == null && slot.posOpts.Intersect(positions).Any())
                .OrderBy(slot => slot.posOpts.Count).FirstOrDefault();
        }

        public bool checkForSlotForPlayer(IProjection proj)
        {
            return OpenSlotFor(proj) != null;
        }

        /// <summary>lays out the site's slots again; with keepLocked the locked players go back into them.</summary>
        public void setCurrentLineup(bool keepLocked)
        {
            // Builds new slot objects, so putting a player in a slot never touches the layout
            // stored in slots.
            current_slots.Clear();
            current_slots.AddRange(slots.Select(slot => new LHQSlots { posName = slot.posName, posOpts = slot.posOpts }));
            if (!keepLocked)
            {
                lockedPlayers.Clear();
            }
            // Loops over a copy because players without room are removed from lockedPlayers inside
            // the loop; earlier locks get slots first.
            foreach (var proj in lockedPlayers.ToList())
            {
                var slot = OpenSlotFor(proj);
                if (slot == null)
                {
                    lockedPlayers.Remove(proj);
                }
                else
                {
                    slot.proj = proj;
                }
            }
        }

        /// <summary>locks a player into a fitting open slot; false when none is open or he is locked already.</summary>
        public bool addPlayer(IProjection proj)
        {
            // A player who is already locked is refused, so he is never put into two slots.
            var slot = lockedPlayers.Contains(proj) ? null : OpenSlotFor(proj);
            if (slot == null)
            {
                return false;
            }
            slot.proj = proj;
            lockedPlayers.Add(proj);
            // Locking undoes an exclusion but leaves the liked list as it is.
            excludedPlayers.Remove(proj);
            return true;
        }

        public void removePlayer(IProjection proj)
        {
            lockedPlayers.Remove(proj);
            // Frees every slot holding him; only the slot's player is set, so the enumeration is
            // not disturbed.
            foreach (var slot in current_slots.Where(slot => slot.proj == proj))
            {
                slot.proj = null;
            }
        }

        public void excludePlayer(IProjection proj)
        {
            // Excluding also unlocks the player, takes him out of his slot, and drops him from the
            // liked players.
            removePlayer(proj);
            likedPlayers.Remove(proj);
            // The check keeps the excluded list free of duplicates.
            if (!excludedPlayers.Contains(proj))
            {
                excludedPlayers.Add(proj);
            }
        }

        public void clearLineup()
        {
            // Exclusions survive a cleared lineup.
            lockedPlayers.Clear();
            likedPlayers.Clear();
            foreach (var slot in current_slots)
            {
                slot.proj = null;
            }
        }

        public bool isProjectionInFilter(IProjection proj, int filter)
        {
            // An index past the last expert list answers false.
            return filter < filterLists.Count && filterLists[filter].Contains(proj);
        }

        /// <summary>drops the players projected for no points, but for the locked ones.</summary>
        public void RemoveZeroProjections()
        {
            // Negative projections are dropped too; locked players stay even at zero.
            optimalList.RemoveAll(proj => proj.getProjection(currentSite) <= 0 && !lockedPlayers.Contains(proj));
        }

        /// <summary>
        /// loads the current slate's players, its slots and games, and what was chosen on it before (saveSlateData).
        /// </summary>
        public async Task readSlateData()
        {
            // Needs currentSlate and DataManager.Instance to be set.
            var json = await DataManager.Instance.getLHQXSlateData(currentSlate.slate_path);
            var data = JsonConvert.DeserializeObject<LHQSlateData>(json);
            // The pool is replaced by new objects, so the player lists from an earlier load no
            // longer match by reference; that is why they are cleared below.
            optimalList = data.players.Cast<IProjection>().ToList();
            rg_grid = data.rg_grid;
            expertFilters = data.expertFilters;
            // Each expert's id list is mapped onto pool objects, and ids missing from the pool are
            // dropped, so a list can come out shorter or empty.
            filterLists = (data.filters ?? new List<List<string>>())
                .Select(ids => ids.Select(id => optimalList.FirstOrDefault(proj => proj.player.id == id)).Where(proj => proj != null).ToList()).ToList();
            var site = DataManager.Instance.GetLHQXSite(currentSite);
            // Without slots for the slate's sport on the site, the lineup gets no slots at all.
            slots = site?.slots != null && site.slots.TryGetValue(currentSlate.sport, out var siteSlots) ? siteSlots : new List<LBSlots>();
            // Home and away teams of every player, one per team id, keeping the first one seen.
            teamList = optimalList.SelectMany(proj => new[] { proj.schedule.team_home, proj.schedule.team_away })
                .GroupBy(team => team.id).Select(group => group.First()).ToList();
            // One game per home team id, built from the first player's schedule in that group.
            gameList = optimalList.GroupBy(proj => proj.schedule.team_home.id)
                .Select(group => new ProjectionSlateGame { team_home = group.First().schedule.team_home, team_away = group.First().schedule.team_away }).ToList();
            // Cleared before the restore so the saved choices take the place of the previous
            // slate's choices instead of adding to them.
            lockedPlayers.Clear();
            likedPlayers.Clear();
            excludedPlayers.Clear();
            // When nothing was saved, an empty save object is used, so every rule falls back to
            // its default.
            restoreSlateData(DataManager.Instance.SettingsManager.Read<SlateDataSaveObject>(SlateDataSettingsKey + currentSlate.importId) ?? new SlateDataSaveObject());
            // Runs after the restore so the restored locks are placed into the new slots; locks
            // that find no room are dropped.
            setCurrentLineup(true);
        }

        void restoreSlateData(SlateDataSaveObject saved)
        {
            // Saved players are matched to the pool by id alone; those no longer in the pool are
            // skipped.
            IEnumerable<IProjection> Find(List<PlayerData> players) =>
                (players ?? new List<PlayerData>()).Select(p => optimalList.FirstOrDefault(proj => proj.player.id == p.id)).Where(proj => proj != null);
            lockedPlayers.AddRange(Find(saved.locked));
            excludedPlayers.AddRange(Find(saved.excluded));
            foreach (var exposure in saved.playerExposures ?? new List<PlayerExposure>())
            {
                var proj = optimalList.FirstOrDefault(p => p.player.id == exposure.player?.id);
                if (proj != null)
                {
                    // The saved exposure range is put onto the pool object itself, and the player
                    // is counted as liked.
                    proj.minLiked = exposure.minLiked;
                    proj.maxLiked = exposure.maxLiked;
                    likedPlayers.Add(proj);
                }
            }
            // A saved zero, as in an empty save object, means 1 lineup and 100 max exposure.
            num_lineups = saved.num_lineups > 0 ? saved.num_lineups : 1;
            max_exposure = saved.max_exposure > 0 ? saved.max_exposure : 100;
            variability = saved.variability;
            randomness = saved.randomness;
            players_per_team = saved.players_per_team;
            group_captain = saved.group_captain;
            no_offense_vs_defense = saved.no_offense_vs_defense;
            no_team_with_captain = saved.no_team_with_captain;
            exclude_low = saved.exclude_low;
            quickStacks = saved.quickStacks ?? new List<QuickStack>();
            nflQuickStacks = saved.nflQuickStacks ?? new Dictionary<string, NFLQuickStackObject>();
        }

        /// <summary>keeps what was chosen on the current slate (locks, exclusions, exposures, rules) for the next visit.</summary>
        public Task saveSlateData()
        {
            // Only the id and last name are kept; restoring matches on the id.
            PlayerData Data(IProjection proj) => new PlayerData { id = proj.player.id, lastname = proj.player.last_name };
            // Every list is copied, so later changes to the manager do not alter the save; the
            // stack dictionary is new, but its stack objects are shared.
            var save = new SlateDataSaveObject
            {
                locked = lockedPlayers.ToList().Select(Data).ToList(),
                excluded = excludedPlayers.ToList().Select(Data).ToList(),
                likedPlayers = likedPlayers.ToList().Select(Data).ToList(),
                playerExposures = likedPlayers.ToList().Select(proj => new PlayerExposure { player = Data(proj), minLiked = proj.minLiked, maxLiked = proj.maxLiked }).ToList(),
                num_lineups = num_lineups,
                max_exposure = max_exposure,
                variability = variability,
                randomness = randomness,
                players_per_team = players_per_team,
                group_captain = group_captain,
                no_offense_vs_defense = no_offense_vs_defense,
                no_team_with_captain = no_team_with_captain,
                exclude_low = exclude_low,
                quickStacks = quickStacks.ToList(),
                nflQuickStacks = new Dictionary<string, NFLQuickStackObject>(nflQuickStacks),
            };
            // Without a slate there is no key to write under, so nothing is saved.
            if (currentSlate != null)
            {
                DataManager.Instance.SettingsManager.Write(SlateDataSettingsKey + currentSlate.importId, save);
            }
            // The write is synchronous; the completed task only fits the async callers.
            return Task.CompletedTask;
        }

        /// <summary>whether the team is left out of the lineups: all its players are excluded.</summary>
        public bool checkTeam(string hashtag)
        {
            var team = optimalList.Where(proj => proj.getTeamHashTag() == hashtag).ToList();
            // A team with no players in the pool answers false.
            return team.Count > 0 && team.All(excludedPlayers.Contains);
        }

        /// <summary>excludes or includes again all the players of a team.</summary>
        public void updateTeam(string hashtag, bool exclude)
        {
            foreach (var proj in optimalList.Where(proj => proj.getTeamHashTag() == hashtag).ToList())
            {
                if (exclude)
                {
                    excludePlayer(proj);
                }
                else
                {
                    // Including a team again only lifts exclusions; locks and likes that
                    // excludePlayer removed are not restored.
                    excludedPlayers.Remove(proj);
                }
            }
        }

        /// <summary>the rules' max exposure for every player whose own max was not set.</summary>
        public void setMaxExposure()
        {
            foreach (var proj in optimalList.Where(proj => !proj.hasChangedMax))
            {
                // The max never falls below the player's own min: with max_exposure 30 and
                // minLiked 50, maxLiked becomes 50.
                proj.maxLiked = System.Math.Max(max_exposure, proj.minLiked);
            }
        }

        public void ExcludeLowProjections()
        {
            // The flag is saved with the slate data.
            exclude_low = true;
            // Below 5 projected points on the current site counts as low; locked players are kept.
            foreach (var proj in optimalList.Where(proj => proj.getProjection(currentSite) < 5 && !lockedPlayers.Contains(proj)).ToList())
            {
                excludePlayer(proj);
            }
        }

        /// <summary>leaves in the pool only the players of the expert lists (and the locked ones).</summary>
        public void excludeAllExceptFilters()
        {
            // With no expert lists loaded, every unlocked player is excluded.
            foreach (var proj in optimalList.Where(proj => !filterLists.Any(list => list.Contains(proj)) && !lockedPlayers.Contains(proj)).ToList())
            {
                excludePlayer(proj);
            }
        }

        public void setProjectionSource(int slot)
        {
            projectionSourceSlot = slot;
        }

        /// <summary>
        /// the optimizer request: the pool with each player's positions, salary and projection on the site, the slots,
        /// the cap, the locked and excluded players and teams, the rules, and how many lineups to build.
        /// </summary>
        public string formatOptimal(ISport sport, ISite site, int randomness, int numLineups, bool multi)
        {
            // The randomness and numLineups parameters are sent, not the fields of the same names.
            var request = new LBObject
            {
                site = site.Id,
                sport = sport.Hashtag.ToLower(),
                slate = currentSlate?.importId,
                salaryCap = salaryTotal,
                slots = slots.Select(slot => new LBSlots { posName = slot.posName, posOpts = slot.posOpts }).ToList(),
                players = optimalList.Select(proj => new LBPlayer
                {
                    id = proj.player.id,
                    positions = proj.schedule.GetPositionArray(site.Id).ToList(),
                    salary = (long)proj.schedule.GetSalaryFloatForSlate(site.Id, currentSlate?.importId),
                    projection = proj.getProjection(site.Id),
                    team = proj.getTeamHashTag(),
                    opponent = proj.getOpponentHashTag(),
                    minExposure = multi ? proj.minLiked : 0,
                    maxExposure = multi ? proj.maxLiked : 100,
                }).ToList(),
                locked = lockedPlayers.Select(proj => proj.player.id).ToList(),
                excluded = excludedPlayers.Select(proj => proj.player.id).ToList(),
                playersPerTeam = players_per_team,
                randomness = randomness,
                uniquePlayers = multi ? variability : 0,
                noOffenseVsDefense = no_offense_vs_defense,
                quickStacks = multi ? quickStacks.ToList() : new List<QuickStack>(),
                nflQuickStacks = multi ? nflQuickStacks.Values.Where(stack => stack.enabled && stack.slateid == currentSlate?.importId).ToList() : new List<NFLQuickStackObject>(),
                numLineups = numLineups,
                outputCount = System.Math.Min(numLineups, 5),
                lineups = new List<LBLineups>(),
            };
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>puts the optimizer's first lineup into the slots, all its players locked; false when it sent none.</summary>
        public bool parseLineup(string json)
        {
            // Only the first lineup of the answer is used.
            var lineup = JsonConvert.DeserializeObject<LBResult>(json)?.lineups?.FirstOrDefault();
            var picks = lineup?.positions?.Select(pos => (pos, proj: optimalList.FirstOrDefault(proj => proj.player.id == pos.player))).ToList();
            // The check comes before clearLineup, so a lineup naming any player missing from the
            // pool leaves the current slots untouched.
            if (picks == null || picks.Count == 0 || picks.Any(pick => pick.proj == null))
            {
                return false;
            }
            clearLineup();
            foreach (var (pos, proj) in picks)
            {
                // The slot with the same name is tried first, then any fitting open slot; a player
                // who gets neither is skipped, yet the result is still true.
                var slot = current_slots.FirstOrDefault(s => s.proj == null && s.posName == pos.posName) ?? OpenSlotFor(proj);
                if (slot != null)
                {
                    slot.proj = proj;
                    lockedPlayers.Add(proj);
                }
            }
            return true;
        }

        /// <summary>the CSV service's request: per lineup its slot names and each player's site id (for this slate) and name.</summary>
        public string getCSV(ISport sport, ISite site, List<List<IProjection>> lineups, List<List<string>> positions)
        {
            // The positions are sent as given, one list of slot names per lineup, next to the
            // lineups in the same order.
            return JsonConvert.SerializeObject(new
            {
                site = site.Id,
                sport = sport.Hashtag.ToLower(),
                positions,
                lineups = lineups.Select(lineup => lineup.Select(proj => new
                {
                    id = proj.schedule.GetPlayerIdForSiteAndSlate(site.Id, currentSlate?.importId),
                    name = proj.player.first_name + " " + proj.player.last_name,
                })),
            });
        }

        /// <summary>the current lineup's players and their slot names, in slot order.</summary>
        public void getCurrentLineupForExport()
        {
            // Empty slots are skipped, and the next line filters the same way, so the players and
            // slot names stay aligned.
            currentLineupProj = current_slots.Where(slot => slot.proj != null).Select(slot => slot.proj).ToList();
            currentLineupPositions = current_slots.Where(slot => slot.proj != null).Select(slot => slot.posName).ToList();
        }

        /// <summary>listens to the live projections of a grid (one at a time): each message goes to updateProjections.</summary>
        public virtual void setupSocket(string grid_id)
        {
            // Closing first keeps only one connection open.
            closeSocket();
            socket = new ProjectionSocket();
            // The connect task is not awaited, so this returns before the connection is made;
            // messages go to updateProjections.
            _ = socket.Connect(new System.Uri("wss://api-p.fantasy-data.example/projections/" + grid_id), updateProjections);
        }

        public virtual void closeSocket()
        {
            socket?.Close();
            socket = null;
        }

        /// <summary>
        /// the site player id in a DraftKings entry cell such as "Name (12345)", or the cell itself when it has none.
        /// </summary>
        public string matchPlayer(string player)
        {
            // "Name (12345)" gives "12345"; a cell without "(", or with no ")" after it, comes
            // back trimmed.
            int open = player.IndexOf('(');
            int close = player.IndexOf(')', open + 1);
            return open >= 0 && close > open ? player.Substring(open + 1, close - open - 1) : player.Trim();
        }

        /// <summary>
        /// applies a live projections message to the player pool: removals leave it (and the lineup), updates take the
        /// place of the player everywhere he is (pool, lineup, locks, exclusions, exposures, expert lists), adds join it.
        /// </summary>
        public virtual void updateProjections(ProjectionSocketRoot proj_updates)
        {
            // One empty dictionary stands in for any section missing from the message.
            var none = new Dictionary<string, Projection>();
            foreach (var removal in (proj_updates.removals ?? none).Keys)
            {
                var gone = optimalList.FirstOrDefault(proj => proj.player?.id == removal);
                if (gone != null)
                {
                    // removePlayer frees his slot and lock; the liked and excluded lists are
                    // cleared of him next.
                    removePlayer(gone);
                    likedPlayers.Remove(gone);
                    excludedPlayers.Remove(gone);
                    optimalList.Remove(gone);
                }
            }
            foreach (var update in proj_updates.updates ?? none)
            {
                var old = optimalList.FirstOrDefault(proj => proj.player?.id == update.Key);
                // An update for a player not in the pool is treated as an add.
                if (old == null)
                {
                    optimalList.Add(update.Value);
                    continue;
                }
                // The replacement keeps the exposure range the user set on the old object.
                update.Value.minLiked = old.minLiked;
                update.Value.maxLiked = old.maxLiked;
                update.Value.hasChangedMax = old.hasChangedMax;
                // Swaps the player in place, so his position in each list is kept; only the first
                // occurrence in each list is replaced.
                foreach (var list in new[] { optimalList, lockedPlayers, likedPlayers, excludedPlayers }.Concat(filterLists))
                {
                    int index = list.IndexOf(old);
                    if (index >= 0)
                    {
                        list[index] = update.Value;
                    }
                }
                foreach (var slot in current_slots.Where(slot => slot.proj == old))
                {
                    slot.proj = update.Value;
                }
            }
            // Adds whose player id is already in the pool are skipped.
            optimalList.AddRange((proj_updates.adds ?? none).Values.Where(add => !optimalList.Any(proj => proj.player?.id == add.player?.id)));
        }
    }

    /// <summary>a slate's data file: its players, the grid id of its live projections, its experts and their picks (ids per expert).</summary>
    public class LHQSlateData
    {
        public string importId { get; set; }
        public string rg_grid { get; set; }
        public List<Projection> players { get; set; } = new List<Projection>();
        public ExpertTags expertFilters { get; set; }
        /// <summary>
        /// One list of player ids per expert; readSlateData maps these ids onto the pool.
        /// </summary>
        public List<List<string>> filters { get; set; }
    }
}
