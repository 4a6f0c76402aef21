/*
 * Drives IrcChatClient against a live ngircd shared through the "ngircd" collection fixture,
 * checking that server events show up as Peer log lines and that the client's channel and member
 * state follows them. Each test logs in peers with its own nicknames and channel. Peer.Expect
 * scans forward from the last matched line, so Expect calls must follow the order in which events
 * arrive. An event that was passed over while finding an earlier match can't be found later, and a
 * missing event fails the test after fifteen seconds.
 */
using System.Threading;
using Xunit;

namespace calriTia.leIRC.Tests
{
	/// <summary>
	/// One test a job, through IrcChatClient, against the real ngircd; each test has its own
	/// nicknames and channel.
	/// </summary>
	[Collection("ngircd")]
	public class ClientTests
	{
		/// <summary>
		/// Has a, then b, join the channel, and waits until a has added b to its members.
		/// </summary>
		private static void JoinBoth(Peer a, Peer b, string channel)
		{
			a.JoinChannel(channel);
			b.JoinChannel(channel);
			// Because a is already in the channel, b's JOIN reaches a as an event naming b.
			a.Expect("join " + b.Client.Nickname + " " + channel);
			// The member checks in the tests rely on waiting for this synced event after b's join.
			a.Expect("synced");
		}

		[Fact]
		public void LoginRegistersAndReceivesTheMotd()
		{
			using (Peer peer = new Peer())
			{
				peer.Client.Connect(IrcServer.Host, IrcServer.Port);
				peer.Expect("connected");
				peer.Client.Login("Lena", "Test Lena", "test");
				peer.Expect("registered");
				Assert.True(peer.Client.IsRegistered);
				Assert.Equal("Lena", peer.Client.Nickname);
				// The MOTD arrives as three events in order, and each Expect takes the next one:
				// header, text, end line.
				Assert.Equal("motd - irc.test.local message of the day", peer.Expect("motd"));
				Assert.Equal("motd - \"Welcome to the test server\"", peer.Expect("motd"));
				Assert.Equal("motd End of MOTD command", peer.Expect("motd"));
			}
		}

		[Fact]
		public void JoinListsTheMembersWithTheFirstJoinerAsOp()
		{
			using (Peer a = Peer.Login("JoinA"))
			using (Peer b = Peer.Login("JoinB"))
			{
				JoinBoth(a, b, "#join");
				// The upper-case name shows that IsJoined compares channel names without regard to
				// case.
				Assert.True(b.Client.IsJoined("#JOIN"));
				// The server makes the first joiner of a new channel an operator, but not the
				// second.
				Assert.True(b.Client.GetChannelUser("#join", "JoinA").IsOp);
				Assert.False(b.Client.GetChannelUser("#join", "JoinB").IsOp);
				Assert.NotNull(a.Client.GetChannelUser("#join", "JoinB"));
				// An unknown nickname yields null rather than an exception.
				Assert.Null(b.Client.GetChannelUser("#join", "Nobody"));
			}
		}

		[Fact]
		public void MessagesAndNoticesReachTheOtherClient()
		{
			using (Peer a = Peer.Login("MsgA"))
			using (Peer b = Peer.Login("MsgB"))
			{
				JoinBoth(a, b, "#talk");
				b.Client.SendMessage("#talk", "hello all");
				Assert.Equal("channel-message MsgB #talk hello all", a.Expect("channel-message"));
				b.Client.SendNotice("#talk", "note to all");
				Assert.Equal("channel-notice MsgB #talk note to all", a.Expect("channel-notice"));
				// Sending to a nickname instead of a channel turns the same call into a private
				// message.
				b.Client.SendMessage("MsgA", "hello you");
				Assert.Equal("private-message MsgB hello you", a.Expect("private-message"));
				b.Client.SendNotice("MsgA", "note to you");
				Assert.Equal("private-notice MsgB note to you", a.Expect("private-notice"));
			}
		}

