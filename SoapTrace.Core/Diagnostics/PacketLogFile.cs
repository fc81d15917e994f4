using System;
using System.IO;
using System.Xml;
using WinPcap;

namespace SoapTrace.Core.Diagnostics
{
	/// <summary>
	/// Reads a packet log: a Packets element holding Packet elements, each with its bytes as
	/// space separated hex in a Bytes element.
	/// </summary>
	public class PacketLogFile
	{
		private static readonly string PacketElementName = "Packet";
		private static readonly string BytesElementName = "Bytes";

		private PacketLogFile()
		{
		}

		/// <summary>
		/// Returns the logged packets in document order.
		/// </summary>
		public static PacketLogEntryCollection Load(TextReader reader)
		{
			PacketLogEntryCollection entries = new PacketLogEntryCollection();

			XmlDocument document = new XmlDocument();
			document.Load(reader);

			foreach (XmlNode packetNode in document.DocumentElement.SelectNodes(PacketElementName))
			{
				XmlNode bytesNode = packetNode.SelectSingleNode(BytesElementName);
				entries.Add(new PacketLogEntry(new Packet(GetBytes(bytesNode.InnerText))));
			}

			return entries;
		}

		private static byte[] GetBytes(string text)
		{
			string[] byteStrings = text.Split(new char[] {' ', '\t', '\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
			byte[] bytes = new byte[byteStrings.Length];

			for (int i = 0; i < byteStrings.Length; i++)
			{
				bytes[i] = Convert.ToByte(byteStrings[i], 16);
			}

			return bytes;
		}
	}
}
