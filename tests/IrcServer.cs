/*
 * Starts ngircd with the config copied next to the test binaries and drains its output. It then
 * blocks until the port accepts a TCP connection. If 15 seconds pass first, the SocketException
 * escapes and the fixture fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace calriTia.leIRC.Tests
{
	/// <summary>
	/// Starts the real ngircd with tests/ngircd.conf for the tests of the "ngircd" collection and
	/// kills it when they end.
	/// </summary>
	public class IrcServer : IDisposable
	{
		public const string Host = "127.0.0.1";
		public const int Port = 16667;

		private Process mServer;

		public IrcServer()
		{
			ProcessStartInfo start = new ProcessStartInfo("/usr/sbin/ngircd",
				"-n -f " + Path.Combine(AppContext.BaseDirectory, "ngircd.conf"));
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			mServer = Process.Start(start);
			// Empty handlers, together with the Begin...ReadLine calls, keep the redirected output
			// read so the pipes don't fill.
			mServer.OutputDataReceived += delegate { };
			mServer.ErrorDataReceived += delegate { };
			mServer.BeginOutputReadLine();
			mServer.BeginErrorReadLine();

			DateTime deadline = DateTime.UtcNow.AddSeconds(15);
			while (true)
			{
				// Once the deadline passes, the exception filter no longer matches.
				try
				{
					// A successful connect means ngircd is listening, and the probe socket is
					// closed at once.
					using (new TcpClient(Host, Port))
						return;
				}
				catch (SocketException) when (DateTime.UtcNow < deadline)
				{
					Thread.Sleep(100);
				}
			}
		}

		public void Dispose()
		{
			mServer.Kill();
			// WaitForExit ensures the process is gone before Dispose returns.
			mServer.WaitForExit();
		}
	}

	/// <summary>
	/// Tests in the "ngircd" collection share one IrcServer and do not run in parallel with each
	/// other.
	/// </summary>
	[CollectionDefinition("ngircd")]
	public class IrcServerCollection : ICollectionFixture<IrcServer>
	{
	}
}
