using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a mode change; all four values are stored exactly as given, and any of them may be
	/// null.
	/// </summary>
	public class ModeChangedEventArgs : EventArgs
	{
		private string mWho;
		private string mWhom;
		private string mChannel;
		private string mModes;

		/// <summary>
		/// Gets who.
		/// </summary>
		/// <value>Who.</value>
		public string Who
		{
			get { return this.mWho; }
		}

		/// <summary>
		/// Gets whom.
		/// </summary>
		/// <value>Whom</value>
		public string Whom
		{
			get { return this.mWhom; }
		}

		/// <summary>
		/// Gets channel.
		/// </summary>
		/// <value>Channel</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets modes.
		/// </summary>
		/// <value>Modes</value>
		public string Modes
		{
			get { return this.mModes; }
		}

		/// <summary>
		/// Modes is kept as one unparsed string, so handlers must split it themselves.
		/// </summary>
		internal ModeChangedEventArgs(string who, string whom, string channel, string modes)
		{
			this.mWho = who;
			this.mWhom = whom;
			this.mChannel = channel;
			this.mModes = modes;
		}
	}

	///<summary>
	///Represents the method that handles the ModeChanged event of the IrcChatClient class.
	///</summary>
	public delegate void ModeChangedEventHandler(object sender, ModeChangedEventArgs e);
}
