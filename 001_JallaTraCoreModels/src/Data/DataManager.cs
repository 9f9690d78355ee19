using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// App-wide data: the services' clients, the settings, the sites and sports, the signed-in user and what they own.
    /// </summary>
    public class DataManager
    {
        const string __PreferredSiteIdSettingsKey = "DataManager.PreferredSiteId";

        public static IList<ISite> _StockSites = new List<ISite>
        {
            new Site("DraftKings", "dk", positions: JObject.Parse(
                "{'nfl':{'QB':'QB','RB1':'RB','RB2':'RB','WR1':'WR','WR2':'WR','WR3':'WR','TE':'TE','FLEX':['RB','WR','TE'],'DST':'DST'},"
                + "'mlb':{'P1':'P','P2':'P','C':'C','1B':'1B','2B':'2B','3B':'3B','SS':'SS','OF1':'OF','OF2':'OF','OF3':'OF'}}"),
                salary_caps: new Dictionary<string, long> { ["nfl"] = 50000, ["mlb"] = 50000 }) { Id = 20 },
            new Site("FanDuel", "fd", positions: JObject.Parse(
                "{'nfl':{'QB':'QB','RB1':'RB','RB2':'RB','WR1':'WR','WR2':'WR','WR3':'WR','TE':'TE','FLEX':['RB','WR','TE'],'D':'D'}}"),
                salary_caps: new Dictionary<string, long> { ["nfl"] = 60000 }) { Id = 2 },
            new Site("FantasyDraft", "fdft") { Id = 43 },
            new Site("Yahoo", "yahoo") { Id = 50 },
            new Site("SuperDraft", "superdraft") { Id = 71 },
            new Site("OwnersBox", "ownersbox") { Id = 79 },
        };

        public static IList<ISport> _StockSports = new List<ISport>
        {
            new Sport { Id = 1, Name = "NFL", Hashtag = "nfl" },
            new Sport { Id = 2, Name = "MLB", Hashtag = "mlb" },
            new Sport { Id = 3, Name = "NBA", Hashtag = "nba" },
            new Sport { Id = 4, Name = "NHL", Hashtag = "nhl" },
            new Sport { Id = 6, Name = "PGA", Hashtag = "pga" },
            new Sport { Id = 11, Name = "Esports", Hashtag = "esports" },
        };

        protected IHttpClient JallaTraApiClient, S3Client, ProjClient, ProjTestClient, CvrClient, SlateClient, ClaytonClient, RgClient, ParlayClient;

        protected ISport _PreferredSport;
        ISite _PreferredSite;

        public ISettingsManager SettingsManager { get; }

        public IList<ISite> Sites { get; }

        public IEnumerable<ISport> Sports { get; }

        public UserObject thisUser { get; set; }

        /// <summary>the app's one data manager, for the lineup builder's state (LHQManager).</summary>
        public static DataManager Instance { get; private set; }

        public DataManager(IHttpClient jallaTraApiClient, IHttpClient s3Client, IHttpClient projClient, IHttpClient projTestClient,
            IHttpClient cvrClient, IHttpClient slateClient, IHttpClient claytonClient, IHttpClient rgClient, IHttpClient parlayClient,
            ISettingsManager settingsManager, IList<ISite> sitesList, IList<ISport> sportsList)
        {
            JallaTraApiClient = jallaTraApiClient;
            S3Client = s3Client;
            ProjClient = projClient;
            ProjTestClient = projTestClient;
            CvrClient = cvrClient;
            SlateClient = slateClient;
            ClaytonClient = claytonClient;
            RgClient = rgClient;
            ParlayClient = parlayClient;
            SettingsManager = settingsManager;
            Sites = sitesList;
            Sports = sportsList;
            Instance = this;
        }

        public virtual ISport PreferredSport
        {
            get { return _PreferredSport; }
            set { _PreferredSport = value; }
        }

        public ISite PreferredSite
        {
            get
            {
                if (_PreferredSite == null)
                {
                    var storedSiteId = SettingsManager.Read<long>(__PreferredSiteIdSettingsKey);
                    _PreferredSite = Sites.FirstOrDefault(site => site.Id == storedSiteId) ?? Sites.FirstOrDefault();
                }
                return _PreferredSite;
            }
            set
            {
                _PreferredSite = value;
                SettingsManager.Write(__PreferredSiteIdSettingsKey, value?.Id ?? 0);
            }
        }

        public int CurrentPlayerSitePosition
        {
            get { return Sites.IndexOf(PreferredSite); }
        }

        public ISport GetSport(long id)
        {
            return Sports.FirstOrDefault(sport => sport.Id == id);
        }

        /// <summary>the sports the lineup builder (LHQX) serves.</summary>
        public IEnumerable<ISport> LHQXSports
        {
            get { return Sports; }
        }

        /// <summary>the esports (LOL, CS:GO, RL): one premium product covers them all (sport 11).</summary>
        public List<int> PRODUCT_MAIN_ANY_ESPORTS { get; } = new List<int> { 111, 112, 113 };

        /// <summary>the sport whose premium product the sales page shows.</summary>
        public ISport GetPremiumSport(int id)
        {
            return GetSport(id);
        }

        public ISite GetLHQXSite(long site)
        {
            return Sites.FirstOrDefault(s => s.Id == site);
        }

        /// <summary>
        /// the lineup builder's sports of the day per site: {"draftkings":["NFL",...],...}.
        /// </summary>
        public Task<string> getLHQXSports(string dateYYYYslashMMslashDD)
        {
            return S3Client.GetStringAsync("lhqx/sports/" + dateYYYYslashMMslashDD + ".json");
        }

        /// <summary>the lineup optimizer: POST an LBObject (LHQManager.formatOptimal), answers an LBResult.</summary>
        public string optimalUrl => "https://api-p.fantasy-data.example/lhqx/optimizer";

        /// <summary>the CSV service: POST the lineups (LHQManager.getCSV), answers a CSVReturnObject with the site's upload file.</summary>
        public string csvUrl => "https://api-p.fantasy-data.example/lhqx/csv";

        /// <summary>a player's news (key "players/{id}/updates"), newest first.</summary>
        public async Task<PlayerNote> getPlayerNote(string key)
        {
            var note = JsonConvert.DeserializeObject<PlayerNote>(await JallaTraApiClient.GetStringAsync(key)) ?? new PlayerNote();
            note.data.results = note.data.results.OrderByDescending(result => System.DateTime.Parse(result.date, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            return note;
        }

        /// <summary>a player's game logs in a sport; null when there are none to be had.</summary>
        public async Task<List<Gamelog>> getGameLogs(string sportHashtagLower, string xmlId)
        {
            try
            {
                return JsonConvert.DeserializeObject<List<Gamelog>>(await RgClient.GetStringAsync("gamelogs/" + sportHashtagLower + "/" + xmlId + ".json"));
            }
            catch (System.Net.Http.HttpRequestException)
            {
                return null;
            }
        }

        /// <summary>the day's games of a sport on the parlay API, each with its markets and the sims they are scored on.</summary>
        public async Task<List<ZENVOVIOParlayIQRoot>> getParlayIQ(string sportHashtagLower)
        {
            return JsonConvert.DeserializeObject<List<ZENVOVIOParlayIQRoot>>(await ParlayClient.GetStringAsync("parlayiq/" + sportHashtagLower + ".json"));
        }

        /// <summary>the day's slates of a site and sport: a JSON array of Slate.</summary>
        public Task<string> getLHQXSlates(ISite site, ISport sport)
        {
            return S3Client.GetStringAsync("lhqx/slates/" + site.Hashtag + "/" + sport.Hashtag.ToLower() + ".json");
        }

        /// <summary>a slate's players and live grid id (LHQSlateData), at the slate's slate_path.</summary>
        public Task<string> getLHQXSlateData(string slatePath)
        {
            return S3Client.GetStringAsync(slatePath);
        }

        /// <summary>
        /// the products the signed-in user owns that have not expired.
        /// </summary>
        IEnumerable<Product> OwnedProducts
        {
            get
            {
                return (thisUser?.data?.results?.user_products ?? new List<UserProduct>())
                    .Where(userProduct => userProduct.product != null && !userProduct.product.is_expired)
                    .Select(userProduct => userProduct.product);
            }
        }

        public bool hasAnyIncentives()
        {
            return OwnedProducts.Any();
        }

        public bool hasProductWithId(int productId)
        {
            return OwnedProducts.Any(product => product.id == productId);
        }

        public bool hasLHQproductBySiteAndSport(int siteId, int sportId)
        {
            return OwnedProducts.Any(product => product.site_id == siteId && product.sport_id == sportId);
        }

        public bool checkForAccessBySport(long sportId, bool isMultiBuilder)
        {
            return OwnedProducts.Any(product => product.sport_id == sportId
                && (product.site_id == null || product.site_id == PreferredSite?.Id)
                && (!isMultiBuilder || (product.name ?? "").ToLower().Contains("multi")));
        }
    }
}
