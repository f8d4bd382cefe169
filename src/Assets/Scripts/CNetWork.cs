/*
 * Keeps one lazily created client with one TCP connection. Init closes any old connection and
 * connects, waiting up to 3000 ms. send writes UTF-8 text plus a newline, and it drops the
 * connection when a write fails.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

// The game server's line client: one TCP connection, one line a message.
public class CNetWork
{
	public string host = "127.0.0.1";
	public int port = 7000;
	private const int connecttimeout = 3000;

	private TcpClient client;
	private static CNetWork instance;

	public static CNetWork Instance {
		get {
			if (instance == null)
				instance = new CNetWork ();
			return instance;
		}
	}

	public void Init ()
	{
		close ();
		TcpClient c = new TcpClient ();
		try {
			IAsyncResult ar = c.BeginConnect (host, port, null, null);
			// If there is no answer within the timeout, the socket is closed and client stays
			// null.
			if (!ar.AsyncWaitHandle.WaitOne (connecttimeout)) {
				c.Close ();
				Debug.Log ("CNetWork : no answer from " + host + ":" + port);
				return;
			}
			c.EndConnect (ar);
			c.NoDelay = true;
			// client is set only after a successful connect, so every failure leaves send doing
			// nothing.
			client = c;
		} catch (SocketException e) {
			c.Close ();
			Debug.Log ("CNetWork : cannot connect to " + host + ":" + port + " : " + e.Message);
		}
	}

	public void send (string line)
	{
		if (client == null)
			return;
		byte[] bytes = Encoding.UTF8.GetBytes (line + "\n");
		try {
			client.GetStream ().Write (bytes, 0, bytes.Length);
		} catch (IOException e) {
			Debug.Log ("CNetWork : connection lost : " + e.Message);
			// After a lost connection, send is a no-op until Init connects again.
			close ();
		} catch (InvalidOperationException e) {
			Debug.Log ("CNetWork : connection lost : " + e.Message);
			close ();
		}
	}

	public TcpClient getClient ()
	{
		return client;
	}

	private void close ()
	{
		if (client != null) {
			client.Close ();
			client = null;
		}
	}
}
