using System;
using System.Linq;

namespace calriTia.leIRC
{
	/// <summary>
	/// Carries a numeric reply code and its text, taken from a raw server message.
	/// </summary>
	public class ErrorMessageEventArgs : EventArgs
	{
		private string mErrorMessage;
		private int mErrorCode;

		/// <summary>
		/// Gets the error message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get { return this.mErrorMessage; }
		}

		/// <summary>
		/// Gets the Reply code of the error.
		/// </summary>
		/// <value>The type of the error.</value>
		public int ReplyCode
		{
			get { return this.mErrorCode; }
		}

		/// <summary>
		/// The text is the last parameter of the command; Last() throws if Parameters is empty.
		/// </summary>
		internal ErrorMessageEventArgs(RawMessage message)
		{
			this.mErrorCode = message.Command.ReplyCode;
			this.mErrorMessage = message.Command.Parameters.Last();
		}
	}

	///<summary>
	///Represents the method that handles the Error event of the IrcChatClient class.
	///</summary>
	public delegate void ErrorMessageEventHandler(object sender, ErrorMessageEventArgs e);

	public enum CommandType
	{
		ReplyCode,
		IrcCommand
	}
}
