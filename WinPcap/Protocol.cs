/*
 * Names IPv4 header protocol numbers; only TCP, value 6, is decoded further.
 */
namespace WinPcap
{
	public enum Protocol
	{
		None		= 0,
		Tcp			= 6,		
	}
}
