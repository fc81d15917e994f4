using System;
using System.Configuration;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace SoapTrace.Core
{
	/// <summary>
	/// Configuration section handler that uses XmlSerialization.
	/// </summary>
	public class XmlSerializerConfigSectionHandler : IConfigurationSectionHandler
	{
		public XmlSerializerConfigSectionHandler()
		{
		}

		/// <summary>
		/// Deserializes the section into the type named by its type attribute.
		/// </summary>
		public object Create(object parent, object configContext, XmlNode section)
		{
			XPathNavigator nav = section.CreateNavigator();
			// The section element must carry a type attribute holding a type name that
			// Type.GetType can resolve. Otherwise t is null and the serializer constructor throws.
			string typename = (string)nav.Evaluate("string( @type )");
			Type t = Type.GetType(typename);
			XmlSerializer ser = new XmlSerializer(t);
			// The whole section node is deserialized, so its element name must match the root the
			// serializer expects for that type.
			return ser.Deserialize(new XmlNodeReader(section));
		}
	}
}
