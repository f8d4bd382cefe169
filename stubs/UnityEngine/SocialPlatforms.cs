// Stand-in for the engine's UnityEngine.SocialPlatforms: the score type a leaderboard load returns.
namespace UnityEngine.SocialPlatforms
{
	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
	}
}
