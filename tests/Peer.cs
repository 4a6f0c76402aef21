using System;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace calriTia.leIRC.Tests
{
	/// <summary>
	/// An IrcChatClient whose events are written, one line each, to a log that a test waits on.
	/// </summary>
	public class Peer : IDisposable
	{
		public readonly IrcChatClient Client = new IrcChatClient();
		private List<string> mLog = new List<string>();
		private int mNext;

		public Peer()
		{
			Client.OnConnected += (s, e) => Add("connected");
			Client.OnConnectionError += (s, e) => Add("error " + e.Type);
			Client.OnDisconnected += (s, e) => Add("disconnected");
			Client.OnRegistered += (s, e) => Add("registered");
			Client.OnSynced += (s, e) => Add("synced");
			Client.OnMotd += (s, e) => Add("motd " + e.MessageOfTheDay);
			Client.OnJoin += (s, e) => Add("join " + e.Nickname + " " + e.Channel);
			Client.OnPart += (s, e) => Add("part " + e.Nickname + " " + e.Channel + " " + e.PartMessage);
			Client.OnQuit += (s, e) => Add("quit " + e.Nickname + " " + e.QuitMessage);
			Client.OnKick += (s, e) => Add("kick " + e.Nickname + " " + e.Channel + " " + e.Whom + " " + e.Reason);
			Client.OnNickChanged += (s, e) => Add("nick " + e.OldNickname + " " + e.NewNickname);
			Client.OnModeChanged += (s, e) => Add("mode " + e.Who + " " + e.Channel + " " + e.Modes + " " + e.Whom);
			Client.OnTopic += (s, e) => Add("topic " + e.Channel + " " + e.Topic);
			Client.OnTopicChanged += (s, e) => Add("topic-changed " + e.Nickname + " " + e.Channel + " " + e.Topic);
			Client.OnInvite += (s, e) => Add("invite " + e.Nickname + " " + e.Whom + " " + e.Channel);
			Client.OnChannelMessage += (s, e) => Add("channel-message " + e.Source.Nickname + " " + e.Channel + " " + e.Message);
			Client.OnChannelNotice += (s, e) => Add("channel-notice " + e.Source.Nickname + " " + e.Channel + " " + e.Message);
			Client.OnPrivateMessage += (s, e) => Add("private-message " + e.Source.Nickname + " " + e.Message);
			Client.OnPrivateNotice += (s, e) => Add("private-notice " + e.Source.Nickname + " " + e.Message);
			Client.OnErrorMessage += (s, e) => Add("error-message " + e.ReplyCode + " " + e.Message);
		}

		/// <summary>
		/// Connects to the test server, logs in and waits until the client is registered.
		/// </summary>
		public static Peer Login(string nickname)
		{
			Peer peer = new Peer();
			peer.Client.Connect(IrcServer.Host, IrcServer.Port);
			peer.Client.Login(nickname, "Test " + nickname, "test");
			peer.Expect("registered");
			return peer;
		}

		/// <summary>
		/// Joins a new or open channel and waits until the names reply has filled its members.
		/// </summary>
		public void JoinChannel(string channel)
		{
			Client.Join(channel);
			Expect("join " + Client.Nickname + " " + channel);
			Expect("synced");
			Expect("synced");
		}

		public List<string> Log
		{
			get { lock (mLog) return new List<string>(mLog); }
		}

		private void Add(string line)
		{
			lock (mLog)
			{
				mLog.Add(line);
				Monitor.PulseAll(mLog);
			}
		}

		/// <summary>
		/// Waits up to 15 s for the first line after the last one expected that starts with the
		/// given text, and returns it.
		/// </summary>
		public string Expect(string start)
		{
			DateTime deadline = DateTime.UtcNow.AddSeconds(15);
			lock (mLog)
			{
				while (true)
				{
					for (; mNext < mLog.Count; ++mNext)
						if (mLog[mNext].StartsWith(start))
							return mLog[mNext++];
					TimeSpan left = deadline - DateTime.UtcNow;
					if (left <= TimeSpan.Zero || !Monitor.Wait(mLog, left))
						Assert.Fail("No event \"" + start + "\" in:\n" + string.Join("\n", mLog));
				}
			}
		}

		public void Dispose()
		{
			if (Client.IsConnected)
				Client.Disconnect();
		}
	}
}
