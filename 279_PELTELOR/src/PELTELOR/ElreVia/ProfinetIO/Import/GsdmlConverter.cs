using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.ProfinetIO.GSDML;


namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// An XML element that wraps an arbitrary serializable object.
	/// The object passed into the <see cref="ObjectNode"/> constructor is serialized on demand.
	/// Thus, there is no need to fork the GSDML schema.
	/// </summary>
	public class ObjectNode : XmlElement
	{
		/// <summary>
		/// Held as a plain object and only turned into XML when the node is written, so the element
		/// itself never has child nodes of its own.
		/// </summary>
		private readonly object serializableObject;

		/// <summary>
		/// The base element is a placeholder named "xml" in a private document; its name and
		/// content are never written, because WriteTo is overridden.
		/// </summary>
		public ObjectNode(object serializableObject)
		: base(string.Empty, "xml", string.Empty, new XmlDocument())
		{
			this.serializableObject = serializableObject;
		}

		public override void WriteTo(XmlWriter w)
		{
			var xs = new XmlSerializer(this.serializableObject.GetType());
			// The shared namespace set makes the serialized object use "urn:PNCustom" as its
			// default namespace.
			xs.Serialize(w, this.serializableObject, GsdmlImport.s_namespaces);
		}

		public override XmlNode CloneNode(bool deep)
		{
			// Copies share the same wrapped object, so deep and shallow clones behave the same.
			var gsdmlImport = new ObjectNode(this.serializableObject);
			return gsdmlImport;
		}
	}


	[XmlType(AnonymousType = true)]
	[XmlRootAttribute(ElementName = "GsdmlImport", Namespace = "urn:PNCustom", IsNullable = false)]
	public class GsdmlImport
	{
		/// <summary>
		/// Shared by ObjectNode.WriteTo and the Namespaces property so both write the same default
		/// namespace.
		/// </summary>
		internal static readonly XmlSerializerNamespaces s_namespaces = new XmlSerializerNamespaces(new XmlQualifiedName[] { new XmlQualifiedName(string.Empty, "urn:PNCustom") });

		/// <summary>
		/// The only purpose of this member is to trigger that the serializer will serialize this class.
		/// </summary>
		private bool structuredIO = false;
		[XmlAttribute("structuredIO")]
		public bool StructuredIO
		{
			get { return this.structuredIO; }
			set { this.structuredIO = value; }
		}

		internal static GsdmlImport Read(string xmlString)
		{
			var xmlSerializer = new XmlSerializer(typeof(GsdmlImport));
			using (TextReader reader = new StringReader(xmlString))
			{
				// Returns null when the XML root deserializes to some other type; a malformed
				// string throws from Deserialize.
				var result = xmlSerializer.Deserialize(reader) as GsdmlImport;
				return result;
			}
		}

		[XmlNamespaceDeclarations]
		public XmlSerializerNamespaces Namespaces { get { return s_namespaces; } }
	}
}
