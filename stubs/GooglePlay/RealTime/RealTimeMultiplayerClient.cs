// Stand-in for the Google Play Games plugin's real-time multiplayer client (PlayGamesPlatform.Instance.RealTime).
// No service is reached: a room holds the local player and the peers a run adds, keeps what the local player
// sends, and delivers what a run sends in for a peer through the room's listener, as the service would; an invitation
// a run adds reaches the signed-in game through the invitation delegate of its client configuration.
// The listener is called at once, on the caller's thread (the plugin calls it on the main thread).
// PlayGamesPlatform.Reset() gives a fresh client.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class RealTimeMultiplayerClient
	{
		class Room
		{
			public RealTimeMultiplayerListener listener;
			public uint minOpponents, maxOpponents, variant;
			public bool connected;
			public readonly List<Participant> peers = new List<Participant>();
		}

		readonly PlayGamesPlatform platform;
		Room room;
		readonly List<Participant> waiting = new List<Participant>();
		readonly Dictionary<string, Invitation> invitations = new Dictionary<string, Invitation>();

		internal RealTimeMultiplayerClient(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		// ---- the run's side: the player on this device, the other players and what went out ----

		/// <summary>The local player as the room knows it.</summary>
		public Participant Self = new Participant("p_local", "Player");

		/// <summary>What the local player sent to the room since the room was made, in order.</summary>
		public readonly List<RealTimeMessage> Sent = new List<RealTimeMessage>();

		/// <summary>The variant the open room was asked for (0 when there is none).</summary>
		public uint Variant { get { return room != null ? room.variant : 0; } }

		/// <summary>True while a room is open and set up.</summary>
		public bool IsRoomConnected() { return room != null && room.connected; }

		/// <summary>A player looks for a game: they join the open room if it has a place, or wait for the next one.</summary>
		public void AddPeer(string participantId, string displayName)
		{
			var p = new Participant(participantId, displayName);
			if (room != null && room.peers.Count < room.maxOpponents) Join(p);
			else waiting.Add(p);
		}

		/// <summary>A player leaves the room (or stops waiting).</summary>
		public void RemovePeer(string participantId)
		{
			waiting.RemoveAll(p => p.ParticipantId == participantId);
			if (room == null) return;
			Participant peer = room.peers.FirstOrDefault(p => p.ParticipantId == participantId);
			if (peer == null) return;
			room.peers.Remove(peer);
			RealTimeMultiplayerListener listener = room.listener;
			bool connected = room.connected;
			listener.OnParticipantLeft(peer);
			if (connected) listener.OnPeersDisconnected(new[] { participantId });
		}

		/// <summary>A peer in the room sends a message to the local player.</summary>
		public void Deliver(string senderId, bool isReliable, byte[] data)
		{
			if (room == null || !room.connected) throw new InvalidOperationException("no room is connected");
			if (!room.peers.Any(p => p.ParticipantId == senderId)) throw new InvalidOperationException(senderId + " is not in the room");
			room.listener.OnRealTimeMessageReceived(isReliable, senderId, (byte[])data.Clone());
		}

		/// <summary>A player invites the local player to a game of two of the variant; the invitation delegate hears of it.</summary>
		public void AddInvitation(string invitationId, string inviterId, string inviterName, uint variant)
		{
			var invitation = new Invitation(invitationId, variant, new Participant(inviterId, inviterName));
			invitations[invitationId] = invitation;
			InvitationReceivedDelegate received = platform.InvitationDelegate;
			if (received != null) received(invitation, false);
		}

		/// <summary>The ids of the invitations neither accepted nor declined.</summary>
		public IEnumerable<string> Invitations { get { return invitations.Keys; } }

		// ---- the game's side ----

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Open(listener, minOpponents, Math.Max(minOpponents, maxOpponents), variant);
			while (room != null && room.listener == listener && room.peers.Count < room.maxOpponents && waiting.Count > 0)
			{
				Participant p = waiting[0];
				waiting.RemoveAt(0);
				Join(p);
			}
		}

		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
		{
			Invitation invitation;
			if (invitationId == null || !invitations.TryGetValue(invitationId, out invitation))
			{
				listener.OnRoomConnected(false);
				return;
			}
			invitations.Remove(invitationId);
			Open(listener, 1, 1, invitation.Variant);
			Join(invitation.Inviter);
		}

		public void DeclineInvitation(string invitationId)
		{
			if (invitationId != null) invitations.Remove(invitationId);
		}

		public void SendMessageToAll(bool reliable, byte[] data)
		{
			if (room == null || !room.connected || data == null) return;
			Sent.Add(new RealTimeMessage(reliable, (byte[])data.Clone()));
		}

		public Participant GetSelf()
		{
			return Self;
		}

		/// <summary>The local player and the peers of the open room, by participant id.</summary>
		public List<Participant> GetConnectedParticipants()
		{
			if (room == null) return new List<Participant>();
			return room.peers.Concat(new[] { Self }).OrderBy(p => p.ParticipantId, StringComparer.Ordinal).ToList();
		}

		public void LeaveRoom()
		{
			if (room == null) return;
			RealTimeMultiplayerListener listener = room.listener;
			room = null;
			listener.OnLeftRoom();
		}

		void Open(RealTimeMultiplayerListener listener, uint minOpponents, uint maxOpponents, uint variant)
		{
			room = new Room { listener = listener, minOpponents = minOpponents, maxOpponents = maxOpponents, variant = variant };
			Sent.Clear();
			listener.OnRoomSetupProgress(20f);
		}

		void Join(Participant p)
		{
			Room r = room;
			r.peers.Add(p);
			r.listener.OnPeersConnected(new[] { p.ParticipantId });
			if (!r.connected && room == r && r.peers.Count >= r.minOpponents)
			{
				r.connected = true;
				r.listener.OnRoomSetupProgress(100f);
				r.listener.OnRoomConnected(true);
			}
		}
	}
}
