using System.Xml;
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DeviceObject.DevDesc
{
	/// <summary>
	/// Root of a device description document in the serializer's layout: the version comment
	/// first, then the description's elements and attributes as they are.
	/// </summary>
	[XmlRoot("DeviceDescription", Namespace = "http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd")]
	public class DeviceDescription
	{
		[XmlAnyElement("VersionComment")]
		public XmlComment VersionComment;

		[XmlAnyElement]
		public XmlElement[] Any;

		[XmlAnyAttribute]
		public XmlAttribute[] AnyAttr;
	}
}
