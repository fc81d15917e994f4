/*
 * Loads the SOAP message formatter config from two XML strings and checks the object model that
 * SoapMessageFormatterConfig.Load builds: web services, their operations, parameters, return
 * values and array items. A type ending in .array marks a parameter or return value as an array
 * whose ArrayType is the part before the suffix. A plain type gives an empty ArrayType instead.
 * The private Check helpers each compare the type, name and display flag of one entry.
 */
using System;
using System.IO;
using NUnit.Framework;

using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests the message formatting config.
	/// </summary>
	[TestFixture]
	public class SoapFormatterConfigTestFixture
	{
		[Test]
		public void WebServiceWithArrays()
		{
			StringReader sr = new StringReader(GetConfigXml());
			SoapMessageFormatterConfig config =
				SoapMessageFormatterConfig.Load(sr);
			Assert.AreEqual(1, config.WebServices.Count, "Incorrect number of web services");
			
			WebService webService = config.WebServices[0];
			
			Assert.AreEqual("Test", webService.Name, "Incorrect web service name.");
			Assert.AreEqual("Test.asmx", webService.Uri, "Incorrect web service uri.");
			Assert.AreEqual(1, webService.Operations.Count, "Incorrect number of web service operations.");
			
			WebServiceOperation webServiceOperation = webService.Operations[0];
			// param2 has type string.array but no item elements, so it must load with an empty
			// Items list.
			Assert.AreEqual(3, webServiceOperation.Parameters.Count, "Incorrect number of parameters.");
			
			CheckParam(webServiceOperation.Parameters[0], "string.array", "param1", true);
			CheckParam(webServiceOperation.Parameters[1], "string.array", "param2", true);
			CheckParam(webServiceOperation.Parameters[2], "string", "param3", true);
			
			// IsArray and ArrayType come from the type string: string.array gives true and string,
			// while string gives false and an empty string.
			Assert.AreEqual(true, webServiceOperation.Parameters[0].IsArray, "Parameter should be an array.");
			Assert.AreEqual("string", webServiceOperation.Parameters[0].ArrayType, "Array type is incorrect.");
			Assert.AreEqual(true, webServiceOperation.Parameters[1].IsArray, "Parameter should be an array.");
			Assert.AreEqual("string", webServiceOperation.Parameters[1].ArrayType, "Array type is incorrect.");
			Assert.AreEqual(false, webServiceOperation.Parameters[2].IsArray, "Parameter should not be an array.");
			Assert.AreEqual("", webServiceOperation.Parameters[2].ArrayType, "Array type is incorrect.");
			
			// Only param1 declares an item, and its display attribute of false must come through
			// on the loaded item.
			Assert.AreEqual(1, webServiceOperation.Parameters[0].Items.Count, "Incorrect parameter array item count.");
			CheckArrayItem(webServiceOperation.Parameters[0].Items[0], "string", "item", false);
			Assert.AreEqual(0, webServiceOperation.Parameters[1].Items.Count, "Incorrect parameter array item count.");
			Assert.AreEqual(0, webServiceOperation.Parameters[2].Items.Count, "Incorrect parameter array item count.");		
			
			// The return value is read from the returnValue element: xml.array with two items
			// whose display flags differ, so both values of the flag are checked.
			CheckReturnValue(webServiceOperation.ReturnValue, "xml.array", "result", true);
			Assert.AreEqual(true, webServiceOperation.ReturnValue.IsArray, "Should be an array.");
			Assert.AreEqual("xml", webServiceOperation.ReturnValue.ArrayType, "Array type is incorrect.");
			Assert.AreEqual(2, webServiceOperation.ReturnValue.Items.Count, "Incorrect return value array item count.");
			CheckArrayItem(webServiceOperation.ReturnValue.Items[0], "xml", "result1", false);
			CheckArrayItem(webServiceOperation.ReturnValue.Items[1], "xml", "result2", true);
		}

		[Test]
		public void WebServiceWithoutArrays()
		{
			// This config uses double quotes, CRLF line breaks and an empty returnValues element
			// before returnValue, yet the loader must still find exactly one parameter and the
			// return value.
			StringReader sr = new StringReader(GetNonArrayConfigXml());
			SoapMessageFormatterConfig config =
				SoapMessageFormatterConfig.Load(sr);
			Assert.AreEqual(1, config.WebServices.Count, "Incorrect number of web services");
			
			WebService webService = config.WebServices[0];
			
			Assert.AreEqual("TextEJB", webService.Name, "Incorrect web service name.");
			Assert.AreEqual("/TextEJB.asmx", webService.Uri, "Incorrect web service uri.");
			Assert.AreEqual(1, webService.Operations.Count, "Incorrect number of web service operations.");
			
			WebServiceOperation webServiceOperation = webService.Operations[0];
			Assert.AreEqual(1, webServiceOperation.Parameters.Count, "Incorrect number of parameters.");
			
			CheckParam(webServiceOperation.Parameters[0], "string", "string", true);
			
			Assert.AreEqual(false, webServiceOperation.Parameters[0].IsArray, "Parameter should not be an array.");
			
			// compressedXml has no .array suffix, so the return value is not an array.
			CheckReturnValue(webServiceOperation.ReturnValue, "compressedXml", "result", true);
			Assert.AreEqual(false, webServiceOperation.ReturnValue.IsArray, "Should not be an array.");
		}
		
		private string GetConfigXml()
		{
			// The tabs between elements and after the root are whitespace only and must not add
			// entries.
			return "<soapmessageformatter.config xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'><webservice name='Test' uri='Test.asmx'>\t<operation name='getTest'>\t\t<params>\t\t\t<param type='string.array' name='param1' display='true'>\t\t\t\t<item type='string' name='item' display='false'/>\t\t\t</param>\t\t\t<param type='string.array' name='param2' display='true'/>\t\t\t<param type='string' name='param3' display='true'/>\t\t</params>\t\t<returnValue type='xml.array' name='result' display='true'>\t\t\t<item type='xml' name='result1' display='false'/>\t\t\t<item type='xml' name='result2' display='true'/>\t\t</returnValue>\t\t</operation></webservice></soapmessageformatter.config>\t";
		}
		
		private string GetNonArrayConfigXml()
		{
			return "<soapmessageformatter.config xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">\r\n  <webservice name=\"TextEJB\" uri=\"/TextEJB.asmx\">\r\n    <operation name=\"Compress\">\r\n      <params>\r\n        <param type=\"string\" name=\"string\" display=\"true\" />\r\n      </params>\r\n      <returnValues />\r\n      <returnValue type=\"compressedXml\" name=\"result\" display=\"true\" />\r\n    </operation>\r\n  </webservice>\r\n</soapmessageformatter.config>";		
		}
		
		/// <summary>
		/// Asserts ParameterType, Name and Display of one parameter in that order, so the first
		/// mismatch ends the check.
		/// </summary>
		private void CheckParam(
			WebServiceParameter param,
			string paramType,
			string name,
			bool display)
		{
			Assert.AreEqual(paramType, param.ParameterType, "Param type is incorrect.");
			Assert.AreEqual(name, param.Name, "Param name is incorrect.");
			Assert.AreEqual(display, param.Display, "Param name is incorrect.");
		}
		
		/// <summary>
		/// Runs the same checks for a return value, which also exposes its type through
		/// ParameterType.
		/// </summary>
		private void CheckReturnValue(
			WebServiceReturnValue returnValue,
			string returnValueType,
			string name,
			bool display)
		{
			Assert.AreEqual(returnValueType, returnValue.ParameterType, "Return value type is incorrect.");
			Assert.AreEqual(name, returnValue.Name, "Return value name is incorrect.");
			Assert.AreEqual(display, returnValue.Display, "Return value name is incorrect.");
		}
		
		/// <summary>
		/// Array items expose their type through ItemType rather than ParameterType.
		/// </summary>
		private void CheckArrayItem(
			WebServiceArrayItem arrayItem,
			string arrayItemType,
			string name,
			bool display)
		{
			Assert.AreEqual(arrayItemType, arrayItem.ItemType, "Array item type is incorrect.");
			Assert.AreEqual(name, arrayItem.Name, "Array item name is incorrect.");
			Assert.AreEqual(display, arrayItem.Display, "Array item name is incorrect.");
		}
	}
}
