using System;
using NUnit.Framework;
using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests.Utils
{
	/// <summary>
	/// Compares the web service operations read from a WSDL file with the expected ones.
	/// </summary>
	public class WebServiceTestUtility
	{
		private WebServiceTestUtility()
		{
		}

		/// <summary>
		/// Checks each expected parameter's name and type against the actual parameter at the
		/// same position.
		/// </summary>
		public static void CompareParameters(WebServiceOperation expected, WebServiceOperation actual, string message)
		{
			for (int index = 0; index < expected.Parameters.Count; ++index)
			{
				WebServiceParameter expectedParameter = expected.Parameters[index];
				WebServiceParameter actualParameter = actual.Parameters[index];

				Assert.AreEqual(expectedParameter.Name, actualParameter.Name, message + "  Parameter name mismatch.");
				Assert.AreEqual(expectedParameter.ParameterType, actualParameter.ParameterType, message + "  Parameter type mismatch.  Parameter=" + expectedParameter.Name);
			}
		}

		/// <summary>
		/// Checks the return value's name and type. When none is expected, the actual operation
		/// must have none either.
		/// </summary>
		public static void CompareReturnValue(WebServiceOperation expected, WebServiceOperation actual, string message)
		{
			if (expected.ReturnValue == null)
			{
				Assert.IsNull(actual.ReturnValue, message + "  Return value should be null.");
			}
			else
			{
				Assert.IsNotNull(actual.ReturnValue, message + "  Return value is missing.");
				Assert.AreEqual(expected.ReturnValue.Name, actual.ReturnValue.Name, message + "  Return value name mismatch.");
				Assert.AreEqual(expected.ReturnValue.ParameterType, actual.ReturnValue.ParameterType, message + "  Return value type mismatch.");
			}
		}
	}
}
