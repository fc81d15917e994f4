using System;
using SoapTrace.Core.Communication;

namespace SoapTrace.Tests.Utils
{
	/// <summary>
	/// Utility class that converts the space delimited text bytes from the
	/// SnifferHelper to real ByteArray values.
	/// </summary>
	public class PacketBytes
	{
		public static byte[] GetBytesFromString(string data)
		{
			ByteArray packetBytes = new ByteArray();
			
			foreach (string byteString in data.Split(new char[] {' ', '\n'}))
			{
				string byteText = byteString.Trim();
				// Only two-character tokens are kept, so blank pieces from doubled spaces or line
				// ends are skipped; a token like "0A\r" still counts once trimmed.
				if(byteText.Length == 2)
				{
					// Parsed as hex: "0A" gives 10, "FF" gives 255; a two-character token that is
					// not hex throws a FormatException.
					byte byteValue = Convert.ToByte(byteText, 16);
					packetBytes.Add(byteValue);
				}
			}		
			
			return packetBytes.GetBytes();
		}
	}
}
