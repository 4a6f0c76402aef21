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
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = Port(listener);
			listener.Stop();
			using (Peer peer = new Peer())
			{
				peer.Client.Connect("127.0.0.1", port);
				Assert.Equal("error CouldNotConnect", peer.Expect("error"));
				Assert.False(peer.Client.IsConnected);
			}
		}

		[Fact]
		public void LoginWithAPasswordSendsPassNickAndUserInOrder()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Peer peer = new Peer();
			peer.Client.Connect("127.0.0.1", Port(listener));
			using (TcpClient server = listener.AcceptTcpClient())
			using (peer)
			{
				server.ReceiveTimeout = 15000;
				StreamReader reader = new StreamReader(server.GetStream());
				peer.Client.Login("Pat", "Test Pat", "pat", "letmein");
				Assert.Equal("PASS letmein", ReadCommand(reader));
				Assert.Equal("NICK Pat", ReadCommand(reader));
				Assert.Equal("USER pat 1 * :Test Pat", ReadCommand(reader));
			}
			listener.Stop();
		}

		[Fact]
		public void PingIsAnsweredWithPong()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Peer peer = new Peer();
			peer.Client.Connect("127.0.0.1", Port(listener));
			using (TcpClient server = listener.AcceptTcpClient())
			using (peer)
			{
				server.ReceiveTimeout = 15000;
				StreamReader reader = new StreamReader(server.GetStream());
				StreamWriter writer = new StreamWriter(server.GetStream());
				writer.Write("PING :token\r\n");
				writer.Flush();
				Assert.Equal("PONG :token", ReadCommand(reader));
			}
			listener.Stop();
		}

		[Fact]
		public void ServerClosingTheConnectionRaisesConnectionLostThenDisconnected()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Peer peer = new Peer();
			peer.Client.Connect("127.0.0.1", Port(listener));
			using (TcpClient server = listener.AcceptTcpClient())
			{
				server.ReceiveTimeout = 15000;
				peer.Client.Login("Lost", "Test Lost", "lost");
				ReadCommand(new StreamReader(server.GetStream()));
			}
			Assert.Equal("error ConnectionLost", peer.Expect("error"));
			peer.Expect("disconnected");
			Assert.False(peer.Client.IsConnected);
			listener.Stop();
		}
	}
}
