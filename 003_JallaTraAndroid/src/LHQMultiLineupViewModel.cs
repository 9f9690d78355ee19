/*
 * Generates lineups by posting an optimizer request and turns the result into the lists the lineup
 * screens observe. optimize builds the request from LHQManager settings, and getMultipleLineups
 * posts it again with the lineups received so far. It stops when the total is reached or a
 * response adds fewer than it asked for. setup then rebuilds every cached list from the final
 * response, computes exposures and publishes them. All updates go through PostValue, so these
 * methods can run on a background thread.
 */
namespace JallaTra.Android
{
	using System.Collections.Generic;
	using System.Linq;
	using global::Android.Util;
	using AndroidX.Core.View;
	using AndroidX.Lifecycle;
	using Models;
	using Newtonsoft.Json;
	using JallaTra.Core.Models;
	using static JallaTra.Core.Data.DataManager;
	using System;
	using System.Net;
	using System.IO;
	using Core.Util;

	public class LHQMultiLineupViewModel : AndroidX.Lifecycle.ViewModel
	{
		/// <summary>
		/// This caps the number of lineups asked for in each follow-up request; the first request
		/// uses the output count from the formatted request instead.
		/// </summary>
		private const int requestChunk = 5;
		public static JsonSerializerSettings DefaultSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
		};
		public MutableLiveData isLoading = new MutableLiveData(false);
		public MutableLiveData distinctPlayersLiveData = new MutableLiveData();
		public MutableLiveData multiLineupDataLiveData = new MutableLiveData();
		public MutableLiveData lineupsBuiltLiveData    = new MutableLiveData();

		public List<IProjection> allPlayers = new List<IProjection>();
		public List<IProjection>      distinctPlayers = new List<IProjection>();

		public List<List<IProjection>> lineupList = new List<List<IProjection>>();
		public List<List<string>>      positionList = new List<List<string>>();

		public void AddExposureData(List<IProjection> playerExposures)
		{
			var data = new PlayerExposures
			{
				playerExposures = playerExposures
			};
			distinctPlayersLiveData.PostValue(data);
		}
		public void AddMultiLineupData(List<MultiLineupType> multiLineupData)
		{
			if (multiLineupData == null)
			{
				return;
			}

			var data = new MultiLineup
			{
				multiLineupData = multiLineupData
			};
			multiLineupDataLiveData.PostValue(data);
		}

		/// <summary>
		/// Nulling both JSON strings is the signal the fragment uses to start a fresh optimization;
		/// the emptied lists are then posted so observers clear.
		/// </summary>
		public void ClearAllData()
		{
			distinctPlayers.Clear();
			multiLineupData.Clear();
			mLineupListJson = null;
			mPositionListJson = null;

			AddExposureData(distinctPlayers);
			AddMultiLineupData(multiLineupData);
		}

		public List<MultiLineupType> multiLineupData = new List<MultiLineupType>();

		public  string                               mPositionListJson            = "";
		public  string                               mLineupListJson              = "";
		private string                               distinctData                 = "";
		public  List<double>                         projectedPointsList          = new List<double>();
		public  List<long>                           salaryList                   = new List<long>();
		public  string                    mCsvLineupsString      = "";
		public  string mCurrentFilename      = "";

		private void setup(string optimizedString)
		{
			ClearAllData();
			lineupList.Clear();
			positionList.Clear();
			allPlayers.Clear();
			projectedPointsList.Clear();
			salaryList.Clear();

			// lineupCount is taken before any reordering and is the denominator for the exposure
			// percentages below.
			var lbResult = JsonConvert.DeserializeObject<LBResult>(optimizedString, LHQMultiLineupViewModel.DefaultSerializerSettings);
			var lineupCount = lbResult.lineups.Count;

			// Unless isManage is set, lineups are ordered by projected points, highest first, so
			// header index 1 is the top-scoring lineup.
			if (!LHQManager.Manager.isManage)
			{
				lbResult.lineups = lbResult.lineups.OrderByDescending(arg => arg.projPts).ToList();
			}

			for (var i = 0; i < lbResult.lineups.Count; i++)
			{
				var lineup = lbResult.lineups[i];
				var header = new Header
				{
					lineup = lineup,
					index = i + 1,
					ObjType = (int)MultiLineupType.ObjectType.Header,
				};
				// multiLineupData is flat: each header is followed by the projection items of its
				// lineup.
				multiLineupData.Add(header);
				var projList = new List<IProjection>();
				var posList = new List<string>();
				foreach (var pos in lineup.positions)
				{
					List<IProjection> projs;
					// Positions match by player id as text. With a multiplier, showdown entries
					// whose showdownid plus lower-cased showdownType equals the position's player
					// are appended, so several entries can match and only the first is used.
					if (!LHQManager.Manager.hasMultiplier)
					{
						projs = LHQManager.Manager.optimalList.Where(proj => (proj.player.id + "").Equals(pos.player)).ToList();
					}
					else
					{
						projs = LHQManager.Manager.optimalList.Where(proj => (proj.player.id + "").Equals(pos.player)).ToList();
						projs.AddRange(LHQManager.Manager.optimalList.Where(proj2 => proj2.isShowdown && pos.player.Equals(proj2.showdownid + proj2.showdownType.ToLower())).ToList());
					}

					// Positions with no match are dropped from both lists, which keeps posList and
					// projList the same length and order.
					if (projs.Count > 0)
					{
						var proj  = projs[0];
						posList.Add(pos.posName);
						projList.Add(proj);
						var playerItem = new ProjectionItem
						{
							projection = proj,
							ObjType = (int)MultiLineupType.ObjectType.Projection,
						};
						multiLineupData.Add(playerItem);
						allPlayers.Add(proj);
					}
				}
				lineupList.Add(projList);
				positionList.Add(posList);
				var totalSalary = LHQManager.Manager.salaryTotal;
				// This stores the salary left under the site total; for example, a total of 50000
				// and a lineup salary of 49200 gives 800.
				salaryList.Add(totalSalary - lineup.salary);
				projectedPointsList.Add(lineup.projPts);
			}

			// Appearances are counted by player id and showdown type across all lineups, and
			// percentages truncate, so 3 of 20 lineups gives 15 and 1 of 3 gives 33.
			distinctPlayers = allPlayers.Distinct().ToList();
			foreach (var proj in distinctPlayers)
			{
				var appearances = allPlayers.Where(proj2 => proj2.player.id == proj.player.id && proj2.showdownType == proj.showdownType).ToList();
				proj.percentExposure = (int) (((double) appearances.Count / lineupCount) * 100);
				proj.lineupCount = appearances.Count;
			}

			distinctPlayers = distinctPlayers.OrderByDescending(arg => arg.percentExposure).ToList();

			distinctData          = JsonConvert.SerializeObject(distinctPlayers, LHQMultiLineupViewModel.DefaultSerializerSettings);

			mLineupListJson          = JsonConvert.SerializeObject(lineupList, LHQMultiLineupViewModel.DefaultSerializerSettings);
			mPositionListJson        = JsonConvert.SerializeObject(positionList, LHQMultiLineupViewModel.DefaultSerializerSettings);

			AddExposureData(distinctPlayers);
			AddMultiLineupData(multiLineupData);

			SetIsLoading(false);
		}

