/*
 * Keeps local game progress and settings in step with a Google Play Games saved-game snapshot. A
 * single persistent component wraps the live GameDataManager objects in a GameDataWrapper. The
 * wrapper serializes them to JSON for upload and parses downloaded JSON back into a fresh wrapper.
 * PullFromRemote and PushToRemote each run a coroutine that advances one step per frame when
 * asynchronous callbacks set shared flags. A pull signs in, loads the newest snapshot, compares it
 * with local data and either applies it or asks the player through dialogs. The cached snapshot
 * metadata is the shared state that gates a push, the pause-time auto-save and
 * HadSuccessfullyCloudSynced, so a pull has to store it first.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using Galretix.Framework.Data;
using Galretix.Framework.Util;
using System;
using LitJson;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/**
 * Cloud save manager for saving games through Google Play Games snapshot services. This manager is an interface that
 * will let you save, open and merge games. It manages the connection between client and server as well, so it's more
 * or less self-contained.
 * 
 * If the application has been suspended for quite some time, the game will pull from the cloud when it resumes.
 * This will bridge any conflicts from what is in the cloud, to what is in here.
 * 
 * Because of busy threads, there is an 'isProcessing' bool which will determine if a push/pull/save/load thread is
 * occuring at that moment. If so, the auto-saving on suspension will simply be disabled.
 */
public class CloudSaveManager : MonoBehaviour
{
	/// <summary>
	/// Carries one snapshot's payload: a format version plus progress and config objects. LitJson
	/// serializes its public fields in ToJson, and Deserialize reads the same property names back
	/// by hand.
	/// </summary>
	public class GameDataWrapper
	{
		public int VersionCode;
		public GameProgress GameProgress;
		public GameConfig GameConfig;

		/// <summary>
		/// Starts with default progress and config, so a parsed save that lacks either section
		/// still yields usable objects.
		/// </summary>
		public GameDataWrapper()
		{
			GameProgress = new GameProgress();
			GameConfig = new GameConfig();
		}

		/// <summary>
		/// Makes this wrapper's data the game's current data. Older progress or config is upgraded
		/// first, then copied into GameDataManager's objects.
		/// </summary>
		public void Apply()
		{
			// upgrade older data before applying it (done for both)
			if(GameProgress.VersionCode < GameProgress.Version)
			{
				GameProgress.UpgradeData(GameProgress.VersionCode, GameProgress.Version);
			}

			if(GameConfig.VersionCode < GameConfig.Version)
			{
				GameConfig.UpgradeData(GameConfig.VersionCode, GameConfig.Version);
			}

			GameDataManager.Instance.GameProgress.Overwrite(GameProgress);
			GameDataManager.Instance.GameConfig.Overwrite(GameConfig);

			// Rebinding points the wrapper at GameDataManager's objects, the same arrangement Init
			// sets up, so later local changes are what the next ToJson serializes rather than the
			// parsed copy.
			GameProgress = GameDataManager.Instance.GameProgress;
			GameConfig = GameDataManager.Instance.GameConfig;

			// The coin display is reset from the applied value, and then the merged data is
			// written to local storage.
			CoinUISystem.Instance.ResetCoinValue(GameProgress.Coins);
			GameDataManager.Instance.Save();
		}

		/// <summary>
		/// Relies on the exporter registered in Init, so each ItemProgressData entry is written as
		/// a flat object of key to number.
		/// </summary>
		public string ToJson()
		{
			return JsonMapper.ToJson(this);
		}

		/// <summary>
		/// Builds a wrapper from snapshot JSON field by field rather than through JsonMapper, so
		/// the names read here must match what ToJson writes. Any top-level section that is absent
		/// keeps the constructor's defaults.
		/// </summary>
		public static GameDataWrapper Deserialize(string json)
		{
			GameDataWrapper gameData = new GameDataWrapper();

			JSONObject data = JSONObject.Parse(json);

			gameData.VersionCode = (int)data.GetNumber("VersionCode");

			if(data.ContainsKey("GameProgress"))
			{
				JSONObject gameProgress = data["GameProgress"].Obj;

				gameData.GameProgress.VersionCode = (int)gameProgress.GetNumber("VersionCode");
				gameData.GameProgress.Coins = (int)gameProgress.GetNumber("Coins");
                gameData.GameProgress.LastDailyRewardTime = gameProgress.GetString("LastDailyRewardTime");
				gameData.GameProgress.OwnerID = gameProgress.GetString("OwnerID");
				gameData.GameProgress.FirstStartPlay = gameProgress.GetBoolean("FirstStartPlay");
				gameData.GameProgress.LastModifiedTimestamp = gameProgress.GetString("LastModifiedTimestamp");
				gameData.GameProgress.CreatedTimestamp = gameProgress.GetString("CreatedTimestamp");
				// When GetArray yields null, the ?? keeps the default array instead. For example,
				// if UnlockItemsCount is absent, the constructor's array stays in place.
				gameData.GameProgress.UnlockPiecesCount = gameProgress.GetArray("UnlockPiecesCount")?.Select(o => (int)o.Number).ToArray() ?? gameData.GameProgress.UnlockPiecesCount;
				gameData.GameProgress.UnlockItemsCount = gameProgress.GetArray("UnlockItemsCount")?.Select(o => (int)o.Number).ToArray() ?? gameData.GameProgress.UnlockItemsCount;
				gameData.GameProgress.TotalItemsCount = gameProgress.GetArray("TotalItemsCount")?.Select(o => (int)o.Number).ToArray() ?? gameData.GameProgress.TotalItemsCount;

				// ItemProgress is an array of objects, each mapping item IDs to integer counts.
				JSONArray arr = gameProgress.GetArray("ItemProgress");

				// Only as many entries as the default ItemProgress list holds are read. With 3
				// default entries and 5 in the JSON, entries 3 and 4 are dropped; with 2 in the
				// JSON, the third keeps its defaults. Keys are merged into the default
				// dictionaries, so keys missing remotely keep their default values.
				for(int i = 0; arr != null && i < Mathf.Min(gameData.GameProgress.ItemProgress.Count, arr.Length); i++)
				{
					JSONObject obj = arr[i].Obj;

					foreach(KeyValuePair<string, JSONValue> itemIDVsValue in obj)
					{
						gameData.GameProgress.ItemProgress[i][itemIDVsValue.Key] = (int)itemIDVsValue.Value.Number;
					}
				}
			}

			// The config section is read the same way, and its version code drives the upgrade in
			// Apply.
			if(data.ContainsKey("GameConfig"))
			{
				JSONObject gameConfig = data["GameConfig"].Obj;

				gameData.GameConfig.VersionCode = (int)gameConfig.GetNumber("VersionCode");
				gameData.GameConfig.BGMOn = gameConfig.GetBoolean("BGMOn");
				gameData.GameConfig.SFXOn = gameConfig.GetBoolean("SFXOn");
				gameData.GameConfig.ShowCharacterInfo = gameConfig.GetBoolean("ShowCharacterInfo");
				gameData.GameConfig.FirstPlayPrompt = gameConfig.GetBoolean("FirstPlayPrompt");
				gameData.GameConfig.RatingPrompt = (int)gameConfig.GetNumber("RatingPrompt");
			}

			return gameData;
		}
	}

