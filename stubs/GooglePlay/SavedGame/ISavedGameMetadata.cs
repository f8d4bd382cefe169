// Stand-in for the Google Play Games plugin's saved-game metadata (GooglePlayGames.BasicApi.SavedGame).
namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
		string Description { get; }
	}
}
