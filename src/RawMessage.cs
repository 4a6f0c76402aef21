/*
 * Turns one raw IRC line into a Prefix and a Command, and models channels and users. RawMessage
 * peels off an optional ':'-led sender and hands the command word and the rest of the line to
 * Command. Command tells numeric replies from named commands and splits the rest into at most 15
 * parameters, keeping a ':'-led tail as one. Channel and User compare by name and ignore case
 * against plain strings, and User reads a channel mode symbol off the nickname.
 */
using calriTia.leIRC.Rfc2812;
using System;
using System.Collections.Generic;

namespace calriTia.leIRC
{
    /// <summary>
    /// Holds one parsed command: Type says whether ReplyCode or IrcCommand carries it, and the
    /// other one reads as 0 or empty.
    /// </summary>
    public class Command
    {
        private List<String> mParameters = new List<String>();
        private int? mReplyCode = null;

        private CommandType mType;
        private string mIrcCommand;

        public CommandType Type
        {
            get { return mType; }
        }

        public int ReplyCode
        {
            get { if (mReplyCode.HasValue)return mReplyCode.Value; else return 0; }
        }
        
        public string IrcCommand
        {
            get { if (mIrcCommand != null)return mIrcCommand; else return String.Empty; }
        }

        public string[] Parameters
        {
            // Returns a new array on each read, so callers that change it leave the parsed list
            // untouched.
            get { return mParameters.ToArray(); }
        }