	/// <summary>
	/// Reason reported by IsConflicting; step 3 of the pull picks its resolution dialog by this
	/// value.
	/// </summary>
	private enum ConflictStatus
	{
		NONE,
		GAME_PROGRESS,
		WRONG_OWNERSHIP,
		VERSION_MISMATCH,
		TIMESTAMP
	}

	private enum MergeStrategy
	{
		Ours,
		Theirs,
		Default
	}

	private const string prefabPath = "Prefabs/UI/CloudSaveUISystem";

	/// <summary>
	/// Snapshot name used when no snapshot metadata is cached, both when creating the first cloud
	/// save and when committing.
	/// </summary>
	private const string DEFAULT_FILENAME = "rollspike_save";

	/// <summary>
	/// 1800 seconds: resuming after a longer suspension triggers a forced network pull in
	/// OnApplicationPause.
	/// </summary>
	private const float SUSPENSION_CLOUD_EXPIRATION_DURATION = 30 * 60;
	/// <summary>
	/// LastModifiedTimestamp strings must match this format exactly to be compared during conflict
	/// resolution; anything else parses as DateTime.MinValue.
	/// </summary>
	private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

	private static CloudSaveManager instance;

	/// <summary>
	/// Set once Init completes. Init returns early and leaves it false when Google Play Games is
	/// disabled.
	/// </summary>
	private bool isInit;
	private bool isVerbose = false;

	// this will determine if the remote file will be updated before the client is suspended
	private bool autoSaveOnSuspension;

	private Action<GameProgress> OnSaveLoaded;

	// reference to saved game
	private ISavedGameMetadata savedMetadata;

	// game data; local game progress & settings
	private GameDataWrapper gameData;

	/// <summary>
	/// Time.realtimeSinceStartup at the last successful commit; each commit adds the seconds since
	/// then to the snapshot's played time.
	/// </summary>
	private float lastSavedTime;
	/// <summary>
	/// realtimeSinceStartup when the app was last paused, compared on resume against the expiration
	/// duration.
	/// </summary>
	private float lastSuspensionTime;

	/// <summary>
	/// True while a push or pull coroutine runs, so OnApplicationPause skips its implicit cloud
	/// work.
	/// </summary>
	private bool isProcessing;

	private bool debugGUIEnabled;

	[SerializeField]
	private Canvas canvas;
	[SerializeField]
	private ConnectingDialogManager connectingDialogManager;
	[SerializeField]
	private ConflictDialogManager conflictDialogManager;

	private static bool authenticateOnInit = true;



	/// <summary>
	/// Returns the existing instance or instantiates the prefab from Resources. Awake runs during
	/// Instantiate and assigns instance, so later calls return that same object.
	/// </summary>
	public static CloudSaveManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject gameObj = GameObject.Instantiate(Resources.Load(prefabPath) as GameObject);

