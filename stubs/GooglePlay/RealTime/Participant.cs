// Stand-in for the Google Play Games plugin's room participant (GooglePlayGames.BasicApi.Multiplayer.Participant).
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant
	{
		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}

		public string ParticipantId { get; private set; }
		public string DisplayName { get; private set; }
	}
}
