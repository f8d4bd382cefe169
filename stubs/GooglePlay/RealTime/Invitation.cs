// Stand-in for the Google Play Games plugin's match invitation (GooglePlayGames.BasicApi.Multiplayer.Invitation):
// its id and the variant of the game the inviter asks for.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
		internal Invitation(string invitationId, uint variant, Participant inviter)
		{
			InvitationId = invitationId;
			Variant = variant;
			Inviter = inviter;
		}

		public string InvitationId { get; private set; }
		public uint Variant { get; private set; }
		internal Participant Inviter { get; private set; }
	}
}
