using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes an invitation: who sent it, who was invited, and to which channel.
	/// </summary>
	public class InviteEventArgs : EventArgs
	{
		private string mChannel;
		private string mNickname;
		private string mWhom;

		/// <summary>
		/// Gets the channel of the invitation.
		/// </summary>
		/// <value>The channel.</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets the nickname of the user sending the invitation.
		/// </summary>
		/// <value>The nickname.</value>
		public string Nickname
		{
			get { return this.mNickname; }
		}

		/// <summary>
		/// Gets the person invited
		/// </summary>
		/// <value>Whom.</value>
		public string Whom
		{
			get { return this.mWhom; }
		}

		/// <summary>
		/// Argument order is nickname, whom, channel, which differs from the field order; callers
		/// must match it.
		/// </summary>
		internal InviteEventArgs(string nickname, string whom, string channel)
		{
			this.mChannel = channel;
			this.mNickname = nickname;
			this.mWhom = whom;
		}
	}

	///<summary>
	///Represents the method that handles the Invite event of the IrcChatClient class.
	///</summary>
	public delegate void InviteEventHandler(object sender, InviteEventArgs e);
}
