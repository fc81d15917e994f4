using System;

namespace SoapTrace
{
	/// <summary>
	/// Tells whether the error report's details were shown or hidden.
	/// </summary>
	public class ExpandEventArgs : EventArgs
	{
		private bool m_Expanded;

		public ExpandEventArgs(bool expanded)
		{
			m_Expanded = expanded;
		}

		public bool Expanded
		{
			get { return m_Expanded; }
		}
	}
}
