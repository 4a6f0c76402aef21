/*
 * Turns raw IRC lines from the underlying connection into typed events, and keeps a live picture
 * of the channels this client sits in and the users in each. The constructor hooks LineParser to
 * every line read, so all state changes come from server traffic rather than from the Join or Part
 * calls, which only send commands. Login stores the credentials that Reconnect and the
 * nick-collision handler later resend. Reconnect keeps the channel list and sets mIsReconnecting,
 * and reply 004 then rejoins every listed channel. After a line changes any roster or user host,
 * OnSynced fires once for that line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using calriTia.leIRC.Rfc2812;

namespace calriTia.leIRC
{
    public class IrcChatClient : IrcChatConnection
    {
        /// <summary>
        /// Every event below is raised only from LineParser and is null-checked first, so a line
        /// with no subscriber only updates internal state.
        /// </summary>
        public event ChannelMessageEventHandler OnChannelMessage;
        public event ChannelNoticeEventHandler OnChannelNotice;
        public event ErrorMessageEventHandler OnErrorMessage;
        public event InviteEventHandler OnInvite;
        public event JoinEventHandler OnJoin;
        public event KickEventHandler OnKick;
        public event ModeChangedEventHandler OnModeChanged;
        public event MotdEventHandler OnMotd;
        public event NickChangedEventHandler OnNickChanged;
        public event PartEventHandler OnPart;
        public event PrivateMessageEventHandler OnPrivateMessage;
        public event PrivateNoticeEventHandler OnPrivateNotice;
        public event QuitEventHandler OnQuit;
        /// <summary>
        /// Raised when reply 004 arrives, which this client treats as the end of registration.
        /// </summary>
        public event EventHandler OnRegistered;
        /// <summary>
        /// Raised at most once per parsed line, after that line has changed channel membership,
        /// user flags, nicknames or a stored host.
        /// </summary>
        public event EventHandler OnSynced;
        public event TopicEventHandler OnTopic;
        public event TopicChangedEventHandler OnTopicChanged;
        
        public bool AutoReconnect { get { return mAutoReconnect; } }

        /// <summary>
        /// The nickname the client uses.
        /// </summary>
        public string Nickname { get { return mNickname; } }

        /// <summary>
        /// Kept so that Reconnect and the 433 nick-collision handler can send the same
        /// PASS/NICK/USER sequence again without the caller.
        /// </summary>
        private string mNickname, mRealname, mIdentd, mPassword;
        private bool mIsRegistered;
        /// <summary>
        /// Filled only from server messages: our own JOIN adds a channel, our own PART or KICK
        /// removes it, and Connect clears it. Reconnect leaves it intact so reply 004 can rejoin
        /// each entry.
        /// </summary>
        private List<Channel> mJoinedChannels;
        public bool IsRegistered { get { return mIsRegistered; } }
        /// <summary>
        /// AsReadOnly wraps the live list rather than copying it, so callers see later additions
        /// and removals made by LineParser.
        /// </summary>
        public ReadOnlyCollection<Channel> JoinedChannels { get { return mJoinedChannels.AsReadOnly(); } }

        /// <summary>
        /// Set by Reconnect before it logs in again and cleared when reply 004 arrives; while it is
        /// set, 004 also triggers the rejoin of all stored channels.
        /// </summary>
        private bool mIsReconnecting;
        public bool IsReconnecting { get { return mIsReconnecting; } }
        
        private bool mAutoReconnect = false;
        
        /// <summary>
        /// Creates a new client to connect to an IRC Server. (Default settings)
        /// </summary>
        public IrcChatClient()
        {
            mJoinedChannels = new List<Channel>();
            // Every line the base connection reads goes through LineParser, which is the only
            // place events are raised and channel state is updated.
            OnReadLine += LineParser;
            // This handler reconnects only when mAutoReconnect is set. It starts out false, and
            // nothing in this library changes it.
            OnConnectionError += (object sender, ConnectionErrorEventArgs e) =>
                {
                    if (mAutoReconnect)
                    {
                        mIsReconnecting = true;
                        Reconnect();
                    }
                };
        }

        /// <summary>
        /// Connects the client to the given endpoint.
        /// </summary>
        /// <param name="adress"></param>
        /// <param name="port"></param>
        public new void Connect(string adress, int port = 6667)
        {
            // Resetting here gives a fresh connection an empty channel list, so nothing is
            // rejoined. Because this method hides the base Connect with new, a call through a
            // base-typed reference skips the reset.
            mIsRegistered = false;
            mJoinedChannels.Clear();
            base.Connect(adress, port);
        }

        /// <summary>
        /// attempts to reconnect to the server. Nickname, username and info are the same.
        /// The client will automatically rejoin all channels it was in already.
        /// </summary>
        public void Reconnect()
        {
            // The flag must be set before Login so that reply 004 on the new session rejoins the
            // channels still held in mJoinedChannels.
            mIsReconnecting = true;
            Disconnect();
            mIsRegistered = false;
            // Uses the address and port held by the base connection, and mJoinedChannels is
            // deliberately not cleared here, unlike in Connect.
            base.Connect(mAdress, mPort);
            // Resends the stored credentials; if Login was never called they are null.
            Login(mNickname, mRealname, mIdentd, mPassword);
        }

        /// <summary>
        /// Logs in with the credentials provided.
        /// </summary>
        /// <param name="nickname"></param>
        /// <param name="realname"></param>
        /// <param name="identd"></param>
        /// <param name="password"></param>
        public void Login(string nickname, string realname, string identd, string password = null)
        {
            // Stored before sending so that a later Reconnect or 433 retry can repeat the login.
            mNickname = nickname;
            mRealname = realname;
            mIdentd = identd;
            mPassword = password;

            //send the commands to the server
            if (password != null)
            {
                // PASS is placed before NICK and USER because RFC 2812 requires the connection
                // password to come before registration.
                Send(RfcCommands.Pass(password), RfcCommands.Nick(nickname), RfcCommands.User(identd, realname));
            }
            else
            {
                Send(RfcCommands.Nick(nickname), RfcCommands.User(identd, realname));
            }
        }

        /// <summary>
        /// Parses one line into a RawMessage and branches on named IRC commands versus numeric
        /// replies. Each branch raises its event before it updates channel state, so handlers see
        /// the roster as it was before the change. invokeSyncUsers collects whether anything
        /// changed, so OnSynced fires at most once.
        /// </summary>
        private void LineParser(object sender, ReadLineEventArgs e)
        {
            bool invokeSyncUsers = false;
            RawMessage theMessage = new RawMessage(e.Line);
            //atm there are no conditions for commands to be handled,
            //it doesn't matter if they not sent from the server
            if (theMessage.Command.Type == CommandType.IrcCommand)
            {
                if (theMessage.Command.IrcCommand == "INVITE")
                {
                    // INVITE is handled only with exactly two parameters, the invited nick and the
                    // channel, and only when the sender has a nickname.
                    if (theMessage.Prefix.Nickname != null && theMessage.Command.Parameters.Length == 2
                        && OnInvite != null)
                    {
                        OnInvite(this, new InviteEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0], theMessage.Command.Parameters[1]));
                    }
                }
                else if (theMessage.Command.IrcCommand == "JOIN")
                {
                    if (theMessage.Prefix.Nickname != null && theMessage.Command.Parameters.Length >= 1)
                    {
                        if (OnJoin != null)
                        {
                            OnJoin(this, new JoinEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0]));
                        }
                        // Exact, case-sensitive compare with our nick. Our own join records the
                        // channel with an empty password, and that empty password is what reply
                        // 004 passes to JoinWithPassword after a reconnect.
                        if (theMessage.Prefix.Nickname == mNickname)
                        {
                            if (!mJoinedChannels.Any(n => n.Equals(theMessage.Command.Parameters[0])))
                                mJoinedChannels.Add(new Channel(theMessage.Command.Parameters[0], ""));
                        }
                        else
                        {
                            // Another user's join is recorded only for channels we already track;
                            // joins to unknown channels leave state unchanged.
                            Channel theChannel = mJoinedChannels.FirstOrDefault(n => n.Equals(theMessage.Command.Parameters[0]));
                            if (theChannel != null)
                                theChannel.Users.Add(new User(theMessage.Prefix));
                        }
                        invokeSyncUsers = true;
                    }
                }
                else if (theMessage.Command.IrcCommand == "KICK")
                {
                    // KICK parameters are channel, kicked nick and an optional comment; the roster
                    // update below runs even when OnKick has no subscriber.
                    if (theMessage.Command.Parameters.Length >= 2)
                    {
                        if (OnKick != null)
                        {
                            // A comment equal to the kicker's own nick is reported as no comment.
                            // For example, "KICK #a bob :alice" sent by alice raises OnKick with a
                            // null comment.
                            if (theMessage.Command.Parameters.Length == 3 && theMessage.Command.Parameters[2] != theMessage.Prefix.Nickname)
                            {
                                OnKick(this, new KickEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0],
                                    theMessage.Command.Parameters[1], theMessage.Command.Parameters[2]));
                            }
                            else
                            {
                                OnKick(this, new KickEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0],
                                    theMessage.Command.Parameters[1], null));
                            }
                        }
                        Channel theChannel = mJoinedChannels.FirstOrDefault(n => n.Equals(theMessage.Command.Parameters[0]));
                        if (theChannel != null)
                        {
                            // If the kicked nick equals ours exactly, the whole channel is
                            // dropped; otherwise only that user is removed from its roster.
                            if (theMessage.Command.Parameters[1] == mNickname)
                            {
                                mJoinedChannels.Remove(theChannel);
                            }
                            else
                            {
                                theChannel.Users.Remove((User)theMessage.Command.Parameters[1]);
                            }
                        }
                        invokeSyncUsers = true;
                    }
                }
                else if (theMessage.Command.IrcCommand == "MODE")
                {
                    // Only the three-parameter form is handled: channel, mode string and one
                    // target nick. Other MODE lines raise no event and change no state.
                    if (theMessage.Command.Parameters.Length == 3)
                    {
                        string channel = theMessage.Command.Parameters[0], mode = theMessage.Command.Parameters[1],
                            nickname = theMessage.Command.Parameters[2];
                        if (OnModeChanged != null)
                        {
                            OnModeChanged(this, new ModeChangedEventArgs(theMessage.Prefix.Nickname, nickname, channel, mode));
                        }
                        // The Any check ensures that the First lookups below find a match, so they
                        // cannot throw.
                        if (mode.Length > 0 && mJoinedChannels.Any(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))))
                        {
                            // Only the first character decides add or remove, and each flag letter
                            // is looked for anywhere in the string. "+ov" sets both IsOp and
                            // IsVoice, 'q' maps to IsAdmin, and other letters are ignored.
                            if (mode[0] == '+')
                            {
                                if (mode.Contains('o'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsOp = true;
                                if (mode.Contains('v'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsVoice = true;
                                if (mode.Contains('q'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsAdmin = true;
                            }
                            else if (mode[0] == '-')
                            {
                                if (mode.Contains('o'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsOp = false;
                                if (mode.Contains('v'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsVoice = false;
                                if (mode.Contains('q'))
                                    mJoinedChannels.First(n => n.Equals(channel) && n.Users.Any(m => m.Equals(nickname))).Users.First(m => m.Equals(nickname)).IsAdmin = false;
                            }
                        }
                        invokeSyncUsers = true;
                    }
                }
                else if (theMessage.Command.IrcCommand == "NICK")
                {
                    // NICK carries the new nick as its single parameter, and the sender prefix
                    // holds the old nick.
                    if (theMessage.Command.Parameters.Length == 1)
                    {
                        if (OnNickChanged != null)
                        {
                            OnNickChanged(this, new NickChangedEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0]));
                        }
                        // Renames the user in every tracked channel where the old nick appears, so
                        // rosters stay consistent across channels.
                        foreach (var channel in mJoinedChannels.Where(n => n.Users.Any(m => m.Equals(theMessage.Prefix.Nickname))))
                        {
                            channel.Users.First(n => n.Equals(theMessage.Prefix.Nickname)).Nickname = theMessage.Command.Parameters[0];
                        }
                        // IsMe still compares with the old mNickname here, which is why mNickname
                        // is changed only after the check. The compare ignores case.
                        if (IsMe(theMessage.Prefix.Nickname))
                        {
                            mNickname = theMessage.Command.Parameters[0];
                        }
                        invokeSyncUsers = true;
                    }
                }
                else if (theMessage.Command.IrcCommand == "NOTICE")
                {
                    if (theMessage.Command.Parameters.Length == 2)
                    {
                        // Only targets starting with '#' count as channel notices; every other
                        // target, including an empty one, goes to the private handler.
                        if (theMessage.Command.Parameters[0].Length > 0 && theMessage.Command.Parameters[0][0] == '#')
                        {
                            if (OnChannelNotice != null)
                            {
                                OnChannelNotice(this, new ChannelMessageEventArgs(theMessage.Prefix, theMessage.Command.Parameters[0],
                                    theMessage.Command.Parameters[1]));
                            }
                        }
                        else if (OnPrivateNotice != null)
                        {
                            // The private notice event gets the sender prefix and text but not the
                            // target parameter.
                            OnPrivateNotice(this, new PrivateMessageEventArgs(theMessage.Prefix, theMessage.Command.Parameters[1]));
                        }
                    }
                }
                else if (theMessage.Command.IrcCommand == "PART")
                {
                    if (theMessage.Command.Parameters.Length >= 1)
                    {
                        if (OnPart != null)
                        {
                            // An optional second parameter is the part message; without it the
                            // event carries null.
                            if (theMessage.Command.Parameters.Length == 2)
                            {
                                OnPart(this, new PartEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0],
                                    theMessage.Command.Parameters[1]));
                            }
                            else
                            {
                                OnPart(this, new PartEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0],
                                    null));
                            }
                        }
                        if (theMessage.Prefix.Nickname == mNickname)
                        {
                            // Matches our own parted channel by exact Name, while the other
                            // branches look channels up through Channel.Equals.
                            Channel partedChannel = mJoinedChannels.FirstOrDefault(n => n.Name == theMessage.Command.Parameters[0]);
                            if (partedChannel != null)
                                mJoinedChannels.Remove(partedChannel);
                        }
                        else
                        {
                            Channel theChannel = mJoinedChannels.FirstOrDefault(n => n.Equals(theMessage.Command.Parameters[0]));
                            if (theChannel != null)
                                theChannel.Users.Remove((User)theMessage.Prefix.Nickname);
                        }
                        invokeSyncUsers = true;
                    }
                }
                else if (theMessage.Command.IrcCommand == "PRIVMSG")
                {
                    if (theMessage.Command.Parameters.Length == 2)
                    {
                        // Same '#' rule as NOTICE: any other target, including our own nick,
                        // raises OnPrivateMessage.
                        if (theMessage.Command.Parameters[0].Length > 0 && theMessage.Command.Parameters[0][0] == '#')
                        {
                            if (OnChannelMessage != null)
                            {
                                OnChannelMessage(this, new ChannelMessageEventArgs(theMessage.Prefix, theMessage.Command.Parameters[0],
                                    theMessage.Command.Parameters[1]));
                            }
                        }
                        else if (OnPrivateMessage != null)
                        {
                            OnPrivateMessage(this, new PrivateMessageEventArgs(theMessage.Prefix, theMessage.Command.Parameters[1]));
                        }
                    }
                }
                else if (theMessage.Command.IrcCommand == "QUIT")
                {
                    if (OnQuit != null)
                    {
                        // A missing reason, or a reason identical to the quitting nick, is
                        // reported as no reason.
                        if (theMessage.Command.Parameters.Length == 0 || theMessage.Command.Parameters[0] == theMessage.Prefix.Nickname)
                        {
                            OnQuit(this, new QuitEventArgs(theMessage.Prefix.Nickname));
                        }
                        else
                        {
                            OnQuit(this, new QuitEventArgs(theMessage.Prefix.Nickname, theMessage.Command.Parameters[0]));
                        }
                    }
                    // QUIT names no channel, so the user is removed from every tracked channel
                    // whose roster contains that nick. This runs whatever the parameter count.
                    foreach (var channel in mJoinedChannels.Where(n => n.Users.Any(m => (string)m == theMessage.Prefix.Nickname)))
                    {
                        channel.Users.Remove((User)theMessage.Prefix.Nickname);
                    }
                    invokeSyncUsers = true;
                }
                else if (theMessage.Command.IrcCommand == "TOPIC")
                {
                    // TOPIC with channel and new text only raises an event; no topic is stored in
                    // the channel list.
                    if (theMessage.Command.Parameters.Length == 2 && OnTopicChanged != null)
                    {
                        OnTopicChanged(this, new TopicChangedEventArgs(
                            theMessage.Prefix.Nickname, theMessage.Command.Parameters[0], theMessage.Command.Parameters[1]));
                    }
                }
            }
            else //its a reply
            {
                switch (theMessage.Command.ReplyCode)
                {
                    // Reply 001; its first parameter is the nick the server accepted, which may
                    // differ from the one we requested, so it replaces mNickname.
                    case 1:
                        if (theMessage.Command.Parameters.Length >= 1)
                        {
                            mNickname = theMessage.Command.Parameters[0];
                        }
                        break;
                    // MOTD start, body and end replies; the text is the second parameter, after
                    // our own nick.
                    case 375: case 372: case 376:
                        if (theMessage.Command.Parameters.Length == 2 && OnMotd != null)
                        {
                            OnMotd(this, new MotdEventArgs(theMessage.Command.Parameters[1]));
                        }
                        break;
                    // Reply 004 is taken as the sign that registration has finished, and it is
                    // also where rejoining happens after Reconnect.
                    case 4:
                        mIsRegistered = true;
                        if (OnRegistered != null)
                        {
                            OnRegistered(this, new EventArgs());
                        }
                        if (mIsReconnecting)
                        {
                            mIsReconnecting = false;
                            foreach (var channel in mJoinedChannels)
                            {
                                // Rejoins with each stored password; channels recorded from our
                                // own JOIN carry an empty string.
                                JoinWithPassword(channel.Name, channel.Password);
                            }
                        }
                        break;
                    case 332:
                        // Reply 332 parameters are our nick, the channel and the topic, so the
                        // first parameter is skipped.
                        if (theMessage.Command.Parameters.Length == 3)
                        {
                            if (OnTopic != null)
                            {
                                OnTopic(this, new TopicEventArgs(theMessage.Command.Parameters[1], theMessage.Command.Parameters[2]));
                            }
                        }
                        break;
                    // Reply 353 (names list) parameters are our nick, a channel-type symbol, the
                    // channel and the space-separated names. Only channels already tracked are
                    // updated, so our own JOIN must have been seen first.
                    case 353:
                        if (theMessage.Command.Parameters.Length == 4 &&
                            mJoinedChannels.Any(n => n.Name == theMessage.Command.Parameters[2]))
                        {
                            string[] usernames = theMessage.Command.Parameters[3].Split(' ');
                            // Empty pieces from repeated spaces are skipped. The foreach variable
                            // typed User converts each name string through User's conversion,
                            // which supplies the flags read below.
                            foreach (User aUser in usernames.Where(n => !string.IsNullOrWhiteSpace(n)))
                            {
                                var theChannel = mJoinedChannels.First(n => n.Name == theMessage.Command.Parameters[2]);
                                User theUser = theChannel.Users.FirstOrDefault(n => n.Equals(aUser));
                                if (theUser == null)
                                    mJoinedChannels.First(n => n.Name == theMessage.Command.Parameters[2]).Users.Add(aUser);
                                else
                                {
                                    // Flags are ORed with the existing ones, so a names list can
                                    // add op, voice or admin status but never clears it.
                                    theUser.IsAdmin = theUser.IsAdmin || aUser.IsAdmin;
                                    theUser.IsOp = theUser.IsOp || aUser.IsOp;
                                    theUser.IsVoice = theUser.IsVoice || aUser.IsVoice;
                                }
                            }
                            invokeSyncUsers = true;
                        }
                        break;
                    default:
                        // Any reply from 400 to 599 is treated as an error and raises
                        // OnErrorMessage, including the 433 case handled first.
                        if (theMessage.Command.ReplyCode >= 400 && theMessage.Command.ReplyCode <= 599)
                        {
                            if (theMessage.Command.ReplyCode == 433)
                            {
                                //nick taken
                                int splitAt = Math.Min(4, mNickname.Length);
                                // Inserts the tick count after at most four characters. For
                                // example, "alexander" with a count of 123456 becomes
                                // "alex123456ander", and "bob" becomes "bob123456".
                                mNickname = mNickname.Substring(0, splitAt) + Environment.TickCount + mNickname.Substring(splitAt);
                                // Sends PASS/NICK/USER again with the altered nick; if that nick
                                // is also taken, another 433 repeats the process.
                                Login(mNickname, mRealname, mIdentd, mPassword);
                            }

                            if (OnErrorMessage != null)
                            {
                                OnErrorMessage(this, new ErrorMessageEventArgs(theMessage));
                            }
                        }
                        break;
                }
            }
            // Runs for every line, so a known user's changed host is picked up from any message
            // they send.
            if (CheckUserHost(theMessage.Prefix))
                invokeSyncUsers = true;
            if (invokeSyncUsers && OnSynced != null)
            {
                OnSynced(this, new EventArgs());
            }
        }

        /// <summary>
        /// Updates the stored host of the prefix nick in every tracked channel where it differs,
        /// and returns true if at least one was changed. A null prefix or host leaves everything
        /// unchanged.
        /// </summary>
        private bool CheckUserHost(Prefix prefix)
        {
            bool hostChanged = false;
            if (prefix != null && prefix.Host != null)
            {
                foreach (var channel in mJoinedChannels.Where(n 
                    => n.Users.Any(m => m.Equals(prefix.Nickname) && m.Host != prefix.Host)))
                {
                    channel.Users.First(n => n.Equals(prefix.Nickname)).Host = prefix.Host;
                    hostChanged = true;
                }
            }
            return hostChanged;
        }

        /// <summary>
        /// Checks if the client has the provided nickname
        /// </summary>
        /// <param name="nickname"></param>
        /// <returns></returns>
        public bool IsMe(string nickname)
        {
            // Case-insensitive compare through ToLower; a null argument throws here rather than
            // returning false.
            return nickname.ToLower() == mNickname.ToLower();
        }

        /// <summary>
        /// Returns an user if the channel exists and the user is in it.
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="nickname"></param>
        /// <returns></returns>
        public User GetChannelUser(string channel, string nickname)
        {
            // Picks the first tracked channel that matches and also contains the user, and returns
            // that user object, or null when there is none.
            IEnumerable<Channel> theChannels = mJoinedChannels.Where(n => n.Equals(channel)
                                                                 && n.Users.Any(m => m.Equals(nickname)));
            if (theChannels.Count() > 0)
            {
                return theChannels.First().Users.First(m => m.Equals(nickname));
            }
            return null;
        }

        /// <summary>
        /// Checks if the client is in the respective channel already
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool IsJoined(string channel)
        {
            // Compares Name ignoring case through ToLower, unlike the Equals-based lookups used by
            // LineParser.
            return mJoinedChannels.Any(n => n.Name.ToLower() == channel.ToLower());
        }

        /// <summary>
        /// Joins the given channels.
        /// </summary>
        /// <param name="channels"></param>
        public void Join(params string[] channels)
        {
            // All channels go into one JOIN command. The channel list is updated only when the
            // server echoes our JOIN back.
            Send(RfcCommands.Join(channels), false);
        }

        /// <summary>
        /// Joins a channel with password
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="password"></param>
        public void JoinWithPassword(string channel, string password)
        {
            // Also used by the 004 handler to rejoin channels after a reconnect.
            Send(RfcCommands.JoinWithPassword(channel, password), false);
        }

        /// <summary>
        /// Parts the client from the given channels.
        /// </summary>
        /// <param name="channels"></param>
        public void Part(params string[] channels)
        {
            // Sends one PART per channel, with no message; the channel leaves mJoinedChannels only
            // when the server confirms the part.
            foreach (var channel in channels)
            {
                Send(RfcCommands.Part(channel, null), false);
            }
        }

        public void PartWithMessage(string message, params string[] channels)
        {
            foreach (var channel in channels)
            {
                // The same message is attached to every channel's PART.
                Send(RfcCommands.Part(channel, message), false);
            }
        }

        /// <summary>
        /// Sends a private message to the target.
        /// </summary>
        /// <param name="target">Channel- or Username</param>
        /// <param name="message"></param>
        public void SendMessage(string target, string message)
        {
            // The text follows " :" so it is sent as one trailing parameter that may contain
            // spaces; the target is inserted as given.
            Send("PRIVMSG " + target + " :" + message, false);
        }

        /// <summary>
        /// Sends a notice to the target.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="notice"></param>
        public void SendNotice(string target, string notice)
        {
            // Built the same way as SendMessage, with the notice text as the trailing parameter.
            Send("NOTICE " + target + " :" + notice, false);
        }
    }
}
