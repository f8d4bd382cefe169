// Stand-in for the Google Play Games plugin's PlayGamesPlatform: its real-time multiplayer part
// (the sign-in and leaderboard part is in ../PlayGamesPlatform.cs).
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public sealed partial class PlayGamesPlatform
	{
		RealTimeMultiplayerClient realTimeClient;

		/// <summary>The real-time rooms client.</summary>
		public RealTimeMultiplayerClient RealTime
		{
			get
			{
				if (realTimeClient == null) realTimeClient = new RealTimeMultiplayerClient(this);
				return realTimeClient;
			}
		}
	}
}