		[Fact]
		public void TopicChangesAndIsToldToLaterJoiners()
		{
			using (Peer a = Peer.Login("TopicA"))
			using (Peer b = Peer.Login("TopicB"))
			{
				a.JoinChannel("#topic");
				// Send writes a raw IRC line, and the text after the colon is the topic.
				a.Client.Send("TOPIC #topic :All about tests");
				Assert.Equal("topic-changed TopicA #topic All about tests", a.Expect("topic-changed"));
				b.Client.Join("#topic");
				// The trailing space in "topic " keeps this from matching a "topic-changed" line.
				Assert.Equal("topic #topic All about tests", b.Expect("topic "));
			}
		}

		[Fact]
		public void ModeChangesSetAndClearOpAndVoice()
		{
			using (Peer a = Peer.Login("ModeA"))
			using (Peer b = Peer.Login("ModeB"))
			{
				JoinBoth(a, b, "#mode");
				a.Client.Send("MODE #mode +o ModeB");
				// Each mode change is awaited twice: first the mode event, then synced. After
				// synced, the member flags reflect the change.
				Assert.Equal("mode ModeA #mode +o ModeB", a.Expect("mode"));
				a.Expect("synced");
				Assert.True(a.Client.GetChannelUser("#mode", "ModeB").IsOp);
				a.Client.Send("MODE #mode -o ModeB");
				Assert.Equal("mode ModeA #mode -o ModeB", a.Expect("mode"));
				a.Expect("synced");
				Assert.False(a.Client.GetChannelUser("#mode", "ModeB").IsOp);
				a.Client.Send("MODE #mode +v ModeB");
				Assert.Equal("mode ModeA #mode +v ModeB", a.Expect("mode"));
				a.Expect("synced");
				// Voice is tracked apart from op, so clearing op earlier does not affect this
				// flag.
				Assert.True(a.Client.GetChannelUser("#mode", "ModeB").IsVoice);
			}
		}

		[Fact]
		public void NickChangeRenamesTheMemberAndTheClient()
		{
			using (Peer a = Peer.Login("NickA"))
			using (Peer b = Peer.Login("NickB"))
			{
				JoinBoth(a, b, "#nick");
				b.Client.Send("NICK NickC");
				// Both the other member and the renamed client itself receive the NICK.
				a.Expect("nick NickB NickC");
				a.Expect("synced");
				Assert.NotNull(a.Client.GetChannelUser("#nick", "NickC"));
				Assert.Null(a.Client.GetChannelUser("#nick", "NickB"));
				b.Expect("nick NickB NickC");
				b.Expect("synced");
				Assert.Equal("NickC", b.Client.Nickname);
				// IsMe compares without regard to case, so the lower-case form still matches.
				Assert.True(b.Client.IsMe("nickc"));
			}
		}

		[Fact]
		public void KickWithAReasonDropsTheChannelAndTheMember()
		{
			using (Peer a = Peer.Login("KickA"))
			using (Peer b = Peer.Login("KickB"))
			{
				JoinBoth(a, b, "#kick");
				a.Client.Send("KICK #kick KickB :too noisy");
				// The kicked client gets the event and then drops the channel from its joined
				// list; the kicker a also gets it and removes the member.
				Assert.Equal("kick KickA #kick KickB too noisy", b.Expect("kick"));
				b.Expect("synced");
				Assert.False(b.Client.IsJoined("#kick"));
				a.Expect("kick");
				a.Expect("synced");
				Assert.Null(a.Client.GetChannelUser("#kick", "KickB"));
			}
		}

		[Fact]
		public void PartWithAndWithoutAMessage()
		{
			using (Peer a = Peer.Login("PartA"))
			using (Peer b = Peer.Login("PartB"))
			{
				JoinBoth(a, b, "#part");
				b.Client.Part("#part");
				// With no part message, the message part of the line is empty, so the line ends in
				// the trailing space.
				Assert.Equal("part PartB #part ", a.Expect("part"));
				// b rejoins so that the second part can carry a message.
				b.JoinChannel("#part");
				b.Client.PartWithMessage("see you", "#part");
				Assert.Equal("part PartB #part see you", a.Expect("part"));
				a.Expect("synced");
				Assert.Null(a.Client.GetChannelUser("#part", "PartB"));
				b.Expect("part PartB #part see you");
				b.Expect("synced");
				Assert.False(b.Client.IsJoined("#part"));
			}
		}

