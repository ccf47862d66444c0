/*
 * Turns a motion profile XML document into a header (version, date, display info), a feature set
 * and a case-insensitive map from placeholder names to replacement entries. Create loads the
 * stream into an XmlDocument and runs XmlSerializer over its root, which calls ReadXml. It then
 * keeps the loaded document in FileContend, so WriteXml can replay it unchanged. A bad version or
 * date surfaces from Create as a null profile plus a message, not as an exception.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
	[XmlRoot("FASTProfile")]
	public class LanrovelMotionProfile : IXmlSerializable, ILanrovelMotionProfile
	{
		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// The Version attribute is required; a missing attribute gives null, TryParse fails,
			// and reading stops with a ProfileSerializationException.
			String stVersion = reader.GetAttribute("Version");
			Version version = null;
			if (!Version.TryParse(stVersion, out version))
			{
				throw new ProfileSerializationException(string.Format("Invalid version: '{0}'", stVersion));
			}

			var culture = new System.Globalization.CultureInfo("de-DE");
			culture.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
			culture.DateTimeFormat.DateSeparator = ".";

			String stDate = reader.GetAttribute("Date");
			DateTime dtVersionDate;
			// The date must match exactly two-digit day, two-digit month and four-digit year,
			// joined by dots; any other form aborts reading.
			if (!DateTime.TryParseExact(stDate, "dd.MM.yyyy", culture, System.Globalization.DateTimeStyles.None, out dtVersionDate))
			{
				throw new ProfileSerializationException(string.Format("Invalid date: '{0}'", stDate));
			}

			string stAddDisplayInfo = reader.GetAttribute("AddDisplayInfo");

			var features = new ProfileFeatures();
			var dictEntries = new Dictionary<string, LMProfileEntry>(StringComparer.InvariantCultureIgnoreCase);
			// Walks every remaining node of the document; only Resolution and Features elements
			// are acted on, and all other elements are skipped.
			while (reader.Read())
			{

				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Resolution":
							var stResolution = reader.GetAttribute("PlaceholderName");
							var stInsertToplevel = reader.GetAttribute("InsertToplevel");
							var stContent = "";
							// The subtree reader is confined to this Resolution element: its first
							// Read lands on the element itself, so ReadInnerXml returns the
							// element's inner markup as text.
							using (var subtreeReader = reader.ReadSubtree())
							{
								subtreeReader.Read();
								stContent = subtreeReader.ReadInnerXml();
								subtreeReader.Close();
							}

							// A later Resolution with the same placeholder name, compared ignoring
							// case, replaces the earlier one. Empty inner content makes the
							// LMProfileEntry constructor throw.
							dictEntries[stResolution] = new LMProfileEntry(stContent, stInsertToplevel);
							
							break;
						case "Features":
							using (var subtreeReader = reader.ReadSubtree())
							{
								// The subtree also yields the Features element itself, which is
								// skipped. Any SupportOfHallDevices element inside it turns that
								// feature on, and all other children are ignored.
								while (subtreeReader.Read())
								{
									if (subtreeReader.NodeType == XmlNodeType.Element)
									{
										switch (subtreeReader.Name)
										{
											case "Features":
												{
													continue;
												}
											case "SupportOfHallDevices":
												{
													features.SupportOfHallDevices = true;
													continue;
												}
										}
									}
								}
								subtreeReader.Close();
							}
							break;
						default:
							break;
					}
				}
			}

			// The results are assigned only after the whole document has been read, so a thrown
			// exception leaves these properties untouched.
			Features = features;
			Entries = dictEntries;
			this.Header = new FASTProfileHeader(version, dtVersionDate, stAddDisplayInfo, true);
		}

		public void WriteXml(XmlWriter writer)
		{
			// FileContend must already be set, which Create does after deserialising. The writer
			// has already opened the root element, so only its attributes and children are copied.
			var xmlElement = FileContend.DocumentElement;

			foreach (XmlAttribute attribute in xmlElement.Attributes)
				writer.WriteAttributeString(attribute.Name, attribute.Value);

			foreach (var node in xmlElement.ChildNodes)
				((XmlNode)node).WriteTo(writer);
		}
		#endregion

		#region ILanrovelMotionProfile Members

		public FASTProfileHeader Header { get; set; }

		public string Date { get; set; }

		public ProfileFeatures Features { get; set; }

		public IDictionary<string, LMProfileEntry> Entries { get; set; }

		public string Filename { get; set; }

		public XmlDocument FileContend { get; set; }
		
		public static ILanrovelMotionProfile Create(Stream stream, out string stErrorMsg)
		{
			ILanrovelMotionProfile profile = null;
			stErrorMsg = "";

			try
			{
				var xmlDoc = new XmlDocument();
				xmlDoc.Load(stream);

				var serializer = new XmlSerializer(typeof(LanrovelMotionProfile));
				profile = serializer.Deserialize(new XmlNodeReader(xmlDoc.DocumentElement)) as ILanrovelMotionProfile;

				// Keeps the whole parsed document so that WriteXml can later reproduce the file as
				// it was read.
				profile.FileContend = xmlDoc;
			}
			catch (ProfileSerializationException ex)
			{
				stErrorMsg = ex.Msg;
			}
			// The serializer hands ReadXml's exception on wrapped in its own.
			catch (InvalidOperationException ex) when (ex.InnerException is ProfileSerializationException inner)
			{
				stErrorMsg = inner.Msg;
			}
			// The result is null whenever either catch ran, and stErrorMsg then holds the reason.
			return profile;
		}

		#endregion

		/// <summary>
		/// Carries its text in Msg; the base Exception message is not set from it.
		/// </summary>
		public class ProfileSerializationException : Exception
		{
			public ProfileSerializationException(String msg)
			{
				Msg = msg;
			}
			public String Msg { get; private set; }
		}
	}
}
