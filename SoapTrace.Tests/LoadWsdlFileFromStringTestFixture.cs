/*
 * Loads a WSDL document from an in-memory string through WebServicesDescriptionLanguageFile.Load
 * and checks the web service name it reports.
 */
using NUnit.Framework;
using System.IO;

using SoapTrace.Core.Formatters;

namespace SoapTrace.Tests
{
	[TestFixture]
	public class LoadWsdlFileFromStringTestFixture
	{
		public LoadWsdlFileFromStringTestFixture()
		{
		}
		
		[Test]
		public void LoadString()
		{
			StringReader sr = new StringReader(GetWsdlText());
			WebServicesDescriptionLanguageFile wsdlFile =
				new WebServicesDescriptionLanguageFile();
			wsdlFile.Load(sr);
			// TestEJB is the name of the service element, while the port type and binding are both
			// named TestEJBSoap, so the assertion shows that the name is read from the service.
			Assert.AreEqual("TestEJB", wsdlFile.WebService.Name, "Web service name is incorrect.");
		}
		
		private string GetWsdlText()
		{
			// Single quotes delimit the attributes so the WSDL fits in a verbatim string without
			// doubled quotes. It declares one operation, Foo, with a string part in and out, bound
			// with rpc style and encoded bodies. It also declares one service, TestEJB, with a
			// single port.
			return @"<definitions xmlns:soap='http://schemas.xmlsoap.org/wsdl/soap/' xmlns:tns='urn:Test' xmlns:s='http://www.w3.org/2001/XMLSchema' xmlns:http='http://schemas.xmlsoap.org/wsdl/http/' xmlns:tm='http://microsoft.com/wsdl/mime/textMatching/' xmlns:mime='http://schemas.xmlsoap.org/wsdl/mime/' xmlns:soapenc='http://schemas.xmlsoap.org/soap/encoding/' targetNamespace='urn:Test' xmlns='http://schemas.xmlsoap.org/wsdl/'> <types /> <message name='FooSoapIn'>   <part name='string' type='s:string' /> </message> <message name='FooSoapOut'>   <part name='string' type='s:string' /> </message> <portType name='TestEJBSoap'>  <operation name='Foo'>    <input message='tns:FooSoapIn' />    <output message='tns:FooSoapOut' />    </operation>  </portType>  <binding name='TestEJBSoap' type='tns:TestEJBSoap'>   <soap:binding transport='http://schemas.xmlsoap.org/soap/http' style='document' />   <operation name='Foo'>     <soap:operation soapAction='urn:Compress' style='rpc' />     <input>       <soap:body use='encoded' namespace='java:net.soaptrace.webservices.TestEJB' encodingStyle='http://schemas.xmlsoap.org/soap/encoding/' />     </input>     <output>       <soap:body use='encoded' namespace='java:net.soaptrace.webservices.TestEJB' encodingStyle='http://schemas.xmlsoap.org/soap/encoding/' />     </output>   </operation> </binding> <service name='TestEJB'>   <port name='TestEJBSoap' binding='tns:TestEJBSoap'>     <soap:address location='http://127.0.0.1/Test.asmx' />    </port>  </service></definitions>";
		}
	}
}
