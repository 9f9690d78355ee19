/*
 * Supplies the Android app's single shared data manager. A static instance is built once from
 * string resources and fixed base addresses, then handed to the core base class along with a
 * settings store and the stock site and sport lists. It also overrides the preferred sport so the
 * choice is kept as a sport id in settings and loaded lazily on the first read.
 */
using Android.App;
using JallaTra.Android.Models;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using System.Collections.Generic;
using System.Linq;
using SharedQB;


namespace JallaTra.Android
{
    public class DataManager : JallaTra.Core.Data.DataManager 
    {
        /// <summary>
        /// A read tries three sources in order: the cached value, then the sport matching the
        /// stored id, then the first sport in Sports. If Sports is null, the result stays null and
        /// the lookup runs again on the next read; an empty, non-null list makes First throw.
        /// </summary>
        public override ISport PreferredSport
    {
        get
        {
            if (_PreferredSport == null)
            {
                var storedSportId = SettingsManager.Read<long>(__PreferredSportIdSettingsKey);
                _PreferredSport = GetSport(storedSportId) ?? Sports?.First();
            }
            return _PreferredSport;
        }
        set
        {
            // Only a different reference is stored and written, so assigning the current sport
            // again skips the settings write. The value must not be null, because its Id is read
            // for the write.
            if (value != _PreferredSport)
            {
                _PreferredSport = value;
                SettingsManager.Write(__PreferredSportIdSettingsKey, _PreferredSport.Id);
            }
        }
    }
        /// <summary>
        /// Private, so instances come only from inside this class, as Manager does. It adds nothing
        /// to the base constructor.
        /// </summary>
        private DataManager(
            IHttpClient jallaTraApiClient,
            IHttpClient s3Client,
            IHttpClient projClient,
            IHttpClient projTestClient,
            IHttpClient cvrClient,
            IHttpClient slateClient,
            IHttpClient claytonClient,
            IHttpClient rgClient,
            IHttpClient parlayClient,
            ISettingsManager settingsManager,
            IList<ISite> sitesList,
            IList<ISport> sportsList)
            : base(
                  jallaTraApiClient,
                  s3Client,
                  projClient,
                  projTestClient,
                  cvrClient,
                  slateClient,
                  claytonClient,
                  rgClient,
                  parlayClient,
                  settingsManager,
                  sitesList,
                  sportsList)
        {
        }

        private const string __PreferredSportIdSettingsKey = "DataManager.PreferredSportId";
        /// <summary>
        /// Static initializers run in textual order, so these fields are set before Manager reads
        /// them. Moving Manager above them would pass nulls. They also need Application.Context to
        /// be available when the type is first used.
        /// </summary>
        private static readonly string JallaTraBaseUri = Application.Context.GetString(Resource.String.jallatra_api_url);
        private static readonly string JallaTraApiKey = Application.Context.GetString(Resource.String.jallatra_api_key);
        private static readonly string S3BaseUri = Application.Context.GetString(Resource.String.jallatra_s3_base_url);

        /// <summary>
        /// Argument order must follow the base constructor's parameter order. All nine clients
        /// share one type, so a swap would still compile.
        /// </summary>
        public static readonly DataManager Manager = new DataManager(
            new HttpClient(JallaTraBaseUri, JallaTraApiKey),
            new HttpClient(S3BaseUri),

            new HttpClient("https://s3.amazonaws.com/json.fantasy-data.example/"),
            new HttpClient("http://json-test.fantasy-data.example/"),

            // Backup http client using s3
            new HttpClient("https://s3.amazonaws.com/ecr-backup/"),
            new HttpClient("https://api-p.fantasy-data.example/"),
            new HttpClient("http://service.fantasy-data.example/"),
            new HttpClient("https://fantasy-data.example/"),
            new HttpClient("https://parlay-api.example/"),
            new SettingsManager(),
            Core.Data.DataManager._StockSites,
            Core.Data.DataManager._StockSports
            );

    }
}
