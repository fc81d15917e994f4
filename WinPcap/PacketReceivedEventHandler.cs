/*
 * Callback signature taking a sender and PacketReceivedEventArgs, for packet-received events.
 */
namespace WinPcap
{
	public delegate void PacketReceivedEventHandler(object sender, PacketReceivedEventArgs e);
}