        //currently only short commands are supported (max: cmd params[14])
        public Command(string command, string parameters)
        {
            int replyCode;
            // A command that parses as an integer, such as "001", becomes ReplyCode 1; any other
            // word, such as "PRIVMSG", is kept as IrcCommand.
            if (int.TryParse(command, out replyCode))
            {
                mType = CommandType.ReplyCode;
                mReplyCode = replyCode;
            }
            else
            {
                mType = CommandType.IrcCommand;
                mIrcCommand = command;
            }

            // Splitting on single spaces yields empty words for runs of spaces; these are skipped
            // but still count toward the 14-word limit.
            string[] words = parameters.Split(' ');
            if (words.Length >= 1)
            {
                int i = 0;
                bool done = false;
                for (; i < 14 && !done && i < words.Length; ++i)
                {
                    if (words[i].Length > 0)
                    {
                        // For "#chan :hello world", word 0 adds "#chan", then word 1 starts with
                        // ':', so it and every later word are joined back into "hello world" and
                        // parsing stops.
                        if (words[i][0] == ':')
                        {
                            done = true; //end of commands
                            mParameters.Add(String.Join(" ", words, i, words.Length - i).Substring(1));
                        }
                        else
                        {
                            mParameters.Add(words[i]);
                        }
                    }
                }
                //last parameter
                if (!done)
                {
                    // The loop only reaches i == 14 when none of the first 14 words began with
                    // ':'. If more words follow, word 14 and everything after it are joined into
                    // one final parameter, with a leading ':' dropped. An empty word 14 adds
                    // nothing.
                    if (i == 14)
                    {
                        if (words.Length > 14)
                        {
                            if (words[i].Length > 0)
                            {
                                if (words[i][0] == ':')
                                {
                                    mParameters.Add(String.Join(" ", words, i, words.Length - i).Substring(1));
                                }
                                else
                                {
                                    mParameters.Add(String.Join(" ", words, i, words.Length - i));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public class RawMessage
    {
        private Prefix mPrefix;
        private Command mCommand;

        public Prefix Prefix
        {
            get { return mPrefix; }
        }

        public Command Command
        {
            get { return mCommand; }
        }

        /// <summary>
        /// Blank input, or a line of one word, leaves both Prefix and Command null; callers must
        /// check before use.
        /// </summary>
        public RawMessage(string message)
        {
            if (!String.IsNullOrWhiteSpace(message))
            {
                string[] parts = message.Split(' ');
                // ":nick!u@h PRIVMSG #c :hi" yields Prefix "nick!u@h" and Command("PRIVMSG", "#c
                // :hi"). Without a leading ':', the first word is the command, so "PING :abc"
                // gives Command("PING", ":abc").
                if (parts.Length >= 2 && parts[0].Length > 0 && parts[0][0] == ':')
                {
                    mPrefix = new Prefix(parts[0].Substring(1));
                    mCommand = new Command(parts[1], String.Join(" ", parts, 2, parts.Length - 2));
                }
                else if (parts.Length >= 2)
                {
                    mCommand = new Command(parts[0], String.Join(" ", parts, 1, parts.Length - 1));
                }
            }
        }
    }

    public class Channel
    {
        private List<User> mUsers = new List<User>();
        private string mName = "";
        private string mPassword = "";

        public List<User> Users
        {
            get { return mUsers; }
        }

        public string Name { get { return mName; } }

        public string Password { get { return mPassword; } }

        public Channel(string name, string password = "")
        {
            mName = name;
            mPassword = password;
        }

        /// <summary>
        /// A string matches when the names are equal ignoring case, and another Channel only on an
        /// exact name. The hash uses the lowercased name, so names differing only in case hash
        /// alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(string))
                return mName.ToLower() == ((string)obj).ToLower();
            else
                return (obj.GetType() == typeof(Channel) ? (mName == ((Channel)obj).mName) : false);
        }

        public override int GetHashCode()
        {
            return mName.ToLower().GetHashCode();
        }
    }

    public class User
    {
        private string mNickname;
        private string mHost;
        private bool mIsOp;
        private bool mIsAdmin;
        private bool mIsVoice;

        public bool IsOp
        {
            get { return mIsOp; }
            internal set { mIsOp = value; }
        }

        public bool IsAdmin
        {
            get { return mIsAdmin; }
            internal set { mIsAdmin = value; }
        }

        public bool IsVoice
        {
            get { return mIsVoice; }
            internal set { mIsVoice = value; }
        }

        public string Host
        {
            get { return mHost; }
            internal set { mHost = value; }
        }

        public string Nickname
        {
            get { return mNickname; }
            internal set { mNickname = value; }
        }

        internal User(string nickname, string host)
        {
            if (nickname != null && nickname.Length > 0)
            {
                // Only the first character is read as a mode and stripped: '~' marks admin, '@'
                // op, '+' voice. So "@bob" becomes "bob" with IsOp, while "@+bob" keeps "+bob".
                if (nickname[0] == '~')
                {
                    mNickname = nickname.Substring(1);
                    mIsAdmin = true;
                }
                else if (nickname[0] == '@')
                {
                    mNickname = nickname.Substring(1);
                    mIsOp = true;
                }
                else if (nickname[0] == '+')
                {
                    mNickname = nickname.Substring(1);
                    mIsVoice = true;
                }
                else
                {
                    mNickname = nickname;
                }
            }
            else
            {
                mNickname = nickname;
            }
            mHost = host;
        }

        internal User(Prefix prefix) : this(prefix.Nickname, prefix.Host) { }

        /// <summary>
        /// Converting a string builds a User with an empty host and reads any leading mode symbol
        /// as the constructor does; converting back yields only the nickname.
        /// </summary>
        public static explicit operator User(string nickname)
        {
            return new User(nickname, String.Empty);
        }

        public static implicit operator string(User user)
        {
            return user.mNickname;
        }

        public override bool Equals(object obj)
        {
            // As with Channel, a string compares ignoring case, another User only on an exact
            // nickname, and the hash uses the lowercased nickname.
            if (obj.GetType() == typeof(string))
                return mNickname.ToLower() == ((string)obj).ToLower();
            else
                return (obj.GetType() == typeof(User) ? (mNickname == ((User)obj).mNickname) : false);
        }

        public override int GetHashCode()
        {
            return mNickname.ToLower().GetHashCode();
        }
    }
}
