/*
 * Turns hex dumps into byte arrays, asserts that interfaces, addresses and byte ranges match, and
 * writes an interface description to XML. Every member is static, and the private constructor
 * blocks instances.
 */
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NUnit.Framework;

namespace WinPcap.Tests.Utils
{
	public class TestUtility
	{
		private TestUtility()
		{
		}

		public static void CompareNetworkInterfaces(NetworkInterface expectedNetworkInterface,
			NetworkInterface actualNetworkInterface)
		{
			Assert.AreEqual(expectedNetworkInterface.Name, actualNetworkInterface.Name,
				"Network interface names do not match.");
			Assert.AreEqual(expectedNetworkInterface.Description, actualNetworkInterface.Description,
				"Network interface descriptions do not match.");
			Assert.AreEqual(expectedNetworkInterface.IsLoopback, actualNetworkInterface.IsLoopback,
				"Network interface loopback flags do not match.");
			Assert.AreEqual(expectedNetworkInterface.DataLinkLayerType, actualNetworkInterface.DataLinkLayerType,
				"Network interface data link layer types do not match.");
		}

		public static void CompareNetworkInterfaceInfo(NetworkInterfaceInfo expectedNetworkInterface,
			NetworkInterface actualNetworkInterface)
		{
			Assert.AreEqual(expectedNetworkInterface.Description, actualNetworkInterface.Description,
				"Network interface descriptions do not match.");
			Assert.AreEqual(expectedNetworkInterface.Name, actualNetworkInterface.Name,
				"Network interface names do not match.");
			Assert.AreEqual(expectedNetworkInterface.IsLoopback, actualNetworkInterface.IsLoopback,
				"Network interface loopback flags do not match.");
			// The expected data link layer type is compared with the ToString text of the actual
			// value, not with the value itself.
			Assert.AreEqual(expectedNetworkInterface.DataLinkLayerType, actualNetworkInterface.DataLinkLayerType.ToString(),
				"Network interface data link layer types do not match.");
		}

		public static void CompareNetworkInterfaceAddress(NetworkInterfaceAddress expectedAddress,
			NetworkInterfaceAddress actualAddress)
		{
			Assert.Fail("Not implemented comparison yet.");
		}

		public static void CompareNetworkInterfaceAddressInfo(NetworkInterfaceAddressInfo expectedAddress,
			NetworkInterfaceAddress actualAddress)
		{
			Assert.AreEqual(expectedAddress.Address, actualAddress.Address.ToString(),
				"IP addresses do not match.");
			// The end point's Address gives the bare mask text, without the port.
			string netmask = actualAddress.NetMask.Address.ToString();
			Assert.AreEqual(expectedAddress.NetMask, netmask, "Net masks do not match.");
			Assert.AreEqual(expectedAddress.BroadcastAddress, actualAddress.BroadcastAddress.Address.ToString(),
				"Broadcast addresses do not match.");
		}

		public static void SerializeNetworkInterfaceInfo(NetworkInterfaceInfo networkInterface, string filename)
		{
			// An XmlTextWriter opened on a file name creates or overwrites that file and writes
			// UTF-8.
			XmlSerializer ser = new XmlSerializer(typeof(NetworkInterfaceInfo));
			XmlTextWriter xw = new XmlTextWriter(filename, Encoding.UTF8);
			ser.Serialize(xw, networkInterface);
			xw.Close();
		}

		public static byte[] GetBytesFromString(string data)
		{
			ByteArray byteArray = new ByteArray();
			// Splitting leaves offset labels such as "0010" and empty strings from double spaces,
			// and the two-character check keeps only the byte pairs; for example, "0010  00 30"
			// gives tokens "0010", "", "00", "30" and bytes 0x00, 0x30.
			string[] tokens = data.Split(' ', '\n');
			foreach (string token in tokens)
			{
				string s = token.Trim();
				if (s.Length == 2)
				{
					// A two-character token that is not hex makes Convert.ToByte throw
					// FormatException.
					byteArray.Add(System.Convert.ToByte(s, 16));
				}
			}
			return byteArray.GetBytes();
		}

		public static void CompareBytes(byte[] expectedBytes, int expectedBytesStartIndex,
			byte[] actualBytes, int actualBytesStartIndex, int amount)
		{
			// actualIndex only feeds the failure message, and the lookup uses i +
			// actualBytesStartIndex, which always equals it. Both arrays need amount bytes past
			// their start index or indexing throws IndexOutOfRangeException, and an amount of zero
			// checks nothing.
			int expectedIndex = expectedBytesStartIndex;
			int actualIndex = actualBytesStartIndex;

			for (int i = 0; i < amount; i++)
			{
				Assert.AreEqual(expectedBytes[expectedIndex], actualBytes[i + actualBytesStartIndex],
					"Byte mismatch at expected byte index " + expectedIndex + " actual byte index " + actualIndex);

				expectedIndex++;
				actualIndex++;
			}
		}
	}
}
