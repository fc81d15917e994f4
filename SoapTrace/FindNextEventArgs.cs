using System;

namespace SoapTrace
{
	/// <summary>
	/// The text to find and whether its case must match.
	/// </summary>
	public class FindNextEventArgs : EventArgs
	{
		private string m_FindText;
		private bool m_CaseSensitive;

		public FindNextEventArgs(string findText, bool caseSensitive)
		{
			m_FindText = findText;
			m_CaseSensitive = caseSensitive;
		}

		public string FindText
		{
			get { return m_FindText; }
		}

		public bool CaseSensitive
		{
			get { return m_CaseSensitive; }
		}
	}
}
