/*
 * Runs a console relay: it checks for four arguments, wires IrcChatClient events to console
 * output, connects and logs in, joins the channel once registration completes, then sends each
 * standard input line to that channel until input ends. A ManualResetEvent set by the disconnected
 * handler lets Main wait up to five seconds for the client to finish after it asks to disconnect.
 */
using System;
using System.Threading;

namespace calriTia.leIRC.Example
{
	/// <summary>
	/// Example &lt;server&gt; &lt;port&gt; &lt;nickname&gt; &lt;#channel&gt;: prints what happens in the
	/// channel and sends each line read from standard input to it.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 4)
			{
				Console.Error.WriteLine("Usage: Example <server> <port> <nickname> <#channel>");
				// Exit code 2 marks wrong usage and differs from the 0 returned after a normal
				// run.
				return 2;
			}
			string channel = args[3];
			ManualResetEvent disconnected = new ManualResetEvent(false);

			IrcChatClient client = new IrcChatClient();
			client.OnConnectionError += (s, e) => Console.WriteLine("! connection error: " + e.Type);
			client.OnDisconnected += (s, e) => disconnected.Set();
			// Joining from the registered handler, rather than right after Login, sends the JOIN
			// only once the server has accepted the login.
			client.OnRegistered += (s, e) => client.Join(channel);
			client.OnMotd += (s, e) => Console.WriteLine("MOTD " + e.MessageOfTheDay);
			client.OnJoin += (s, e) => Console.WriteLine("* " + e.Nickname + " joined " + e.Channel);
			client.OnPart += (s, e) => Console.WriteLine("* " + e.Nickname + " left " + e.Channel + " (" + e.PartMessage + ")");
			client.OnQuit += (s, e) => Console.WriteLine("* " + e.Nickname + " quit (" + e.QuitMessage + ")");
			client.OnKick += (s, e) => Console.WriteLine("* " + e.Nickname + " kicked " + e.Whom + " from " + e.Channel + " (" + e.Reason + ")");
			client.OnNickChanged += (s, e) => Console.WriteLine("* " + e.OldNickname + " is now " + e.NewNickname);
			client.OnTopic += (s, e) => Console.WriteLine("* topic of " + e.Channel + ": " + e.Topic);
			client.OnTopicChanged += (s, e) => Console.WriteLine("* " + e.Nickname + " set the topic of " + e.Channel + ": " + e.Topic);
			client.OnChannelMessage += (s, e) => Console.WriteLine("<" + e.Source.Nickname + "> " + e.Message);
			client.OnPrivateMessage += (s, e) => Console.WriteLine("*" + e.Source.Nickname + "* " + e.Message);
			client.OnErrorMessage += (s, e) => Console.WriteLine("! " + e.ReplyCode + " " + e.Message);

			// int.Parse throws on a non-numeric port, so a bad second argument ends the program
			// with an exception rather than the usage message.
			client.Connect(args[0], int.Parse(args[1]));
			// The nickname argument is used for all three of nickname, real name and user name.
			client.Login(args[2], args[2], args[2]);
			string line;
			while ((line = Console.ReadLine()) != null)
				client.SendMessage(channel, line);
			client.Disconnect("Bye");
			// WaitOne returns false after 5000 ms if no disconnected event came; the result is
			// ignored and Main still returns 0.
			disconnected.WaitOne(5000);
			return 0;
		}
	}
}
