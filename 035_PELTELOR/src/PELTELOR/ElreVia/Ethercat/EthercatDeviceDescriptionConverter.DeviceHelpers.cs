/*
 * Helpers for the EtherCAT device description converter that turn parsed ESI device data into
 * builder objects. Among them: extra device copies for certain IDs and profiles, reading
 * referenced info files, safety PDO flags, product IDs, icons, catalogue subcategories, ordered
 * port lists, sub-device and E-Bus connectors, PDO section names, sync manager reassignment from
 * distributed clock data, and SCI import. CheckSubDevice and HasSubDevice both search the shared
 * _devdescbuilders collection, so their answers depend on which devices have already been
 * collected. FillPortList always finishes with ExpandPortList, which adds fallback ports only when
 * no MII port was found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Ethercat
{
	[TypeGuid("{7FCAC9A3-5A17-46B3-8519-BC2F1B0DA25E}")]
	public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
	{
		#region additional defines
		/// <summary>
		/// Only device IDs "1000056", "4F" and "24" are considered, and only when their profile
		/// list contains 5001; a device listing 5001 twice is passed to CheckProfile twice.
		/// </summary>
		private void CreateAdditionalDevice(ETCDevice dev)
		{
			switch (dev.sID)
			{
				case "1000056":
				case "4F":
				case "24": foreach (int no in dev.liProfileNumber)
					{
						if (no == 5001) CheckProfile(dev);
					}
					break;
			}
		}

		/// <summary>
		/// For each AddInfo value 6220, looks up the installed versions of the plug-in with the
		/// fixed GUID and picks one that satisfies the profile's version constraint. It then adds a
		/// copy of the device whose stVersion is that version. Duplicate 6220 entries add one copy
		/// each.
		/// </summary>
		private void CheckProfile(ETCDevice dev)
		{
			foreach (int addInfo in dev.liAddInfo)
			{
				if (addInfo == 6220)
				{
					Guid profileGuid = new Guid("{016CE8B2-C18D-4f78-AECC-6F3BCF7D8AA5}");
					IEnumerable<Version> pluginvers = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(profileGuid);
					VersionConstraint verConstraint = APEnvironment.Profile.GetVersionConstraint(profileGuid);
					// Without a constraint in the profile no version can be chosen, so this entry
					// adds nothing.
					if (verConstraint == null) continue;
					Version ver = verConstraint.FindVersionFast(pluginvers);
					if (ver != null)
					{
                        ETCDevice addDev = new ETCDevice(dev)
                        {
                            stVersion = ver.ToString()
                        };

                        AddDeviceDesc(addDev);
					}
				}
			}
		}
		#endregion

		#region additional file refs
		/// <summary>
		/// read file with the specified fsName and extends the desvice decription list of the DevDescCreater with all devices of this file
		/// </summary>
		/// <param name="liInfoReferences">list of information references</param>
		/// <param name="fsName">file name of the file with the information references</param>
		internal void ReadInfoReferences(List<string> liInfoReferences, string fsName)
		{
			// Each reference is resolved relative to the directory of fsName; references whose
			// file does not exist are skipped without a message.
			foreach (string reference in liInfoReferences)
			{
				String sInfoRef = Path.GetDirectoryName(fsName);
				String sInfoRefFilepath = Path.Combine(sInfoRef, reference);

				// A reference that resolves to fsName itself (compared case-insensitively) is
				// skipped so the file is not read a second time.
				if ((String.Compare(sInfoRefFilepath, fsName, StringComparison.InvariantCultureIgnoreCase) != 0)
					 && (AuthFile.Exists(sInfoRefFilepath)))
				{
					var fsFile = AuthFile.Open(sInfoRefFilepath, FileMode.Open, FileAccess.Read);
					try
					{
						// Rewinds the stream so parsing starts at the first byte.
						fsFile.Position = 0;
						this.ReadEthercatXMLFile(fsFile, sInfoRefFilepath);
					}
					catch (Exception ex)
					{
						// A parse error is only traced; the loop goes on with the next reference,
						// and the stream is still closed below.
						Trace.TraceError(ex.Message);
					}
					if (fsFile != null) fsFile.Close();
				}
			}
		}
		#endregion

		#region safety
		/// <summary>
		/// Sets the master or slave flag when the attribute is "FSoEMaster" or "FSoESlave" in any
		/// letter case; a missing node or attribute, or any other value, leaves both flags as they
		/// were, and neither flag is ever cleared here.
		/// </summary>
		private void ParseSafetyPdoType(XmlNode node, RXTXPDO pdo)
		{
			XmlAttribute attSafetyPdoType = node != null ? node.Attributes["SafetyPdoType"] : null;
			if (attSafetyPdoType == null) return;

			if (String.Compare(attSafetyPdoType.Value, "FSoEMaster", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				pdo.bSafetyPDOTypeMaster = true;
			}
			if (String.Compare(attSafetyPdoType.Value, "FSoESlave", StringComparison.InvariantCultureIgnoreCase) == 0)
			{
				pdo.bSafetyPDOTypeSlave = true;
			}
		}
		#endregion

		#region helper functions
		/// <summary>
		/// Joins the decimal ASCII codes of all characters, then keeps the first digit and the last
		/// four when the result is longer than five digits. Example: "ABC" gives "656667", and
		/// removing one digit at index 1 leaves "66667". Null or empty input gives an empty string.
		/// Non-ASCII characters are encoded as '?' (63) by Encoding.ASCII.
		/// </summary>
		internal static string genProductID(string input)
		{
			StringBuilder sb = new StringBuilder(string.Empty);
			if (input != null)
			{
				for (int i = 0; i < input.Length; i++)
				{
					sb.AppendFormat("{0}", Encoding.ASCII.GetBytes(input.Substring(i, 1))[0]);
				}
			}
			if (sb.Length > 5)
			{
				sb.Remove(1, sb.Length - 5);
			}
			return (sb.ToString());
		}

		/// <summary>
		/// Writes the icon to the temp folder under stIcon, overwriting any existing file, and
		/// returns that path. It returns null when there is no icon or saving fails, while an error
		/// opening the file is not caught.
		/// </summary>
		private string CreateDeviceIconFile(Icon icon, string stIcon)
		{
			string stIconPath = null;
			if (icon != null)
			{
				stIconPath = Path.GetTempPath() + stIcon;
				AuthFileStream fsIconPath = AuthFile.Open(stIconPath, FileMode.Create, FileAccess.Write);
				try
				{
					icon.Save(fsIconPath);
				}
				catch
				{
					stIconPath = null;
				}
				finally
				{
					fsIconPath.Close();
				}
			}
			return stIconPath;
		}

		/// <summary>
		/// The file ID gets ".Module" and then ".Safety" appended as flagged, so a safety module
		/// icon ends in ".Module.Safety"; a null or missing file gives null.
		/// </summary>
		private IBuilderFileRef BuildDeviceIcon(IBuilder builder, string stFile, bool bModule, bool bSaftey)
		{
			IBuilderFileRef frIcon = null;
			if ((stFile != null) && AuthFile.Exists(stFile))
			{
				string stName = FILEID_DEVICEICON;
				if (bModule) stName += ".Module";
				if (bSaftey) stName += ".Safety";
				frIcon = builder.AddFileRef("",PREFIX_LOCAL, stName, stFile);

			}
			return frIcon;
		}
		#endregion

		/// <summary>
		/// Replaces SdoArray with an empty dictionary on every call, then fills it from each
		/// profile: a string item triggers ReadDictDescription (the string itself is not passed),
		/// and a DictionaryType item is read directly.
		/// </summary>
		internal void CollectSdoArray(XMLFileHelper filehelper, ETCDevice dev)
		{
			filehelper.SdoArray = new LDictionary<uint, LList<SDOITEM>>();
			foreach (DeviceTypeProfile profile in dev.descriptionDevice.Profile)
			{
				string stDictDescription = profile.Item as string;
				if (stDictDescription != null)
				{
					filehelper.ReadDictDescription();
				}
				DictionaryType dictionaryType = profile.Item as DictionaryType;
				if (dictionaryType != null)
				{
					filehelper.ReadDictionary(dictionaryType);
				}
			}
		}

		/// <summary>
		/// A PDO counts as a safety channel when its name contains "fsoe" in any case. Otherwise,
		/// an SDO with the same index whose name contains "fsoe" makes it one. The SDO dictionary
		/// is rebuilt from the device on every call that gets past the name test.
		/// </summary>
		private bool IsSafetyChannel(ETCDevice dev, RXTXPDO pdo)
		{
			if (pdo == null) return false;
			if ((pdo.sName != null) && pdo.sName.ToLowerInvariant().Contains("fsoe")) return true;
			if ((dev == null) || (dev.descriptionDevice == null) || (dev.descriptionDevice.Profile == null)) return false;

			XMLFileHelper filehelper = new XMLFileHelper(dev.ethercatInfo);
			this.CollectSdoArray(filehelper, dev);

			if (filehelper.SdoArray != null)
			{
				foreach (LList<SDOITEM> liSdo in filehelper.SdoArray.Values)
				{
					foreach (SDOITEM sdo in liSdo)
					{
						if ((pdo.uiIndex == sdo.uiIndex) && sdo.sName.ToLowerInvariant().Contains("fsoe")) return true;
					}
				}
			}
			return false;
		}


		/// <summary>
		/// Registers the group name as an English string ref from LcId 1033, or from LcId "0" if no
		/// English text has been seen yet, and as a German ref from 1031. It returns the English
		/// ref if any exists, else the German one, else null. Example: names {0:"A", 1031:"B"} add
		/// both refs and return the "A" ref.
		/// </summary>
		internal IBuilderStringRef CreateSubCategory(IBuilder3 builder, EtherCATInfoDescriptionsGroup group, out EtherCATInfoDescriptionsGroup foundGroup)
		{
			string subCategoryName = BuildStringIdentifier(group.Type);
			IBuilderStringRef sr = null;
			IBuilderStringRef sr1 = null;
			foreach (NameType nt in group.Name)
			{
				if ((nt.LcId == "0") && (sr1 == null))
				{
					sr1 = builder.AddStringRef(ETCConstants.LANG_E, subCategoryName, nt.Value);
				}
				if (nt.LcId == "1033")
				{
					sr1 = builder.AddStringRef(ETCConstants.LANG_E, subCategoryName, nt.Value);
				}
				if (nt.LcId == "1031")
				{
					sr = builder.AddStringRef(ETCConstants.LANG_DE, subCategoryName, nt.Value);
				}
			}
			if (sr1 != null) sr = sr1;

			foundGroup = group;
			return sr;
		}

		/// <summary>
		/// Uses the first group whose Type equals stGroup exactly (case-sensitive); with no match
		/// it returns null and foundGroup stays null.
		/// </summary>
		internal IBuilderStringRef FindAndCreateSubCategory(IBuilder3 builder, ETCDevice dev, string stGroup, out EtherCATInfoDescriptionsGroup foundGroup)
		{
			foundGroup = null;
			foreach (EtherCATInfoDescriptionsGroup group in dev.ethercatInfo.Descriptions.Groups)
			{
				if (group.Type == stGroup) return CreateSubCategory(builder, group, out foundGroup);
			}
			return null;
		}

		/// <summary>
		/// Builds the catalogue path vendor, then optional parent group, then group. Nothing
		/// happens unless the device has a group type and di supports IBuilderDeviceInfo2.
		/// Exceptions from the builder calls are only traced.
		/// </summary>
		internal void AddSubCategory(IBuilder3 builder, IBuilderDeviceInfo di, ETCDevice dev, IBuilderStringRef bsrDeviceVendor)
		{
			if ((dev.ethercatInfo == null) || (dev.ethercatInfo.Descriptions == null)) return;
			if ((dev.ethercatInfo.Descriptions.Groups == null)) return;
			if (!string.IsNullOrEmpty(dev.descriptionDevice?.GroupType) &&
					(di is IBuilderDeviceInfo2))
			{
				try
				{
					string stGroup = dev.descriptionDevice.GroupType;
					EtherCATInfoDescriptionsGroup foundGroup;
					IBuilderStringRef sr = FindAndCreateSubCategory(builder, dev, stGroup, out foundGroup);
					// Without a matching group nothing is added, not even the vendor subcategory.
					if (sr == null) return;

					IBuilderStringRef srParent = null;
					if (!string.IsNullOrEmpty(foundGroup.ParentGroup))
					{
						EtherCATInfoDescriptionsGroup foundGroup2;
						// If the parent group is not found, srParent stays null and the group is
						// placed directly under the vendor.
						srParent = FindAndCreateSubCategory(builder, dev, foundGroup.ParentGroup, out foundGroup2);
					}

					// Appending "_parent" keeps the vendor node's name distinct when it equals the
					// group type.
					String subCategoryParentName = BuildIecIdentifier(dev.sVendorName);
					if (stGroup == subCategoryParentName) subCategoryParentName += "_parent";
					(di as IBuilderDeviceInfo2).AddSubCategory(bsrDeviceVendor, subCategoryParentName);

					if (srParent != null)
					{
						(di as IBuilderDeviceInfo3).AddSubCategory(srParent, foundGroup.ParentGroup, subCategoryParentName);
						(di as IBuilderDeviceInfo3).AddSubCategory(sr, stGroup, foundGroup.ParentGroup);
					}
					else
					{
						(di as IBuilderDeviceInfo3).AddSubCategory(sr, stGroup, subCategoryParentName);
					}
				}
				catch (Exception ex)
				{
					Trace.TraceError(ex.Message);
				}
			}
		}


		/// <summary>
		/// Produces &lt;Input&gt;&lt;value&gt;true&lt;/value&gt;&lt;/Input&gt; or the same with
		/// "false", the lowercase XML boolean form.
		/// </summary>
		private XmlDocument CreateXmlDocument(bool bValue)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("Input"));
			doc.DocumentElement.AppendChild(doc.CreateElement("value"));
			doc.DocumentElement["value"].InnerText = XmlConvert.ToString(bValue);
			return doc;
		}

		/// <summary>
		/// Acts only when hiding is requested and the device offers both functions; it hides the
		/// version while explicitly keeping the device visible in the catalogue.
		/// </summary>
		private void SetHideVersion(IBuilderDevice2 device, bool bHideVersion)
		{
			if (bHideVersion)
			{
				var gi = device as IGenericInterfaceExtensionProvider;
				if (gi != null)
				{
					if (gi.IsFunctionAvailable("hideVersion") && gi.IsFunctionAvailable("hideInCatalogue"))
					{
						gi.CallFunction("hideVersion", CreateXmlDocument(bHideVersion));
						gi.CallFunction("hideInCatalogue", CreateXmlDocument(false));
					}
				}
			}
		}


		/// <summary>
		/// Maps the port's array position to a sort key: position 1 goes to key 1, 2 to key 2, and
		/// 3 to key 0, while other positions are dropped. The PortData number is position + 1, and
		/// the label falls back to the first connector's text.
		/// </summary>
		private void FillPortListInner(InfoTypePort port,int iPort, SortedList<int, PortData> liPorts)
		{
			string label = port.Label != null ? port.Label : port.Connector?[0].Value;
			PortData pd = new PortData(iPort + 1, label, port.Type);

			switch (iPort)
			{
				case 1:
					liPorts.Add(1, pd);
					break;
				case 2:
					liPorts.Add(2, pd);
					break;
				case 3:
					liPorts.Add(0, pd);
					break;
				default: return;
			}
		}

		/// <summary>
		/// Ports are only read when more than two are declared. Ports with neither a label nor
		/// connector text are skipped, and only MII ports are kept.
		/// </summary>
		private SortedList<int, PortData> FillPortList(ETCDevice dev)
		{
			SortedList<int, PortData> liPorts = new SortedList<int, PortData>();
			int iPort = 0;
			if ((dev != null) && (dev.descriptionDevice?.Info?.Port != null) && dev.descriptionDevice.Info.Port.Length > 2)
			{
				InfoTypePort[] ports = dev.descriptionDevice.Info.Port;
				for (; iPort < ports.Length; iPort++)
				{
					InfoTypePort port = ports[iPort];
					if (port.Label == null && string.IsNullOrEmpty(port.Connector?[0].Value)) continue;
					if (port.Type == InfoTypePortType.MII)
					{
						FillPortListInner(port,iPort, liPorts);
					}
				}
			}

			ExpandPortList(dev, liPorts);

			return liPorts;
		}

		/// <summary>
		/// Fallback ports are added only when the physics string starts with Y or H, no port, slot
		/// or sub-device exists, and the string has more than two Y or more than two H. The two
		/// letters are counted separately, so "YYYY" expands but "YYHH" does not.
		/// </summary>
		private void ExpandPortList(ETCDevice dev, SortedList<int, PortData> liPorts)
		{
			if (dev.sdevicePhys.ToUpperInvariant().StartsWith("Y") || dev.sdevicePhys.ToUpperInvariant().StartsWith("H"))
			{
				if (liPorts.Count == 0 && dev.liSlotInfo.Count == 0 && dev.descriptionDevice.SubDevice == null)
				{
					if ((dev.sdevicePhys.ToUpperInvariant().Count(f => f == 'Y') > 2) || (dev.sdevicePhys.ToUpperInvariant().Count(f => f == 'H') > 2))
					{
						ExpandPortListInner(dev, liPorts);
					}
				}
			}
		}

		/// <summary>
		/// Only Y or H at positions 1 and 3 create entries: position 1 becomes key 1 "Port 1" with
		/// number 2, and position 3 becomes key 0 "Port 3" with number 4.
		/// </summary>
		private void ExpandPortListInner(ETCDevice dev, SortedList<int, PortData> liPorts)
		{
			char[] liChars = dev.sdevicePhys.ToUpperInvariant().ToCharArray();
			for (int iCount = 0; iCount < liChars.Length; iCount++)
			{
				char chPhysicalDevice = liChars[iCount];
				if ((chPhysicalDevice == 'Y') || (chPhysicalDevice == 'H'))
				{
					switch (iCount)
					{
						case 1:
							liPorts.Add(1, new PortData(iCount + 1, "Port 1", InfoTypePortType.MII));
							break;
						case 3:
							liPorts.Add(0, new PortData(iCount + 1, "Port 3", InfoTypePortType.MII));
							break;
					}
				}
			}
		}

		#region SubDevice
		/// <summary>
		/// Returns true when dev is declared as a sub-device of any collected device. The match
		/// compares the hex product code, and the hex revision padded to eight digits, with dev's
		/// stored codes; entries that are not ETCDevice are ignored.
		/// </summary>
		internal bool CheckSubDevice(ETCDevice dev)
		{
			foreach (object entry in _devdescbuilders)
			{
				ETCDevice actDev = entry as ETCDevice;
				if (actDev?.descriptionDevice?.SubDevice != null)
				{
					foreach (DeviceTypeSubDevice subDevice in actDev.descriptionDevice.SubDevice)
					{
						if (!string.IsNullOrEmpty(subDevice.ProductCode) && !string.IsNullOrEmpty(subDevice.RevisionNo))
						{
							string stProductCode = GetStringValueHex(subDevice.ProductCode);
							string stRevisionNo = (GetStringValueHex(subDevice.RevisionNo)).PadLeft(8, '0');
							if ((stProductCode == dev.sProductCode) && (stRevisionNo == dev.sProductRevisionNo))
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Reverse check: true when some collected device has this sub-device's product code and
		/// padded revision; a sub-device lacking either code never matches.
		/// </summary>
		internal bool HasSubDevice(DeviceTypeSubDevice subDevice)
		{
			if ((String.IsNullOrEmpty(subDevice.ProductCode)) || (String.IsNullOrEmpty(subDevice.RevisionNo))) return false;

			string stProductCode = GetStringValueHex(subDevice.ProductCode);
			string stRevisionNo = (GetStringValueHex(subDevice.RevisionNo)).PadLeft(8, '0');

			foreach (object entry in _devdescbuilders)
			{
				ETCDevice dev = entry as ETCDevice;
				if (dev != null)
				{
					if ((stProductCode == dev.sProductCode) && (stRevisionNo == dev.sProductRevisionNo))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For each sub-device found among collected devices, creates a module with ID
		/// "&lt;sID&gt;_" plus the product code and revision, each padded to eight hex digits.
		/// Example: sID "24", product "1A", revision "3" give "24_0000001A00000003". All modules go
		/// into one fixed list behind a parent connector 67 with ID 100, which is hidden in the
		/// status page when supported. With no match no connector is added.
		/// </summary>
		internal void CreateSubDeviceConnector(IBuilderDevice2 device, ETCDevice dev)
		{
			if (dev?.descriptionDevice?.SubDevice == null) return;

			IBuilderModuleList moduleList = null;
			foreach (DeviceTypeSubDevice subDevice in dev.descriptionDevice.SubDevice)
			{
				if (HasSubDevice(subDevice))
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(dev.sID);
					sb.Append("_");
					sb.Append((GetStringValueHex(subDevice.ProductCode)).PadLeft(8, '0'));
					sb.Append((GetStringValueHex(subDevice.RevisionNo)).PadLeft(8, '0'));
					String sRevisionNo = "Revision=16#";

					sRevisionNo += GetStringValueHex(subDevice.RevisionNo).PadLeft(8, '0');
					IBuilderModule module = device.CreateModule(65, sb.ToString(), sRevisionNo);
					if (moduleList == null)
						moduleList = device.CreateModuleList(module);
					else
						moduleList.AddModule(module);
				}
			}
			if (moduleList != null)
			{
				IBuilderFixedAdapter fixAdapate = device.CreateFixedAdapter(moduleList);
				IBuilderConnector2 connectorSubDevice = (IBuilderConnector2)device.AddConnector(67, "Common.Ethercat.ModuleSubDevice", fixAdapate);
				connectorSubDevice.SetConnectorRole(ConnectorRole.Parent);
				connectorSubDevice.SetExplicit(false);
				connectorSubDevice.SetConnectorId(100);
				connectorSubDevice.SetHostPath(1);
				(connectorSubDevice as IBuilderConnector4)?.SetHideInStatusPage(true);
			}
		}
		#endregion

		/// <summary>
		/// The section key is the FMMU index, the PDO name section and "_Section_" joined and
		/// passed through BuildIecIdentifier; the visible text is the name section alone.
		/// </summary>
		static internal IBuilderParameterSection CreateChannelSection(IBuilder3 builder, IBuilderConnector2 connector, int fmmuIndex, RXTXPDO pdo, bool bSercos)
		{
			string strPDOName = CreatePDONameSection(pdo, bSercos);

			string stSection = BuildIecIdentifier(fmmuIndex.ToString() + strPDOName + "_Section_");
			IBuilderStringRef sref = builder.AddStringRef(ETCConstants.LANG_E, stSection, strPDOName);
			return connector.AddParameterSection(sref);
		}

		/// <summary>
		/// Formats the PDO index as a Sercos IDN (truncated to ushort) or as an IEC unsigned
		/// integer, then appends a space and the PDO name.
		/// </summary>
		static internal string CreatePDONameSection(RXTXPDO pdo, bool bSercos = false)
		{
			string stHex = string.Empty;
			IConverterToIEC converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.onlyIecFormat);
			if (bSercos)
			{
				stHex = (new IDN() { Bin = (ushort)pdo.uiIndex }).ToString();
			}
			else
			{
				stHex = converter.GetInteger(pdo.uiIndex, TypeClass.UNSIGNED_INT);
			}
			return (stHex + " " + pdo.sName);
		}

		/// <summary>
		/// Writes the sync manager number into the PDO and as the default of every entry; a
		/// negative number clears the entry defaults to empty.
		/// </summary>
		private void ChangeSM(RXTXPDO pdo, int iSm)
		{
			pdo.iSm = iSm;
			foreach (XMLPDOENTRY entry in pdo.Entry)
			{
				if (iSm >= 0)
				{
					entry.sDefault = iSm.ToString();
				}
				else
				{
					entry.sDefault = string.Empty;
				}
			}
		}

		/// <summary>
		/// For each distributed clock sync manager that lists PDOs, the PDO's sync manager is first
		/// cleared to -1. It then gets that manager's number when its index lies in [iPdo, iPdo +
		/// iPdoOsFac), or equals iPdo when the factor is -1, stopping at the first match. Example:
		/// iPdo 0x1A00 with factor 4 matches 0x1A00 to 0x1A03. An unmatched PDO keeps -1.
		/// </summary>
		private void ChangeOversamplingData(RXTXPDO pdo, DistributedClockItem defaultDC)
		{
			foreach (DistributedClockSm smDC in defaultDC.liSm)
			{
				if (smDC.liSmPdo.Count > 0)	// Distributed clocks
				{
					ChangeSM(pdo, -1);
					foreach (DistributedClockSmPdo pdoList in smDC.liSmPdo)
					{
						if ( ((pdo.uiIndex >= pdoList.iPdo) && (pdo.uiIndex < (pdoList.iPdo + pdoList.iPdoOsFac))) ||
							  ((pdoList.iPdoOsFac == -1) && (pdo.uiIndex == pdoList.iPdo)) )
						{
							ChangeSM(pdo, smDC.iNumber);
							return;
						}
					}
				}
			}
		}

		private void ChangeOversamplingDataDev(ETCDevice dev, DistributedClockItem defaultDC)
		{
			if (defaultDC.liSm.Count == 0) return;	// No distributed clock on device level
			foreach (RXTXPDO pdo in dev.rxpdo)
			{
				ChangeOversamplingData(pdo, defaultDC);
			}
			foreach (RXTXPDO pdo in dev.txpdo)
			{
				ChangeOversamplingData(pdo, defaultDC);
			}
		}

		/// <summary>
		/// The n-th FMMU of a type (case-insensitive) maps to the n-th sync manager of the same
		/// type, returned as its position in dev.sm. Example: the second "Outputs" FMMU with sync
		/// managers [MBoxOut, MBoxIn, Outputs, Inputs, Outputs] yields "4". It returns an empty
		/// string when no such sync manager exists.
		/// </summary>
		private string FindSMForFMMU(ETCDevice dev, ETCFMMU actFmmu)
		{
			string stSM = string.Empty;
			string stFmmuType = actFmmu.sType;

			int iCountFMMU = 0;
			foreach (ETCFMMU f in dev.fmmu)
			{
				if (f == actFmmu) break;
				if (String.Compare(f.sType, stFmmuType, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					iCountFMMU++;
				}
			}
			int iCountSm = 0;
			foreach (ETCSM s in dev.sm)
			{
				if (String.Compare(s.sType, stFmmuType, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					if (iCountFMMU == iCountSm)
					{
						stSM = dev.sm.IndexOf(s).ToString();
						break;
					}
					iCountSm++;
				}
			}
			return stSM;
		}
		/// <summary>
		/// Port count starts as the position of the first 'K' plus one, or 0 without K, and is
		/// forced to 3 or 4 when K stands at index 2 or 3, with index 3 winning. Example: "YYK"
		/// gives 3 ports, mapping 67 and a port number parameter of 3. "YK" gives 2 ports, mapping
		/// 65 and no parameter.
		/// </summary>
		private void CreateEBusConnector(ETCDevice dev, IBuilderDevice2 device, IBuilder3 builder)
		{
			int iPortCount = dev.sdevicePhys.ToUpperInvariant().IndexOf("K") + 1;
			char[] liChars = dev.sdevicePhys.ToUpperInvariant().ToCharArray();
			bool bKPort = false;

			if (liChars.Length >= 3 && liChars[2] == 'K')
			{
				bKPort = true;
				iPortCount = 3;
			}
			if (liChars.Length >= 4 && liChars[3] == 'K')
			{
				bKPort = true;
				iPortCount = 4;
			}

			int iMappingId = 65;
			if ((iPortCount > 3) || bKPort != false)
			{
				iMappingId = 67;
			}

			IBuilderVarAdapter varAdapter = device.CreateVarAdapter();
			// Allows up to 255 modules on the E-Bus connector.
			varAdapter.SetMax(255);

			IBuilderConnector2 connector = (IBuilderConnector2)device.AddConnector(iMappingId, INTERFACE_COMMON_ETHC_MODULE, varAdapter);
			
			connector.SetConnectorRole(ConnectorRole.Parent);

			if (dev.liSlotInfo.Count > 0)
			{
				connector.SetExplicit(true);
				IBuilderStringRef bsrE_Bus = builder.AddStringRef(ETCConstants.LANG_E, "E-Bus", "E-Bus");
				connector.SetInterfaceName(bsrE_Bus);
				// With slots the connector is explicit, named "E-Bus", and its ID is the slot
				// count + 10; without slots it is implicit with ID 2.
				connector.SetConnectorId((int)dev.liSlotInfo.Count + 10);
			}
			else
			{
				connector.SetExplicit(false);
				connector.SetConnectorId(2);
			}
			connector.SetHostPath(1);

			if ((iPortCount > 3) || bKPort != false)
			{
				IBuilderValueType valueType = builder.CreateValueType(PREFIX_STD_WORD);
				valueType.SetDefaultValue(System.Convert.ToString(iPortCount));

				IBuilderStringRef stringRef = builder.AddStringRef (ETCConstants.LANG_E, ETCConstants.ETC_PARAMETER_PORTNUMBER, ETCConstants.ETC_NAME_PORTNUMBER);
				IBuilderParameter parameter = connector.AddParameter((int)ETCConstants.ETC_PORTNUMBER, PREFIX_STD_WORD, stringRef, valueType);

				// The port number parameter is hidden from offline and online access and never
				// downloaded.
				parameter.SetAttributeOfflineAccess(AccessRight.None);
				parameter.SetAttributeOnlineAccess(AccessRight.None);
				parameter.SetAttributeDownload(false);
			}
		}

		#region Secure Component Identification (SCI)
		/// <summary>
		/// A parsable SCI GUID becomes the device's ID suffix and hides the device; an unparsable
		/// GUID leaves the device unchanged.
		/// </summary>
		internal void ImportSci(ETCDevice device)
		{
			if (device?.descriptionDevice?.Sci == null) return;
   			Guid guid; 
			if (Guid.TryParse(device.descriptionDevice.Sci.Guid, out guid))
   			{
				device.stIdSuffix = guid.ToString();
				device.bHide = true;
			}
		}
		
		
		/// <summary>
		/// Appends the SCI origin text directly to the existing description with no separator; the
		/// tool clause is added only when the tool value is non-empty.
		/// </summary>
		internal void ImportSciDescription(ETCDevice device, ref string stDescription)
		{
            if (device?.descriptionDevice?.Sci?.CreatedBy == null) return;
            DeviceTypeSciCreatedBy sciCreatedBy = device.descriptionDevice.Sci.CreatedBy;
            stDescription += "SCI File created by \"" + sciCreatedBy.Company + "\"";
            if (!string.IsNullOrEmpty(sciCreatedBy.Tool?.Value))
            {
                stDescription += " with Tool \"" + sciCreatedBy.Tool.Value + "\"";
            }
        }
		#endregion
	}
}
