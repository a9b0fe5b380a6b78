/*
 * Collects gameplay, menu, tutorial and settings analytics for the game. Each public Log method
 * sends an event through the analytics component, and several kinds also update counters or
 * duration lists in one in-memory AnalyticsData session object. StatisticsManager is a lazily
 * created singleton that is kept across scene loads, and Awake runs Init, which finds or creates
 * the analytics component and starts the session. When the app pauses in a debug build, the
 * session is stamped with its alive time, serialized to Base64, written to PlayerPrefs as a
 * numbered row and then cleared. Stored rows can later be pushed to a server with one GET request
 * per row, and uploaded sessions can be fetched back and decoded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Callers reach the single live component through Instance, and any further copy that wakes up
/// removes its own GameObject in Awake.
/// </summary>
public class StatisticsManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake by the first component to wake, and cleared in OnDestroy only when the
	/// component being destroyed is this one.
	/// </summary>
	private static StatisticsManager instance;

	/// <summary>
	/// Marked Serializable so that BinaryFormatter can write the whole object, including its lists
	/// and Hashtables, in Serialize.
	/// </summary>
	[Serializable]
	public class AnalyticsData {
		/// <summary>
		/// Stays false until the server answers an upload of this row with the message "Success",
		/// and rows holding true are skipped on later uploads.
		/// </summary>
		public bool IsSentToRemote;

		// Tutorial
		public int TutorialView001;
		public List<long> TutorialTime001 = new List<long>();
		public int TutorialView002;
		public List<long> TutorialTime002 = new List<long>();
		public int TutorialView003;
		public List<long> TutorialTime003 = new List<long>();

		// Menu
		public int StadiumSelectionView;
		public int CharacterSelectionView;
		/// <summary>
		/// Filled by the seconds overload of LogMenuEvent, with one entry in milliseconds per timed
		/// visit.
		/// </summary>
		public List<long> StadiumSelectionTime = new List<long>();
		public List<long> CharacterSelectionTime = new List<long>();

		// InGame Action
		public int TotalGameCount, TotalRoundCount, TotalMatchCount;
		/// <summary>
		/// Each entry is one duration in milliseconds appended by the seconds overload of
		/// LogInGameEvent, and the Average properties below turn these lists into means.
		/// </summary>
		public List<long> EachGameTime = new List<long>();
		public List<long> EachMatchTime = new List<long>();
		public List<long> EachRoundTime = new List<long>();
		/// <summary>
		/// Each action has a total plus success and failure counters. The total rises whenever the
		/// action is logged, while success and failure rise only through the overload that takes a
		/// bool.
		/// </summary>
		public int ServeCount, ServeSuccessCount, ServeFailedCount;
		public int FirstRetrieveCount, FirstRetrieveSuccessCount, FirstRetrieveFailedCount;
		public int PassCount, PassSuccessCount, PassFailedCount;
		public int NetBlockCount, NetBlockSuccessCount, NetBlockFailedCount;
		public int ShootCount, ShootSuccessCount, ShootFailedCount;

		/// <summary>
		/// Keyed by the spike type's enum name, with boxed int counts as values. L and R hold the
		/// counts for the side chosen by LogSkillEvent.
		/// </summary>
		public Hashtable SkillCountL = new Hashtable();
		public Hashtable SkillCountR = new Hashtable();

		// Others
		public long TotalAppTime;
		/// <summary>
		/// Defaults to true, so a fresh session reports both as on until LogConfigEvent records a
		/// change.
		/// </summary>
		public bool BGM = true, SFX = true;
		/// <summary>
		/// Incremented by the result overload of LogInGameEvent whatever flow key comes with the
		/// result.
		/// </summary>
		public int TotalGameWinCount, TotalGameLoseCount, TotalGameAbortCount;
		/// <summary>
		/// Keyed by the landing cell index as a string, with a boxed int hit count as the value.
		/// </summary>
		public Hashtable ballLandingPositions = new Hashtable();

		/// <summary>
		/// Resets every field in place to the value a new instance starts with, so the manager's
		/// sessionData reference stays valid. BGM and SFX go back to true, not false.
		/// </summary>
		public void Clear() {
			IsSentToRemote = false;

			BGM = true;
			SFX = true;

			TutorialTime001.Clear();
			TutorialTime002.Clear();
			TutorialTime003.Clear();
			TutorialView001 = 0;
			TutorialView002 = 0;
			TutorialView003 = 0;

			StadiumSelectionTime.Clear();
			CharacterSelectionTime.Clear();
			StadiumSelectionView = 0;
			CharacterSelectionView = 0;

			EachGameTime.Clear();
			EachMatchTime.Clear();
			EachRoundTime.Clear();
			TotalGameCount = 0;
			TotalRoundCount = 0;
			TotalMatchCount = 0;

			ServeCount = 0;
			ServeSuccessCount = 0;
			ServeFailedCount = 0;
			FirstRetrieveCount = 0;
			FirstRetrieveSuccessCount = 0;
			FirstRetrieveFailedCount = 0;
			PassCount = 0;
			PassSuccessCount = 0;
			PassFailedCount = 0;
			NetBlockCount = 0;
			NetBlockSuccessCount = 0;
			NetBlockFailedCount = 0;
			SkillCountL.Clear();
			SkillCountR.Clear();

			ShootCount = 0;
			ShootSuccessCount = 0;
			ShootFailedCount = 0;

			TotalAppTime = 0;
			TotalGameWinCount = 0;
			TotalGameLoseCount = 0;
			TotalGameAbortCount = 0;

			ballLandingPositions.Clear();
		}

		public override string ToString ()
		{
			// Builds a multi-line dump with one "name=value" per line. List fields print as
			// comma-separated milliseconds in brackets, for example [1200,3400], and Hashtables go
			// through ConvertToString.
			return "[AnalyticsData] " +
				"\nBGM=" + (BGM ? "On" : "Off") + 
				"\nSFX=" + (SFX ? "On" : "Off") + 
				"\nTutorialTime001=[" + string.Join(",", Array.ConvertAll(this.TutorialTime001.ToArray(), o => o.ToString())) +
			    "]" + "\nTutorialTime002=[" + string.Join(",", Array.ConvertAll(this.TutorialTime002.ToArray(), o => o.ToString())) +
			    "]" + "\nTutorialTime003=[" + string.Join(",", Array.ConvertAll(this.TutorialTime003.ToArray(), o => o.ToString())) +
			    "]" + "\nTutorialView001=" + TutorialView001 +
				"\nTutorialView002=" + TutorialView002 +
				"\nTutorialView003=" + TutorialView003 +

				"\nStadiumSelectionTime=[" + string.Join(",", Array.ConvertAll(this.StadiumSelectionTime.ToArray(), o => o.ToString())) +
			    "]" + "\nCharacterSelectionTime=[" + string.Join(",", Array.ConvertAll(this.CharacterSelectionTime.ToArray(), o => o.ToString())) +
			    "]" + "\nStadiumSelectionView=" + StadiumSelectionView +
				"\nCharacterSelectionView=" + CharacterSelectionView +

				"\nEachGameTime=[" + string.Join(",", Array.ConvertAll(this.EachGameTime.ToArray(), o => o.ToString())) +
			    "]" + "\nEachMatchTime=[" + string.Join(",", Array.ConvertAll(this.EachMatchTime.ToArray(), o => o.ToString())) +
			    "]" + "\nEachRoundTime=[" + string.Join(",", Array.ConvertAll(this.EachRoundTime.ToArray(), o => o.ToString())) +
			    "]" + "\nTotalGameCount=" + TotalGameCount +
				"\nTotalRoundCount=" + TotalRoundCount +
				"\nTotalMatchCount=" + TotalMatchCount +

				"\nTotalMatchCount=" + TotalMatchCount +
				"\nServeCount=" + ServeCount +
				"\nServeSuccessCount=" + ServeSuccessCount +
				"\nServeFailedCount=" + ServeFailedCount +
				"\nFirstRetrieveCount=" + FirstRetrieveCount +
				"\nFirstRetrieveSuccessCount=" + FirstRetrieveSuccessCount +
				"\nFirstRetrieveFailedCount=" + FirstRetrieveFailedCount +
				"\nPassCount=" + PassCount +
				"\nPassSuccessCount=" + PassSuccessCount +
				"\nPassFailedCount=" + PassFailedCount +
				"\nNetBlockCount=" + NetBlockCount +
				"\nNetBlockSuccessCount=" + NetBlockSuccessCount +
				"\nNetBlockFailedCount=" + NetBlockFailedCount +

				"\nShootCount=" + ShootCount +
				"\nShootSuccessCount=" + ShootSuccessCount +
				"\nShootFailedCount=" + ShootFailedCount +

				"\nTotalAppTime=" + TotalAppTime +
				"\nTotalGameWinCount=" + TotalGameWinCount +
				"\nTotalGameLoseCount=" + TotalGameLoseCount +
				"\nTotalGameAbortCount=" + TotalGameAbortCount +

				"\nballLandingPositions=" + ConvertToString(ballLandingPositions) +
				"\nSkillCountL=" + ConvertToString(SkillCountL) +
				"\nSkillCountR=" + ConvertToString(SkillCountR);
		}

		/// <summary>
		/// Prints each entry as "[key]=value" on its own line inside braces. The foreach casts
		/// every key to string, which holds for the keys this file writes. An empty table gives
		/// "{", a blank line and "}".
		/// </summary>
		private string ConvertToString(Hashtable hashTable) {
			List<string> outputs = new List<string>();
			foreach(string key  in hashTable.Keys) {
				outputs.Add("[" + key + "]=" + hashTable[key].ToString());
			}

			return "{\n" + string.Join("\n", outputs.ToArray()) + "\n}";
		}

		/// <summary>
		/// Sums the entries in a long before dividing as float, and returns 0 for an empty list
		/// instead of dividing by zero. Example: entries 1000, 2000 and 4000 give 7000 / 3 ≈
		/// 2333.33 ms. The other Average properties follow the same steps on their own list.
		/// </summary>
		public float AverageTutorialTime001 {
			get {
				long totalTime = 0;
				for (int i = 0; i < TutorialTime001.Count; i++) {
					totalTime += TutorialTime001[i];
				}

				return (TutorialTime001.Count == 0) ? 0 : (float)totalTime / (float)TutorialTime001.Count;
			}
		}

		public float AverageTutorialTime002 {
			get {
				long totalTime = 0;
				for (int i = 0; i < TutorialTime002.Count; i++) {
					totalTime += TutorialTime002[i];
				}

				return (TutorialTime002.Count == 0) ? 0 : (float)totalTime / (float)TutorialTime002.Count;
			}
		}

		public float AverageTutorialTime003 {
			get {
				long totalTime = 0;
				for (int i = 0; i < TutorialTime003.Count; i++) {
					totalTime += TutorialTime003[i];
				}

				return (TutorialTime003.Count == 0) ? 0 : (float)totalTime / (float)TutorialTime003.Count;
			}
		}

		public float AverageStadiumSelectionTime {
			get {
				long totalTime = 0;
				for (int i = 0; i < StadiumSelectionTime.Count; i++) {
					totalTime += StadiumSelectionTime[i];
				}

				return (StadiumSelectionTime.Count == 0) ? 0 : (float)totalTime / (float)StadiumSelectionTime.Count;
			}
		}

		public float AverageCharacterSelectionTime {
			get {
				long totalTime = 0;
				for (int i = 0; i < CharacterSelectionTime.Count; i++) {
					totalTime += CharacterSelectionTime[i];
				}

				return (CharacterSelectionTime.Count == 0) ? 0 : (float)totalTime / (float)CharacterSelectionTime.Count;
			}
		}

		public float AverageEachGameTime {
			get {
				long totalTime = 0;
				for (int i = 0; i < EachGameTime.Count; i++) {
					totalTime += EachGameTime[i];
				}

				return (EachGameTime.Count == 0) ? 0 : (float)totalTime / (float)EachGameTime.Count;
			}
		}

		public float AverageEachMatchTime {
			get {
				long totalTime = 0;
				for (int i = 0; i < EachMatchTime.Count; i++) {
					totalTime += EachMatchTime[i];
				}

				return (EachMatchTime.Count == 0) ? 0 : (float)totalTime / (float)EachMatchTime.Count;
			}
		}

		public float AverageEachRoundTime {
			get {
				long totalTime = 0;
				for (int i = 0; i < EachRoundTime.Count; i++) {
					totalTime += EachRoundTime[i];
				}

				return (EachRoundTime.Count == 0) ? 0 : (float)totalTime / (float)EachRoundTime.Count;
			}
		}

		/// <summary>
		/// Writes this object with BinaryFormatter into a memory stream and returns the bytes as
		/// Base64 text, which can be stored as a PlayerPrefs string and placed in a URL once
		/// escaped. The stream is closed in finally, and any serialization exception still reaches
		/// the caller.
		/// </summary>
		public string Serialize() {
			string result = string.Empty;
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

			try {
				bf.Serialize(memoryStream, this);
				memoryStream.Position = 0;
				result = Convert.ToBase64String(memoryStream.ToArray());
			} finally {
				memoryStream.Close();
			}

			return result;
		}

		/// <summary>
		/// Reverses Serialize by decoding the Base64 text and then reading the object back through
		/// a binder that limits which types may be created. Invalid Base64 or a rejected type
		/// throws to the caller, since nothing here catches it.
		/// </summary>
		public static AnalyticsData Deserialize(string data) {
			AnalyticsData result;
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			bf.Binder = new AnalyticsDataBinder();
			byte[]bytes = Convert.FromBase64String(data);
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(bytes);

			try {
				result = (AnalyticsData)bf.Deserialize(memoryStream);
			} finally {
				memoryStream.Close();
			}

			// Falls back to a fresh, empty session if the formatter returns null.
			return result ?? new AnalyticsData();
		}

		/*
		 * Only allows the types that make up analytics data to be read back
		 */
		private sealed class AnalyticsDataBinder : System.Runtime.Serialization.SerializationBinder {
			/// <summary>
			/// Resolves the recorded type from its name and assembly, then admits only
			/// AnalyticsData, List&lt;long&gt; and Hashtable. Any other type, or a name that does
			/// not resolve, raises SerializationException and stops the read.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName) {
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == typeof(AnalyticsData) || type == typeof(List<long>) || type == typeof(Hashtable))
					return type;

				throw new System.Runtime.Serialization.SerializationException("Unexpected type in analytics data: " + typeName);
			}
		}
	}

	/// <summary>
	/// Format of the UTC timestamp label sent by LogDailyRewardCollectedEvent: year-month-day, a
	/// dash, then 24-hour time.
	/// </summary>
	private const string TIME_FORMAT = "yyyy-MM-dd-HH:mm:ss";
	public static string SERVER_URL = "localhost/roll_spike"; // the local analytics server (host/path, as the url of the calls below)
	/// <summary>
	/// PlayerPrefs key holding how many session rows have been written. Rows are numbered from 0 up
	/// to this count minus one.
	/// </summary>
	private const string ROW_COUNT_KEY = "AnalyticsRowCount";
	/// <summary>
	/// Prefix of each row key, to which GenerateLocalAnalyticsID appends "_" and the row number.
	/// </summary>
	private const string ROW_ID = "AnalyticsSessionData";
	private const string ROW_SENT_ID = "AnalyticsSentRows";

	/// <summary>
	/// Baseline in seconds of Time.realtimeSinceStartup from which alive time is measured. Init
	/// sets it to 0, and both resuming from pause and each local save move it to the current time.
	/// </summary>
	private float appStartTime;
	/// <summary>
	/// Every Log method calls through this field, so Init must have run first; Awake takes care of
	/// that.
	/// </summary>
	private GoogleAnalyticsV4 analytics;
	/// <summary>
	/// Holds the current session's counters. Only Init replaces it; everywhere else it is cleared
	/// in place.
	/// </summary>
	private AnalyticsData sessionData;
	/// <summary>
	/// Makes Init run its component lookup and StartSession only once per component.
	/// </summary>
	private bool isInit = false;

	/// <summary>
	/// Creates a GameObject carrying this component when none exists. Unity runs Awake inside
	/// AddComponent for an active object, so instance is already set when the getter returns.
	/// </summary>
	public static StatisticsManager Instance {
		get {
			if (instance == null) {
				GameObject obj = new GameObject("_StatisticsManager");
				obj.AddComponent<StatisticsManager>();
			}

			return instance;
		}
	}

	/// <summary>
	/// The first component to wake becomes the instance, survives scene loads and initializes. A
	/// later component finds instance already set and destroys its whole GameObject.
	/// </summary>
	void Awake() {
		if(instance != null) {
			Destroy(this.gameObject);
			return;
		} else {
			DontDestroyOnLoad(this.gameObject);
			instance = this.GetComponent<StatisticsManager>();
			this.Init();
		}
	}

	public void Init() {
		if (isInit)
			return;

		analytics = this.GetComponent<GoogleAnalyticsV4>() ?? this.GetComponentInChildren<GoogleAnalyticsV4>();
		// When neither this object nor its children carry the component, the GAv4 prefab is loaded
		// from Resources and parented here, so it shares the singleton's lifetime across scenes.
		if(analytics == null) {
			GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Analytics/GAv4"));
			obj.transform.parent = this.transform;
			analytics = obj.GetComponent<GoogleAnalyticsV4>();
		}

		// Zero matches the origin of realtimeSinceStartup, so the first measured duration counts
		// from app start.
		appStartTime = 0;
		analytics.StartSession();
		sessionData = new AnalyticsData();

		isInit = true;
	}

	/// <summary>
	/// Only the live instance clears the static reference, so a duplicate destroyed in Awake does
	/// not null it out.
	/// </summary>
	void OnDestroy() {
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// On pause, the alive time is sent and the session is saved and cleared. On resume, the clock
	/// restarts and the session is cleared again, so counting begins afresh from the return to the
	/// foreground.
	/// </summary>
	void OnApplicationPause(bool isPaused) {
		if(isPaused) {
			LogAppDuration();
			SaveCurrentSessionToLocal(true);
		} else {
			appStartTime = Time.realtimeSinceStartup;
			sessionData.Clear();
		}
	}

	// Helper methods

	private void LogAppDuration() {
		// Seconds since appStartTime, rounded up to whole milliseconds. This runs before the save
		// on pause, because the save resets appStartTime.
		long totalTime = ConvertToMilliseconds(Time.realtimeSinceStartup - appStartTime);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Config")
		                   .SetEventAction("TotalTimeApp")
		                   .SetEventValue(totalTime));
	}

	/// <summary>
	/// Rounds up, so 1.2345 s becomes 1234.5 and then 1235 ms; the int result widens to long.
	/// </summary>
	private long ConvertToMilliseconds(float seconds) {
		return Mathf.CeilToInt(seconds * 1000);
	}

	// ********* Analytics *********

	private void LogInGameEvent(AnalyticsGameFlowEvent key) {
		// Sends, for example, "TotalGameCount" for the Game key and then raises the matching
		// counter; keys outside the three cases only send the event. This overload is private and
		// is reached only through the result overload.
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("Total" + key.ToString() + "Count"));

		switch (key) {
		case AnalyticsGameFlowEvent.Game:
			sessionData.TotalGameCount++;
			break;
		case AnalyticsGameFlowEvent.Match:
			sessionData.TotalMatchCount++;
			break;
		case AnalyticsGameFlowEvent.Round:
			sessionData.TotalRoundCount++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Drops zero or negative durations entirely, neither sending nor storing them. Example: Round
	/// with 2.5 s sends "TotalRoundTime" with value 2500 and appends 2500 to EachRoundTime.
	/// </summary>
	public void LogInGameEvent(AnalyticsGameFlowEvent key, float seconds) {
		if (seconds <= 0)
			return;

		long totalTime = ConvertToMilliseconds(seconds);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("Total" + key.ToString() + "Time")
		                   .SetEventValue(totalTime));

		switch (key) {
		case AnalyticsGameFlowEvent.Game:
			sessionData.EachGameTime.Add(totalTime);
			break;
		case AnalyticsGameFlowEvent.Match:
			sessionData.EachMatchTime.Add(totalTime);
			break;
		case AnalyticsGameFlowEvent.Round:
			sessionData.EachRoundTime.Add(totalTime);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Counts the flow event first and then the result. Example: Match with Lose sends
	/// "TotalMatchCount" and "TotalMatchLoseCount", raising TotalMatchCount and TotalGameLoseCount
	/// by one each. A result outside the three cases leaves output empty, so the second event
	/// repeats the name "TotalMatchCount".
	/// </summary>
	public void LogInGameEvent(AnalyticsGameFlowEvent key, AnalyticsGameResult result) {
		LogInGameEvent(key);

		string output = string.Empty;
		switch (result) {
		case AnalyticsGameResult.Win:
			sessionData.TotalGameWinCount++;
			output = AnalyticsGameResult.Win.ToString();
			break;
		case AnalyticsGameResult.Lose:
			sessionData.TotalGameLoseCount++;
			output = AnalyticsGameResult.Lose.ToString();
			break;
		case AnalyticsGameResult.Abort:
			sessionData.TotalGameAbortCount++;
			output = AnalyticsGameResult.Abort.ToString();
			break;
		}

		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("Total" + key.ToString() + output + "Count"));
	}

	/// <summary>
	/// Sends "{key}Count" and raises the matching total counter. This overload is private and is
	/// called only by the success overload.
	/// </summary>
	private void LogInGameEvent(AnalyticsGameplayEvent key) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction(key.ToString() + "Count"));

		switch (key) {
		case AnalyticsGameplayEvent.FirstRetrieve:
			sessionData.FirstRetrieveCount++;
			break;
		case AnalyticsGameplayEvent.NetBlock:
			sessionData.NetBlockCount++;
			break;
		case AnalyticsGameplayEvent.Pass:
			sessionData.PassCount++;
			break;
		case AnalyticsGameplayEvent.Serve:
			sessionData.ServeCount++;
			break;
		case AnalyticsGameplayEvent.Shoot:
			sessionData.ShootCount++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Example: Serve with false sends "ServeCount" and then "ServeFailedCount", raising ServeCount
	/// and ServeFailedCount by one each.
	/// </summary>
	public void LogInGameEvent(AnalyticsGameplayEvent key, bool success) {
		LogInGameEvent(key);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction(key.ToString() + (success ? "Success" : "Failed") +"Count"));

		switch (key) {
		case AnalyticsGameplayEvent.FirstRetrieve:
			if (success)
				sessionData.FirstRetrieveSuccessCount++;
			else
				sessionData.FirstRetrieveFailedCount++;
			break;
		case AnalyticsGameplayEvent.NetBlock:
			if (success)
				sessionData.NetBlockSuccessCount++;
			else
				sessionData.NetBlockFailedCount++;
			break;
		case AnalyticsGameplayEvent.Pass:
			if (success)
				sessionData.PassSuccessCount++;
			else
				sessionData.PassFailedCount++;
			break;
		case AnalyticsGameplayEvent.Serve:
			if (success)
				sessionData.ServeSuccessCount++;
			else
				sessionData.ServeFailedCount++;
			break;
		case AnalyticsGameplayEvent.Shoot:
			if (success)
				sessionData.ShootSuccessCount++;
			else
				sessionData.ShootFailedCount++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Sends "Skill{type}L" or "Skill{type}R" and adds one to that type's count in the chosen
	/// side's table.
	/// </summary>
	public void LogSkillEvent(AnalyticsSpikeEvent spikeType, bool isLeft) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("Skill" + spikeType.ToString() + (isLeft ? "L" : "R")));

		Hashtable container = isLeft ? sessionData.SkillCountL : sessionData.SkillCountR;
		if (!container.ContainsKey(spikeType.ToString()))
			container[spikeType.ToString()] = 0;

		// Counts are stored as boxed ints, seeded at 0 on first use, so this unboxing cast needs
		// every value under these keys to be an int.
		container[spikeType.ToString()] = (int)container[spikeType.ToString()] + 1;
	}

	/// <summary>
	/// Each call counts one view of the named selection screen.
	/// </summary>
	public void LogMenuEvent(AnalyticsMenuEvent key) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction(key.ToString() + "Count"));

		switch (key) {
		case AnalyticsMenuEvent.CharacterSelection:
			sessionData.CharacterSelectionView++;
			break;
		case AnalyticsMenuEvent.StadiumSelection:
			sessionData.StadiumSelectionView++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Skips non-positive durations in the same way as the in-game timing overload. Example: 3.2 s
	/// for StadiumSelection adds 3200 to StadiumSelectionTime.
	/// </summary>
	public void LogMenuEvent(AnalyticsMenuEvent key, float seconds) {
		if (seconds <= 0)
			return;

		long totalTime = ConvertToMilliseconds(seconds);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction(key.ToString() + "Time")
		                   .SetEventValue(totalTime));

		switch (key) {
		case AnalyticsMenuEvent.CharacterSelection:
			sessionData.CharacterSelectionTime.Add(totalTime);
			break;
		case AnalyticsMenuEvent.StadiumSelection:
			sessionData.StadiumSelectionTime.Add(totalTime);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The action joins the key name and the selection id, and the same view counters as the
	/// key-only overload are incremented.
	/// </summary>
	public void LogMenuEvent(AnalyticsMenuEvent key, string selectionId) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction(key.ToString() + selectionId));

		switch (key) {
		case AnalyticsMenuEvent.CharacterSelection:
			sessionData.CharacterSelectionView++;
			break;
		case AnalyticsMenuEvent.StadiumSelection:
			sessionData.StadiumSelectionView++;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Tutorial events go only to the analytics component; the tutorial fields of the session data
	/// are not touched here.
	/// </summary>
	public void LogTutorialEvent(bool isInteractive) {
		string type = isInteractive ? "Interactive" : "Static";
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Tutorial")
		                   .SetEventAction(type + "TutorialView"));
	}
	public void LogTutorialEvent(bool isInteractive, float seconds) {
		string type = isInteractive ? "Interactive" : "Static";
		// Non-positive durations are dropped before anything is sent.
		if (seconds <= 0)
			return;

		long totalTime = ConvertToMilliseconds(seconds);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Tutorial")
		                   .SetEventAction(type + "TutorialTime")
		                   .SetEventValue(totalTime));
	}

	/// <summary>
	/// Sends 1 for on and 0 for off, and the session keeps only the latest flag per setting.
	/// </summary>
	public void LogConfigEvent(AnalyticsConfigEvent key, bool on) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Config")
		                   .SetEventAction(key.ToString())
		                   .SetEventValue(on ? 1 : 0));

		switch (key) {
		case AnalyticsConfigEvent.BGM:
			sessionData.BGM = on;
			break;
		case AnalyticsConfigEvent.SFX:
			sessionData.SFX = on;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The cell index travels as the event label and as the string key of the session's count
	/// table, which is seeded at 0 like the skill tables.
	/// </summary>
	public void LogBallLandingEvent(int cellIndex) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("BallLanding")
		                   .SetEventLabel(cellIndex.ToString()));

		Hashtable container = sessionData.ballLandingPositions;
		if (!container.ContainsKey(cellIndex.ToString()))
			container[cellIndex.ToString()] = 0;
		
		container[cellIndex.ToString()] = (int)container[cellIndex.ToString()] + 1;
	}

	public void LogIAPAdsEvent()
	{
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("IAP")
		                   .SetEventAction("IAPAds"));
	}

	public void LogIAPPurchaseEvent(string productId)
	{
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("IAP")
		                   .SetEventAction("IAP-" + productId));
	}

	/// <summary>
	/// The action joins the item id and piece index; for example, item "A" piece 3 gives
	/// "ItemUnlockedA-3". The menu page name is the label.
	/// </summary>
	public void LogPuzzleUnlockEvent(string itemId, int pieceIndex, MenuPage page) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Item")
		                   .SetEventAction(string.Format("ItemUnlocked{0}-{1}", itemId, pieceIndex))
		                   .SetEventLabel(page.ToString()));
	}

	public void LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent key) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction("InventoryPurchase" + key.ToString()));
	}

	public void LogDailyRewardCollectedEvent() {
		// Using UtcNow keeps the label independent of the device's time zone.
		string dateTimeNow = DateTime.UtcNow.ToString(TIME_FORMAT);
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction("DailyRewardCollectedDateTime")
		                   .SetEventLabel(dateTimeNow));
	}

	public void LogDoubleMatchRewardEvent() {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("DoubleRewardCollectedCount"));
	}

	public void LogFBShareEvent() {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("InGame")
		                   .SetEventAction("FBShareCount"));
	}

	public void LogSlotMachinePullEvent() {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction("SlotMachinePullCount"));
	}

	public void LogRateUsEvent(RatingResponse response) {
		analytics.LogEvent(new EventHitBuilder()
		                   .SetEventCategory("Menu")
		                   .SetEventAction("RateUs" + response.ToString()));
	}

	public void LogScreen() {
		// Tags the screen with the name of the currently loaded level.
		analytics.LogScreen(Application.loadedLevelName);
	}

	public void LogScreen(string title) {
		analytics.LogScreen(title);
	}

	public void DispatchHits() {
		// Forwards to the analytics component so that queued hits are sent now.
		analytics.DispatchHits();
	}

	// ********* Local Storage and web calls *********

	/*
	 * Saves current session data to local storage
	 */
	public void SaveCurrentSessionToLocal(bool clearCurrentSession = true) {
		// Outside debug builds nothing is written to PlayerPrefs and the session is only cleared,
		// so those sessions never become local rows or uploads.
		if (!Debug.isDebugBuild) {
			sessionData.Clear();
			return;
		}

		if (sessionData == null) {
			Debug.Log("[StatisticsManager] Session has not initiated! Unable to save current session data...");
			return;
		}

		// Update the time the app was alive
		sessionData.TotalAppTime = ConvertToMilliseconds(Time.realtimeSinceStartup - appStartTime);
		// Restarting the clock makes the next saved row cover only the time after this save, so
		// alive time is not counted twice across rows.
		appStartTime = Time.realtimeSinceStartup; // reset the start time

		// Get current row count
		int rowCount = PlayerPrefs.GetInt(ROW_COUNT_KEY, 0);

		// Serialize session data
		string data = sessionData.Serialize();

		// Generate storing ID
		string id = GenerateLocalAnalyticsID(rowCount);

		// Save the data locally
		PlayerPrefs.SetString(id, data);

		// Update the row count
		rowCount++;
		// Example: with a stored count of 2, this session is written under
		// "AnalyticsSessionData_2" and the count becomes 3. Existing rows are not rewritten here.
		PlayerPrefs.SetInt(ROW_COUNT_KEY, rowCount);
		// Flushes PlayerPrefs to disk right away, so the row survives if the process ends while
		// paused.
		PlayerPrefs.Save();

		// Passing false keeps counting into the same session, so its totals appear again in the
		// next saved row.
		if (clearCurrentSession)
			sessionData.Clear(); // clear the session data
	}

	/*
	 * Sends the analytics data from local storage to remote server
	 * @param url the url of the PHP server
	 * @param includeCurrentSession whenever it should include the current session
	 */
	public void SendLocalSessionsToRemote(string url, bool includeCurrentSession, System.Action onCompleteCallback, System.Action<string> verboseReceiver = null) {
		// Runs the upload as a coroutine on this component, so it spans frames and stops if this
		// GameObject is destroyed.
		StartCoroutine(DoSendLocalSessionsToRemote(url, includeCurrentSession, onCompleteCallback, verboseReceiver));
	}

	/// <summary>
	/// Fetches sessions from the server and passes them, decoded, to the callback.
	/// </summary>
	public void GetLocalSessionsFromRemote(string url, LocalAnalyticsCallback onCompleteCallback, System.Action<string> verboseReceiver = null) {
		StartCoroutine(DoGetLocalSessionsFromRemote(url, onCompleteCallback, verboseReceiver));
	}

	/// <summary>
	/// Requests show.php under the given host and path and parses the reply as a JSON array of
	/// objects carrying "name" and "value", decoding each value through AnalyticsData.Deserialize.
	/// A transport error is reported, but any returned text is still parsed, and the callback gets
	/// an empty list when the reply is empty or not an array.
	/// </summary>
	IEnumerator DoGetLocalSessionsFromRemote(string url, LocalAnalyticsCallback onCompleteCallback, System.Action<string> verboseReceiver = null) {
		List<AnalyticsData> output = new List<AnalyticsData>();
		string _url = "http://" + url + "/show.php";  

		WWW www = new WWW(_url);
		// Waits for the request coroutine to finish before error and text are read.
		yield return StartCoroutine(new WWWRequest(www));

		if(!string.IsNullOrEmpty(www.error)) {
			Debug.Log("[StatisticsManager] " + www.error);
			if(verboseReceiver != null) verboseReceiver(www.error);
		} 
		
		if(!string.IsNullOrEmpty(www.text)) {
			if(verboseReceiver != null) verboseReceiver("Successfully received data from server at " + url);

			var sessions = MiniJSON.Json.Deserialize(www.text) as List<object>;

			if(sessions != null) {
				foreach(var entry in sessions) {
					var data = entry as Dictionary<string, object>;

					output.Add(AnalyticsData.Deserialize((string)data["value"]));
					if(verboseReceiver != null) verboseReceiver("Session " + output.Count + " from device " + data["name"]);
				}
			}
		}

		onCompleteCallback(output);
	}

	/// <summary>
	/// Optionally saves the live session as a new row first, then loads every stored row and
	/// uploads those not yet marked as sent, one request at a time. The callback runs after the
	/// loop, whether or not individual uploads succeeded.
	/// </summary>
	IEnumerator DoSendLocalSessionsToRemote(string url, bool includeCurrentSession, System.Action onCompleteCallback, System.Action<string> verboseReceiver = null) {
		if (includeCurrentSession)
			SaveCurrentSessionToLocal(true); // save current session

		Dictionary<string, AnalyticsData> localAnalyticsData;
		GetLocalAnalyticsData(out localAnalyticsData);
		foreach(string key in localAnalyticsData.Keys) {
			AnalyticsData data = localAnalyticsData[key];
			if (data.IsSentToRemote)
				continue;

			// The device's unique identifier is the name and the Base64 session is the value, both
			// URL-escaped because Base64 can contain '+', '/' and '='. The copy sent here still
			// has IsSentToRemote set to false.
			string _url = "http://" + url + "/index.php?service=SetValue&name=" + WWW.EscapeURL(SystemInfo.deviceUniqueIdentifier) + "&value=" + WWW.EscapeURL(data.Serialize());

			WWW www = new WWW(_url);
			yield return StartCoroutine(new WWWRequest(www));

			if(!string.IsNullOrEmpty(www.error)) {
				Debug.Log("[StatisticsManager] " + www.error);
				if(verboseReceiver != null) verboseReceiver(www.error);
			}

			if(!string.IsNullOrEmpty(www.text)) {
				Dictionary<string, object> dict = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
				if(dict != null && dict.ContainsKey("message")) {
					// Only an exact "Success" message marks the row and rewrites it in
					// PlayerPrefs, so failed rows are retried on the next call. A reply without a
					// "message" entry is neither reported nor marked.
					if((string)dict["message"] == "Success") {
						data.IsSentToRemote = true;
						UpdateLocalAnalyticsData(key, data);

						if(verboseReceiver != null) verboseReceiver("Successfully sent data for [" + key + "]");
					} else {
						if(verboseReceiver != null) verboseReceiver("Failed to send data for [" + key + "]");
					}
				}
			}
		}

		onCompleteCallback();
	}

	private void UpdateLocalAnalyticsData(string key, AnalyticsData data) {
		// Overwrites one existing row in place and leaves the row count unchanged.
		PlayerPrefs.SetString(key, data.Serialize());
		PlayerPrefs.Save();
	}

	/*
	 * Generation row ID for each analytic data
	 */
	private string GenerateLocalAnalyticsID(int row) {
		// Example: row 5 gives "AnalyticsSessionData_5". The same scheme is used both when writing
		// rows and when reading them back.
		return ROW_ID + "_" + row.ToString();
	}

	/*
	 * Get local session data
	 */
	private void GetLocalAnalyticsData(out Dictionary<string, AnalyticsData> result) {
		// Rebuilds every stored row from 0 to count minus 1 into a dictionary keyed by row key,
		// decoding each one. A row that fails to decode throws and ends the whole read.
		result = new Dictionary<string, AnalyticsData>();

		int rowCount = PlayerPrefs.GetInt(ROW_COUNT_KEY, 0);
		if (rowCount == 0)
			return;

		for(int i = 0; i < rowCount; i++) {
			string id = GenerateLocalAnalyticsID(i);
			string json = PlayerPrefs.GetString(id, string.Empty);
			result[id] = AnalyticsData.Deserialize(json);
		}
	}
}
