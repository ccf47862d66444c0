/*
 * Imports a device description by choosing a specialised converter and forwarding the work to it.
 * Two static tables, filled on first construction, map file extensions and XML element names or
 * text values to a converter TypeGuid and to an add-on name used in error messages. Import looks
 * up the extension first, and when that entry carries this class's own TypeGuid, it scans the XML
 * stream for a known name. The chosen converter is created through APEnvironment, the stream is
 * rewound and handed to it, and later count, description, message and clean-up calls go to that
 * converter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[TypeGuid("{4E7AFD9F-3DE8-4B38-B484-35762D0CCB97}")]
	public class AllDeviceDescriptionConverter : IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages, IFileDescriptionConverter
	{
		/// <summary>
		/// Shared by all instances. Each tuple holds the key to match, the converter TypeGuid, and
		/// the add-on name placed in the missing add-on error (empty for converters registered at
		/// run time).
		/// </summary>
		internal static readonly LList<Tuple<string, Guid, string>> _liXmlConverters = new LList<Tuple<string, Guid, string>>();
		internal static readonly LList<Tuple<string, Guid, string>> _liFileConverters = new LList<Tuple<string, Guid, string>>();
		
		private IDeviceDescriptionConverter _converter;
		private readonly List<ConverterMessage> _liMessages = new List<ConverterMessage>();

		public AllDeviceDescriptionConverter()
		{
			// Each table is filled only while it is empty, so later instances reuse the tables
			// built by the first one.
			if (_liXmlConverters.Count == 0)
			{
				// used if no XML description converter exists
				_liXmlConverters.Add(new Tuple<string, Guid, string>("DeviceDescription", new Guid("{134D9BB0-6272-43d5-B377-D47899D6A0AB}"), string.Empty));
				// used if no EtherCAT add-on exists
				_liXmlConverters.Add(new Tuple<string, Guid, string>("EtherCATInfo", new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}"), "ELREVIA EtherCAT"));
				// Several EtherCAT root names share one GUID, so any of them leads to the same
				// converter.
				_liXmlConverters.Add(new Tuple<string, Guid, string>("EtherCATModule", new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}"), "ELREVIA EtherCAT"));
				_liXmlConverters.Add(new Tuple<string, Guid, string>("EtherCATDict", new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}"), "ELREVIA EtherCAT"));
				_liXmlConverters.Add(new Tuple<string, Guid, string>("EtherCATDiag", new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}"), "ELREVIA EtherCAT"));
				// ELREVIA Sercos III device description
				_liXmlConverters.Add(new Tuple<string, Guid, string>("Device", new Guid("{4847EC7B-9354-4187-A77C-C5E839BC8F38}"), "ELREVIA Sercos III"));
				// ELREVIA PROFINET device description
				_liXmlConverters.Add(new Tuple<string, Guid, string>("PROFINET Device Profile", new Guid("{32AF40AC-EB08-4906-8A88-550476259782}"), "ELREVIA PROFINET"));
				// ELREVIA IO-Link Device Description
				_liXmlConverters.Add(new Tuple<string, Guid, string>("IODevice", new Guid("{59A66A7A-BB9D-404A-A587-63B66DBEC605}"), "ELREVIA IO-Link"));
				// Runs after the built-in entries so that a registered XML converter replaces the
				// built-in entry with the same root name.
				AddXmlDescriptionConverters();
			}

			if (_liFileConverters.Count == 0)
			{
				// used if no add-on for the respective files exists
				_liFileConverters.Add(new Tuple<string, Guid, string>(".eds", new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}"), "ELREVIA EDS Import"));
				_liFileConverters.Add(new Tuple<string, Guid, string>(".dcf", new Guid("{9D85D9DF-EDB2-4e13-A1B2-09E24D558CBB}"), "ELREVIA EDS Import"));
				_liFileConverters.Add(new Tuple<string, Guid, string>(".gs", new Guid("{C250D992-E487-4b8d-9B38-1CC94C504684}"), "ELREVIA PROFIBUS"));
				_liFileConverters.Add(new Tuple<string, Guid, string>(".xdc", new Guid("{95998D83-C375-4995-A1AE-468D71274C6D}"), "XDC Files"));
				_liFileConverters.Add(new Tuple<string, Guid, string>(".xdd", new Guid("{95998D83-C375-4995-A1AE-468D71274C6D}"), "XDD Files"));
				_liFileConverters.Add(new Tuple<string, Guid, string>(".sci", new Guid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}"), "SCI Files"));

				// Registered converters are appended after the built-in extensions. Because lookup
				// takes the first match, a built-in entry such as .eds is found before a
				// registered one for the same extension.
				foreach (var fileConverter in APEnvironment.CreateFileDescriptionConverters())
				{
					foreach (var fileExtension in fileConverter.FileExtensions)
						_liFileConverters.Add(new Tuple<string, Guid, string>(fileExtension, TypeGuidAttribute.FromObject(fileConverter).Guid, String.Empty));
				}
			}
		}

		private void AddXmlDescriptionConverters()
		{
			foreach (var converter in APEnvironment.CreateXmlDescriptionConverters())
			{
				foreach (var rootElement in converter.XmlRootElements)
				{
					// Removing the old entry before adding keeps one entry per root name, so the
					// registered converter's GUID wins and its add-on name is empty.
					var conv = _liXmlConverters.Find(x => x.Item1 == rootElement);
					if (conv != null)
						_liXmlConverters.Remove(conv);
					_liXmlConverters.Add(new Tuple<string, Guid, string>(rootElement, TypeGuidAttribute.FromObject(converter).Guid, String.Empty));
				}
            }
        }

		public bool Import(Stream stream, string stStreamName)
		{
			return this.Import(stream, stStreamName, null);
		}

		private Tuple<string, Guid, string> FindFileConverter(string stStreamName)
		{
			string stFileName = LongPath.GetFileName(stStreamName);
			var stExtension = Path.GetExtension(stFileName).ToLowerInvariant();
			// Matching is by prefix of the lowercased extension, and the first entry wins. For
			// a.GSD the extension .gsd starts with .gs, so it maps to the PROFIBUS entry.
			return _liFileConverters.Find(delegate (Tuple<string, Guid, string> converter) { return stExtension.StartsWith(converter.Item1); });
		}

		private Tuple<string, Guid, string> FindXmlConverter(Stream stream)
		{
			// Import treats both this empty-GUID placeholder and a null from a failed lookup as no
			// match.
			Tuple<string, Guid, string> item = new Tuple<string, Guid, string>(string.Empty, Guid.Empty, string.Empty);
			XmlTextReader reader = new XmlTextReader(stream);
			// With no resolver, external DTDs and entities are not fetched while the content is
			// identified.
			reader.XmlResolver = null;
			reader.Read();
			// Walks the document in reading order, descending into child nodes, until an end tag
			// or the end of input. The first element name or text value found in the table stops
			// the scan.
			while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None) {
				switch (reader.NodeType) {
					case XmlNodeType.Element:
						item = _liXmlConverters.Find(delegate (Tuple<string, Guid, string> converter) { return converter.Item1 == reader.Name; });
						if (item == null || item.Item2 == Guid.Empty)
							reader.Read();
						break;

					// Text nodes are checked as well, so a description can be identified by a text
					// value such as the PROFINET profile name rather than by an element name.
					case XmlNodeType.Text:
						item = _liXmlConverters.Find(delegate (Tuple<string, Guid, string> converter) { return converter.Item1 == reader.Value; });
						if (item == null || item.Item2 == Guid.Empty)
							reader.Read();
						break;

					default:
						// Declarations, comments, whitespace and other node kinds are stepped
						// over.
						reader.Skip();
						break;
				}
				if (item != null && Guid.Empty != item.Item2)
					break;	// converter has been found already
			}
			return item;
		}

		#region IDeviceDescriptionConverter Members

		public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
		{
			var converterInfo = this.FindFileConverter(stStreamName);
			// Reads the TypeGuid attribute of this class. An extension entry pointing to this
			// class means the file is XML and must be identified by its content.
			if (converterInfo?.Item2 == ((TypeGuidAttribute)GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid)    // xml file: try xml-identification
				converterInfo = this.FindXmlConverter(stream);
			// Covers a missing extension match, a missing XML match, and the empty placeholder
			// entry from FindXmlConverter.
			if (converterInfo != null && Guid.Empty != converterInfo.Item2) {
				try {
					_converter = APEnvironment.CreateDeviceDescriptionConverter(converterInfo.Item2);
				}
				catch (Core.Components.TypeNotFoundException)	// add-on missing?
				{
					_converter = null;
					// Item3 names the missing add-on; for entries added from registered converters
					// it is empty.
					_liMessages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, String.Format(Strings.ErrorMissingAddon, converterInfo.Item3), String.Empty));
					return false;
				}

				// FindXmlConverter may have read into the stream, so it is rewound before the
				// chosen converter reads it.
				stream.Position = 0;
				var pDescConvert2 = _converter as IDeviceDescriptionConverter2;
				// The notification handler reaches only converters implementing
				// IDeviceDescriptionConverter2. Other converters get the two-argument Import and
				// never see it.
				if (pDescConvert2 != null && handler != null)
					return pDescConvert2.Import(stream, stStreamName, handler);
				else
					return _converter.Import(stream, stStreamName);
			}
			// With the converter cleared, DeviceDescriptionCount returns 0 and
			// GetDeviceDescription returns an empty string after a failed import.
			_converter = null;
			_liMessages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, Strings.ErrorUnknownFile, String.Empty));
			return false;
		}

		public void CleanUp()
		{
			var pDescConvert2 = _converter as IDeviceDescriptionConverter2;
			if (pDescConvert2 != null)
				pDescConvert2.CleanUp();
		}

		public int DeviceDescriptionCount => _converter?.DeviceDescriptionCount ?? 0;

		public string GetDeviceDescription(int nIndex, Stream stream)
		{
			return _converter?.GetDeviceDescription(nIndex, stream) ?? String.Empty;
		}

        #endregion

		#region IDeviceDescriptionConverterMessages Members

		public List<ConverterMessage> Messages
		{
			get
			{
				var converter = _converter as IDeviceDescriptionConverterMessages;
				// Messages come from the delegate converter when it reports its own. Otherwise
				// they come from this instance's list, which keeps collecting errors from every
				// failed Import on the same instance.
				return converter != null ? converter.Messages : _liMessages;
			}
		}

		#endregion

		#region IFileDescriptionConverter Members

		/// <summary>
		/// When this extension is listed, it maps XML files to this class's TypeGuid, which sends
		/// them through content identification.
		/// </summary>
		public string[] FileExtensions => new string[] { ".xml" };

		#endregion
	}
}
