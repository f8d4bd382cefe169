// Stand-in for the Google Play Games plugin's saved-game client interface (GooglePlayGames.BasicApi.SavedGame.ISavedGameClient)
// and the values its calls take and answer with. The in-memory client is SavedGameClient.cs.
using System;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy
	{
		UseLongestPlaytime
	}

	public enum SavedGameRequestStatus
	{
		Success,
		InternalError = 2,
		AuthenticationError,
		BadInputError
	}

	public enum SelectUIStatus
	{
		SavedGameSelected,
		UserClosedUI,
		InternalError,
		AuthenticationError = 4
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
			Action<SelectUIStatus, ISavedGameMetadata> callback);
	}
}
