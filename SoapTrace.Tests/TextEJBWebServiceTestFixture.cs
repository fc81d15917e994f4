/*
 * Loads a WSDL document from a string with WebServicesDescriptionLanguageFile and compares the
 * WebService it produces against one built by hand. SetUp runs before each test, so the WSDL is
 * parsed again each time. The expected model sets only names, the service path, and each
 * operation's parameter and return name and type. Operations are compared by position, so the
 * parser must keep their order, and parameter and return details are checked through
 * WebServiceTestUtility.
 */
using System;
using System.IO;
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class TextEJBWebServiceTestFixture
	{
		/// <summary>
		/// The field shares its type's name; C# still resolves new WebService() and type positions
		/// to the type.
		/// </summary>
		private WebService WebService;
		private WebService ExpectedWebService;

		[SetUp]
		public void Init()
		{
			// A new parser each time, so no parse state carries between tests.
			WebServicesDescriptionLanguageFile wsdlFile = new WebServicesDescriptionLanguageFile();
			// The StringReader lets the WSDL come from a literal, and Load has to run before
			// WebService is read.
			wsdlFile.Load(new StringReader(GetWsdl()));
			WebService = wsdlFile.WebService;
			// The expected model is rebuilt for each test too, so a test that altered it could not
			// affect another.
			InitExpectedWebService();
		}
		
		[Test]
		public void WebServiceName()
		{
			// The expected "TextEJB" matches the name of the WSDL's service element.
			Assert.AreEqual(ExpectedWebService.Name, WebService.Name, "Web service name is incorrect.");
		}

		[Test]
		public void WebServiceUri()
		{
			// The expected URI is the path part of the soap:address location, without scheme or
			// host.
			Assert.AreEqual(ExpectedWebService.Uri, WebService.Uri, "Web service uri is incorrect.");
		}

		[Test]
		public void Operations()
		{
			// Counts are compared first so that indexing Operations[i] below stays in range; a
			// parser returning more or fewer operations fails here.
			Assert.AreEqual(ExpectedWebService.Operations.Count, WebService.Operations.Count, "Web service count is incorrect.");
			
			for (int i = 0; i < ExpectedWebService.Operations.Count; i++)
			{
				WebServiceOperation expectedOperation = ExpectedWebService.Operations[i];
				WebServiceOperation operation = WebService.Operations[i];
				
				Assert.AreEqual(expectedOperation.Name, operation.Name, "Web service operation name mismatch");
				// Each message carries the operation name so a failure shows which operation
				// differs.
				Assert.AreEqual(expectedOperation.Parameters.Count, operation.Parameters.Count, "Web service params count mismatch.  Name=" + expectedOperation.Name);
					
				WebServiceTestUtility.CompareParameters(expectedOperation, operation, "Param mismatch.  Name=" + expectedOperation.Name);
				WebServiceTestUtility.CompareReturnValue(expectedOperation, operation, "Return value mismatch.  Name=" + expectedOperation.Name);
			}
		}

		private void InitExpectedWebService()
		{
			ExpectedWebService = new WebService();
			ExpectedWebService.Name = "TextEJB";
			ExpectedWebService.Uri = "/TextEJB.asmx";
			// The order matches the operations in the WSDL's portType and binding: Compress,
			// Uncompress, CompressList, UncompressList.
			ExpectedWebService.Operations.Add(GetCompressOperation());
			ExpectedWebService.Operations.Add(GetUncompressOperation());
			ExpectedWebService.Operations.Add(GetCompressListOperation());
			ExpectedWebService.Operations.Add(GetUncompressListOperation());
		}
		
		private WebServiceOperation GetCompressOperation()
		{
			WebServiceOperation operation = new WebServiceOperation();
			// Each Get...Operation builds a fresh operation with one parameter and one return
			// value, matching the single part in each input and output message.
			operation.Name = "Compress";
				
			WebServiceParameter param = new WebServiceParameter();
			// The parameter name comes from the part name in the input message, and the type is
			// "s:string" with its prefix dropped.
			param.Name = "string";
			param.ParameterType = "string";
			operation.Parameters.Add(param);
				
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			// "result" is the part name in the output message.
			returnValue.Name = "result";
			// The return type matches the parameter type for every operation here, as each output
			// part uses the same type as its input part.
			returnValue.ParameterType = "string";
			operation.ReturnValue = returnValue;
			
			return operation;
		}

		/// <summary>
		/// Identical to GetCompressOperation apart from the operation name, as the WSDL gives both
		/// the same string part types.
		/// </summary>
		private WebServiceOperation GetUncompressOperation()
		{
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "Uncompress";
				
			WebServiceParameter param = new WebServiceParameter();
			param.Name = "string";
			param.ParameterType = "string";
			operation.Parameters.Add(param);
				
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "result";
			returnValue.ParameterType = "string";
			operation.ReturnValue = returnValue;
			
			return operation;
		}

		private WebServiceOperation GetCompressListOperation()
		{
			WebServiceOperation operation = new WebServiceOperation();
			// The WSDL's operation name, not the soapAction "urn:CompressList", is what the
			// expected name uses.
			operation.Name = "CompressList";
				
			WebServiceParameter param = new WebServiceParameter();
			param.Name = "string";
			// The part's type is s0:ArrayOfString, a complexType restricting soapenc:Array with
			// arrayType s:string[], and the parser is expected to report it as "string.array".
			param.ParameterType = "string.array";
			operation.Parameters.Add(param);
				
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "result";
			returnValue.ParameterType = "string.array";
			operation.ReturnValue = returnValue;
			
			return operation;
		}
		
		/// <summary>
		/// Same shape as GetCompressListOperation, using the array type for both parameter and
		/// return.
		/// </summary>
		private WebServiceOperation GetUncompressListOperation()
		{
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "UncompressList";
				
			WebServiceParameter param = new WebServiceParameter();
			param.Name = "string";
			param.ParameterType = "string.array";
			operation.Parameters.Add(param);
				
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "result";
			returnValue.ParameterType = "string.array";
			operation.ReturnValue = returnValue;
			
			return operation;
		}

		/// <summary>
		/// The WSDL declares a document-style soap:binding but an rpc style and a soapAction on
		/// each operation; none of these is part of the expected model. The blank lines are
		/// whitespace between elements.
		/// </summary>
		private string GetWsdl()
		{
			return "<definitions xmlns:http=\"http://schemas.xmlsoap.org/wsdl/http/\" xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:s=\"http://www.w3.org/2001/XMLSchema\" xmlns:s0=\"urn:Text/encodedTypes\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:tns=\"urn:Text\" xmlns:tm=\"http://microsoft.com/wsdl/mime/textMatching/\" xmlns:mime=\"http://schemas.xmlsoap.org/wsdl/mime/\" targetNamespace=\"urn:Text\" xmlns=\"http://schemas.xmlsoap.org/wsdl/\">\r\n  <types>\r\n    <s:schema targetNamespace=\"urn:Text/encodedTypes\">\r\n      <s:import namespace=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      <s:import namespace=\"http://schemas.xmlsoap.org/wsdl/\" />\r\n      <s:complexType name=\"ArrayOfString\">\r\n        <s:complexContent mixed=\"false\">\r\n          <s:restriction base=\"soapenc:Array\">\r\n            <s:attribute d7p1:arrayType=\"s:string[]\" ref=\"soapenc:arrayType\" xmlns:d7p1=\"http://schemas.xmlsoap.org/wsdl/\" />\r\n\r\n          </s:restriction>\r\n        </s:complexContent>\r\n      </s:complexType>\r\n    </s:schema>\r\n  </types>\r\n  <message name=\"CompressSoapIn\">\r\n    <part name=\"string\" type=\"s:string\" />\r\n  </message>\r\n  <message name=\"CompressSoapOut\">\r\n\r\n    <part name=\"result\" type=\"s:string\" />\r\n  </message>\r\n  <message name=\"UncompressSoapIn\">\r\n    <part name=\"string\" type=\"s:string\" />\r\n  </message>\r\n  <message name=\"UncompressSoapOut\">\r\n    <part name=\"result\" type=\"s:string\" />\r\n  </message>\r\n  <message name=\"CompressListSoapIn\">\r\n\r\n    <part name=\"string\" type=\"s0:ArrayOfString\" />\r\n  </message>\r\n  <message name=\"CompressListSoapOut\">\r\n    <part name=\"result\" type=\"s0:ArrayOfString\" />\r\n  </message>\r\n  <message name=\"UncompressListSoapIn\">\r\n    <part name=\"string\" type=\"s0:ArrayOfString\" />\r\n  </message>\r\n  <message name=\"UncompressListSoapOut\">\r\n\r\n    <part name=\"result\" type=\"s0:ArrayOfString\" />\r\n  </message>\r\n  <portType name=\"TextEJBSoap\">\r\n    <operation name=\"Compress\">\r\n      <input message=\"tns:CompressSoapIn\" />\r\n      <output message=\"tns:CompressSoapOut\" />\r\n    </operation>\r\n    <operation name=\"Uncompress\">\r\n      <input message=\"tns:UncompressSoapIn\" />\r\n\r\n      <output message=\"tns:UncompressSoapOut\" />\r\n    </operation>\r\n    <operation name=\"CompressList\">\r\n      <input message=\"tns:CompressListSoapIn\" />\r\n      <output message=\"tns:CompressListSoapOut\" />\r\n    </operation>\r\n    <operation name=\"UncompressList\">\r\n      <input message=\"tns:UncompressListSoapIn\" />\r\n      <output message=\"tns:UncompressListSoapOut\" />\r\n\r\n    </operation>\r\n  </portType>\r\n  <binding name=\"TextEJBSoap\" type=\"tns:TextEJBSoap\">\r\n    <soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\" style=\"document\" />\r\n    <operation name=\"Compress\">\r\n      <soap:operation soapAction=\"urn:Compress\" style=\"rpc\" />\r\n      <input>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </input>\r\n\r\n      <output>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </output>\r\n    </operation>\r\n    <operation name=\"Uncompress\">\r\n      <soap:operation soapAction=\"urn:Uncompress\" style=\"rpc\" />\r\n      <input>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </input>\r\n\r\n      <output>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </output>\r\n    </operation>\r\n    <operation name=\"CompressList\">\r\n      <soap:operation soapAction=\"urn:CompressList\" style=\"rpc\" />\r\n      <input>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </input>\r\n\r\n      <output>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </output>\r\n    </operation>\r\n    <operation name=\"UncompressList\">\r\n      <soap:operation soapAction=\"urn:UncompressList\" style=\"rpc\" />\r\n      <input>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </input>\r\n\r\n      <output>\r\n        <soap:body use=\"encoded\" namespace=\"java:net.soaptrace.webservices.TextEJB\" encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\" />\r\n      </output>\r\n    </operation>\r\n  </binding>\r\n  <service name=\"TextEJB\">\r\n    <port name=\"TextEJBSoap\" binding=\"tns:TextEJBSoap\">\r\n      <soap:address location=\"http://127.0.0.1/TextEJB.asmx\" />\r\n    </port>\r\n\r\n  </service>\r\n</definitions>";
		}
	}
}
