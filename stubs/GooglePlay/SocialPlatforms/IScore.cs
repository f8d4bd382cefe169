// Stand-in for Unity's social API score (UnityEngine.SocialPlatforms.IScore), which the Google Play Games plugin
// answers leaderboard look-ups with. Kept here with the plugin, since only the plugin's callers use it.
namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		string userID { get; }
	}
}
