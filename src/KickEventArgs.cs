using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a user being removed from a channel; Nickname and Whom are two separate users.
	/// </summary>
	public class KickEventArgs : EventArgs
	{
		private string mChannel;
		private string mNickname;
		private string mWhom;
		private string mReason;

		/// <summary>
		/// Gets the channel.
		/// </summary>
		/// <value>The channel.</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets the nickname.
		/// </summary>
		/// <value>The nickname.</value>
		public string Nickname
		{
			get { return this.mNickname; }
		}

		/// <summary>
		/// Gets the reason.
		/// </summary>
		/// <value>The reason.</value>
		public string Reason
		{
			get { return this.mReason; }
		}

		/// <summary>
		/// Gets the whom.
		/// </summary>
		/// <value>The whom.</value>
		public string Whom
		{
			get { return this.mWhom; }
		}

		/// <summary>
		/// Reason defaults to null when the kick carried no reason, so handlers must allow a null
		/// Reason.
		/// </summary>
		internal KickEventArgs(string nickname, string channel, string whom, string reason = null)
		{
			this.mNickname = nickname;
			this.mChannel = channel;
			this.mWhom = whom;
			this.mReason = reason;
		}
	}

	///<summary>
	///Represents the method that handles the Kick event of the IrcChatClient class.
	///</summary>
	public delegate void KickEventHandler(object sender, KickEventArgs e);
}
