// Stand-in for a Google Play Games saved-game snapshot (Google Play Games plugin): its metadata, kept as a .json file beside its .bytes data.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	internal class SavedGameFile : ISavedGameMetadata
	{
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }
		public DateTime LastModifiedTimestamp { get; set; }
		[JsonIgnore] public bool IsOpen { get; set; }
		[JsonIgnore] public byte[] Data { get; set; }

		// The saved game `name` kept in `folder`, or null when it holds none.
		internal static SavedGameFile Read(string folder, string name)
		{
			string path = Path.Combine(folder, name);
			if (!File.Exists(path + ".json"))
			{
				return null;
			}
			SavedGameFile game = JsonSerializer.Deserialize<SavedGameFile>(File.ReadAllText(path + ".json"));
			game.Data = File.ReadAllBytes(path + ".bytes");
			return game;
		}

		internal void Write(string folder)
		{
			Directory.CreateDirectory(folder);
			string path = Path.Combine(folder, Filename);
			File.WriteAllBytes(path + ".bytes", Data);
			File.WriteAllText(path + ".json", JsonSerializer.Serialize(this));
		}

		internal SavedGameFile Copy(bool open)
		{
			SavedGameFile copy = (SavedGameFile)MemberwiseClone();
			copy.IsOpen = open;
			return copy;
		}
	}
}
