// Stand-in for the Google Play Games plugin's client configuration (GooglePlayGames.BasicApi.PlayGamesClientConfiguration):
// only whether saved games are enabled, which the stand-in's saved-game client checks.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		readonly bool mEnableSavedGames;

		PlayGamesClientConfiguration(Builder builder)
		{
			mEnableSavedGames = builder.mEnableSavedGames;
		}

		public bool EnableSavedGames { get { return mEnableSavedGames; } }

		public class Builder
		{
			internal bool mEnableSavedGames;

			public Builder EnableSavedGames()
			{
				mEnableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}
		}
	}
}
