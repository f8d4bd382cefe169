// Stand-in for the Google Play Games plugin's saved-game metadata change (GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate).
namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Holds only a description, unlike the plugin's, which also carries a cover image and played
	/// time.
	/// </summary>
	public struct SavedGameMetadataUpdate
	{
		readonly string mNewDescription;

		SavedGameMetadataUpdate(Builder builder)
		{
			mNewDescription = builder.mNewDescription;
		}

		public bool IsDescriptionUpdated { get { return mNewDescription != null; } }
		public string UpdatedDescription { get { return mNewDescription; } }

		public struct Builder
		{
			internal string mNewDescription;

			public Builder WithUpdatedDescription(string description)
			{
				if (description == null) throw new System.ArgumentNullException("description");
				mNewDescription = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate(this);
			}
		}
	}
}
