// Part of the stand-in for the Google Play Games plugin's real-time rooms: one message the local player
// sent to the room, as the room keeps it for the run to read.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class RealTimeMessage
	{
		public RealTimeMessage(bool isReliable, byte[] data)
		{
			IsReliable = isReliable;
			Data = data;
		}

		public bool IsReliable { get; private set; }
		public byte[] Data { get; private set; }
	}
}
