using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a nickname change; both names are kept so handlers can find the user by the old
	/// one.
	/// </summary>
	public class NickChangedEventArgs : EventArgs
	{
		private string mOldNick;
		private string mNewNick;

		/// <summary>
		/// Gets the old nickname.
		/// </summary>
		/// <value>The old nickname.</value>
		public string OldNickname
		{
			get { return this.mOldNick; }
		}

		/// <summary>
		/// Gets the new nickname.
		/// </summary>
		/// <value>The new nickname.</value>
		public string NewNickname
		{
			get { return this.mNewNick; }
		}

		/// <summary>
		/// Old nickname first, then new; swapping them would reverse the rename in handlers.
		/// </summary>
		internal NickChangedEventArgs(string oldNick, string newNick)
		{
			this.mOldNick = oldNick;
			this.mNewNick = newNick;
		}
	}

	///<summary>
	///Represents the method that handles the NickChanged event of the IrcChatClient class.
	///</summary>
	public delegate void NickChangedEventHandler(object sender, NickChangedEventArgs e);
}
