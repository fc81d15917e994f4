using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace SoapTrace.Core.Formatters
{
	/// <summary>
	/// Turns XML into coloured, tab indented text.
	/// </summary>
	public class XmlFormatter
	{
		public XmlFormatter()
		{
		}

		/// <summary>
		/// Colour of "&lt;", "&lt;/", "&gt;", "/&gt;", "=" and the quotes around attribute values.
		/// </summary>
		public Color MarkupDelimiterColour
		{
			get { return m_MarkupDelimiterColour; }
		}

		public Color ElementColour
		{
			get { return m_ElementColour; }
		}

		public Color AttributeColour
		{
			get { return m_AttributeColour; }
		}

		public Color AttributeValueColour
		{
			get { return m_AttributeValueColour; }
		}

		public Color ElementTextColour
		{
			get { return m_ElementTextColour; }
		}

		public Color CommentColour
		{
			get { return m_CommentColour; }
		}

		public Color CDataColour
		{
			get { return m_CDataColour; }
		}

		/// <summary>
		/// Indents the XML with tabs, one element per line, and colours it. Text that is not
		/// well formed XML is coloured as it is.
		/// </summary>
		public FormattedText Format(string xml)
		{
			return Colour(Indent(xml));
		}

		/// <summary>
		/// Colours the XML text without changing it.
		/// </summary>
		internal FormattedText Colour(string xml)
		{
			FormattedText formattedText = new FormattedText(m_ElementTextColour);
			int index = 0;

			while (index < xml.Length)
			{
				if (xml[index] != '<')
				{
					int textEnd = xml.IndexOf('<', index);
					if (textEnd < 0)
					{
						textEnd = xml.Length;
					}

					formattedText.Append(xml.Substring(index, textEnd - index), m_ElementTextColour);
					index = textEnd;
				}
				else if (String.CompareOrdinal(xml, index, CommentStart, 0, CommentStart.Length) == 0)
				{
					index = AppendEnclosed(formattedText, xml, index, CommentStart, CommentEnd, m_CommentColour);
				}
				else if (String.CompareOrdinal(xml, index, CDataStart, 0, CDataStart.Length) == 0)
				{
					index = AppendEnclosed(formattedText, xml, index, CDataStart, CDataEnd, m_CDataColour);
				}
				else
				{
					index = AppendTag(formattedText, xml, index);
				}
			}

			return formattedText;
		}

		/// <summary>
		/// Rewrites well formed XML indented with tabs, writing line breaks as
		/// Environment.NewLine; anything else comes back unchanged.
		/// </summary>
		private string Indent(string xml)
		{
			try
			{
				XmlDocument document = new XmlDocument();
				document.LoadXml(xml);

				StringWriter stringWriter = new StringWriter();
				XmlTextWriter writer = new XmlTextWriter(stringWriter);
				writer.Formatting = Formatting.Indented;
				writer.IndentChar = '\t';
				writer.Indentation = 1;

				document.WriteTo(writer);
				writer.Flush();

				return stringWriter.ToString();
			}
			catch (XmlException)
			{
				return xml;
			}
		}

		/// <summary>
		/// Appends a comment or CDATA section starting at index: its delimiters in the markup
		/// colour and what lies between them in the given colour. Returns the index after it.
		/// </summary>
		private int AppendEnclosed(FormattedText formattedText, string xml, int index, string start, string end, Color colour)
		{
			formattedText.Append(start, m_MarkupDelimiterColour);
			index += start.Length;

			int contentEnd = xml.IndexOf(end, index);
			if (contentEnd < 0)
			{
				contentEnd = xml.Length;
			}

			formattedText.Append(xml.Substring(index, contentEnd - index), colour);
			index = contentEnd;

			if (index < xml.Length)
			{
				formattedText.Append(end, m_MarkupDelimiterColour);
				index += end.Length;
			}

			return index;
		}

		/// <summary>
		/// Appends the tag starting at index, which holds a "&lt;": its delimiters, name and
		/// attributes. Returns the index after the tag.
		/// </summary>
		private int AppendTag(FormattedText formattedText, string xml, int index)
		{
			int delimiterLength = 1;
			if (index + 1 < xml.Length && (xml[index + 1] == '/' || xml[index + 1] == '?' || xml[index + 1] == '!'))
			{
				delimiterLength = 2;
			}

			formattedText.Append(xml.Substring(index, delimiterLength), m_MarkupDelimiterColour);
			index += delimiterLength;

			int nameEnd = GetNameEnd(xml, index);
			formattedText.Append(xml.Substring(index, nameEnd - index), m_ElementColour);
			index = nameEnd;

			while (index < xml.Length)
			{
				char currentChar = xml[index];

				if (currentChar == '>')
				{
					formattedText.Append(">", m_MarkupDelimiterColour);
					return index + 1;
				}
				else if (currentChar == '<')
				{
					return index;
				}
				else if (currentChar == '/' || currentChar == '?' || currentChar == '=')
				{
					formattedText.Append(currentChar.ToString(), m_MarkupDelimiterColour);
					++index;
				}
				else if (currentChar == '"' || currentChar == '\'')
				{
					formattedText.Append(currentChar.ToString(), m_MarkupDelimiterColour);
					++index;

					int valueEnd = xml.IndexOf(currentChar, index);
					if (valueEnd < 0)
					{
						valueEnd = xml.Length;
					}

					formattedText.Append(xml.Substring(index, valueEnd - index), m_AttributeValueColour);
					index = valueEnd;

					if (index < xml.Length)
					{
						formattedText.Append(currentChar.ToString(), m_MarkupDelimiterColour);
						++index;
					}
				}
				else if (Char.IsWhiteSpace(currentChar))
				{
					formattedText.Append(currentChar.ToString(), m_AttributeColour);
					++index;
				}
				else
				{
					int attributeEnd = GetNameEnd(xml, index);
					formattedText.Append(xml.Substring(index, attributeEnd - index), m_AttributeColour);
					index = attributeEnd;
				}
			}

			return index;
		}

		/// <summary>
		/// Gets the index of the first character after the element or attribute name starting at
		/// index.
		/// </summary>
		private static int GetNameEnd(string xml, int index)
		{
			while (index < xml.Length && NameEndChars.IndexOf(xml[index]) < 0 && !Char.IsWhiteSpace(xml[index]))
			{
				++index;
			}

			return index;
		}

		private const string CommentStart = "<!--";
		private const string CommentEnd = "-->";
		private const string CDataStart = "<![CDATA[";
		private const string CDataEnd = "]]>";
		private const string NameEndChars = "<>/?=\"'";

		/// <summary>
		/// Tags, delimiters and names alike, are one colour. Mono's RichTextBox reads the colour
		/// of the last character in the box as that of the character before it, so a closing
		/// "&gt;" there only reads right when it matches the element name.
		/// </summary>
		private Color m_MarkupDelimiterColour = Color.Blue;
		private Color m_ElementColour = Color.Blue;
		private Color m_AttributeColour = Color.Red;
		private Color m_AttributeValueColour = Color.Purple;
		private Color m_ElementTextColour = Color.Black;
		private Color m_CommentColour = Color.Green;
		private Color m_CDataColour = Color.Gray;
	}
}
