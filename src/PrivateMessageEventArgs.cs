namespace calriTia.leIRC
{
	/// <summary>
	/// Exposes only Source and Message; the inherited target field is never set here, so it stays
	/// null.
	/// </summary>
	public class PrivateMessageEventArgs : MessageEventArgs
	{
		/// <summary>
		/// The source of the message.
		/// </summary>
		public Prefix Source
		{
			get { return this.mSource; }
		}

		/// <summary>
		/// Gets the message itself.
		/// </summary>
		public string Message
		{
			get { return this.mMessage; }
		}

		/// <summary>
		/// No target is taken, because a private message is addressed to this client.
		/// </summary>
		internal PrivateMessageEventArgs(Prefix source,
			string message)
		{
			this.mSource = source;
			this.mMessage = message;
		}
	}

	///<summary>
	///Represents the method that handles the PrivateMessage event of the IrcChatClient class.
	///</summary>
	public delegate void PrivateMessageEventHandler(object sender,
	    PrivateMessageEventArgs e);

	public delegate void PrivateNoticeEventHandler(object sender,
	    PrivateMessageEventArgs e);
}
