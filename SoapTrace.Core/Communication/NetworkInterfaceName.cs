using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// A capture device's name and the description shown to the user.
	/// </summary>
	public class NetworkInterfaceName
	{
		public NetworkInterfaceName(string name, string description)
		{
			m_Name = name;
			m_Description = description;
		}

		/// <summary>
		/// The device name the capture is opened with.
		/// </summary>
		public string Name
		{
			get { return m_Name; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		private string m_Name;
		private string m_Description;
	}
}
