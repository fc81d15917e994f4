namespace WinPcap
{
	/// <summary>
	/// Link-layer type codes; Unknown is -1 so it cannot clash with a real code. Codes jump, for
	/// example from 12 to 19, and only the listed values are named.
	/// </summary>
	public enum DataLinkLayerType
	{
		Unknown				= -1,
		Null				= 0,				/* BSD loopback encapsulation */
		Ethernet10Mb		= 1,				/* Ethernet (10Mb) */
		Ethernet3MB			= 2,				/* Experimental Ethernet (3Mb) */
		AX25				= 3,				/* Amateur Radio AX.25 */
		ProNet				= 4,				/* Proteon ProNET Token Ring */
		Chaos				= 5,				/* Chaos */
		Ieee802				= 6,				/* IEEE 802.5 Token Ring */
		ArcKnet				= 7,				/* ARCNET, with BSD-style header */
		Slip				= 8,				/* SLIP */
		Ppp					= 9,				/* PPP */
		Fddi				= 10,				/* FDDI */
		AtmRfc1483			= 11,				/* LLC/SNAP-encapsulated ATM */
		Raw					= 12,				/* raw IP */
		AtmClip				= 19,				/* Linux Classical-IP over ATM */
		PppSerial			= 50,				/* PPP over serial with HDLC encapsulation */
		PppEther			= 51,				/* PPPoE */
		Chdlc				= 104,				/* Cisco HDLC */
		Ieee80211			= 105,				/* IEEE 802.11 wireless */
		LinuxSll			= 113,				/* Linux "cooked" capture encapsulation */
		Ltalk				= 114,				/* Apple LocalTalk */
		Econet				= 115,				/* Acorn Econet */		
		IPOverFC			= 122,				/* RFC 2625 IP-over-Fibre Channel */
		Ieee80211Radio		= 127,				/* 802.11 plus BSD radio header */
		ArcnetLinux			= 129,				/* ARCNET, with Linux-style header */
	};
}
