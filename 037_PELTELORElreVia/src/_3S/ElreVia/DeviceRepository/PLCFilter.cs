/*
 * Decides whether a device description belongs in the catalogue as a PLC. Hidden devices and
 * devices not allowed at top level are rejected, and type 4096 is accepted at once. Any other
 * device is accepted if its StdCommunicationLink attribute is present and not "false" or "0"
 * (case-insensitive). It is also accepted if a functional child object GUID is the PLC logic
 * factory GUID, or names a factory whose object type implements IPlcLogicObject. Child GUIDs come
 * from FuncChildObjects for a DeviceDescription, and otherwise from the repository XML.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PlcLogicObject;
using System.Xml;

namespace _3S.ElreVia.DeviceRepository
{	
	[TypeGuid("{03C2B5AE-3177-4457-8F3F-24B86BB94F8B}")]
	public class PLCFilter: IDeviceCatalogueFilter {
		private static readonly Guid GUID_PLCLOGICOBJECTFACTORY =   new Guid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}");

		public bool Match(IDeviceDescription device) {
			if (device.HideInCatalogue || !device.AllowTopLevel) 
				return false;
			if (device.DeviceIdentification.Type == 4096) // PLC
				return true;

			if (device is DeviceDescription) {
				DeviceDescription preCompiled = device as DeviceDescription;
				// For example, "False" or "0" fails this test, "1" or "yes" passes, and a missing
				// attribute (null) falls through to the child-object checks.
				string attribute = preCompiled.GetAttribute("StdCommunicationLink");
				if (attribute != null 
					&& attribute.ToLowerInvariant() != "false" 
					&& attribute.ToLowerInvariant() != "0")
					return true;

				// Sind PLC Funtionsobjekte vorhanden?
				if (preCompiled.FuncChildObjects.ContainsKey(GUID_PLCLOGICOBJECTFACTORY)) 
					return true;

				foreach (Guid g in preCompiled.FuncChildObjects.Keys) {
					// A GUID for which no factory can be created gives null and is skipped.
					IObjectFactory objFactory = APEnvironment.TryCreateObjectFactory(g);
					if (objFactory != null)
						if (typeof(IPlcLogicObject).IsAssignableFrom(objFactory.ObjectType))
							return true;
				}
			} else {
				// nur Std versionen vorhanden
				string attribute = device.Attributes != null ? device.Attributes["StdCommunicationLink"] : null;
				if (attribute != null 
					&& attribute.ToLowerInvariant() != "false" 
					&& attribute.ToLowerInvariant() != "0")
					return true;

				// A null node leaves the GUID list empty, so only the attribute test above can
				// accept such a device.
				XmlNode xr = APEnvironment.DeviceRepository.GetXmlDeviceNode(device.DeviceIdentification);

				LList<Guid> listChildGUIDs = new LList<Guid>();
				if (xr != null) {
					// search for childGUIDs
					foreach(XmlNode crNode in xr.ChildNodes) {
						if (crNode is XmlElement && crNode.Name == "Functional") {
							foreach (XmlNode cr in ((XmlElement) crNode).ChildNodes) {
								if (cr is XmlElement && cr.Name == "ChildObject") {
									foreach (XmlNode cr2 in ((XmlElement) cr).ChildNodes) {
											if (cr2 is XmlElement && cr2.Name == "ObjectGuid") {
												try {
													// An ObjectGuid text that does not parse as a GUID
													// throws and is ignored.
													listChildGUIDs.Add(new Guid(((XmlElement)cr2).InnerText));
												} catch {
												}
											}
									}
								}
							}
						}
					}
				}

				// Sind PLC Funtionsobjekte vorhanden?
				if (listChildGUIDs.Contains(GUID_PLCLOGICOBJECTFACTORY)) 
					return true;

				foreach (Guid g in listChildGUIDs) {
					IObjectFactory objFactory = APEnvironment.TryCreateObjectFactory(g);
					if (objFactory != null)
						if (typeof(IPlcLogicObject).IsAssignableFrom(objFactory.ObjectType))
							return true;
				}
			}
			return false;
		}
	}
}
