/*
 * Turns an exported entries CSV into grouped entered lineups, writes edited lineups back in that
 * CSV layout, and relays projection updates to subscribers. parseDKEntries stores the CSV and uses
 * cleanResults to split it into rows trimmed before the instructions column. Each row becomes an
 * Entry plus slots keyed by its player ids, and rows with the same key share one EnteredLineup.
 * getManageEntryCSV depends on that state: it reuses the saved header row and pairs the i-th built
 * lineup with the i-th entered lineup. updateProjections runs the base update, then calls OnNext
 * on each observer added through Subscribe.
 */
using RestSharp;
using System.Xml.Serialization;
using System;

using System.Collections.Generic;
using System.Linq;
using JallaTra.Core.Models;
using Android.Content;

namespace JallaTra.Android
{
    public class LHQManager : JallaTra.Core.Data.LHQManager, IObservable<Core.Models.ProjectionSocketRoot>
    {
        /// <summary>
        /// This list is shared by reference with each Unsubscriber, so disposing one removes the
        /// observer from this same list.
        /// </summary>
        private List<IObserver<ProjectionSocketRoot>> observers;

        /// <summary>
        /// Built from the preferred site and sport ids read when this type is initialized, so
        /// DataManager.Manager must be usable by then.
        /// </summary>
        public static readonly LHQManager Manager = new LHQManager(DataManager.Manager.PreferredSite.Id, DataManager.Manager.PreferredSport.Id);
        public static bool isMultiBuilder { get; set; }

        private LHQManager(long site_id, long sport_id) : base(site_id, sport_id)
        {
            observers = new List<IObserver<ProjectionSocketRoot>>();
        }

