using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Shared base for channel and private message arguments; subclasses fill the protected fields
	/// and choose which of them to expose, so a field may stay null.
	/// </summary>
	public abstract class MessageEventArgs : EventArgs
	{
		protected Prefix mSource;
		protected string mTarget;
		protected string mMessage;

		protected MessageEventArgs()
		{

		}
	}

	/// <summary>
	/// Used for both channel messages and channel notices, as both delegates below take it.
	/// </summary>
	public class ChannelMessageEventArgs : MessageEventArgs
	{
		/// <summary>
		/// The source of the message.
		/// </summary>
		public Prefix Source
		{
			get { return this.mSource; }
		}

		/// <summary>
		/// Gets the channel the message was sent to.
		/// </summary>
		public string Channel
		{
			get { return this.mTarget; }
		}

		/// <summary>
		/// Gets the message itself.
		/// </summary>
		public string Message
		{
			get { return this.mMessage; }
		}

		/// <summary>
		/// The target is exposed as Channel, so callers pass the channel name here.
		/// </summary>
		internal ChannelMessageEventArgs(Prefix source, string target,
			string message)
		{
			this.mSource = source;
			this.mTarget = target;
			this.mMessage = message;
		}
	}

	public delegate void ChannelMessageEventHandler(object sender,
	    ChannelMessageEventArgs e);

	public delegate void ChannelNoticeEventHandler(object sender,
	    ChannelMessageEventArgs e);
}
