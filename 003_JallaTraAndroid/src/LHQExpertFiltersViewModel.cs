/*
 * Builds the observable state for an expert-filter lineup screen from the shared LHQManager
 * singleton, and lets the screen change that state. Init copies the manager's filter lists, expert
 * tags, slots and locked players into the view model. The mutating methods (exclude, add, remove
 * liked) change the manager first and then re-post included/excluded players and slots.
 * UpdateSortAndPosition recomputes the visible player pool from the manager's optimal list using
 * the current PlayerPoolSortParams. OnNext re-runs that computation on the main thread whenever
 * the projection socket pushes a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Hardware.Camera2.Params;
using Android.Util;
using AndroidX.Lifecycle;
using Java.Util.Functions;
using Newtonsoft.Json;
using JallaTra.Android.Models;
using JallaTra.Core.Models;
using JallaTra.Core.Models.tracking;

namespace JallaTra.Android
{
    /// <summary>
    /// Observes ProjectionSocketRoot pushes through IObserver so live projection changes can
    /// refresh the player pool.
    /// </summary>
    public class LHQExpertFiltersViewModel : LHQBuilderViewModel, System.IObserver<ProjectionSocketRoot>
    {
        /// <summary>
        /// Carries a Slots wrapper around the manager's current slots, posted by SetSlots.
        /// </summary>
        public MutableLiveData observableSlots = new MutableLiveData();
        /// <summary>
        /// Carries an IncludedPlayers wrapper whose list is the manager's lockedPlayers.
        /// </summary>
        public MutableLiveData includedPlayers = new MutableLiveData();
        public MutableLiveData excludedPlayers = new MutableLiveData();
        /// <summary>
        /// Holds a PlayerPool wrapper; it is written with SetValue, so writes must happen on the
        /// main thread.
        /// </summary>
        public MutableLiveData fullPlayerPool = new MutableLiveData();
        /// <summary>
        /// Starts with default sort params so GetSortParams normally reads a real value rather than
        /// its fallback.
        /// </summary>
        public MutableLiveData playerPoolSort = new MutableLiveData(new PlayerPoolSortParams());
        /// <summary>
        /// One projection list per expert filter, indexed by currentFilter; refreshed from the
        /// manager on every Init.
        /// </summary>
        private List<List<IProjection>> filters { get; set; }

        private IDisposable unsubscriber;
        /// <summary>
        /// Compared against the manager's projectionSourceSlot by SetProjectionSource and re-posted
        /// only when they differ.
        /// </summary>
        public MutableLiveData projectionSource = new MutableLiveData(new Java.Lang.Integer(300));

        private ExpertTags expertsTags { get; set; }
        public List<LHQSlots> slots { get; private set; }
        public List<IProjection> lockedPlayers { get; private set; }
        /// <summary>
        /// Index into filters and into expertsTags.experts; may equal filters.Count when no filter
        /// has projections.
        /// </summary>
        public bool isFirstVisit = true;
        public int currentFilter;
        public string lineupJson;
        public string positionJson;
        /// <summary>
        /// Serializes with camelCase property names for the lineup and position JSON.
        /// </summary>
        public static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Must run before the filter, expert and slot accessors, because it refreshes the
        /// references they read from the manager; UpdateLiveData calls it first for that reason.
        /// </summary>
        public void Init()
        {
            LHQManager.Manager.setCurrentLineup(true);

            LHQManager.Manager.Subscribe(this);
            expertsTags = LHQManager.Manager.expertFilters;
            filters = LHQManager.Manager.filterLists;

            slots = LHQManager.Manager.current_slots;
            lockedPlayers = LHQManager.Manager.lockedPlayers;
        }


        /// <summary>
        /// A null LiveData value makes the nullable comparison unequal, so the first call always
        /// posts; for example, if the stored value is 300 and the manager slot is 300, nothing is
        /// posted.
        /// </summary>
        public void SetProjectionSource()
        {
            if ((projectionSource.Value as Java.Lang.Integer)?.IntValue() != LHQManager.Manager.projectionSourceSlot)
            {
                projectionSource.PostValue(new Java.Lang.Integer((int)LHQManager.Manager.projectionSourceSlot));
            }
        }


        /// <summary>
        /// Keeps the disposable returned by the observable so Unsubscribe can detach this observer
        /// later.
        /// </summary>
        public virtual void Subscribe(System.IObservable<ProjectionSocketRoot> observable)
        {
            unsubscriber = observable.Subscribe(this);
        }
        public virtual void Unsubscribe()
        {
            unsubscriber.Dispose();
        }

        /// <summary>
        /// Leaves currentFilter at the first non-empty filter; for sizes [0, 0, 5] it ends at 2,
        /// and for [0, 0] it ends at 2, which is one past the end.
        /// </summary>
        public void FindFirstFilterWithProjections()
        {
            currentFilter = 0;
            foreach (List<IProjection> filter in filters)
            {
                if (filter.Count > 0)
                {
                    break;
                }
                currentFilter += 1;
            }
        }

        /// <summary>
        /// An out-of-range index returns an empty list instead of throwing, which covers the
        /// one-past-the-end value that FindFirstFilterWithProjections can leave.
        /// </summary>
        public List<IProjection> GetCurrentExpertsProjections()
        {
            if (currentFilter >= filters.Count)
            {
                return new List<IProjection>();
            }
            if (filters != null)
            {
                if (filters?[currentFilter] != null)
                {
                    return filters?[currentFilter];
                }
                return new List<IProjection>();
            }
            return new List<IProjection>();
        }

        public List<List<IProjection>> GetAllExpertFilters()
        {
            return filters;
        }


        public void SetSlots()
        {
            Slots _slots = new Slots
            {
                slots = LHQManager.Manager.current_slots
            };
            observableSlots.PostValue(_slots);
        }
        /// <summary>
        /// With no argument, the pool is the manager's optimal list minus excluded players;
        /// UpdateSortAndPosition passes its own filtered and sorted list instead.
        /// </summary>
        public void SetPlayerPool(List<IProjection> projections = null)
        {
            PlayerPool pool = new PlayerPool();

            if (projections == null)
            {
                pool.playerPool = LHQManager.Manager.optimalList.Except(LHQManager.Manager.excludedPlayers).ToList();
            }
            else
            {
                pool.playerPool = projections;
            }
            fullPlayerPool.SetValue(pool);
        }


        /// <summary>
        /// Returns null when no pool has been set yet.
        /// </summary>
        public List<IProjection> GetPlayerPool()
        {
            var pool = fullPlayerPool.Value as PlayerPool;
            return pool?.playerPool;
        }


        /// <summary>
        /// Order matters: Init refreshes references first, zero projections are removed before the
        /// pool is rebuilt from optimalList, and the sort runs last using the currently stored
        /// params.
        /// </summary>
        public void UpdateLiveData()
        {
            Init();
            LHQManager.Manager.RemoveZeroProjections();
            SetIncludedPlayers();
            SetExcludedPlayers();

            var sortParams = GetSortParams();
            UpdateSortAndPosition(sortParams);
        }


        /// <summary>
        /// Publishes lockedPlayers, so the liked-player and add flows both refresh observers
        /// through this one list.
        /// </summary>
        public void SetIncludedPlayers()
        {
            IncludedPlayers _includedPlayers = new IncludedPlayers
            {
                includedPlayers = LHQManager.Manager.lockedPlayers
            };
            includedPlayers.PostValue(_includedPlayers);
        }

        private void SetExcludedPlayers()
        {
            ExcludedPlayers _excludedPlayers = new ExcludedPlayers
            {
                excludedPlayers = LHQManager.Manager.excludedPlayers
            };
            excludedPlayers.PostValue(_excludedPlayers);
        }


        /// <summary>
        /// Returns null when experts is missing or when currentFilter is not below its count,
        /// because the lifted comparison with a null count is false.
        /// </summary>
        public Expert GetCurrentExpert()
        {
            return currentFilter < expertsTags?.experts?.Count ? expertsTags?.experts?[currentFilter] : null;
        }

        /// <summary>
        /// Each mutator changes manager state first, then re-posts the derived LiveData so
        /// observers see the updated lists and slots.
        /// </summary>
        public void ExcludePlayer(IProjection projection)
        {
            LHQManager.Manager.excludePlayer(projection);
            SetExcludedPlayers();
            SetSlots();
        }

        public void RemoveLikedPlayer(IProjection proj)
        {
            LHQManager.Manager.likedPlayers.Remove(proj);
            SetIncludedPlayers();
            SetSlots();
        }


        public void AddPlayer(IProjection projection)
        {
            LHQManager.Manager.addPlayer(projection);
            SetIncludedPlayers();
            SetSlots();
        }

        public bool CheckForPlayerSlot(IProjection projection)
        {
            return LHQManager.Manager.checkForSlotForPlayer(projection);
        }

        /// <summary>
        /// getCurrentLineupForExport must run first, since the following lines read
        /// currentLineupProj and currentLineupPositions from the manager.
        /// </summary>
        public void RetrieveSavedLineups()
        {
            LHQManager.Manager.getCurrentLineupForExport();
            var newLineupList = new List<List<IProjection>>();
            var newLineupPositionList = new List<List<string>>();
            newLineupList.Add(LHQManager.Manager.currentLineupProj);
            newLineupPositionList.Add(LHQManager.Manager.currentLineupPositions);

            // Wraps the single lineup in an outer list, so the JSON is an array holding one lineup
            // array.
            this.lineupJson = JsonConvert.SerializeObject(newLineupList, DefaultSerializerSettings);
            this.positionJson = JsonConvert.SerializeObject(newLineupPositionList, DefaultSerializerSettings);
        }


        /// <summary>
        /// Filters, searches and sorts the pool in that order, then stores the result through
        /// SetPlayerPool.
        /// </summary>
        public void UpdateSortAndPosition(PlayerPoolSortParams sortParams)
        {
            var position = sortParams.positionFilter;
            var search = sortParams.query;
            var sort = sortParams.sortType;

            var projectionsRemaining = new List<IProjection>();

            // "ALL" skips position filtering and keeps every non-excluded player in the optimal
            // list.
            if (position.Equals("ALL"))
            {
                projectionsRemaining = LHQManager.Manager.optimalList.Except(LHQManager.Manager.excludedPlayers).ToList();

            }
            else
            {
                // Otherwise the filter is matched case-insensitively against slot names, and the
                // first matching slot's posOpts are each used as a position substring.
                var slots = LHQManager.Manager.current_slots.Where(arg => arg.posName.ToLower().Equals(position.ToLower())).ToList();
                if (slots.Count > 0)
                {
                    foreach (var pos in slots[0].posOpts)
                    {
                        List<IProjection> projections = LHQManager.Manager.optimalList
                            .Where(proj => proj.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Contains(pos)).ToList()
                            .Except(LHQManager.Manager.excludedPlayers)
                            .ToList();
                        projectionsRemaining.AddRange(projections);
                    }
                }
                else
                {
                    // When no slot has that name, the raw filter text itself is matched as a
                    // substring of each player's position string.
                    projectionsRemaining = LHQManager
                        .Manager.optimalList
                        .Where(proj => proj.schedule.GetPositionString(DataManager.Manager.PreferredSite.Id).Contains(position))
                        .ToList()
                        .Except(LHQManager.Manager.excludedPlayers)
                        .ToList();
                }
            }

            // A player whose position string contains more than one of the slot's options is added
            // once per option, so duplicates are removed here.
            projectionsRemaining = projectionsRemaining.Distinct().ToList();
            // Search is a case-insensitive substring match on first name, last name, "first last"
            // and team hashtag; a query spanning first and last name only matches through the
            // combined form.
            if (search != null && !search.Equals(""))
            {
                projectionsRemaining = projectionsRemaining
                .Where(proj => proj.player.first_name.ToLower().Contains(search.ToLower())
                        || proj.player.last_name.ToLower().Contains(search.ToLower())
                        || (proj.player.first_name.ToLower() + " " + proj.player.last_name.ToLower()).Contains(search.ToLower())
                        || proj.getTeamHashTag().ToLower().Contains(search.ToLower()))
                .ToList();
            }

            // Sort codes 0 to 6 each pick a descending metric, except 5; any other value leaves
            // the list in filter order.
            switch (sort)
            {
                case 0:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId)).ToList();
                    break;
                case 1:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.projection).ToList();
                    break;
                case 2:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.ptsPerSalary).ToList();
                    break;
                case 3:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.getRGValue(DataManager.Manager.PreferredSite.Id, DataManager.Manager.PreferredSport.Id)).ToList();
                    break;
                case 4:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.getOwnership(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
                // Groups by the player's own team hashtag: home when the parsed team_id equals the
                // home team id, otherwise away. Within each team, players are ordered by salary
                // from highest to lowest.
                case 5:
                    projectionsRemaining = projectionsRemaining
                                                                .OrderBy(o => (long.Parse(o.player.team_id) == o.schedule.team_home.id) ? o.schedule.team_home.hashtag : o.schedule.team_away.hashtag)
                                                                .ThenByDescending(arg => arg.schedule.GetSalaryFloatForSlate(DataManager.Manager.PreferredSite.Id, LHQManager.Manager.currentSlate.importId)).ToList();

                    break;
                case 6:
                    projectionsRemaining = projectionsRemaining.OrderByDescending(o => o.getSmash(DataManager.Manager.PreferredSite.Id)).ToList();
                    break;
            }
            SetPlayerPool(projectionsRemaining);
        }

        /// <summary>
        /// Falls back to default params when the stored value is missing or is not
        /// PlayerPoolSortParams.
        /// </summary>
        public PlayerPoolSortParams GetSortParams()
        {
            return playerPoolSort.Value as PlayerPoolSortParams ?? new PlayerPoolSortParams();
        }

        /// <summary>
        /// Logs each added, removed and updated key, then recomputes the pool.
        /// </summary>
        public void OnNext(ProjectionSocketRoot value)
        {
            if (value.adds.Count >= 0)
            {
                var adds = value.adds.ToList();
                foreach (var playerId in adds)
                {
                    Console.WriteLine($"OnNext: add {playerId.Key}");

                    EventLogger.Logger.logEvent("on_next_add_" + playerId.Key, null);

                }
            }
            if (value.removals.Count >= 0)
            {
                var removals = value.removals.ToList();
                foreach (var playerId in removals)
                {
                    Console.WriteLine($"OnNext: remove {playerId.Key}");
                    EventLogger.Logger.logEvent("on_next_remove_" + playerId.Key, null);
                }
            }

            if (value.updates.Count >= 0)
            {
                var updates = value.updates.ToList();
                foreach (var update in updates)
                {
                    Console.WriteLine($"OnNext: update {update.Key}");
                    EventLogger.Logger.logEvent("on_next_update_" + update.Key, null);

                }
            }

            Console.WriteLine("OnNext");
            EventLogger.Logger.logEvent("OnNext", null);
            // Sort params are read when the push arrives, and the recompute is posted to the main
            // looper because SetPlayerPool uses SetValue, which must run on the main thread.
            var sortParams = GetSortParams();
            new global::Android.OS.Handler(global::Android.OS.Looper.MainLooper).Post(() => UpdateSortAndPosition(sortParams));

        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }
    }

}
