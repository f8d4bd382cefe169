// Stand-in for the Google Play Games plugin's client configuration (GooglePlayGames.BasicApi.PlayGamesClientConfiguration):
// whether saved games are enabled, which the stand-in's saved-game client checks, and the delegate that hears of invitations.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

		readonly bool mEnableSavedGames;
		readonly InvitationReceivedDelegate mInvitationDelegate;

		PlayGamesClientConfiguration(Builder builder)
		{
			mEnableSavedGames = builder.mEnableSavedGames;
			mInvitationDelegate = builder.mInvitationDelegate;
		}

		public bool EnableSavedGames { get { return mEnableSavedGames; } }
		public InvitationReceivedDelegate InvitationDelegate { get { return mInvitationDelegate; } }

		public class Builder
		{
			internal bool mEnableSavedGames;
			internal InvitationReceivedDelegate mInvitationDelegate;

			public Builder EnableSavedGames()
			{
				mEnableSavedGames = true;
				return this;
			}

			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
			{
				mInvitationDelegate = invitationDelegate;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration(this);
			}
		}
	}
}