        /// <summary>
        /// Rebuilds enteredLineups from scratch. Row 0 is the header that gives slot position
        /// names. Columns 0 to 3 are entry id, contest name, contest id and fee, and columns from 4
        /// onward are player cells. Parsing stops at the first exception and keeps the lineups
        /// added before it.
        /// </summary>
        public void parseDKEntries(string csv)
        {
            try
            {
                isManage = true;
                manageEntriesCsv = csv;

                enteredLineups = new List<EnteredLineup>();


                List<List<string>> parsedResults = cleanResults();

                for (int i = 1; i < parsedResults.Count; i++)
                {
                    List<string> entryArr = parsedResults[i];

                    // The fee is parsed with the invariant culture after the dollar sign is
                    // removed, so "$3.50" becomes 3.5 whatever the device locale.
                    var entry = new Entry() { id = entryArr[0], contestName = entryArr[1], contestID = entryArr[2], entryFee = Double.Parse(entryArr[3].Replace("$", ""), System.Globalization.CultureInfo.InvariantCulture) };

                    List<EntrySlot> currentSlots = new List<EntrySlot>();

                    // The key joins matched player ids with colons in column order. For example,
                    // ids 11, 22 and 33 give "11:22:33", so the same roster entered in several
                    // contests maps to one lineup.
                    String lineupKey = "";
                    for (int j = 4; j < entryArr.Count; j++)
                    {

                        IProjection proj = getProjection(entryArr[j]);
                        var matchedPlayerID = matchPlayer(entryArr[j]);

                        if (j > 4)
                        {
                            lineupKey += ":";
                        }

                        lineupKey += matchedPlayerID;

                        var thisSlot = new EntrySlot();
                        // Both sides are lowercased, so the locked marker matches in any letter
                        // case.
                        thisSlot.locked = entryArr[j].ToLower().Contains("(LOCKED)".ToLower());

                        thisSlot.positionName = parsedResults[0][j];
                        // Options come from the first slot definition whose name equals this
                        // header. posUsed is the first of the player's site positions that the
                        // slot also allows, and it stays unset when none overlap.
                        List<LBSlots> availablePositions = slots.Where(arg => arg.posName.Equals(thisSlot.positionName)).ToList();
                        if (availablePositions.Count > 0)
                        {
                            thisSlot.positionOptions = (List<string>)availablePositions[0].posOpts;

                            if (proj != null)
                            {
                                var positionsUsed = proj.schedule.GetPositionArray(currentSite).Intersect(availablePositions[0].posOpts).ToList();

                                if (positionsUsed.Count > 0)
                                {
                                    thisSlot.posUsed = positionsUsed[0];
                                }
                            }
                            else
                            {
                                thisSlot.posUsed = null;
                            }


                        }

                        thisSlot.playerId = matchedPlayerID;

                        currentSlots.Add(thisSlot);
                    }

                    EnteredLineup currentLineup = new EnteredLineup() { entries = new List<Entry>() };

                    // An existing lineup with the same key is reused so its entries accumulate.
                    // Its slots are replaced by this row's slots.
                    var lineupMatchingKey = enteredLineups.Where(arg => arg.key.Equals(lineupKey)).ToList();

                    if (lineupMatchingKey.Count > 0)
                    {
                        currentLineup = lineupMatchingKey[0];
                    }

                    currentLineup.key = lineupKey;
                    currentLineup.isRebuildable = true;
                    currentLineup.entries.Add(entry);

                    currentLineup.slots = currentSlots;
                    // The check keeps a reused lineup from being added twice.
                    if (!enteredLineups.Contains(currentLineup))
                    {
                        enteredLineups.Add(currentLineup);
                    }
                }

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Splits on Environment.NewLine, dropping empty lines, and saves the first line as the
        /// header row that getManageEntryCSV uses. Each row keeps only the columns before
        /// instructionsIndex - 1, so the column just before Instructions is dropped too; for
        /// example, Instructions at index 12 keeps columns 0 to 10. Rows with an empty first cell
        /// are skipped.
        /// </summary>
        private List<List<string>> cleanResults()
        {

            var toReturn = new List<List<string>>();

            var stringSeparators = new string[] { Environment.NewLine };
            var strings = manageEntriesCsv.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries).ToList();

            if (strings.Count > 0)
            {
                firstEntryRow = strings[0];

                List<string> nameArr = strings[0].Split(new string[] { "," }, StringSplitOptions.None).ToList();

                // Tries an exact match that includes a trailing carriage return, then the first
                // header containing Instructions. First throws if no header contains it.
                var instructionsIndex = nameArr.IndexOf("Instructions\r");

                if (instructionsIndex == -1)
                {
                    var instructionsHeader = nameArr.First(s => s.Contains("Instructions"));
                    instructionsIndex = nameArr.IndexOf(instructionsHeader);
                }

                var mapped = strings.Select(str => str.Split(new string[] { "," }, StringSplitOptions.None).ToList());
                foreach (List<string> lineup in mapped)
                {
                    if (lineup.Count > (instructionsIndex - 1))
                    {
                        lineup.RemoveRange(instructionsIndex - 1, lineup.Count - (instructionsIndex - 1));
                    }
                    if (!lineup[0].Equals(""))
                    {
                        toReturn.Add(lineup);
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Takes the text between the first "(" and the next ")", so "Jane Doe (12345)" gives
        /// "12345". It returns the first optimalList projection whose site and slate player id
        /// equals that text. With no "(", IndexOf returns -1 and the whole cell is searched for
        /// ")". With no ")", the id becomes empty.
        /// </summary>
        private IProjection getProjection(string player)
        {
            int idx = player.IndexOf("(", StringComparison.Ordinal);
            player = player.Substring(idx + 1);
            int j = player.IndexOf(")", StringComparison.Ordinal);
            player = j < 0 ? "" : player.Remove(j);

            var playerObjects = optimalList.Where(arg => player.Equals(arg.schedule.GetPlayerIdForSiteAndSlate(currentSite, currentSlate.importId))).ToList();

            if (playerObjects.Count > 0)
            {
                return playerObjects[0];
            }
            return null;
        }

        /// <summary>
        /// Output starts with the saved header row. Then, for each entered lineup i, it writes one
        /// line per entry: the entry fields followed by ",First Last (id)" for each player of built
        /// lineup i. Lines are joined with "\n", and pairing stops at the shorter of the two lists.
        /// </summary>
        public string getManageEntryCSV(List<List<IProjection>> thisLineupList)
        {
          

            String lineups = firstEntryRow ?? "";

            List<string> lineupStrings = new List<string>();
            for (int i = 0; i < thisLineupList.Count; i++)
            {
                List<IProjection> lineup = thisLineupList[i];
                String lineupString = "";
                for (int j = 0; j < lineup.Count; j++)
                {
                    var proj = lineup[j];
                    String playerString = proj.player.first_name + " " + proj.player.last_name + " (" + proj.schedule.GetPlayerIdForSiteAndSlate(currentSite, currentSlate.importId) + ")";
                    lineupString = lineupString + "," + playerString;
                }

                lineupStrings.Add(lineupString);
            }


            for (int i = 0; i < enteredLineups.Count && i < lineupStrings.Count; i++)
            {
                foreach (Entry entry in enteredLineups[i].entries)
                {
                    String entryString = entry.id + "," + entry.contestName + "," + entry.contestID + ",$" + entry.entryFee.ToString();
                    lineups = lineups + "\n" + entryString + lineupStrings[i];
                }
            }
            
            return lineups;
        }

        /// <summary>
        /// Observers are notified only after the base update returns.
        /// </summary>
        public override void updateProjections(ProjectionSocketRoot proj_updates)
        {
            base.updateProjections(proj_updates);

            Console.WriteLine("projections updated");

            EventLogger.Logger.logEvent("projections updated", null, null);
            foreach (var observer in observers)
            {
                observer.OnNext(proj_updates);
            }
        }

        /// <summary>
        /// A repeat subscription is not added twice, yet each call returns its own Unsubscriber,
        /// and disposing any of them removes the observer.
        /// </summary>
        public IDisposable Subscribe(IObserver<ProjectionSocketRoot> observer)
        {
            if (!observers.Contains(observer))
                observers.Add(observer);
            return new Unsubscriber(observers, observer);
        }
        private class Unsubscriber : IDisposable
        {
            private List<IObserver<ProjectionSocketRoot>> _observers;
            private IObserver<ProjectionSocketRoot> _observer;

            public Unsubscriber(List<IObserver<ProjectionSocketRoot>> observers, IObserver<ProjectionSocketRoot> observer)
            {
                this._observers = observers;
                this._observer = observer;
            }

            public void Dispose()
            {
                if (_observer != null) _observers.Remove(_observer);
            }
        }
    }

}