				return gameObj.GetComponent<CloudSaveManager>();
			}
			else
			{
				return instance;
			}
		}
	}

	/// <summary>
	/// Messages flagged as core always print; others print only when isVerbose is set.
	/// </summary>
	private void Log(string message, bool isCore=false)
	{
		if(isCore || isVerbose)
		{
			Debug.Log("[CloudSaveManager] " + message);
		}
	}

	/// <summary>
	/// Allows one manager per process: a second copy destroys itself before Init, and the first one
	/// survives scene loads.
	/// </summary>
	void Awake()
	{
		if(instance != null)
		{
			GameObject.Destroy(gameObject);

			return;
		}

		GameObject.DontDestroyOnLoad(gameObject);

		instance = GetComponent<CloudSaveManager>();

		Init();
	}

	/// <summary>
	/// LitJson exporter that writes an ItemProgressData as a plain JSON object of key to value,
	/// which is the shape Deserialize reads back.
	/// </summary>
	private static void ItemProgressDataExporter(ItemProgressData value, JsonWriter writer)
	{
		writer.WriteObjectStart();

		foreach(string key in value.Keys)
		{
			writer.WritePropertyName(key);
			writer.Write(value[key]);
		}

		writer.WriteObjectEnd();
	}

	/// <summary>
	/// Setup that runs once. When Google Play Games is disabled it returns before registering the
	/// exporter or building gameData, so isInit stays false and a later call tries again.
	/// </summary>
	public void Init()
	{
		if(isInit)
		{
			return;
		}

		if(GameDataManager.Instance.GameData.NoGPGS)
		{
			return;
		}

		JsonMapper.RegisterExporter<ItemProgressData>(ItemProgressDataExporter);

		gameData = new GameDataWrapper();
		gameData.VersionCode = GameDataManager.Version;
		// The wrapper is pointed at GameDataManager's progress and config objects, so local
		// changes to them show up in the next ToJson.
		gameData.GameProgress = GameDataManager.Instance.GameProgress;
		gameData.GameConfig = GameDataManager.Instance.GameConfig;

		isInit = true;
	}

	/// <summary>
	/// Becomes true once a snapshot has been opened or committed. A pull that detects a conflict
	/// clears it until the player picks a side.
	/// </summary>
	public bool HadSuccessfullyCloudSynced
	{
		get
		{
			return savedMetadata != null;
		}
	}

	/// <summary>
	/// Debug-only buttons shown when debugGUIEnabled is set. Signing in goes through a full pull
	/// rather than a bare login.
	/// </summary>
	void OnGUI()
	{
		if(!debugGUIEnabled)
		{
			return;
		}

		GUI.enabled = isInit;

		if(GUI.Button(new Rect(20, 20, 150, 50), GoogleLoginManager.Instance.IsAuthenticated ? "Sign Out" : "Sign In"))
		{
			if(GoogleLoginManager.Instance.IsAuthenticated)
			{
				GoogleLoginManager.Instance.SignOut();
			}
			else
			{
				PullFromRemote();
			}
		}

		if(GUI.Button(new Rect(20, 80, 150, 50), "Show UI"))
		{
			ShowSaveSystemUI();
		}
	}

	/// <summary>
	/// Compares local data with remote data and reports the first kind of difference found. The
	/// checks run in order: a newer remote format version, the coin count, the number of
	/// item-progress lists, then each list's keys and values. For example, local coins 100 against
	/// remote 120 returns GAME_PROGRESS without examining items. A remote with an older version
	/// code passes the first check and falls through to the progress checks.
	/// </summary>
	private bool IsConflicting(GameDataWrapper original, GameDataWrapper other,
	                              out ConflictStatus conflictStatus)
	{
		Log("original coin: " + original.GameProgress.Coins);
		Log("other coin: " + other.GameProgress.Coins);
		Log("original owner: " + original.GameProgress.OwnerID);
		Log("other owner: " + other.GameProgress.OwnerID);

		bool conflict = false;

		conflictStatus = ConflictStatus.NONE;

		if(original.VersionCode < other.VersionCode)
		{
			conflictStatus = ConflictStatus.VERSION_MISMATCH;
			conflict = true;
		}
		else if(original.GameProgress.Coins != other.GameProgress.Coins)
		{
			conflictStatus = ConflictStatus.GAME_PROGRESS;
			conflict = true;
		}
		else if(original.GameProgress.ItemProgress.Count != other.GameProgress.ItemProgress.Count)
		{
			conflictStatus = ConflictStatus.GAME_PROGRESS;
			conflict = true;
		}
		else
		{
			bool itemProgressConflict = false;

			// The list counts are equal here, so the Min bound is just that count. A differing key
			// count, a key missing from the remote list or a differing value sets the flag. The
			// inner break leaves only the foreach, and the check at the top of the loop ends the
			// outer loop.
			for(int i = 0; i < Mathf.Min(original.GameProgress.ItemProgress.Count,
				other.GameProgress.ItemProgress.Count); i++)
			{
				if(itemProgressConflict)
				{
					break;
				}

				if(original.GameProgress.ItemProgress[i].Keys.Count !=
					other.GameProgress.ItemProgress[i].Keys.Count)
				{
					itemProgressConflict = true;
					
					break;
				}

				foreach(string itemID in original.GameProgress.ItemProgress[i].Keys)
				{
					if(!other.GameProgress.ItemProgress[i].ContainsKey(itemID))
					{
						itemProgressConflict = true;
						
						break;
					}

					if(original.GameProgress.ItemProgress[i][itemID] !=
						other.GameProgress.ItemProgress[i][itemID])
					{
						itemProgressConflict = true;
						
						break;
					}
				}
			}

			if(itemProgressConflict)
			{
				conflictStatus = ConflictStatus.GAME_PROGRESS;
				conflict = true;
			}
		}

		return conflict;
	}

	/// <summary>
	/// Entry point for syncing down. With silent set, the coroutine runs without a dialog;
	/// otherwise connectingDialogManager drives it. callback receives whether every step completed
	/// and whether remote data replaced local data. With Google Play Games disabled it receives
	/// false, false at once.
	/// </summary>
	public void PullFromRemote(bool forceNetwork=false, bool silent=false, Action<bool, bool> callback=null)
	{
		if(GameDataManager.Instance.GameData.NoGPGS)
		{
			if(callback != null)
			{
				callback(false, false);
			}

			return;
		}

		if(silent)
		{
			StartCoroutine(PullFromRemote(forceNetwork, callback));
		}
		else
		{
			connectingDialogManager.Process(PullFromRemote(forceNetwork, callback));
		}
	}

	/// <summary>
	/// Uploads local data. It reports false when no snapshot metadata is cached, which is the case
	/// until a pull succeeds or while a pulled conflict is unresolved, so a pull has to come first.
	/// </summary>
	public void PushToRemote(bool silent=false, Action<bool> callback=null)
	{
		if(GameDataManager.Instance.GameData.NoGPGS || savedMetadata == null)
		{
			if(callback != null)
			{
				callback(false);
			}

			return;
		}

		if(silent)
		{
			StartCoroutine(PushToRemote(callback));
		}
		else
		{
			connectingDialogManager.Process(PushToRemote(callback));
		}
	}

	/// <summary>
	/// Runs as a state machine: each frame it yields, then runs the next step only if the previous
	/// callback set doStep. A callback that sets isRunning to false ends the loop early. Success
	/// means step reached stepCount. For example, once SaveGame succeeds in step 2, the next frame
	/// raises step to 3, which has nothing to run, and the loop exits and reports true.
	/// </summary>
	private IEnumerator PushToRemote(Action<bool> callback)
	{
		isProcessing = true;

		int stepCount = 3;
		int step = 0;
		bool doStep = true;
		bool isRunning = true;

		do
		{
			yield return null;

			// In a do-while loop, continue jumps to the condition check. A step still waiting on
			// its callback therefore re-polls next frame, and the loop still stops if isRunning
			// has dropped.
			if(!doStep)
			{
				continue;
			}

			step ++;
			doStep = false;

			if(step == 1)
			{
				// When the player is not signed in, authentication is retried unless they signed
				// out on purpose; in that case the push fails quietly.
				if(!GoogleLoginManager.Instance.IsAuthenticated)
				{
					if(!GoogleLoginManager.Instance.WasVoluntarySignOut)
					{
						GoogleLoginManager.Instance.Authenticate((loginSuccess) => {
							doStep = loginSuccess;
							isRunning = loginSuccess;
						});
					}
					else
					{
						// silent so don't show anything
						isRunning = false;
					}
				}
				else
				{
					doStep = true;
				}
			}
			else if(step == 2)
			{
				// Commits to the cloud; the step advances only on Success.
				SaveGame((status) => {
					doStep = status == SavedGameRequestStatus.Success;
					isRunning = status == SavedGameRequestStatus.Success;
				});
			}
		} while(isRunning && step < stepCount);

		isProcessing = false;

		if(callback != null)
		{
			callback(step == stepCount);
		}
	}

	/// <summary>
	/// Pull state machine with four steps: authenticate, load the newest snapshot, resolve
	/// differences with local data, and a final no-op step that marks completion. Dialog callbacks
	/// move it forward by setting doStep. They send it back with --step, which makes step 3 run
	/// again and re-show the conflict prompt.
	/// </summary>
	private IEnumerator PullFromRemote(bool forceNetwork, Action<bool, bool> callback)
	{
		isProcessing = true;

		int stepCount = 4;
		int step = 0;
		bool doStep = true;
		bool isRunning = true;

		GameDataWrapper remoteGameData = null;
		// Set whenever remote data replaces local data, so the caller can reload the game.
		bool requireReboot = false;

		do
		{
			yield return null;

			if(!doStep)
			{
				continue;
			}

			step ++;
			doStep = false;

			if(step == 1)
			{
				GoogleLoginManager.Instance.Authenticate((loginSuccess) => {
					Log("login : " + loginSuccess, true);

					doStep = loginSuccess;
					isRunning = loginSuccess;
				});
			}
			else if(step == 2)
			{
				Log("loading saved games...", true);

				LoadSavedGame(forceNetwork, (loadSuccess, loadedGameData) => {
					doStep = loadSuccess;
					isRunning = loadSuccess;

					if(loadSuccess)
					{
						Log("successfully loaded saved game!", true);
						remoteGameData = loadedGameData;
					}
					else
					{
						GoogleLoginManager.Instance.SignOut(false);
					}
				});
			}
			else if(step == 3)
			{
				ConflictStatus conflictStatus;

				// gameData is the local wrapper bound in Init; remoteGameData was parsed in step
				// 2.
				if(IsConflicting(gameData, remoteGameData, out conflictStatus))
				{
					// hostage gameData
					ISavedGameMetadata hostageGameData = savedMetadata;
					// While a conflict is pending, a cleared savedMetadata makes pushes, pause
					// auto-saves and HadSuccessfullyCloudSynced treat the game as unsynced. The
					// GAME_PROGRESS and WRONG_OWNERSHIP branches restore it from hostageGameData
					// once settled.
					savedMetadata = null;

					Log("conflict detected in saved games - [" + conflictStatus + "]", true);

					// The remote save was written by a newer format. The player is signed out and
					// offered the store page. Every answer, including back navigation, sets
					// isRunning to false, so the pull ends unsuccessfully and savedMetadata stays
					// cleared.
					if(conflictStatus == ConflictStatus.VERSION_MISMATCH)
					{
						GoogleLoginManager.Instance.SignOut(false);

						MessageEvent e = MessageBox.ShowMessageYesNo(
							canvas,
							"New Updates",
							"A new update is available.\nPlease get the latest update to enjoy RollSpike",
							(y_event) => {
								Application.OpenURL("market://details?id=com.example.rollspike");

								isRunning = false;

								MessageBox.Close(y_event);
								BackNavigation.Instance.RemoveEvent();
							},
							(n_event) => {
								MessageBox.Close(n_event);
								BackNavigation.Instance.RemoveEvent();

								// Declining the update shows a second warning, and both of its
								// answers also end the pull.
								MessageEvent warning_e = MessageBox.ShowMessageYesNo(
									canvas,
									"Warning",
									"Wait! Your progress will not be synced online if the game is not updated.\nAre you sure you want to play without updating the game?",
									(warning_y_event) => {
										isRunning = false;
										
										MessageBox.Close(warning_y_event);
										BackNavigation.Instance.RemoveEvent();
									},
									(warning_n_event) => {
										Application.OpenURL("market://details?id=com.example.rollspike");
										
										isRunning = false;
										
										MessageBox.Close(warning_n_event);
										BackNavigation.Instance.RemoveEvent();
								});

								// Back navigation on this warning closes it and ends the pull, the
								// same as its buttons.
								BackNavigation.Instance.RegisterEvent(() => {
									isRunning = false;

									MessageBox.Close(warning_e);
									BackNavigation.Instance.RemoveEvent();
								});
						});

						BackNavigation.Instance.RegisterEvent(() => {
							isRunning = false;

							MessageBox.Close(e);
							BackNavigation.Instance.RemoveEvent();
						});
					}
					else if(conflictStatus == ConflictStatus.WRONG_OWNERSHIP)
					{
						// Ownership conflict: keeping local data signs the player out and
						// completes the pull, while taking remote data asks for confirmation
						// first.
						conflictDialogManager.ShowDialog(gameData.GameProgress,
						                                remoteGameData.GameProgress,
						                                (useLocal) => {
							savedMetadata = hostageGameData;

							if(useLocal)
							{
								Log("player chose to retain local data which he/she does not own - signing out", true);
								GoogleLoginManager.Instance.SignOut();

								doStep = true;
							}
							else
							{
								MessageEvent warning_e = MessageBox.ShowMessageYesNo(
									canvas,
									"Warning",
									"This action will overwrite your current game progress!\nProceed anyway?",
									(warning_y_event) => {
										MessageBox.Close(warning_y_event);
										BackNavigation.Instance.RemoveEvent();

										// Once confirmed, the remote data becomes the local data
										// and is applied.
										gameData = remoteGameData;
										gameData.Apply();

										doStep = true;

										requireReboot = true;
									},
									(warning_n_event) => {
										// Declining steps back from 3 to 2. The next frame
										// increments step to 3 again, so the conflict check and
										// its dialog run anew.
										--step;

										doStep = true;

										MessageBox.Close(warning_n_event);
										BackNavigation.Instance.RemoveEvent();
									});

								BackNavigation.Instance.RegisterEvent(() => {
									--step;
									
									doStep = true;
									
									MessageBox.Close(warning_e);
									BackNavigation.Instance.RemoveEvent();
								});
							}
						}, null);
					}
					else if(conflictStatus == ConflictStatus.GAME_PROGRESS)
					{
						Log("original creation timestamp: " + gameData.GameProgress.CreatedTimestamp, false);
						Log("other creation timestamp: " + remoteGameData.GameProgress.CreatedTimestamp, false);

						// Different creation timestamps mean the two saves began separately.
						if(gameData.GameProgress.CreatedTimestamp != remoteGameData.GameProgress.CreatedTimestamp)
						{
							// Last-modified equal to created means the local save never changed
							// after it was created, so remote data is taken without asking.
							if(gameData.GameProgress.LastModifiedTimestamp ==
								gameData.GameProgress.CreatedTimestamp)
							{
								// always use remote if the local progress is still zero
								Log("zero local progress detected - selecting remote data", true);

								savedMetadata = hostageGameData;
								requireReboot = true;

								gameData = remoteGameData;
								gameData.Apply();
								
								doStep = true;
							}
							else
							{
								Log("different game save creation time - prompt resolution", true);

								conflictDialogManager.ShowDialog(gameData.GameProgress,
																remoteGameData.GameProgress,
								                                (useLocal) => {
									savedMetadata = hostageGameData;
									
									if(useLocal)
									{
										// Keeping local data needs a confirmation. Confirming only
										// completes the pull; nothing is uploaded in this
										// coroutine.
										MessageEvent warning_e = MessageBox.ShowMessageYesNo(
											canvas,
											"Warning",
											"Your previous save file will be replaced with your current progress!\nProceed anyway?",
											(warning_y_event) => {
												MessageBox.Close(warning_y_event);
												BackNavigation.Instance.RemoveEvent();
												
												doStep = true;
											},
											(warning_n_event) => {
												--step;
												
												doStep = true;
												
												MessageBox.Close(warning_n_event);
												BackNavigation.Instance.RemoveEvent();
											});
										
										BackNavigation.Instance.RegisterEvent(() => {
											--step;
											
											doStep = true;
											
											MessageBox.Close(warning_e);
											BackNavigation.Instance.RemoveEvent();
										});
									}
									else
									{
										MessageEvent warning_e = MessageBox.ShowMessageYesNo(
											canvas,
											"Warning",
											"This action will overwrite your current game progress!\nProceed anyway?",
											(warning_y_event) => {
												MessageBox.Close(warning_y_event);
												BackNavigation.Instance.RemoveEvent();
												
												gameData = remoteGameData;
												gameData.Apply();
												
												doStep = true;

												requireReboot = true;
											},
											(warning_n_event) => {
												--step;
												
												doStep = true;
												
												MessageBox.Close(warning_n_event);
												BackNavigation.Instance.RemoveEvent();
											});
										
										BackNavigation.Instance.RegisterEvent(() => {
											--step;
											
											doStep = true;
											
											MessageBox.Close(warning_e);
											BackNavigation.Instance.RemoveEvent();
										});
									}
								}, null);
							}
						}
						else if(string.IsNullOrEmpty(gameData.GameProgress.LastModifiedTimestamp) ||
							string.IsNullOrEmpty(remoteGameData.GameProgress.LastModifiedTimestamp))
						{
							Log("undefined timestamp detected - prompt resolution", true);

							conflictDialogManager.ShowDialog(gameData.GameProgress,
							                                remoteGameData.GameProgress,
							                                (useLocal) => {
								savedMetadata = hostageGameData;
								
								if(useLocal)
								{
									doStep = true;
								}
								else
								{
									gameData = remoteGameData;
									gameData.Apply();

									requireReboot = true;

									doStep = true;
								}
							}, null);
						}
						else
						{
							// Both timestamps are parsed with TIME_FORMAT, and a string that does
							// not match becomes DateTime.MinValue. An unparsable local time is
							// therefore never treated as newer and leads to the prompt.
							DateTime localTimestamp = DateTime.MinValue;
							DateTime remoteTimestamp = DateTime.MinValue;
							
							if(!DateTime.TryParseExact(gameData.GameProgress.LastModifiedTimestamp,
						                              TIME_FORMAT, null,
						                              System.Globalization.DateTimeStyles.None, out localTimestamp))
							{
								localTimestamp = DateTime.MinValue;
							}
							
							if(!DateTime.TryParseExact(remoteGameData.GameProgress.LastModifiedTimestamp,
							                              TIME_FORMAT, null,
							                              System.Globalization.DateTimeStyles.None, out remoteTimestamp))
							{
								remoteTimestamp = DateTime.MinValue;
							}
							
							// Strictly newer local data is kept silently; equal times fall through
							// to the prompt.
							if(localTimestamp > remoteTimestamp)
							{
								// local is more recent, keep local
								Log("local timestamp is more recent than remote - selecting local data", true);

								savedMetadata = hostageGameData;
								
								doStep = true;
							}
							else
							{
								Log("remote timestamp is more recent than local - prompting resolution", true);

								conflictDialogManager.ShowDialog(gameData.GameProgress,
								                                remoteGameData.GameProgress,
								                                (useLocal) => {
									savedMetadata = hostageGameData;
									
									if(useLocal)
									{
										MessageEvent warning_e = MessageBox.ShowMessageYesNo(
											canvas,
											"Warning",
											"Your previous save file will be replaced with your current progress!\nProceed anyway?",
											(warning_y_event) => {
												MessageBox.Close(warning_y_event);
												BackNavigation.Instance.RemoveEvent();
												
												doStep = true;
											},
											(warning_n_event) => {
												--step;
												
												doStep = true;
												
												MessageBox.Close(warning_n_event);
												BackNavigation.Instance.RemoveEvent();
											});
										
										BackNavigation.Instance.RegisterEvent(() => {
											--step;
											
											doStep = true;
											
											MessageBox.Close(warning_e);
											BackNavigation.Instance.RemoveEvent();
										});
									}
									else
									{
										MessageEvent warning_e = MessageBox.ShowMessageYesNo(
											canvas,
											"Warning",
											"This action will overwrite your current game progress!\nProceed anyway?",
											(warning_y_event) => {
												MessageBox.Close(warning_y_event);
												BackNavigation.Instance.RemoveEvent();
												
												gameData = remoteGameData;
												gameData.Apply();
												
												doStep = true;

												requireReboot = true;
											},
											(warning_n_event) => {
												--step;
												
												doStep = true;
												
												MessageBox.Close(warning_n_event);
												BackNavigation.Instance.RemoveEvent();
											});
										
										BackNavigation.Instance.RegisterEvent(() => {
											--step;
											
											doStep = true;
											
											MessageBox.Close(warning_e);
											BackNavigation.Instance.RemoveEvent();
										});
									}
								}, null);
							}
						}
					}
					else
					{
						// Any other status advances without a dialog.
						doStep = true;
					}
				}
				else
				{
					// With no differences, the remote copy is still applied, which also runs any
					// data upgrades and rewrites local storage.
					Log("no conflict detected in saved games!", true);

					gameData = remoteGameData;
					gameData.Apply();

					doStep = true;
				}
			}
		} while(isRunning && step < stepCount);

		isProcessing = false;

		if(callback != null)
		{
			// step equals 4 only when every step ran, so an early stop reports false.
			callback(step == stepCount, requireReboot);
		}
	}

	/// <summary>
	/// Shows the Google Play Games saved-game picker, listing up to 3 saves with deletion allowed
	/// and no option to create one. It reopens on any result other than a selection or the player
	/// closing it.
	/// </summary>
	private void ShowSaveSystemUI()
	{
		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.ShowSelectSavedGameUI(Social.localUser.userName + "'s saves", 3, false, true,
		  (status, saveGame) => {
			if(status != SelectUIStatus.SavedGameSelected &&
					status != SelectUIStatus.UserClosedUI)
			{
				ShowSaveSystemUI();
			}
		});
	}

	/// <summary>
	/// Commits, then on success reopens the snapshot so savedMetadata refers to an open one; the
	/// pause-time auto-save checks this through IsOpen. callback fires with the commit status
	/// without waiting for the reopen.
	/// </summary>
	private void SaveGame(Action<SavedGameRequestStatus> callback)
	{
		CommitSaveToCloud((status) => {
			if(status == SavedGameRequestStatus.Success)
			{
				OpenSavedGame(savedMetadata, (openStatus, game) => {
					if(openStatus == SavedGameRequestStatus.Success)
					{
						savedMetadata = game;
					}
				});
			}

			if(callback != null)
			{
				callback(status);
			}
		});
	}

	/// <summary>
	/// Reuses the cached snapshot unless forceNetwork is set or nothing is cached. Otherwise the
	/// newest cloud save is fetched, or created, first.
	/// </summary>
	private void LoadSavedGame(bool forceNetwork, Action<bool, GameDataWrapper> onLoadedCallback)
	{
		if(forceNetwork || savedMetadata == null)
		{
			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

			FetchMostRecentSave(forceNetwork,
			                    (status, game) => {
				if(status == SavedGameRequestStatus.Success)
				{
					LoadGame(game, onLoadedCallback);
				}
				else
				{
					onLoadedCallback(false, null);
				}
			});
		}
		else
		{
			LoadGame(savedMetadata, onLoadedCallback);
		}
	}

	/// <summary>
	/// Opens the cached snapshot by name, or by DEFAULT_FILENAME, and lets the service resolve
	/// conflicts by longest playtime. It then commits the JSON.
	/// </summary>
	private void CommitSaveToCloud(Action<SavedGameRequestStatus> callback)
	{
		Log("saving game to cloud...", true);

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.OpenWithAutomaticConflictResolution(savedMetadata == null ? DEFAULT_FILENAME : savedMetadata.Filename, DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
		        (status, game) => {
				if(status == SavedGameRequestStatus.Success)
				{
					SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
					// Played time grows by the whole seconds since the last commit. With 10
					// minutes stored, lastSavedTime 100 and now 160, the new total is 11 minutes.
					builder = builder.WithUpdatedPlayedTime(game.TotalTimePlayed.Add(
						new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - lastSavedTime))))
						.WithUpdatedDescription(string.Format("Coins : {0}", gameData.GameProgress.Coins));

					// set OwnerID
					gameData.GameProgress.OwnerID = GoogleLoginManager.Instance.ActiveLocalUser.id;
					// The owner ID is saved to local storage before serializing, so the uploaded
					// JSON and the local save agree on who owns the progress.
					GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);

					savedGameClient.CommitUpdate(game, builder.Build(), Serializer.SerializeToByte(gameData.ToJson()),
						(m_status, m_data) => {
							if(m_status == SavedGameRequestStatus.Success)
							{
								// A successful commit resets the played-time baseline and caches
								// the metadata the service returns.
								lastSavedTime = Time.realtimeSinceStartup;
								savedMetadata = m_data;

								if(callback != null)
								{
									callback(m_status);
								}
							}
							else
							{
								if(callback != null)
								{
									callback(m_status);
								}
							}
					});
				}
				else
				{
					if(callback != null)
					{
						callback(status);
					}
				}
			});
	}

	/// <summary>
	/// Finds the save to load: the newest existing snapshot opened from the network, or, when the
	/// account has none, a new DEFAULT_FILENAME snapshot seeded with local progress. result
	/// receives null metadata on any failure.
	/// </summary>
	private void FetchMostRecentSave(bool forceNetwork, Action<SavedGameRequestStatus, ISavedGameMetadata> result)
	{
		Log("fetching most recent save...", true);

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		// forceNetwork bypasses the local cache when listing saves.
		savedGameClient.FetchAllSavedGames(forceNetwork ? DataSource.ReadNetworkOnly : DataSource.ReadCacheOrNetwork,
		                                   (status, savedGames) => {
			if(status == SavedGameRequestStatus.Success)
			{
				Log("successfully fetched " + savedGames.Count + " save(s)!", true);

				if(savedGames.Count > 0)
				{
					Log("detected existing cloud save(s)! opening most recent one...", true);

					// get last modified
					List<ISavedGameMetadata> lastMetadata = savedGames.OrderByDescending(o => o.LastModifiedTimestamp).ToList();

					// Opens the save with the latest last-modified time from the network only, and
					// OnConflictWithRemotes settles any snapshot conflict.
					savedGameClient.OpenWithManualConflictResolution(lastMetadata[0].Filename, DataSource.ReadNetworkOnly, true, 
					                                                 OnConflictWithRemotes,
					                                                 (m_status, m_save) => {
						if(m_status == SavedGameRequestStatus.Success)
						{
							Log("successfully opened most recent save in cloud", true);
							
							if(result != null)
							{
								result(m_status, m_save);
							}
						}
						else
						{
							Log("failed to open most recent save in cloud", true);
							
							if(result != null)
							{
								result(m_status, null);
							}
						}
					});
				}
				else
				{
					Log("NO existing cloud save(s)! attempting to create new one...", true);
					
					savedGameClient.OpenWithAutomaticConflictResolution(DEFAULT_FILENAME, DataSource.ReadCacheOrNetwork,
					                                ConflictResolutionStrategy.UseLongestPlaytime,
					                                (m_status, m_save) => {
						if(m_status == SavedGameRequestStatus.Success)
						{
							Log("successfully created new save in cloud! committing with local progress...", true);
							
							SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
							// A new snapshot has no prior played time, so only the seconds since
							// lastSavedTime are recorded.
							builder = builder.WithUpdatedPlayedTime(new TimeSpan(0, 0, 
								(int)(Time.realtimeSinceStartup - lastSavedTime)))
								.WithUpdatedDescription("Coins: " + gameData.GameProgress.Coins);
								
							savedGameClient.CommitUpdate(m_save, builder.Build(), Serializer.SerializeToByte(gameData.ToJson()),
								(u_status, u_save) => {
									if(u_status == SavedGameRequestStatus.Success)
									{
										Log("successfully committed local progress in cloud!", true);
										lastSavedTime = Time.realtimeSinceStartup;

										if(result != null)
										{
											result(u_status, u_save);
										}
									}
									else
									{
										Log("failed to commit local progress in cloud!", true);

										if(result != null)
										{
											result(u_status, null);
										}
									}
							});
						}
						else
						{
							Log("failed to create new save in cloud!", true);

							if(result != null)
							{
								result(m_status, null);
							}
						}
					});
				}
			}
			else
			{
				Log("failed to fetch saves!", true);

				if(result != null)
				{
					result(status, null);
				}
			}
		});
	}

	/// <summary>
	/// Returns BadInputError for null and passes an already open snapshot straight back. Otherwise
	/// it opens the snapshot by filename; on failure the original metadata is returned with the
	/// error status.
	/// </summary>
	private void OpenSavedGame(ISavedGameMetadata game, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
	{
		Log("opening saved game...", true);

		if(game == null)
		{
			if(callback != null)
			{
				callback(SavedGameRequestStatus.BadInputError, game);
			}
			
			return;
		}

		if(game.IsOpen)
		{
			Log("saved game already open!", true);

			if(callback != null)
			{
				callback(SavedGameRequestStatus.Success, game);
			}

			return;
		}

		ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

		savedGameClient.OpenWithAutomaticConflictResolution(game.Filename, DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
		    (status, openedGame) => {
			if(status == SavedGameRequestStatus.Success)
			{
				Log("successfully opened saved game!", true);

				if(callback != null)
				{
					callback(status, openedGame);
				}
			}
			else
			{
				Log("failed to open saved game!", true);

				if(callback != null)
				{
					callback(status, game);
				}
			}
		});
	}

	/// <summary>
	/// Opens the snapshot and caches it as savedMetadata before reading, so the cache is set even
	/// if the read fails. It then decodes the bytes to a JSON string and parses that into a new
	/// wrapper.
	/// </summary>
	private void LoadGame(ISavedGameMetadata game, Action<bool, GameDataWrapper> onLoadedCallback)
	{
		Log("loading game...", true);

		OpenSavedGame(game, (status, openedGame) => {
			if(status == SavedGameRequestStatus.Success)
			{
				savedMetadata = openedGame;

				ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			
				savedGameClient.ReadBinaryData(openedGame, (r_status, r_bytes) => {
					if(r_status == SavedGameRequestStatus.Success)
					{
						string json = Serializer.DeserializeFromByte<string>(r_bytes);
						
						Log("loaded cloud save timestamp: " + openedGame.LastModifiedTimestamp, false);
						Log("loaded json: \n" + json, false);

						if(onLoadedCallback != null)
						{
							onLoadedCallback(true, GameDataWrapper.Deserialize(json));
						}
					}
					else
					{
						if(onLoadedCallback != null)
						{
							onLoadedCallback(false, null);
						}
					}
				});
			}
			else
			{
				if(onLoadedCallback != null)
				{
					onLoadedCallback(false, null);
				}
			}
		});
	}
	
	/// <summary>
	/// Keeps whichever conflicting snapshot was modified later; on equal times the unmerged one
	/// wins.
	/// </summary>
	private void OnConflictWithRemotes(IConflictResolver resolver, ISavedGameMetadata original,
	                                               byte[] originalData, ISavedGameMetadata unmerged,
	                                               byte[] unmergedData)
	{
		Log("manually resolving conflict", true);

		Log("original: " + original.Description + ", timestamp: " + original.LastModifiedTimestamp, false);
		Log("unmerged: " + unmerged.Description + ", timestamp: " + unmerged.LastModifiedTimestamp, false);

		// use latest by default
		resolver.ChooseMetadata(original.LastModifiedTimestamp > unmerged.LastModifiedTimestamp ? 
		                                                            original : unmerged);
	}

	/// <summary>
	/// Unity runs this pause handler as a coroutine. On resume it waits half a second before
	/// acting. A sync already in progress, a signed-out player or no cached snapshot skips all
	/// cloud work.
	/// </summary>
	IEnumerator OnApplicationPause(bool state)
	{
		Log("application suspended (will): " + state + " [" + Time.realtimeSinceStartup + "]", false);

		if(!state)
		{
			yield return new WaitForSeconds(0.5f);

			Log("application suspended (after): " + state + " [" + Time.realtimeSinceStartup + "]", false);
		}

		if(isProcessing)
		{
			Log("Thread is busy - implicit cloud saving operations disabled", true);
			yield break;
		}

		if(!GoogleLoginManager.Instance.IsAuthenticated || savedMetadata == null)
		{
			yield break;
		}

		if(state)
		{
			// Recorded on every pause so the resume branch can measure the time away.
			lastSuspensionTime = Time.realtimeSinceStartup;

			// Auto-save runs only when it is enabled and the cached snapshot is still open. The
			// commit result is only logged, and on success it is cached.
			if(autoSaveOnSuspension && savedMetadata.IsOpen)
			{
				Log("auto-saving data...", true);

				ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				builder = builder.WithUpdatedPlayedTime(savedMetadata.TotalTimePlayed.Add(
					new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - lastSavedTime))))
					.WithUpdatedDescription(string.Format("Coins : {0}", gameData.GameProgress.Coins));

				try
				{
					savedGameClient.CommitUpdate(savedMetadata, builder.Build(),
					                             Serializer.SerializeToByte(gameData.ToJson()),
					                             (status, game) => {
						Log("auto-save: " + status, true);

						if(status == SavedGameRequestStatus.Success)
						{
							savedMetadata = game;
						}
					});
				}
				catch(Exception e)
				{
					Log(e.ToString(), true);
				}

				yield return null;

				Log("application suspended (after): " + state + " [" + Time.realtimeSinceStartup + "]", false);
			}
		}
		else
		{
			// Example: paused at 100 s and resumed at 2000 s gives 2000 > 100 + 1800, so a forced
			// network pull runs with the connecting dialog.
			if(Time.realtimeSinceStartup > lastSuspensionTime + SUSPENSION_CLOUD_EXPIRATION_DURATION)
			{
				Log("cloud save expired!", true);

				PullFromRemote(true, false, (result, requireReboot) => {
					if(!result)
					{
						// A failed pull shows an error box that the OK button or back navigation
						// closes.
						MessageEvent e = MessageBox.ShowMessageOk(
							canvas,
							"Connection Error",
							"Failed to establish cloud saving connection!\n\nPlease try again later",
							(ok_event) => {
								MessageBox.Close(ok_event);
								BackNavigation.Instance.RemoveEvent();
						});
						
						BackNavigation.Instance.RegisterEvent(() => {
							MessageBox.Close(e);
							BackNavigation.Instance.RemoveEvent();
						});
					}
					else
					{
						// Achievements are refreshed after a successful pull.
						Galretix.Framework.Util.Singleton<AchievementSystem>.Instance.Refresh();
					}

					// When remote data replaced local data, the main menu is reloaded so screens
					// pick up the new values.
					if(requireReboot)
					{
						Galretix.Framework.Util.Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
						Galretix.Framework.Util.Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0f);
					}
				});
			}
			else
			{
				// Shorter absences just reopen the cached snapshot, so the next auto-save finds it
				// open.
				OpenSavedGame(savedMetadata, (status, openedGame) => {
					if(status == SavedGameRequestStatus.Success)
					{
						savedMetadata = openedGame;
					}
				});
			}
		}
	}
}
