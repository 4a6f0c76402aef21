/*
 * Checks the parsing types without any connection: how a raw line splits into prefix, command and
 * parameters, how prefixes and name-reply entries are read, and how users and channels compare
 * with strings.
 */
using Xunit;

namespace calriTia.leIRC.Tests
{
	public class ParserTests
	{
		[Fact]
		public void RawMessageSplitsPrefixCommandAndParameters()
		{
			RawMessage message = new RawMessage(":nick!user@host PRIVMSG #chan :hello there");
			Assert.Equal("nick", message.Prefix.Nickname);
			Assert.Equal("user", message.Prefix.User);
			Assert.Equal("host", message.Prefix.Host);
			Assert.Equal(CommandType.IrcCommand, message.Command.Type);
			Assert.Equal("PRIVMSG", message.Command.IrcCommand);
			// The trailing parameter loses its colon but keeps its spaces.
			Assert.Equal(new[] { "#chan", "hello there" }, message.Command.Parameters);

			message = new RawMessage("PING :token");
			Assert.Null(message.Prefix);
			Assert.Equal("PING", message.Command.IrcCommand);
			Assert.Equal(new[] { "token" }, message.Command.Parameters);

			message = new RawMessage(":irc.test.local 001 nick :Welcome");
			Assert.Equal(CommandType.ReplyCode, message.Command.Type);
			// A numeric command becomes a reply code, so "001" parses as the integer 1.
			Assert.Equal(1, message.Command.ReplyCode);
			Assert.Equal(new[] { "nick", "Welcome" }, message.Command.Parameters);

			// A line holding only a space yields neither prefix nor command.
			message = new RawMessage(" ");
			Assert.Null(message.Prefix);
			Assert.Null(message.Command);
		}

		[Fact]
		public void ParametersFromTheFifteenthOnAreFoldedIntoTheLast()
		{
			RawMessage message = new RawMessage("CMD 1 2 3 4 5 6 7 8 9 10 11 12 13 14 15 16 17");
			// Of the 17 tokens after CMD, the first 14 stay separate and the rest are joined with
			// spaces into a fifteenth, so 15, 16 and 17 become "15 16 17".
			Assert.Equal(15, message.Command.Parameters.Length);
			Assert.Equal("14", message.Command.Parameters[13]);
			Assert.Equal("15 16 17", message.Command.Parameters[14]);
		}

		[Fact]
		public void PrefixWithoutAtIsANicknameAndWithTwoIsNothing()
		{
			Prefix server = new Prefix("irc.test.local");
			Assert.Equal("irc.test.local", server.Nickname);
			// A prefix with no @ is read as a nickname, even when it is a server name, and has no
			// host.
			Assert.Null(server.Host);

			Prefix twice = new Prefix("nick!user@host@more");
			// A second @ leaves all three parts null.
			Assert.Null(twice.Nickname);
			Assert.Null(twice.User);
			Assert.Null(twice.Host);
		}

		[Fact]
		public void NamesCarryTheirModeSigns()
		{
			// Casting a string to User strips a leading ~, @ or + and sets the matching flag.
			User admin = (User)"~ann", op = (User)"@otto", voice = (User)"+vic", plain = (User)"pia";
			Assert.Equal("ann", admin.Nickname);
			Assert.True(admin.IsAdmin);
			Assert.Equal("otto", op.Nickname);
			Assert.True(op.IsOp);
			Assert.Equal("vic", voice.Nickname);
			Assert.True(voice.IsVoice);
			Assert.Equal("pia", plain.Nickname);
			Assert.False(plain.IsAdmin || plain.IsOp || plain.IsVoice);
		}

		[Fact]
		public void UsersAndChannelsEqualAStringInAnotherCase()
		{
			// Equality with a string ignores case, but a longer name such as "Nickel" does not
			// match.
			Assert.True(((User)"Nick").Equals("nICK"));
			Assert.False(((User)"Nick").Equals("Nickel"));
			Assert.True(new Channel("#Chan").Equals("#cHAN"));
			Assert.False(new Channel("#Chan").Equals("#Chat"));
		}
	}
}
