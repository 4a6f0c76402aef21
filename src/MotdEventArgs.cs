using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Holds the message of the day as a single string.
	/// </summary>
	public class MotdEventArgs : EventArgs
	{
		private string mMessageOfTheDay;

		/// <summary>
		/// Gets the message of the day.
		/// </summary>
		/// <value>The message of the day.</value>
		public string MessageOfTheDay
		{
			get { return this.mMessageOfTheDay; }
		}

		internal MotdEventArgs(string motd)
		{
			this.mMessageOfTheDay = motd;
		}
	}

	///<summary>
	///Represents the method that handles the Motd event of the IrcChatClient class.
	///</summary>
	public delegate void MotdEventHandler(object sender, MotdEventArgs e);
}
