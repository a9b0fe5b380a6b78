// Stand-in for the Google Play Games saved-games service (Google Play Games plugin): the cloud is the folder Host.CloudFolder;
// this device's last-known copy of each game is kept under Application.persistentDataPath. Answers at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	internal class FolderSavedGameClient : ISavedGameClient
	{
		private class Resolver : IConflictResolver
		{
			internal Action<SavedGameFile> choose;

			public void ChooseMetadata(ISavedGameMetadata chosenMetadata)
			{
				Action<SavedGameFile> once = choose;
				choose = null;
				once?.Invoke((SavedGameFile)chosenMetadata);
			}
		}

		private readonly ILocalUser user;

		internal FolderSavedGameClient(ILocalUser user)
		{
			this.user = user;
		}

		private static string Cloud { get { return Host.CloudFolder; } }
		private static string Cache { get { return Path.Combine(Application.persistentDataPath, "SavedGamesCache"); } }

		// Why a request is refused before it reaches the cloud, or null.
		private SavedGameRequestStatus? Refused(string filename)
		{
			if (!user.authenticated)
			{
				return SavedGameRequestStatus.AuthenticationError;
			}
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return SavedGameRequestStatus.TimeoutError;
			}
			return Regex.IsMatch(filename, @"^[\w\-.~]{1,100}$") ? (SavedGameRequestStatus?)null : SavedGameRequestStatus.BadInputError;
		}

		/// <summary>
		/// source is ignored here: the cloud folder is read every time, whatever the DataSource.
		/// </summary>
		public void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback)
		{
			List<ISavedGameMetadata> games = new List<ISavedGameMetadata>();
			SavedGameRequestStatus? refused = Refused("all");
			if (refused == null && Directory.Exists(Cloud))
			{
				games.AddRange(Directory.GetFiles(Cloud, "*.json").Select(p => SavedGameFile.Read(Cloud, Path.GetFileNameWithoutExtension(p))));
			}
			callback(refused ?? SavedGameRequestStatus.Success, games);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// resolutionStrategy is ignored: the copy with more played time wins, and a tie goes
			// to the cloud's copy.
			Open(filename, callback, (resolver, cloud, known) =>
				resolver.ChooseMetadata(known.TotalTimePlayed > cloud.TotalTimePlayed ? known : cloud));
		}

		public void OpenWithManualConflictResolution(string filename, DataSource source, bool prefetchDataOnConflict,
			ConflictCallback conflictCallback, Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
		{
			Open(filename, completedCallback, (resolver, cloud, known) => conflictCallback(resolver,
				cloud, prefetchDataOnConflict ? cloud.Data : null, known, prefetchDataOnConflict ? known.Data : null));
		}

		// Opens the cloud's version (a new, empty game if there is none). When this device last knew another version,
		// both go to `conflict`, whose resolver picks the one that is opened and kept in the cloud.
		private void Open(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback,
			Action<IConflictResolver, SavedGameFile, SavedGameFile> conflict)
		{
			SavedGameRequestStatus? refused = Refused(filename);
			if (refused != null)
			{
				callback(refused.Value, null);
				return;
			}
			SavedGameFile cloud = SavedGameFile.Read(Cloud, filename);
			SavedGameFile known = SavedGameFile.Read(Cache, filename);
			Resolver resolver = new Resolver();
			resolver.choose = chosen => {
				chosen.Write(Cloud);
				chosen.Write(Cache);
				callback(SavedGameRequestStatus.Success, chosen.Copy(true));
			};
			if (cloud == null)
			{
				callback(SavedGameRequestStatus.Success, new SavedGameFile { Filename = filename, Description = "", Data = new byte[0], IsOpen = true });
			}
			else if (known == null || known.LastModifiedTimestamp == cloud.LastModifiedTimestamp)
			{
				resolver.ChooseMetadata(cloud);
			}
			else
			{
				Debug.Log("[PlayGamesPlatform] saved game " + filename + " changed in the cloud since this device last saw it");
				conflict(resolver, cloud, known);
			}
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameFile game = metadata as SavedGameFile;
			SavedGameRequestStatus? refused = game == null || !game.IsOpen ? SavedGameRequestStatus.BadInputError : Refused(game.Filename);
			completedCallback(refused ?? SavedGameRequestStatus.Success, refused == null ? (byte[])game.Data.Clone() : null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameFile game = metadata as SavedGameFile;
			SavedGameRequestStatus? refused = game == null || !game.IsOpen || updatedBinaryData == null
				? SavedGameRequestStatus.BadInputError : Refused(game.Filename);
			if (refused != null)
			{
				callback(refused.Value, null);
				return;
			}
			game.IsOpen = false;
			SavedGameFile saved = game.Copy(false);
			saved.Description = updateForMetadata.Description ?? game.Description;
			saved.TotalTimePlayed = updateForMetadata.PlayedTime ?? game.TotalTimePlayed;
			saved.LastModifiedTimestamp = DateTime.UtcNow;
			saved.Data = (byte[])updatedBinaryData.Clone();
			saved.Write(Cloud);
			saved.Write(Cache);
			Debug.Log("[PlayGamesPlatform] committed saved game " + saved.Filename + ": " + saved.Description + ", played " + saved.TotalTimePlayed);
			callback(SavedGameRequestStatus.Success, saved);
		}

		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			// No picker is shown here: the answer is always UserClosedUI with no game, whereas the
			// plugin lets the player choose or create a save.
			Debug.Log("[PlayGamesPlatform] no saved-game UI to show: " + uiTitle);
			callback(SelectUIStatus.UserClosedUI, null);
		}
	}
}
