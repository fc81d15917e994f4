using System;

namespace SoapTrace.Core.Communication
{
	/// <summary>
	/// One "Name: Value" line of an HTTP header.
	/// </summary>
	public class SoapHeaderField
	{
		public SoapHeaderField(string name, string fieldValue)
		{
			m_Name = name;
			m_Value = fieldValue;
		}

		public string Name
		{
			get { return m_Name; }
		}

		/// <summary>
		/// The field's value, without the leading and trailing white space of the line.
		/// </summary>
		public string Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		private string m_Name;
		private string m_Value;
	}
}
