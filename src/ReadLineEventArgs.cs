using System;

namespace calriTia.leIRC
{
	/// <summary>
	/// Wraps one line read from the connection, stored exactly as given.
	/// </summary>
	public class ReadLineEventArgs : EventArgs
	{
		private string mLine;

		/// <summary>
		/// Gets the line.
		/// </summary>
		/// <value>The line.</value>
		public string Line
		{
			get { return this.mLine; }
		}

		internal ReadLineEventArgs(string line)
		{
			this.mLine = line;
		}
	}

	///<summary>
	///Represents the method that handles the ReadLine event of the IrcChatConnection class.
	///</summary>
	public delegate void ReadLineEventHandler(object sender, ReadLineEventArgs e);
}
