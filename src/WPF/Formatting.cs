using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Windows.Media;
using System;
using System.Windows;

namespace calriTia.leIRC.WPF
{
	/// <summary>
	/// Turns chat control codes into WPF runs and builds colour-coded strings.
	/// </summary>
	public static class Formatting
	{
		// http://www.mirc.co.uk/help/color.html
		public static readonly Color[] IrcColors =
			new[]
			{
				Colors.White, Colors.Black, Colors.Blue, Colors.Green, Colors.Red, Colors.Brown, Colors.Purple,
				Colors.Orange, Colors.Yellow,
				Colors.LightGreen, Colors.Teal, Colors.Cyan, Colors.RoyalBlue, Colors.Magenta, Colors.Gray,
				Colors.LightGray
			};

		/// <summary>
		/// Checks the Control codes for "Underline, Bold, Reverse, Italic"
		/// </summary>
		/// <param name="text">string to check</param>
		/// <param name="defaultTextColor">fallback</param>
		/// <returns>A list of runs</returns>
		public static List<Run> ApplyFormatting(string text, Color defaultTextColor)
		{
			// A transparent background means reversed runs fall back to black on white.
			return ApplyFormatting(text, defaultTextColor, Colors.Transparent);
		}

		/// <summary>
		/// Checks the Control codes for "Underline, Bold, Reverse, Italic"
		/// </summary>
		/// <param name="text">string to check</param>
		/// <returns>A list of runs</returns>
		public static List<Run> ApplyFormatting(string text)
		{
			return ApplyFormatting(text, Colors.Black, Colors.Transparent);
		}

		/// <summary>
		/// Checks the Control codes for "Underline, Bold, Reverse, Italic"
		/// </summary>
		/// <param name="text">string to check</param>
		/// <param name="defaultTextColor">fallback for foreground (often just black)</param>
		/// <param name="defaultBackgroundColor">fallback for background (often just white)</param>
		/// <returns>A list of runs</returns>
		public static List<Run> ApplyFormatting(string text, Color defaultTextColor,
												Color defaultBackgroundColor)
		{
			List<Run> result = new List<Run>();
			if (text == null) return result;

			Color textColor = defaultTextColor;
			Color backgroundColor = defaultBackgroundColor;
			bool bold = false;
			bool italic = false;
			bool underline = false;
			bool reverse = false;

			Run r;

			List<IrcString> ir = new List<IrcString>();

			int lastControlIndex = 0;

			// Indices arrive in ascending order; digits that belong to a colour code are skipped
			// through lastControlIndex.
			foreach (int i in IndicesOfControlCodes(text))
			{
				// Counts how many characters after the control code belong to the colour
				// parameters.
				int ignore = 0; //some digits are there for the color and are not part of the string, so we have to ignore them

				if (i - lastControlIndex > 0) //if the the index of the current character is not directly behind the index of the character before
					ir.Add(new IrcString(text.Substring(lastControlIndex, i - lastControlIndex), textColor, backgroundColor, bold, italic, underline, reverse));

				if (text[i] == (char)ControlCode.Color) //colors
				{
					bool hasForeground = false;
					int fg = -1;
					int bg = -1;

					//two digit integers
					if (i < text.Length - 2) //caz out of bounds
					{
						// Whitespace is rejected because TryParse would accept " 4" as 4.
						if (text.Substring(i + 1, 2).Count(n => char.IsWhiteSpace(n)) == 0 &&
							int.TryParse(text.Substring(i + 1, 2), out fg))
						{
							// A number above 15 is treated as no colour, yet its two digits are
							// still consumed.
							if (fg < 0 || fg > 15) fg = -1;
							hasForeground = true;
							ignore = 2;
						}
					}

					//one digit integers
					if (i < text.Length - 1 && !hasForeground)
					{
						if (int.TryParse(text.Substring(i + 1, 1), out fg))
						{
							hasForeground = true;
							ignore = 1;
						}
						else //text.Substring is null or whitespace
						{
							fg = -1;
							bg = -1;
							hasForeground = true;
						}
					}

					if (hasForeground)
					{
						if (fg != -1 && bg != -1)
							backgroundColor = GetColorByNumber(bg, defaultBackgroundColor);
						textColor = GetColorByNumber(fg, defaultTextColor);
					}

					//again, not every format combination is used
					//has second color
					if (hasForeground && (i + ignore < text.Length - 2 && text[i + ignore + 1] == ','))
					{
						bool hasBackground = false;
						//check if it's a digit and if it has a format
						if (i + ignore < text.Length - 3) //caz out of bounds
						{
							if (text.Substring(i + ignore + 2, 2).Count(n => char.IsWhiteSpace(n)) == 0 &&
								int.TryParse(text.Substring(i + ignore + 2, 2), out bg))
							{
								if (bg < 0 || bg > 15) bg = -1;
								hasBackground = true;
								// Three characters: the comma plus two digits.
								ignore += 3;
							}
						}

						//there's only one digit used
						if (i + ignore < text.Length - 2 && !hasBackground)
						{
							if (int.TryParse(text.Substring(i + ignore + 2, 1), out bg))
							{
								hasBackground = true;
								// Two characters: the comma plus one digit.
								ignore += 2;
							}
							else
								bg = -1;
						}

						if (hasBackground)
							backgroundColor = GetColorByNumber(bg, defaultBackgroundColor);
					}

					// An invalid or absent number restores the default colour.
					if (fg == -1) textColor = defaultTextColor;
					if (bg == -1) backgroundColor = defaultBackgroundColor;
				}
				else if (text[i] == (char)ControlCode.Bold)
				{
					bold = !bold;
				}
				else if (text[i] == (char)ControlCode.Italic)
				{
					italic = !italic;
				}
				else if (text[i] == (char)ControlCode.Underline)
				{
					underline = !underline;
				}
				else if (text[i] == (char)ControlCode.Reverse)
				{
					reverse = !reverse;
				}

				lastControlIndex = i + ignore + 1;
			}

			// Adds any text left after the last control code, or the whole string when there are
			// no codes.
			if (lastControlIndex < text.Length)
			{
				ir.Add(new IrcString(
					text.Substring(lastControlIndex), textColor, backgroundColor, bold, italic, underline, reverse));
			}

			foreach (IrcString item in ir)
			{
				r = new Run(item.Text);
				// Reverse ignores run colours and swaps the two defaults, or uses black on white
				// when the background is transparent.
				if (item.IsReversed)
				{
					if (defaultBackgroundColor == Colors.Transparent)
					{
						r.Foreground = new SolidColorBrush(Colors.Black);
						r.Background = new SolidColorBrush(Colors.White);
					}
					else
					{
						r.Foreground = new SolidColorBrush(defaultBackgroundColor);
						r.Background = new SolidColorBrush(defaultTextColor);
					}
				}
				else
				{
					r.Foreground = new SolidColorBrush(item.Foreground);
					r.Background = new SolidColorBrush(item.Background);
				}

				if (item.IsBold) r.FontWeight = FontWeights.Bold;
				else r.FontWeight = FontWeights.Normal;

				// Only italic turns style on; a plain run keeps the Run's default style.
				if (item.IsItalic) r.FontStyle = FontStyles.Italic;
				if (item.IsUnderlined) r.TextDecorations.Add(TextDecorations.Underline);

				result.Add(r);
			}

			return result;
		}

