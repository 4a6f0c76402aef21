/*
 * Builds raw IRC command lines as strings by joining fixed command words with the given arguments;
 * each method is static and adds no line ending.
 */
namespace calriTia.leIRC.Rfc2812
{
	internal class RfcCommands
	{
		/// <summary>
		/// Channels are comma-joined into one parameter, e.g. Join("#a", "#b") gives "JOIN #a,#b".
		/// </summary>
		public static string Join(params string[] channels)
		{
			return "JOIN " + string.Join(",", channels);
		}

		public static string JoinWithPassword(string channel, string password)
		{
			return "JOIN " + channel + " " + password;
		}

		public static string Nick(string nickname)
		{
			return "NICK " + nickname;
		}

		/// <summary>
		/// A null message leaves out the trailing part; an empty string still yields "PART #c :".
		/// </summary>
		public static string Part(string channel, string message = null)
		{
			if (message == null)
				return "PART " + channel;
			else
				return "PART " + channel + " :" + message;
		}

		public static string Pass(string password)
		{
			return "PASS " + password;
		}

		/// <summary>
		/// Fixed "1" and "*" fill the middle parameters; realname follows ":" so it may contain
		/// spaces, e.g. User("bot", "My Bot") gives "USER bot 1 * :My Bot".
		/// </summary>
		public static string User(string identd, string realname)
		{
			return "USER " + identd + " 1 * :" + realname;
		}

		public static string Ping(string data)
		{
			return "PING " + data;
		}

		public static string Pong(string data)
		{
			return "PONG :" + data;
		}

		public static string Quit(string message = null)
		{
			if (message == null)
				return "QUIT";
			else
				return "QUIT :" + message;
		}
	}
}
