namespace WinPcap
{
	/// <summary>
	/// Used for EthernetPacketType.
	/// </summary>
	public enum EthernetPacketType
	{
		None		= 0x0000,
		IP			= 0x0800,	/* IPv4 */
		Ipx			= 0x8137,	/* IPX */
		IPv6		= 0x86dd,	/* IPv6 */
	}
}
