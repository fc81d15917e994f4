/*
 * Parses a WSDL document held in a string and compares the resulting WebService model against one
 * built by hand. Init loads the text through WebServicesDescriptionLanguageFile before every test
 * and then builds the expected model, so each test reads a fresh parse. Each Get*Operation helper
 * describes one operation as the parser is expected to report it: parameter names and types come
 * from the request element, and the return value comes from the response element. Operations are
 * matched by position, so the expected list must follow the order in which the WSDL declares them.
 */
using System;
using System.IO;
using NUnit.Framework;
using SoapTrace.Core.Formatters;
using SoapTrace.Tests.Utils;

namespace SoapTrace.Tests
{
	/// <summary>
	/// Tests maths web service parsing.
	/// </summary>
	[TestFixture]
	public class MathsWebServiceTestFixture
	{
		/// <summary>
		/// Model produced by the parser from GetWsdl; it is rebuilt in Init for every test.
		/// </summary>
		private WebService WebService;
		/// <summary>
		/// Hand-built model of what the parse should yield; it is also rebuilt in Init.
		/// </summary>
		private WebService ExpectedWebService;
		
		[SetUp]
		public void Init()
		{			
			WebServicesDescriptionLanguageFile file = new WebServicesDescriptionLanguageFile();
			// The WSDL comes from a StringReader over an in-memory string, so these tests need no
			// file on disk and no running service.
			StringReader reader = new StringReader(GetWsdl());
			file.Load(reader);
			
			// Read only after Load, because the model is produced by that call.
			WebService = file.WebService;
			
			// The expected model is made entirely of new objects, so every test compares values
			// field by field rather than references.
			InitExpectedWebService();
		}
						
		[Test]
		public void WebServiceName()
		{
			// The expected name "Maths" matches the name attribute of the service element in the
			// WSDL text.
			Assert.AreEqual(ExpectedWebService.Name, WebService.Name, "Web service name is incorrect.");
		}
		
		[Test]
		public void WebServiceUri()
		{
			// The WSDL's soap:address gives a full URL with a host, while the expected Uri is only
			// "/Maths.asmx", so this test requires the parser to keep just the path part of the
			// location.
			Assert.AreEqual(ExpectedWebService.Uri, WebService.Uri, "Web service uri is incorrect.");
		}
		
		[Test]
		public void Operations()
		{
			// First check the number of operations found.
			Assert.AreEqual(ExpectedWebService.Operations.Count, WebService.Operations.Count, "Web service count is incorrect.");
			
			// Check each operation's attributes.
			for (int i = 0; i < ExpectedWebService.Operations.Count; ++i) {
				// Pairing is by index, so a parser that found the right operations but returned
				// them in another order would fail here.
				WebServiceOperation expectedOperation = ExpectedWebService.Operations[i];
				WebServiceOperation operation = WebService.Operations[i];
				
				// Operation name.
				Assert.AreEqual(expectedOperation.Name, operation.Name, "Web service operation name mismatch");
				
				// Params
				Assert.AreEqual(expectedOperation.Parameters.Count, operation.Parameters.Count, "Web service params count mismatch.  Name=" + expectedOperation.Name);
				// The parameter count is asserted on the line above so that a length mismatch is
				// reported as such before the element-by-element comparison.
				WebServiceTestUtility.CompareParameters(expectedOperation, operation, "Param mismatch.  Name=" + expectedOperation.Name);
				
				// Return value.
				WebServiceTestUtility.CompareReturnValue(expectedOperation, operation, "Return value mismatch.  Name=" + expectedOperation.Name);
			}
		}
		
		/// <summary>
		/// Constructs the expected web service object that we hope to find when 
		/// parsing the web service description language text.
		/// </summary>
		private void InitExpectedWebService()
		{
			ExpectedWebService = new WebService();
			ExpectedWebService.Name = "Maths";
			ExpectedWebService.Uri = "/Maths.asmx";
			// Added in the order of the operation elements in the WSDL's portType (Add, Multiply,
			// AddSet, MultiplyList, Send); the Operations test depends on this order.
			ExpectedWebService.Operations.Add(GetAddOperation());
			ExpectedWebService.Operations.Add(GetMultiplyOperation());
			ExpectedWebService.Operations.Add(GetAddSetOperation());
			ExpectedWebService.Operations.Add(GetMultiplyListOperation());
			ExpectedWebService.Operations.Add(GetSendOperation());
		}
		
		private WebServiceOperation GetAddOperation()
		{			
			// Mirrors the Add request element, whose sequence holds value1 and value2 of type
			// s:int; the expected type is written "int", without the schema prefix.
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "Add";
			
			// Parameters
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = "value1";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);

			parameter = new WebServiceParameter();
			parameter.Name = "value2";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);
			
