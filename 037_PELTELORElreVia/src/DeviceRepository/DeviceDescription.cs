using System.Xml;
using System.Resources;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceRepository;

namespace PELTELOR.ElreVia.DeviceRepository
{
	// Implements the IDeviceDescription interface for a device description.
	// The device description is provided in the form of an XML file, which is read on construction of the object.
	// To have IntelliSense in XML files add the following line as first line to the file:
	// <?xml-schema  type="text/xml" href="DeviceDescription.xsd"?>
	internal class DeviceDescription : DeviceDescriptionBase
	{
		/// <summary>
		/// Holds this device and every module read from the same description file; modules share
		/// this collection through DevicesInSameContext.
		/// </summary>
		private readonly DeviceCollection _modules = new DeviceCollection();
		
		#region Constructors

		// Reads a device description from a section of an XML document. The reader must be positioned on the 'DeviceDescription' node.
		internal DeviceDescription(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location)
		{
			_strings = stringTable;
			// The string table must be assigned before loading, since reading the XML looks up
			// localized strings through it.
			LoadFromXml(stringTable, fileTable, reader, location, this);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Rejects a second module with the same module id, but only when not reading from the
		/// cache; cached content is added without the check. Modules whose identification is not a
		/// ModuleIdentification are never checked.
		/// </summary>
		internal void AddModule(ModuleDescription module, bool bReadCache)
		{
			if (!bReadCache && module.DeviceIdentification is ModuleIdentification)
			{
				string id = (module.DeviceIdentification as ModuleIdentification).ModuleId;
				foreach (ModuleDescription dev in _modules)
				{
					if (dev.DeviceIdentification is ModuleIdentification)
					{
						ModuleIdentification modId = dev.DeviceIdentification as ModuleIdentification;
						if (modId.ModuleId == id)
							throw new DeviceReopositoryException(string.Format ("ModuleID not unique '{0}'", modId.ModuleId));
					}
				}
			}
			_modules.Add (module);
		}

		#endregion

		#region Internal Properties

		internal override DeviceCollection DevicesInSameContext
		{
			get { return _modules; }
		}
		#endregion
		
		#region Read Device description XML document
		
		/// <summary>
		/// Only the DeviceIdentification node is handled here; any other top-level node the base
		/// class leaves unhandled is skipped, so the reader always advances.
		/// </summary>
		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "DeviceIdentification")
				SetIdentification (new DeviceIdentification(reader));
			else
				reader.Skip();
		}
		#endregion
		
	}
}