		private void SetIsLoading(bool isLoading)
		{
			this.isLoading.PostValue(isLoading);
		}

		/// <summary>
		/// This blocks on network calls, so callers run it on a background task; loading is set
		/// first so the progress bar appears before the request goes out.
		/// </summary>
		public void optimize()
		{
			SetIsLoading(true);
			var optimalString = LHQManager.Manager.formatOptimal(DataManager.Manager.PreferredSport, DataManager.Manager.PreferredSite, LHQManager.Manager.randomness, LHQManager.Manager.num_lineups, true);
			
			var sendObject = JsonConvert.DeserializeObject<LBObject>(optimalString);
			getMultipleLineups(sendObject, LHQManager.Manager.num_lineups, 0, sendObject.outputCount);
	}

		/// <summary>
		/// outputCount is the total wanted, currentLineups is the count before this request, and
		/// currentRequest is how many this request asked for.
		/// </summary>
		private void getMultipleLineups(LBObject sendObject, long outputCount, long currentLineups, long currentRequest)
		{
			Log.Info(Class.SimpleName, "getting multiple lineups");
			var req = JsonConvert.SerializeObject(sendObject);
			var httpRequest = (HttpWebRequest)WebRequest.Create(DataManager.Manager.optimalUrl);
			httpRequest.ContentType = "application/json";
			httpRequest.Method = "POST";
			using (var streamWriter = new StreamWriter(httpRequest.GetRequestStream()))
			{
				streamWriter.Write(req);
				streamWriter.Flush();
				streamWriter.Close();
			}
			Log.Info(Class.SimpleName, "req = " + httpRequest.RequestUri);
			try
			{
				using (var streamReader = new StreamReader((httpRequest.GetResponse() as HttpWebResponse)?.GetResponseStream()))
				{
					var resultString = streamReader.ReadToEnd();
					if (resultString.Equals(""))
					{
						return;
					}
					var result = JsonConvert.DeserializeObject<LBResult>(resultString, DefaultSerializerSettings);
					if (result != null)
					{
						var lineupsCount = result.lineups.Count;
						lineupsBuiltLiveData.PostValue(new Java.Lang.Integer(lineupsCount));
						// The response is treated as holding every lineup so far. With 20 wanted
						// in chunks of 5, counts of 5 and 10 continue and 20 stops; a step from 10
						// to 12 after asking for 5 also stops, and setup uses those 12.
						if (lineupsCount == outputCount || (lineupsCount - currentLineups) < currentRequest)
						{
							if (!resultString.Equals(""))
							{
								setup(resultString);
							}
						}
						else
						{
							//Have to build more lineups
							sendObject.lineups    = result.lineups;
							// For example, 20 wanted with 17 built asks for 3 rather than 5.
							var remainingLineups = outputCount - lineupsCount;
							var outputAmount      = remainingLineups < requestChunk ? remainingLineups : requestChunk;
							sendObject.outputCount = outputAmount;
							Log.Info(Class.SimpleName, "remaining lineups: " + remainingLineups);
							Log.Info(Class.SimpleName, "outputCount: " + outputCount);
							Log.Info(Class.SimpleName, "current lineups : " + lineupsCount);
							getMultipleLineups(sendObject, outputCount, lineupsCount, outputAmount);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Failures while reading or parsing the response are logged and end the run with
				// loading off; setup is skipped, so the lists keep whatever they held before.
				EventLogger.Logger.logEvent(Logging.GetStackTrace(e, Class.SimpleName));
				SetIsLoading(false);
			}
		}
  }
}
