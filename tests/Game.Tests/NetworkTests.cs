/*
 * Tests CNetWork against a loopback TcpListener that each test instance starts in its constructor
 * and stops in Dispose. StartMainScene points the singleton at the listener's port, adds
 * CMainSceneInit, runs one frame so it connects, then accepts that connection. ReadLine then reads
 * what the client sent, one newline-terminated line at a time. The tests check the chat and
 * weapon-hit lines, and check that a refused or reset connection leaves getClient null. In both of
 * those cases, further sends must not throw. Every test calls Host.Reset first so no earlier scene
 * or client is left over.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game server is a plain line server: a TcpListener on 127.0.0.1 that reads the lines CNetWork sends.
public class NetworkTests : IDisposable
{
	/// <summary>
	/// Port 0 lets the OS pick a free port, so PointAtServer must read the real one from
	/// LocalEndpoint after Start.
	/// </summary>
	readonly TcpListener server = new TcpListener(IPAddress.Loopback, 0);
	/// <summary>
	/// Server side of the client's connection; stays null in tests that never start the scene, and
	/// is set back to null by the test that closes it itself.
	/// </summary>
	TcpClient accepted;

	public NetworkTests()
	{
		server.Start();
	}

	public void Dispose()
	{
		if (accepted != null) accepted.Close();
		server.Stop();
	}

	void PointAtServer()
	{
		CNetWork.Instance.host = "127.0.0.1";
		CNetWork.Instance.port = ((IPEndPoint)server.LocalEndpoint).Port;
	}

	// A scene holding CMainSceneInit: its Start connects.
	void StartMainScene()
	{
		PointAtServer();
		new GameObject("Main").AddComponent<CMainSceneInit>();
		// The frame must run before accepting, since CMainSceneInit's Start makes the connection;
		// without it the two-second wait fails.
		Host.Frame(1f / 30);
		var accepting = server.AcceptTcpClientAsync();
		Assert.True(accepting.Wait(2000), "the server got a connection");
		accepted = accepting.Result;
		// With a timeout, a missing line makes ReadLine throw IOException instead of blocking the
		// test forever.
		accepted.ReceiveTimeout = 2000;
	}

	string ReadLine()
	{
		var line = new MemoryStream();
		NetworkStream stream = accepted.GetStream();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n') line.WriteByte((byte)b);
		return Encoding.UTF8.GetString(line.ToArray());
	}

	static int ClosedPort()
	{
		// A listener started and stopped at once yields a port that nothing is listening on, so
		// connecting to it is refused.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	[Fact]
	public void MainSceneConnectsToTheServerOnStart()
	{
		Host.Reset();
		StartMainScene();
		Assert.NotNull(CNetWork.Instance.getClient());
		Assert.True(CNetWork.Instance.getClient().Connected);
	}

	[Fact]
	public void ChatSendsTypedTextAsMsgLineAndEmptyTextSendsNothing()
	{
		Host.Reset();
		StartMainScene();
		var chat = new GameObject("Chat").AddComponent<CInputTextMessage>();
		chat.input = new GameObject("Input").AddComponent<InputField>();
		chat.outtext = new GameObject("Out").AddComponent<Text>();
		chat.outtext.text = "";

		// With empty input, selected sends no line and leaves the output text empty.
		chat.selected();
		Assert.Equal("", chat.outtext.text);

		chat.input.text = "안녕 hello";
		chat.selected();

		Assert.Equal("msg : 안녕 hello", ReadLine());
		Assert.Equal("", chat.input.text);
		Assert.Contains("안녕 hello", chat.outtext.text);
	}

	[Fact]
	public void WeaponHitOnBossSendsHitWithTheBossBodyName()
	{
		Host.Reset();
		StartMainScene();
		var weapon = new GameObject("WeaponArea");
		weapon.AddComponent<BoxCollider>();
		var check = weapon.AddComponent<CCheckWeapontoMob>();
		check.atk = 5;
		var boss = new GameObject("Golem");
		var body = new GameObject("Body");
		body.transform.parent = boss.transform;
		body.AddComponent<CObjects>();
		var hitbox = new GameObject("HitBox");
		hitbox.transform.parent = body.transform;
		hitbox.tag = "Boss";
		var coll = hitbox.AddComponent<BoxCollider>();

		// Two trigger calls but only one hit line is expected: the first hit makes physics ignore
		// this weapon/hitbox pair, and the name sent is "Body", the hitbox's parent holding
		// CObjects.
		weapon.SendMessage("OnTriggerStay", coll);
		weapon.SendMessage("OnTriggerStay", coll);

		Assert.Equal("hit : Body", ReadLine());
		Assert.True(Physics.GetIgnoreCollision(weapon.GetComponent<BoxCollider>(), coll));
		// The short timeout turns the absence of a second line into an IOException after 200 ms.
		accepted.ReceiveTimeout = 200;
		Assert.Throws<IOException>(() => ReadLine());
	}

	[Fact]
	public void WithNoServerInitLeavesNoClientAndSendDoesNothing()
	{
		Host.Reset();
		CNetWork.Instance.host = "127.0.0.1";
		CNetWork.Instance.port = ClosedPort();

		CNetWork.Instance.Init();
		// With no client, send must return quietly.
		CNetWork.Instance.send("msg : nobody");

		Assert.Null(CNetWork.Instance.getClient());
	}

	[Fact]
	public void ConnectionLostByTheServerLeavesNoClientAndSendDoesNothing()
	{
		Host.Reset();
		StartMainScene();
		// Linger with zero timeout makes Close reset the connection, so the client's next writes
		// fail instead of succeeding into a half-closed socket.
		accepted.LingerState = new LingerOption(true, 0);
		accepted.Close();
		accepted = null;

		// Keeps sending for up to about a second (50 × 20 ms) until a failed write makes the
		// client drop itself; the send after the assert checks that sending with no client does
		// not throw.
		for (int i = 0; i < 50 && CNetWork.Instance.getClient() != null; i++)
		{
			CNetWork.Instance.send("req : MO : Act : Jump");
			System.Threading.Thread.Sleep(20);
		}

		Assert.Null(CNetWork.Instance.getClient());
		CNetWork.Instance.send("req : MO : Act : Jump");
	}
}
