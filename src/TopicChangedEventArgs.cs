namespace calriTia.leIRC
{
	/// <summary>
	/// Describes a topic change; unlike the other argument types, it does not derive from
	/// EventArgs.
	/// </summary>
	public class TopicChangedEventArgs
	{
		private string mNickname;
		private string mChannel;
		private string mTopic;

		/// <summary>
		/// Gets the nickname of the user who changes the topic.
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
		/// Gets the topic.
		/// </summary>
		/// <value>The topic.</value>
		public string Topic
		{
			get { return this.mTopic; }
		}

		/// <summary>
		/// Parameter order is nickname, channel, topic; callers pass the user who made the change
		/// first.
		/// </summary>
		internal TopicChangedEventArgs(string nickname, string channel, string topic)
		{
			this.mNickname = nickname;
			this.mChannel = channel;
			this.mTopic = topic;
		}
	}

	///<summary>
	///Represents the method that handles the TopicChanged event of the IrcChatClient class.
	///</summary>
	public delegate void TopicChangedEventHandler(object sender, TopicChangedEventArgs e);
}