			// Return value
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			// The return value takes its name from the single element inside AddResponse.
			returnValue.Name = "AddResult";
			returnValue.ParameterType = "int";
			operation.ReturnValue = returnValue;
			
			return operation;
		}
		
		private WebServiceOperation GetSendOperation()
		{			
			// Send's response element is an empty complexType, so no ReturnValue is assigned and
			// the expectation keeps whatever a new WebServiceOperation holds by default.
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "Send";

			// Parameters
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = "value";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);
			
			return operation;
		}
		
		private WebServiceOperation GetMultiplyOperation()
		{			
			// Has the same shape as Add; only the operation name and the result name differ.
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "Multiply";

			// Parameters
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = "value1";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);

			parameter = new WebServiceParameter();
			parameter.Name = "value2";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);
			
			// Return value
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "MultiplyResult";
			returnValue.ParameterType = "int";
			operation.ReturnValue = returnValue;
			
			return operation;
		}
		
		private WebServiceOperation GetAddSetOperation()
		{			
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "AddSet";

			// Parameters
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = "values";
			// AddSet's values element has type s0:ArrayOfInt, a complexType whose sequence is an
			// unbounded run of int elements; the parser is expected to report this as "int.array".
			parameter.ParameterType = "int.array";
			operation.Parameters.Add(parameter);
			
			// Return value
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "AddSetResult";
			returnValue.ParameterType = "int";
			operation.ReturnValue = returnValue;
			
			return operation;
		}

		private WebServiceOperation GetMultiplyListOperation()
		{			
			WebServiceOperation operation = new WebServiceOperation();
			operation.Name = "MultiplyList";
			
			// Parameters
			WebServiceParameter parameter = new WebServiceParameter();
			parameter.Name = "values";
			parameter.ParameterType = "int.array";
			// The request sequence lists values before factor, so the parameters are added in that
			// order to match the comparison by position.
			operation.Parameters.Add(parameter);

			parameter = new WebServiceParameter();
			parameter.Name = "factor";
			parameter.ParameterType = "int";
			operation.Parameters.Add(parameter);
			
			// Return values
			WebServiceReturnValue returnValue = new WebServiceReturnValue();
			returnValue.Name = "MultiplyListResult";
			// The result is also s0:ArrayOfInt, so the return value uses the same "int.array" form
			// as the parameter.
			returnValue.ParameterType = "int.array";
			operation.ReturnValue = returnValue;
			
			return operation;
		}		
				
		private string GetWsdl()
		{
			// Returns a document/literal WSDL with types, message, portType, binding and service
			// sections for five operations; the request and response elements in its schema are
			// what the expected operations above describe. The blank lines inside the text are
			// kept, and the tests expect them to have no effect on the parse.
			return
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" +
			"<definitions xmlns:http=\"http://schemas.xmlsoap.org/wsdl/http/\" xmlns:soap=\"http://schemas.xmlsoap.org/wsdl/soap/\" xmlns:s=\"http://www.w3.org/2001/XMLSchema\" xmlns:s0=\"http://services.example/webservices\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" xmlns:tm=\"http://microsoft.com/wsdl/mime/textMatching/\" xmlns:mime=\"http://schemas.xmlsoap.org/wsdl/mime/\" targetNamespace=\"http://services.example/webservices\" xmlns=\"http://schemas.xmlsoap.org/wsdl/\">\r\n" +
			"  <types>\r\n" +
			"    <s:schema elementFormDefault=\"qualified\" targetNamespace=\"http://services.example/webservices\">\r\n" +
			"      <s:element name=\"Add\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"value1\" type=\"s:int\" />\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"value2\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"AddResponse\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"AddResult\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"\r\n" +
			"      <s:element name=\"Multiply\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"value1\" type=\"s:int\" />\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"value2\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"MultiplyResponse\">\r\n" +
			"\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"MultiplyResult\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"AddSet\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"\r\n" +
			"            <s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"values\" type=\"s0:ArrayOfInt\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:complexType name=\"ArrayOfInt\">\r\n" +
			"        <s:sequence>\r\n" +
			"          <s:element minOccurs=\"0\" maxOccurs=\"unbounded\" name=\"int\" type=\"s:int\" />\r\n" +
			"        </s:sequence>\r\n" +
			"      </s:complexType>\r\n" +
			"\r\n" +
			"      <s:element name=\"AddSetResponse\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"AddSetResult\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"MultiplyList\">\r\n" +
			"        <s:complexType>\r\n" +
			"\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"values\" type=\"s0:ArrayOfInt\" />\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"factor\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"MultiplyListResponse\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"\r\n" +
			"            <s:element minOccurs=\"0\" maxOccurs=\"1\" name=\"MultiplyListResult\" type=\"s0:ArrayOfInt\" />\r\n" +
			"          </s:sequence>\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"Send\">\r\n" +
			"        <s:complexType>\r\n" +
			"          <s:sequence>\r\n" +
			"            <s:element minOccurs=\"1\" maxOccurs=\"1\" name=\"value\" type=\"s:int\" />\r\n" +
			"          </s:sequence>\r\n" +
			"\r\n" +
			"        </s:complexType>\r\n" +
			"      </s:element>\r\n" +
			"      <s:element name=\"SendResponse\">\r\n" +
			"        <s:complexType />\r\n" +
			"      </s:element>\r\n" +
			"    </s:schema>\r\n" +
			"  </types>\r\n" +
			"  <message name=\"AddSoapIn\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:Add\" />\r\n" +
			"\r\n" +
			"  </message>\r\n" +
			"  <message name=\"AddSoapOut\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:AddResponse\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"MultiplySoapIn\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:Multiply\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"MultiplySoapOut\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:MultiplyResponse\" />\r\n" +
			"\r\n" +
			"  </message>\r\n" +
			"  <message name=\"AddSetSoapIn\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:AddSet\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"AddSetSoapOut\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:AddSetResponse\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"MultiplyListSoapIn\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:MultiplyList\" />\r\n" +
			"\r\n" +
			"  </message>\r\n" +
			"  <message name=\"MultiplyListSoapOut\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:MultiplyListResponse\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"SendSoapIn\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:Send\" />\r\n" +
			"  </message>\r\n" +
			"  <message name=\"SendSoapOut\">\r\n" +
			"    <part name=\"parameters\" element=\"s0:SendResponse\" />\r\n" +
			"\r\n" +
			"  </message>\r\n" +
			"  <portType name=\"MathsSoap\">\r\n" +
			"    <operation name=\"Add\">\r\n" +
			"      <input message=\"s0:AddSoapIn\" />\r\n" +
			"      <output message=\"s0:AddSoapOut\" />\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"Multiply\">\r\n" +
			"      <input message=\"s0:MultiplySoapIn\" />\r\n" +
			"      <output message=\"s0:MultiplySoapOut\" />\r\n" +
			"\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"AddSet\">\r\n" +
			"      <input message=\"s0:AddSetSoapIn\" />\r\n" +
			"      <output message=\"s0:AddSetSoapOut\" />\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"MultiplyList\">\r\n" +
			"      <input message=\"s0:MultiplyListSoapIn\" />\r\n" +
			"      <output message=\"s0:MultiplyListSoapOut\" />\r\n" +
			"    </operation>\r\n" +
			"\r\n" +
			"    <operation name=\"Send\">\r\n" +
			"      <input message=\"s0:SendSoapIn\" />\r\n" +
			"      <output message=\"s0:SendSoapOut\" />\r\n" +
			"    </operation>\r\n" +
			"  </portType>\r\n" +
			"  <binding name=\"MathsSoap\" type=\"s0:MathsSoap\">\r\n" +
			"    <soap:binding transport=\"http://schemas.xmlsoap.org/soap/http\" style=\"document\" />\r\n" +
			"    <operation name=\"Add\">\r\n" +
			"      <soap:operation soapAction=\"http://services.example/webservices/Add\" style=\"document\" />\r\n" +
			"\r\n" +
			"      <input>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </input>\r\n" +
			"      <output>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </output>\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"Multiply\">\r\n" +
			"      <soap:operation soapAction=\"http://services.example/webservices/Multiply\" style=\"document\" />\r\n" +
			"\r\n" +
			"      <input>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </input>\r\n" +
			"      <output>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </output>\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"AddSet\">\r\n" +
			"      <soap:operation soapAction=\"http://services.example/webservices/AddSet\" style=\"document\" />\r\n" +
			"\r\n" +
			"      <input>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </input>\r\n" +
			"      <output>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </output>\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"MultiplyList\">\r\n" +
			"      <soap:operation soapAction=\"http://services.example/webservices/MultiplyList\" style=\"document\" />\r\n" +
			"\r\n" +
			"      <input>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </input>\r\n" +
			"      <output>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </output>\r\n" +
			"    </operation>\r\n" +
			"    <operation name=\"Send\">\r\n" +
			"      <soap:operation soapAction=\"http://services.example/webservices/Send\" style=\"document\" />\r\n" +
			"\r\n" +
			"      <input>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </input>\r\n" +
			"      <output>\r\n" +
			"        <soap:body use=\"literal\" />\r\n" +
			"      </output>\r\n" +
			"    </operation>\r\n" +
			"  </binding>\r\n" +
			"  <service name=\"Maths\">\r\n" +
			"\r\n" +
			"    <port name=\"MathsSoap\" binding=\"s0:MathsSoap\">\r\n" +
			"      <soap:address location=\"http://127.0.0.1/Maths.asmx\" />\r\n" +
			"    </port>\r\n" +
			"  </service>\r\n" +
			"</definitions>";
		}
	}
}
