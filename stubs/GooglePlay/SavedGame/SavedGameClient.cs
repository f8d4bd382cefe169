// Stand-in for the Google Play Games plugin's saved-game service: saved games kept in memory by name, for the signed-in
// player only. Opening a name creates it when it is new (empty, no description); reading and committing need an open
// game; a commit stores a copy of the data and closes the game it was given.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
	sealed class SavedGameClient : ISavedGameClient
	{
		readonly PlayGamesPlatform mPlatform;
		/// <summary>
		/// Games live only as long as this object, while the plugin's saved games are kept by the
		/// service.
		/// </summary>
		readonly Dictionary<string, Stored> mGames = new Dictionary<string, Stored>();

		sealed class Stored
		{
			public byte[] data = new byte[0];
			public string description = string.Empty;
		}

		sealed class Metadata : ISavedGameMetadata
		{
			public Metadata(string name, Stored stored, bool open)
			{
				Filename = name;
				Description = stored.description;
				IsOpen = open;
			}
			public bool IsOpen { get; internal set; }
			public string Filename { get; private set; }
			public string Description { get; private set; }
		}

		internal SavedGameClient(PlayGamesPlatform platform)
		{
			mPlatform = platform;
		}

		SavedGameRequestStatus Check()
		{
			if (!mPlatform.IsAuthenticated()) return SavedGameRequestStatus.AuthenticationError;
			if (!mPlatform.SavedGamesEnabled) return SavedGameRequestStatus.InternalError;
			return SavedGameRequestStatus.Success;
		}

		/// <summary>
		/// The data source and conflict strategy are ignored, and the callback runs before this
		/// method returns, unlike the plugin, which reads from the Play Games service and answers
		/// later on the game thread.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check();
			if (status == SavedGameRequestStatus.Success && string.IsNullOrEmpty(filename)) status = SavedGameRequestStatus.BadInputError;
			if (status != SavedGameRequestStatus.Success)
			{
				callback(status, null);
				return;
			}
			Stored stored;
			if (!mGames.TryGetValue(filename, out stored))
			{
				stored = new Stored();
				mGames[filename] = stored;
			}
			callback(SavedGameRequestStatus.Success, new Metadata(filename, stored, true));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			SavedGameRequestStatus status = Check();
			Stored stored = null;
			if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen || !mGames.TryGetValue(metadata.Filename, out stored)))
				status = SavedGameRequestStatus.BadInputError;
			completedCallback(status, status == SavedGameRequestStatus.Success ? (byte[])stored.data.Clone() : null);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check();
			if (status == SavedGameRequestStatus.Success && (metadata == null || !metadata.IsOpen || updatedBinaryData == null))
				status = SavedGameRequestStatus.BadInputError;
			if (status != SavedGameRequestStatus.Success)
			{
				callback(status, null);
				return;
			}
			Stored stored;
			if (!mGames.TryGetValue(metadata.Filename, out stored))
			{
				stored = new Stored();
				mGames[metadata.Filename] = stored;
			}
			stored.data = (byte[])updatedBinaryData.Clone();
			if (updateForMetadata.IsDescriptionUpdated) stored.description = updateForMetadata.UpdatedDescription;
			Metadata given = metadata as Metadata;
			if (given != null) given.IsOpen = false;
			callback(SavedGameRequestStatus.Success, new Metadata(metadata.Filename, stored, false));
		}

		/// <summary>Nobody is at the screen, so the UI is closed without a choice.</summary>
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			SavedGameRequestStatus status = Check();
			if (status == SavedGameRequestStatus.AuthenticationError)
			{
				callback(SelectUIStatus.AuthenticationError, null);
				return;
			}
			if (status != SavedGameRequestStatus.Success)
			{
				callback(SelectUIStatus.InternalError, null);
				return;
			}
			callback(SelectUIStatus.UserClosedUI, null);
		}
	}
}