		/// <summary>
		/// Values are the control characters themselves, scanned for by IndicesOfControlCodes.
		/// </summary>
		public enum ControlCode
		{
			Bold = 0x02,
			Color = 0x03,
			Italic = 0x1D,
			Underline = 0x1F,
			Reverse = 0x16
		}

		/// <summary>
		/// Gets the color by number.
		/// </summary>
		/// <param name="number">The number, numbers above 15 or below 0 will return default.</param>
		/// <returns>Returns the right color, numbers above 15 or below 0 will return default.</returns>
		public static Color GetColorByNumber(int number, Color DefaultColor)
		{
			// Out of range numbers yield the caller's default instead of throwing.
			if (number < 0 || number > 15)
				return DefaultColor;
			else
				return IrcColors[number];
		}

		public static int GetNumberByColor(Color color)
		{
			// Returns -1 for colours not in the palette.
			int id = Array.IndexOf(IrcColors, color);
			if (id < 0) id = -1;
			return id;
		}

		/// <summary>
		/// Returns the indices of all control codes, not the found control code itself
		/// </summary>
		public static IEnumerable<int> IndicesOfControlCodes(this string sourceString)
		{
			// A null source gives an empty sequence.
			List<int> indices = new List<int>();
			if (sourceString != null)
			{
				string tempRegex;

				foreach (int item in Enum.GetValues(typeof(ControlCode)).Cast<int>())
				{
					tempRegex = Regex.Escape(((Char)item).ToString());
					indices.AddRange(
						Regex.Matches(sourceString, tempRegex).Cast<Match>().Select(match => match.Index));
				}
			}

			// Matches are collected per code, so sorting restores their order in the text.
			return indices.OrderBy(n => n);
		}

		/// <summary>
		/// Apply IRC formatting to a string by using color codes.
		/// </summary>
		/// <returns>Reformatted string or original one if colorcode is out of bounds (0-15)</returns>
		public static string ApplyIrcFormatting(this string text, int foreground, int background = -1)
		{
			if (foreground >= 0 && foreground < 16)
			{
				if (background >= 0 && background < 16)
					return (char)ControlCode.Color + foreground.ToString("00") + "," + background.ToString("00") + text;
				else
					return (char)ControlCode.Color + foreground.ToString("00") + text;
			}
			else
				return text;
		}
	}

	/// <summary>
	/// One stretch of text together with the formatting that was active when it was read.
	/// </summary>
	public struct IrcString
	{
		private string mText;
		private bool mItalic;
		private bool mBold;
		private bool mUnderline;
		private bool mReverse;

		private System.Windows.Media.Color mForeground;
		private System.Windows.Media.Color mBackground;

		public string Text
		{
			get
			{
				return this.mText;
			}
		}

		public bool IsItalic
		{
			get
			{
				return this.mItalic;
			}
		}

		public bool IsBold
		{
			get
			{
				return this.mBold;
			}
		}

		public bool IsUnderlined
		{
			get
			{
				return this.mUnderline;
			}
		}

		public bool IsReversed
		{
			get
			{
				return this.mReverse;
			}
		}

		public System.Windows.Media.Color Foreground
		{
			get { return this.mForeground; }
		}

		public System.Windows.Media.Color Background
		{
			get { return this.mBackground; }
		}

		public IrcString(string text, System.Windows.Media.Color foreground, System.Windows.Media.Color background, bool bold = false, bool italic = false, bool underlined = false, bool reversed = false)
		{
			this.mText = text;
			this.mForeground = foreground;
			this.mBackground = background;
			this.mBold = bold;
			this.mItalic = italic;
			this.mUnderline = underlined;
			this.mReverse = reversed;
		}
	}
}
