using System.Xml;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	// Implements the IDeviceDescription interface for a module description.
	// The device description is provided in the form of an XML file, which is read on construction of the object.
	// To have IntelliSense in XML files add the following line as first line to the file:
	// <?xml-schema  type="text/xml" href="DeviceDescription.xsd"?>
	internal class ModuleDescription : DeviceDescriptionBase
	{
		private readonly DeviceDescription _master;

		#region Constructors

		// Reads a device description from a section of an XML document. The reader must be positioned on the 'DeviceDescription' node.
		internal ModuleDescription(DeviceDescription master, LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location)
		{
			// The master must be set before LoadFromXml, because reading the ModuleId node builds
			// the identification from the master's identification.
			_master = master;
			_strings = stringTable;
			LoadFromXml(stringTable, fileTable, reader, location, this);
			// Dependencies of the module are merged into the master's list, so the device reports
			// all dependencies of its modules.
			_master.DependentDeviceList.AddRange(DependentDeviceList);
		}

		#endregion
		
		#region Internal Properties
		
		/// <summary>
		/// Modules have no collection of their own and use the one of the master device.
		/// </summary>
		internal override DeviceCollection DevicesInSameContext
		{
			get { return _master.DevicesInSameContext; }
		}
		
		internal DeviceDescription Master
		{
			get { return _master; }
		}
		
		#endregion

		#region Read Device description XML document
		
		/// <summary>
		/// A module is identified by its ModuleId text combined with the master's device
		/// identification.
		/// </summary>
		protected override void ReadUnhandledToplevelNode(XmlReader reader)
		{
			if (reader.Name == "ModuleId")
			{
				SetIdentification(new ModuleIdentification(_master.DeviceIdentification, reader.ReadInnerXml()));
			}
			else
				reader.Skip();
		}
		#endregion
	}
}
