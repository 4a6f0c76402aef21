using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a user joining a channel, which may be this client itself.
	/// </summary>
	public class JoinEventArgs : EventArgs
	{
		private string mChannel;
		private string mNickname;

		/// <summary>
		/// Gets the channel the client joined.
		/// </summary>
		/// <value>The channel.</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets the nickname of the user who joins.
		/// </summary>
		/// <value>The nickname.</value>
		public string Nickname
		{
			get { return this.mNickname; }
		}

		/// <summary>
		/// Nickname comes first and channel second, the reverse of the field order.
		/// </summary>
		internal JoinEventArgs(string nickname, string channel)
		{
			this.mChannel = channel;
			this.mNickname = nickname;
		}
	}

	///<summary>
	///Represents the method that handles the Join event of the IrcChatClient class.
	///</summary>
	public delegate void JoinEventHandler(object sender, JoinEventArgs e);
}
