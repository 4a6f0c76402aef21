using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a user disconnecting, with an optional quit message.
	/// </summary>
	public class QuitEventArgs : EventArgs
	{
		private string mNickname;
		private string mQuitMessage;

		/// <summary>
		/// Gets the nickname of the user who quits.
		/// </summary>
		/// <value>The nickname.</value>
		public string Nickname
		{
			get { return this.mNickname; }
		}

		/// <summary>
		/// Gets the quit message.
		/// </summary>
		/// <value>The quit message.</value>
		public string QuitMessage
		{
			get { return this.mQuitMessage; }
		}

		/// <summary>
		/// The message defaults to null when none was sent.
		/// </summary>
		internal QuitEventArgs(string nickname,
			string message = null)
		{
			this.mNickname = nickname;
			this.mQuitMessage = message;
		}
	}

	///<summary>
	///Represents the method that handles the Quit event of the IrcChatClient class.
	///</summary>
	public delegate void QuitEventHandler(object sender, QuitEventArgs e);
}
