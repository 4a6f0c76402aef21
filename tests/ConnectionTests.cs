/*
 * Tests the client's socket handling against a TcpListener on the loopback address that plays the
 * server: the test reads the raw lines the client writes and writes server lines back. Accept
 * binds to port 0 so the system picks a free port, connects the peer to it, and stops the listener
 * once it has accepted that one client.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace calriTia.leIRC.Tests
{
	/// <summary>
	/// Tests with a TcpListener on 127.0.0.1 as the server.
	/// </summary>
	public class ConnectionTests
	{
		private static int Port(TcpListener listener)
		{
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		/// <summary>
		/// Connects the peer to a TcpListener on 127.0.0.1 and returns the server's side.
		/// </summary>
		private static TcpClient Accept(Peer peer)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			peer.Client.Connect("127.0.0.1", Port(listener));
			TcpClient server = listener.AcceptTcpClient();
			listener.Stop();
			// With a 15 s receive timeout, a read fails instead of blocking forever when the
			// client sends nothing.
			server.ReceiveTimeout = 15000;
			return server;
		}

		private static string ReadCommand(StreamReader reader)
		{
			string line;
			do
				line = reader.ReadLine();
			while (line == "");
			return line;
		}

		[Fact]
		public void ConnectingWhereNothingListensRaisesCouldNotConnect()
		{
			// Stopping the listener right after reading its port leaves a port where nothing
			// listens.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = Port(listener);
			listener.Stop();
			using (Peer peer = new Peer())
			{
				peer.Client.Connect("127.0.0.1", port);
				Assert.Equal("error CouldNotConnect", peer.Expect("error"));
				Assert.False(peer.Client.IsConnected);
				peer.Client.Dispose();
			}
		}

		[Fact]
		public void LoginWithAPasswordSendsPassNickAndUserInOrder()
		{
			Peer peer = new Peer();
			using (TcpClient server = Accept(peer))
			using (peer)
			{
				StreamReader reader = new StreamReader(server.GetStream());
				peer.Client.Login("Pat", "Test Pat", "pat", "letmein");
				// The test requires PASS to come before NICK and USER.
				Assert.Equal("PASS letmein", ReadCommand(reader));
				Assert.Equal("NICK Pat", ReadCommand(reader));
				// USER carries the user name, then 1 and *, then the real name as the trailing
				// parameter.
				Assert.Equal("USER pat 1 * :Test Pat", ReadCommand(reader));
			}
		}

		[Fact]
		public void PingIsAnsweredWithPong()
		{
			Peer peer = new Peer();
			using (TcpClient server = Accept(peer))
			using (peer)
			{
				StreamReader reader = new StreamReader(server.GetStream());
				StreamWriter writer = new StreamWriter(server.GetStream());
				writer.Write("PING :token\r\n");
				writer.Flush();
				// The client must echo the PING token back in its PONG.
				Assert.Equal("PONG :token", ReadCommand(reader));
			}
		}

		[Fact]
		public void ServerClosingTheConnectionRaisesConnectionLostThenDisconnected()
		{
			Peer peer = new Peer();
			using (TcpClient server = Accept(peer))
			{
				peer.Client.Login("Lost", "Test Lost", "lost");
				ReadCommand(new StreamReader(server.GetStream()));
			}
			// ConnectionLost has to be raised before disconnected.
			Assert.Equal("error ConnectionLost", peer.Expect("error"));
			peer.Expect("disconnected");
			Assert.False(peer.Client.IsConnected);
		}
	}
}
