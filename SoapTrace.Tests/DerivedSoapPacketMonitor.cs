using NUnit.Framework;
using SoapTrace.Core.Communication;
using WinPcap;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Allows the ProcessPacket method to be called publically.
	/// </summary>
	public class DerivedSoapPacketMonitor : SoapPacketMonitor
	{
		public DerivedSoapPacketMonitor() : base()
		{
		}
		
		/// <summary>
		/// Wraps the raw bytes in an EthernetPacket so tests can feed captured frames without a
		/// live capture device.
		/// </summary>
		public void ProcessPacket(byte[] bytes)
		{
			base.ProcessPacket(new EthernetPacket(bytes));
		}
	}
}