		[Fact]
		public void DisconnectWithAQuitMessage()
		{
			using (Peer a = Peer.Login("QuitA"))
			using (Peer b = Peer.Login("QuitB"))
			{
				JoinBoth(a, b, "#quit");
				b.Client.Disconnect("gone home");
				b.Expect("disconnected");
				// As the assertion shows, the quit message arrives wrapped in double quotes.
				Assert.Equal("quit QuitB \"gone home\"", a.Expect("quit"));
				a.Expect("synced");
				Assert.Null(a.Client.GetChannelUser("#quit", "QuitB"));
			}
		}

		[Fact]
		public void InviteNamesWhoWhomAndChannel()
		{
			using (Peer a = Peer.Login("InvA"))
			using (Peer b = Peer.Login("InvB"))
			{
				a.JoinChannel("#invite");
				a.Client.Send("INVITE InvB #invite");
				Assert.Equal("invite InvA InvB #invite", b.Expect("invite"));
			}
		}

		[Fact]
		public void MessageToAnAbsentNicknameIsError401()
		{
			using (Peer a = Peer.Login("LonelyA"))
			{
				a.Client.SendMessage("NobodyHere", "hello?");
				// 401 is the IRC reply for no such nickname.
				Assert.StartsWith("error-message 401 ", a.Expect("error-message"));
			}
		}

		[Fact]
		public void TakenNicknameIsError433ThenChanged()
		{
			using (Peer a = Peer.Login("Taken"))
			using (Peer b = new Peer())
			{
				b.Client.Connect(IrcServer.Host, IrcServer.Port);
				b.Client.Login("Taken", "Test Taken", "test");
				// 433 means the nickname is in use. The client then picks another nickname, and
				// registration still completes.
				Assert.StartsWith("error-message 433 ", b.Expect("error-message"));
				b.Expect("registered");
				// The pattern accepts Taken with digits, optionally after a hyphen, inserted
				// before its last letter.
				Assert.Matches("^Take-?[0-9]+n$", b.Client.Nickname);
			}
		}

		[Fact]
		public void ChannelWithAKeyIsJoinedWithThePassword()
		{
			using (Peer a = Peer.Login("KeyA"))
			using (Peer b = Peer.Login("KeyB"))
			{
				a.JoinChannel("#key");
				a.Client.Send("MODE #key +k secret");
				// The key itself is not part of the awaited prefix.
				a.Expect("mode KeyA #key +k");
				b.Client.Join("#key");
				// 475 is the reply for joining a keyed channel without the right key.
				Assert.StartsWith("error-message 475 ", b.Expect("error-message"));
				b.Client.JoinWithPassword("#key", "secret");
				b.Expect("join KeyB #key");
			}
		}

		[Fact]
		public void DisposeClosesWithoutDisconnectedEvent()
		{
			using (Peer a = Peer.Login("DisposeA"))
			{
				a.Client.Dispose();
				// Dispose closes the connection without raising disconnected, so the test polls
				// IsConnected for up to 15 s instead of awaiting an event.
				Assert.True(SpinWait.SpinUntil(() => !a.Client.IsConnected, 15000));
				Assert.DoesNotContain("disconnected", a.Log);
			}
		}

		[Fact]
		public void ReconnectRegistersAgainAndRejoinsTheChannels()
		{
			using (Peer a = Peer.Login("Again"))
			{
				a.JoinChannel("#again1");
				a.JoinChannel("#again2");
				a.Client.Reconnect();
				a.Expect("registered");
				// Both channels are rejoined after Reconnect, and Expect's forward scan requires
				// them in the order they were first joined.
				a.Expect("join " + a.Client.Nickname + " #again1");
				a.Expect("join " + a.Client.Nickname + " #again2");
				Assert.Equal(2, a.Client.JoinedChannels.Count);
				Assert.True(a.Client.IsConnected);
				// No connection-error line may appear anywhere across the reconnect.
				Assert.DoesNotContain(a.Log, line => line.StartsWith("error "));
			}
		}
	}
}
