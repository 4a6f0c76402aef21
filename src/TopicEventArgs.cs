using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Describes the current topic of a channel.
	/// </summary>
	public class TopicEventArgs : EventArgs
	{
		private string mChannel;
		private string mTopic;

		/// <summary>
		/// Gets the channel.
		/// </summary>
		/// <value>The channel.</value>
		public string Channel
		{
			get { return this.mChannel; }
		}

		/// <summary>
		/// Gets the topic.
		/// </summary>
		/// <value>The topic.</value>
		public string Topic
		{
			get { return this.mTopic; }
		}

		internal TopicEventArgs(string channel, string topic)
		{
			this.mChannel = channel;
			this.mTopic = topic;
		}
	}

	///<summary>
	///Represents the method that handles the Topic event of the IrcChatClient class.
	///</summary>
	public delegate void TopicEventHandler(object sender, TopicEventArgs e);
}
