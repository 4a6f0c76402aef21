using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a user leaving a channel, with an optional message.
	/// </summary>
	public class PartEventArgs : EventArgs
	{
		private string mNickname;
		private string mChannel;
		private string mPartMessage;

		/// <summary>
		/// Gets the nickname of the user who leaves.
		/// </summary>
		/// <value>The nickname.</value>
		public string Nickname
		{
			get { return this.mNickname; }
		}

		/// <summary>
		/// Gets the channel.
		/// </summary>
		/// <value>The channel.</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets the part message.
		/// </summary>
		/// <value>The part message.</value>
		public string PartMessage
		{
			get { return this.mPartMessage; }
		}

		/// <summary>
		/// The message defaults to null when the part carried no text, so PartMessage may be null.
		/// </summary>
		internal PartEventArgs(string nickname, string channel, string message = null)
		{
			this.mNickname = nickname;
			this.mChannel = channel;
			this.mPartMessage = message;
		}
	}

	///<summary>
	///Represents the method that handles the Part event of the IrcChatClient class.
	///</summary>
	public delegate void PartEventHandler(object sender, PartEventArgs e);
}
