/*
 * Holds an archive's metadata, a name/value property bag and per-file signature strings, and
 * round-trips them through a small XML document. Save builds the whole document in memory from the
 * current state and then writes it. Load clears the bag, the signatures and the key id, then
 * refills them from the XML. Both methods close the stream they are given, so a caller cannot keep
 * using it afterwards. WriteElement and ReadElement handle the single-text child elements that
 * both paths share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Ldp.DocumentArchive.Model;

namespace Lanrovel.Engineering.Ldp.DocumentArchive
{
	internal class ArchiveProperties : IArchiveProperties
	{
		/// <summary>
		/// Keyed by property name; Load keeps the first entry for a repeated name and skips later
		/// ones.
		/// </summary>
		private readonly Dictionary<string, string> propertyBag = new Dictionary<string, string>();
		private readonly Dictionary<string, string> signatures = new Dictionary<string, string>();

		/// <summary>
		/// Written as root attributes by Save but never read back by Load.
		/// </summary>
		private const string SchemaVersion = "1.2";
		private const string LdpVersion = "1.0";
		private const string PropertiesElement = "ArchiveProperties";
		private const string SchemaVersionAttribute = "SchemaVersion";
		private const string LdpVersionAttribute = "LdpVersion";
		private const string VersionElement = "Version";
		private const string NameElement = "Name";
		private const string ContentTypeElement = "ContentType";
		private const string CreatedElement = "Created";
		private const string CreatedByElement = "CreatedBy";
		private const string ModifiedElement = "Modified";
		private const string ModifiedByElement = "ModifiedBy";
		private const string PropertyBagElement = "PropertyBag";
		private const string PropertyElement = "Property";
		private const string NameAttribute = "Name";
		private const string ValueAttribute = "Value";
		private const string SignaturesElement = "Signatures";
		private const string FileElement = "File";
		private const string PathAttribute = "Path";
		private const string KeyId = "KeyId";

		public Version Version { get; set; }
		public string Name { get; set; }
		public string ContentType { get; set; }
		public DateTime Created { get; set; }
		public string CreatedBy { get; set; }
		public DateTime Modified { get; set; }
		public string ModifiedBy { get; set; }
		public IDictionary<string, string> PropertyBag => this.propertyBag;
		public IDictionary<string, string> Signatures => this.signatures;
		public string SignatureKeyId { get; set; }

		internal void Save(Stream stream)
		{
			var doc = new XmlDocument();
			var root = doc.CreateElement(PropertiesElement);
			doc.AppendChild(root);

			var attr = doc.CreateAttribute(SchemaVersionAttribute);
			attr.Value = SchemaVersion;
			root.Attributes.Append(attr);

			var attr2 = doc.CreateAttribute(LdpVersionAttribute);
			attr2.Value = LdpVersion;
			root.Attributes.Append(attr2);

			// WriteElement skips null values, so a null Version or string leaves no element.
			// Created and Modified are value types, so they are always written, even when left at
			// their default.
			WriteElement(doc, root, VersionElement, this.Version);
			WriteElement(doc, root, NameElement, this.Name);
			WriteElement(doc, root, ContentTypeElement, this.ContentType);
			WriteElement(doc, root, CreatedElement, this.Created);
			WriteElement(doc, root, CreatedByElement, this.CreatedBy);
			WriteElement(doc, root, ModifiedElement, this.Modified);
			WriteElement(doc, root, ModifiedByElement, this.ModifiedBy);

			// The PropertyBag element is only created when the bag has at least one entry, so an
			// empty bag leaves no trace in the XML.
			if (0 < this.propertyBag.Count)
			{
				var propertyBagElement = doc.CreateElement(PropertyBagElement);
				root.AppendChild(propertyBagElement);

				foreach (KeyValuePair<string, string> property in this.propertyBag)
				{
					var propertyElement = doc.CreateElement(PropertyElement);
					propertyBagElement.AppendChild(propertyElement);

					var attr3 = doc.CreateAttribute(NameAttribute);
					attr3.Value = property.Key;
					propertyElement.Attributes.Append(attr3);

					var attr4 = doc.CreateAttribute(ValueAttribute);
					attr4.Value = property.Value;
					propertyElement.Attributes.Append(attr4);
				}
			}

			if (0 < this.signatures.Count)
			{
				var signaturesElement = doc.CreateElement(SignaturesElement);
				root.AppendChild(signaturesElement);

				// KeyId is only stored when there is at least one signature and the id is
				// non-empty; otherwise SignatureKeyId comes back null after the next Load.
				if (!string.IsNullOrEmpty(this.SignatureKeyId))
				{
					var attr5 = doc.CreateAttribute(KeyId);
					attr5.Value = this.SignatureKeyId;
					signaturesElement.Attributes.Append(attr5);
				}

				foreach (KeyValuePair<string, string> file in this.signatures)
				{
					var fileElement = doc.CreateElement(FileElement);
					signaturesElement.AppendChild(fileElement);

					var attr6 = doc.CreateAttribute(PathAttribute);
					// Forward slashes become backslashes on write, and Load keeps the path text
					// exactly as read, so a key added as a/b comes back as a\b.
					attr6.Value = file.Key.Replace("/", "\\");
					fileElement.Attributes.Append(attr6);

					fileElement.InnerText = file.Value;
				}
			}
			var settings = new XmlWriterSettings
			{
				Encoding = System.Text.Encoding.UTF8,
				Indent = true,
				IndentChars = "  ",
				NewLineChars = "\r\n"
			};
			var writer = XmlWriter.Create(stream, settings);
			doc.Save(writer);

			// The writer is flushed and closed before the stream, so its buffered XML reaches the
			// stream before the stream closes.
			writer.Flush();
			writer.Close();
			stream.Flush();
			stream.Close();
		}

		internal void Load(Stream stream)
		{
			// Resetting first makes Load replace earlier collection state instead of merging into
			// it.
			this.propertyBag.Clear();
			this.signatures.Clear();
			this.SignatureKeyId = null;

			var doc = new XmlDocument();
			try
			{
				doc.Load(stream);
				var root = doc.DocumentElement;

				// Version is only replaced when the element exists. Malformed text makes the
				// Version constructor throw, and the exception leaves Load after the finally block
				// has closed the stream.
				if (ReadElement(root, VersionElement) != null)
					this.Version = new Version(ReadElement(root, VersionElement));
				// A missing string element sets its property to null, whereas Version, Created and
				// Modified keep their earlier values when absent.
				this.Name = ReadElement(root, NameElement);
				this.ContentType = ReadElement(root, ContentTypeElement);
				// Save wrote these dates in the invariant culture's general format, down to whole
				// seconds, so parsing with the same culture reads them back. Fractional seconds
				// and DateTimeKind do not survive the round trip, and unparsable text leaves the
				// old value.
				if (DateTime.TryParse(ReadElement(root, CreatedElement), CultureInfo.InvariantCulture,
				                      DateTimeStyles.None, out DateTime tmpDate))
					this.Created = tmpDate;
				this.CreatedBy = ReadElement(root, CreatedByElement);
				if (DateTime.TryParse(ReadElement(root, ModifiedElement), CultureInfo.InvariantCulture,
				                      DateTimeStyles.None, out tmpDate))
					this.Modified = tmpDate;
				this.ModifiedBy = ReadElement(root, ModifiedByElement);

				if (root != null)
				{
					if (root.SelectSingleNode(PropertyBagElement) is XmlElement propertyBagElement)
					{
						var propertyList = propertyBagElement.SelectNodes(PropertyElement);
						if (propertyList != null)
							foreach (var propertyNode in propertyList)
							{
								// Skips non-element nodes and names already added, so with two
								// Property elements named A the first one's value wins.
								// NameElement and NameAttribute both hold "Name", so this reads
								// the Name attribute.
								if (!(propertyNode is XmlElement propertyElement) || this.propertyBag.ContainsKey(propertyElement.GetAttribute(NameElement)))
				                {
					                continue;
				                }

				                this.propertyBag.Add(propertyElement.GetAttribute(NameElement), propertyElement.GetAttribute(ValueAttribute));
							}
					}

					if (root.SelectSingleNode(SignaturesElement) is XmlElement signaturesElement)
					{
						if (signaturesElement.HasAttribute(KeyId))
							this.SignatureKeyId = signaturesElement.GetAttribute(KeyId);

						var signatureList = signaturesElement.SelectNodes(FileElement);
						if (signatureList != null)
							foreach (var fileNode in signatureList)
							{
								// Same first-wins rule as the property bag, keyed on the Path
								// attribute.
								if (!(fileNode is XmlElement fileElement) || this.signatures.ContainsKey(fileElement.GetAttribute(PathAttribute)))
				                {
					                continue;
				                }

				                this.signatures.Add(fileElement.GetAttribute(PathAttribute), fileElement.InnerText);
							}
					}
				}
			}
			finally
			{
				// Runs even when parsing or conversion throws.
				stream.Close();
			}
		}

		/// <summary>
		/// DateTime values use invariant formatting, which matches Load's invariant parse; other
		/// values use their own ToString.
		/// </summary>
		private static void WriteElement(XmlDocument doc, XmlNode parent, string name, object value)
		{
			if (value == null) return;

			var element = doc.CreateElement(name);
			parent.AppendChild(element);

			switch (value)
			{
				case DateTime tmpDate:
					element.InnerText = tmpDate.ToString(CultureInfo.InvariantCulture);
					break;
				default:
					element.InnerText = value.ToString();
					break;
			}
		}

		/// <summary>
		/// Returns the inner text of the first child element with this name, or null when there is
		/// none; an empty element yields an empty string, not null.
		/// </summary>
		private static string ReadElement(XmlNode parent, string path)
		{
			var node = parent.SelectSingleNode(path);
			return node != null ? node.InnerText : null;
		}
	}
}
