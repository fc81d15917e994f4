using System.Windows.Forms;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// Summary description for ClientId.
	/// </summary>
	public class ClientId
	{
		/// <summary>
		/// Has no members yet.
		/// </summary>
		public ClientId()
		{
		}
	}
}
