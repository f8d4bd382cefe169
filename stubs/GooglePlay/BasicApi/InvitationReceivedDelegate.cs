// Stand-in for the Google Play Games plugin's invitation callback (GooglePlayGames.BasicApi.InvitationReceivedDelegate),
// which the client configuration takes: the service calls it when a match invitation reaches the signed-in player.
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
