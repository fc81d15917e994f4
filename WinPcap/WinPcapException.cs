/*
 * Exception thrown when a native capture call fails, carrying the library's error text or a
 * fallback message supplied by the caller.
 */
using System;
using System.Runtime.Serialization;

namespace WinPcap
{
	/// <summary>
	/// Summary description for WinPcapException.
	/// </summary>
	[Serializable()]
	public sealed class WinPcapException : Exception
	{
		public WinPcapException()
		{}

		public WinPcapException(string message) :base(message)
		{
		}

		public WinPcapException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Restores the exception when it is deserialized, which the Serializable attribute
		/// requires.
		/// </summary>
		private WinPcapException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
