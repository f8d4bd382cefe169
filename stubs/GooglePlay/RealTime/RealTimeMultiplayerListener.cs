// Stand-in for the Google Play Games plugin's real-time room listener (GooglePlayGames.BasicApi.Multiplayer):
// the callbacks through which the service tells the game about its room.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public interface RealTimeMultiplayerListener
	{
		/// <summary>Matching goes on: percent of the room set up.</summary>
		void OnRoomSetupProgress(float percent);
		/// <summary>The room is set up and every peer is connected (true), or it could not be (false).</summary>
		void OnRoomConnected(bool success);
		/// <summary>The local player has left the room.</summary>
		void OnLeftRoom();
		/// <summary>A participant left the room.</summary>
		void OnParticipantLeft(Participant participant);
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		/// <summary>A peer's message.</summary>
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}
}
