// Stand-in for the small types of GooglePlayGames.BasicApi.SavedGame (Google Play Games plugin): statuses, metadata, its update.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// The plugin also has InternalError (-2), which is missing here.
	/// </summary>
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, AuthenticationError = -3, BadInputError = -4 }

	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2 }

	/// <summary>
	/// Only one strategy exists here; the plugin also offers others, such as UseOriginal and
	/// UseUnmerged.
	/// </summary>
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public delegate void ConflictCallback(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData,
		ISavedGameMetadata unmerged, byte[] unmergedData);

	public interface IConflictResolver
	{
		void ChooseMetadata(ISavedGameMetadata chosenMetadata);
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
		TimeSpan TotalTimePlayed { get; }
		DateTime LastModifiedTimestamp { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		internal string Description { get; private set; }
		internal TimeSpan? PlayedTime { get; private set; }

		public struct Builder
		{
			private string description;
			private TimeSpan? playedTime;

			public Builder WithUpdatedDescription(string description)
			{
				this.description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
			{
				this.playedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate { Description = description, PlayedTime = playedTime };
			}
		}
	}
}
