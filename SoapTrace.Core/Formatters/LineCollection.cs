using System;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Typed wrapper around CollectionBase holding Line objects.
	/// </summary>
	public class LineCollection : System.Collections.CollectionBase
	{
		public LineCollection()
		{
		}

		public Line this[int index]
		{
			get
			{
				return ((Line)(List[index]));
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(Line val)
		{
			return this.List.Add(val);
		}

		/// <summary>
		/// Splits the text into lines at "\r\n", "\n" or "\r". There is always at least one line;
		/// the last line has an empty terminator.
		/// </summary>
		public static LineCollection GetLines(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			LineCollection lines = new LineCollection();
			int lineStart = 0;
			int index = 0;

			while (index < text.Length)
			{
				char currentChar = text[index];

				if (currentChar == '\r' || currentChar == '\n')
				{
					int terminatorLength = 1;
					if (currentChar == '\r' && index + 1 < text.Length && text[index + 1] == '\n')
					{
						terminatorLength = 2;
					}

					lines.Add(new Line(text.Substring(lineStart, index - lineStart), text.Substring(index, terminatorLength)));
					index += terminatorLength;
					lineStart = index;
				}
				else
				{
					++index;
				}
			}

			lines.Add(new Line(text.Substring(lineStart), string.Empty));

			return lines;
		}
	}
}
