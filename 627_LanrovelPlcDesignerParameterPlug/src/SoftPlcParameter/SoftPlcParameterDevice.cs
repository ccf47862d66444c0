/*
 * Keeps the parameter values of one soft PLC axis or axis group device, whose index range starts
 * at BaseIndex, in a dictionary keyed by absolute index and subindex. The values are loaded lazily
 * from one of two stores: the device object's own parameter set, or an XML custom item named
 * LesParameterValues on the device's connector. The lesControllerDevice flags
 * StoreInElreviaParameters and SupportsSavingParValuesInCustomItems pick the store, in that order
 * of precedence. Edits go to memory first, then are marked dirty with a timestamp pair, and then
 * are written back to the chosen store. Other methods copy and paste values as offsets from
 * BaseIndex, push stored values into the online LES device, and write the base index and help
 * offsets to an auxiliary XML file.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using DeviceObject = PELTELOR.ElreVia.DeviceObject;
using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

/// <summary>
/// Implements the concrete SoftPlc parameter devices.
/// Needs the lesControllerDevice der everytime it reads or write the lesDevice
/// so the LesControllerOperation can find it.
/// </summary>
namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
	internal partial class SoftPlcParameterDevice : PlcDesigner.LESAdapter.Contracts.ISoftPlcParameterDevice
	{
		/// <summary>
		/// Returned by GetRealHelpOffset when no help offset applies; it is also the initial
		/// BaseIndex in the two-argument constructor and the result of GetMaxIndexOffset for an
		/// unknown device type.
		/// </summary>
		public const int NO_HELP_OFFSET = -1;
		public const string ONLINE_HELP_APPLICATION_ID_AXIS = "LanrovelMotion_Axis";
		public const string ONLINE_HELP_APPLICATION_ID_AXISGROUP = "LanrovelMotion_AxisGroup";
		/// <summary>
		/// Written as the SchemaVersion attribute of the LesParameterValues element;
		/// ReadParameterValuesFromXmlStream does not check it.
		/// </summary>
		private const string CUSTOM_ITEM_PARAMETERVALUES_SCHEMA_VERSION = "1.0.0.0";

		/// <summary>
		/// Leaves deviceObjectGuid empty and devDescCustomItems unset, so DefaultBaseIndex cannot
		/// be used until ReadFromAuxillaryFile has set the guid and read the custom items.
		/// </summary>
		public SoftPlcParameterDevice(PlcDesigner.LESAdapter.Contracts.ILesControllerDevice lesControllerDevice)
		{
			this.lesControllerDevice = lesControllerDevice;
		}

		public SoftPlcParameterDevice(PlcDesigner.LESAdapter.Contracts.ILesControllerDevice lesControllerDevice,
			Guid deviceObjectGuid)
		{
			this.lesControllerDevice = lesControllerDevice;
			this.deviceObjectGuid = deviceObjectGuid;
			BaseIndex = NO_HELP_OFFSET;
			// The guid must name a device object, because DeviceType is then taken from the custom
			// items read from that object.
			ReadDeviceDescCustomsItems();
			DeviceType = devDescCustomItems.DeviceType;
		}

		#region ISoftPlcParameterDevice Members
		/// <summary>
		/// Looks up the meta object stub in the primary project by guid and returns its name, or
		/// "unknown" when there is no stub.
		/// </summary>
		public string GetDeviceName()
		{
			IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObjectGuid);

			if (metaObjectStub != null)
			{
				return metaObjectStub.Name;
			}

			return "unknown";
		}

		/// <summary>
		/// Writes the base index as a decimal string into the device's base index runtime
		/// parameter. The finally block commits the object, passing whether anything changed. The
		/// cached BaseIndex follows only when that parameter exists, so the two stay in step.
		/// </summary>
		public bool SetNewBaseIndex(int baseIndex)
		{
			IMetaObject metaObj = null;

			bool changeBaseIndex = false;

			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, DeviceObjectGuid);
				DeviceObject.IParameter p = SoftPlcParamHelper.GetBaseIndexRuntimeParameter((DeviceObject.IDeviceObject)metaObj.Object);
				if (p != null)
				{
					p.Value = baseIndex.ToString();
					changeBaseIndex = true;
				}
			}
			finally
			{
				APEnvironment.ObjectMgr.SetObject(metaObj, changeBaseIndex, null);

                if (changeBaseIndex)
				    BaseIndex = baseIndex;
			}

			return false;
		}

		public int BaseIndex { get; set; }

		/// <summary>
		/// Taken from the device description custom items, so devDescCustomItems must already have
		/// been read.
		/// </summary>
		public int DefaultBaseIndex { get { return devDescCustomItems.DefaultBaseIndex; } }
		
		public bool IgnoreModifingInTabPage { get; set; }

		public DeviceTypeDef DeviceType { get; set; }

		public Guid DeviceObjectGuid { get { return deviceObjectGuid; } }

		public PlcDesigner.LESAdapter.Contracts.ILesControllerDevice LesControllerDevice { get { return lesControllerDevice; } }

		/// <summary>
		/// Returns the number of consecutive indices the device owns, as given by the device
		/// manager for its type. It throws for any type other than AxisRef or AxisGroup, so
		/// IsMyParameter and GetAllMyParameters throw as well.
		/// </summary>
		public int MaxCountParameters
		{
			get
			{
				switch (DeviceType)
				{
					case DeviceTypeDef.AxisRef:
						return APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftPlcParameterAxisRefIndexCountForOneEntry;
					case DeviceTypeDef.AxisGroup:
						return APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.SoftPlcParameterAxisGroupIndexCountForOneEntry;
					default:
						throw new InvalidOperationException("Invalid AxisType in SoftPlcParameterDevice.MaxCountParameters: " + DeviceType.ToString());
				}
			}
		}

		/// <summary>
		/// On first use, loads the values from the store chosen by the controller flags. If neither
		/// flag is set, nothing is loaded and parameterValuesLoaded stays false, so each later call
		/// tries again. The result is a new list, so a caller may change it without touching the
		/// dictionary.
		/// </summary>
		public List<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> GetAllSoftPlcParameterValues()
		{
			// A loader that succeeds sets parameterValuesLoaded itself.
			if (!parameterValuesLoaded)
			{
				if (lesControllerDevice.StoreInElreviaParameters)
				{
					LoadLesParameterFromElreviaParameter();
				}
				else
				{
					if (lesControllerDevice.SupportsSavingParValuesInCustomItems)
					{
						LoadLesParameterFromCustomItem();
					}
				}
			}

			List<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> retVal = new List<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>(softPlcParameterValues.Values.Count);
			foreach (SoftPlcParameterValue v in softPlcParameterValues.Values)
			{
				retVal.Add(v);
			}

			return retVal;
		}

		/// <summary>
		/// The key is the IdString of the absolute index and subindex, the same key every loader
		/// and setter uses. Returns null when no value is stored.
		/// </summary>
		public SoftPlcParameterValue GetSoftPlcParameterValue(int index, int subIndex)
		{
			SoftPlcParameterId spid = new SoftPlcParameterId(index, subIndex);
			SoftPlcParameterValue spv = null;

			if (softPlcParameterValues.TryGetValue(spid.IdString, out spv))
			{
				return spv; 
			}

			return null;
		}

		/// <summary>
		/// Returns true if the device is resposible for this given index.
		/// Checks if the index is in the range of BaseIndex and MaxCountParameters.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public bool IsMyParameter(int index)
		{
			// The range is half-open. For example, with BaseIndex 100 and MaxCountParameters 4,
			// indices 100 to 103 belong to the device and 104 does not.
			if (index < BaseIndex || index >= (BaseIndex + MaxCountParameters))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets all possible Parameters of this device.
		/// </summary>
		/// <param name="lesControllerDevice"></param>
		/// <returns></returns>
		private List<Engineering.Parameter.Contracts.Model.IIndexParameter> GetAllMyParameters(PlcDesigner.LESAdapter.Contracts.ILesControllerDevice lesControllerDevice)
		{
			if (lesControllerDevice == null)
			{
				return null;
			}

			Model.Device.IDevice device = lesControllerDevice.GetDeviceFromLes();
			if (device == null)
			{
				return null;
			}

			DorsaVo.LXDObjectList oList = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(device).ObjectList;

			// When the device's own description has no object list, the object list of its
			// application's description is used instead.
			if (oList == null)
			{
				Model.Device.IApplication app = APEnvironment.EngineeringSystemProvider.ApplicationManager.GetApplication(device);
				if (app != null)
				{
					DorsaVo.LXDApplication lxd = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(APEnvironment.EngineeringSystemProvider.DescriptionManager.GetDescription(app))?.Application;
					if (lxd != null)
					{
						oList = lxd.ObjectList;
					}
				}
			}

			if (oList == null)
			{
				return null;
			}

			List<Engineering.Parameter.Contracts.Model.IIndexParameter> returnValue = new List<Engineering.Parameter.Contracts.Model.IIndexParameter>();
			Engineering.Parameter.Contracts.Services.IIndexParameterManager iPManager = APEnvironment.EngineeringSystemProvider.IndexParameterManager;

			for (int i = BaseIndex; i < (BaseIndex + MaxCountParameters); i++)
			{
				iPManager.GetIndexParameter(device, i, 0);
				DorsaVo.LXDObject lxdObj = oList.GetObject(i);

				// Only record objects add entries, one per sub-object; other objects in the range
				// add nothing.
				if (lxdObj != null && lxdObj.IsRecordObject)
				{
					foreach (DorsaVo.LXDSingleRecordSubObject subObj in lxdObj.SubObjectRecord.SubObjects)
					{
						Engineering.Parameter.Contracts.Model.IIndexParameter indexPar = iPManager.GetIndexParameter(device, i, subObj.SubIndex);

						if (indexPar != null)
						{
							returnValue.Add(indexPar);
						}
					}
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Sets the new softPlcParameterValue. If not found add new SoftPlcParameterValue to the hash.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="subIndex"></param>
		/// <param name="value"></param>
		public void SetOrAddNewSoftPlcParameterValue(int index, int subIndex, object value)
		{
			SoftPlcParameterId spid = new SoftPlcParameterId(index, subIndex);
			SoftPlcParameterValue spv = null;

			if (softPlcParameterValues.TryGetValue(spid.IdString, out spv))
			{
				spv.SetNewValue(value);
			}
			else
			{
				SoftPlcParameterIndex spi = new SoftPlcParameterIndex(index, subIndex);
				softPlcParameterValues.Add(spid.IdString, new SoftPlcParameterValue(spi, value));
			}
		}

		/// <summary>
		/// Sets a new softPlcParameterValue and stores the it into the elrevia parameters.
		/// </summary>
		/// <param name="indexParameter"></param>
		/// <param name="value"></param>
		public void SetNewParameterValue(Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter indexParameter, object value)
		{
			// The order matters: memory is updated first, then the dirty stamp is set, because
			// SaveLesParameterIntoCustomItem returns early unless the dirty stamp differs from the
			// last transfer.
			SetOrAddNewSoftPlcParameterValue(indexParameter.Index, indexParameter.SubIndex, value);

			SetDirtyLesParameter();

			if (lesControllerDevice.StoreInElreviaParameters)
			{
				// Writes only this one parameter into the device parameter set. The custom item
				// path below rewrites the whole XML instead.
				StoreLesParameterIntoElreViaParameter(indexParameter, value);
			}
			else
			{
				if (lesControllerDevice.SupportsSavingParValuesInCustomItems)
				{
					SaveLesParameterIntoCustomItem();
				}
			}
		}

		/// <summary>
		/// Turns absolute indices into offsets from BaseIndex so the data can be pasted onto a
		/// device with another base. For example, with BaseIndex 100 and MaxCountParameters 4,
		/// maxIndex is 103, and index 102 subindex 3 is copied as offset 2 subindex 3.
		/// </summary>
		public CopiedSoftPlcParameterDeviceData CopySoftPlcParameterDevice()
		{
			CopiedSoftPlcParameterDeviceData retClip = new CopiedSoftPlcParameterDeviceData();
			int maxIndex = MaxCountParameters + BaseIndex - 1;

			foreach (SoftPlcParameterValue spv in softPlcParameterValues.Values)
			{
				Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter indexParam = spv.Parameter as Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter;
				// Values outside the device's own index range, or whose parameter is not an index
				// parameter, are left out of the copy.
				if (indexParam != null && indexParam.Index >= BaseIndex && indexParam.Index <= maxIndex)
				{
					SoftPlcParameterIndex offSetIndex = new SoftPlcParameterIndex((indexParam.Index - BaseIndex), indexParam.SubIndex);
					retClip.SoftPlcParameterValues.Add(new SoftPlcParameterValue(offSetIndex, spv.Value));
				}
			}

			retClip.DeviceType = DeviceType;
			retClip.BaseIndex = BaseIndex;

			return retClip;
		}

		/// <summary>
		/// Adds BaseIndex back to each copied offset. For example, offset 2 pasted onto a device
		/// with BaseIndex 200 lands on index 202. Existing values are overwritten and missing ones
		/// added. Entries whose parameter is not an index parameter are skipped. Nothing is
		/// persisted here and nothing is marked dirty.
		/// </summary>
		public bool TransferCopiedData(CopiedSoftPlcParameterDeviceData copiedData)
		{
			foreach (Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue paraValue in copiedData.SoftPlcParameterValues)
			{
				Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter indexParam = paraValue.Parameter as Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter;
				if (indexParam != null)
				{
					int index = indexParam.Index + BaseIndex;
					SoftPlcParameterId id = new SoftPlcParameterId(index, indexParam.SubIndex);
					SoftPlcParameterValue spv = null;

					if (softPlcParameterValues.TryGetValue(id.IdString, out spv))
					{
						spv.SetNewValue(paraValue.Value);
					}
					else
					{
						SoftPlcParameterIndex spi = new SoftPlcParameterIndex(index, indexParam.SubIndex);
						softPlcParameterValues.Add(id.IdString, new SoftPlcParameterValue(spi, paraValue.Value));
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Sets the Help offset for this device.
		/// </summary>
		/// <param name="helpOffsets"></param>
		public bool SetHelpOffsets(List<PairIndexOffsetHelpOffset> helpOffsets)
		{
			bool modified = false;

			if (helpOffsets == null)
			{
				return modified;
			}

			Dictionary<int, PairIndexOffsetHelpOffset> dict = new Dictionary<int, PairIndexOffsetHelpOffset>();

			foreach(PairIndexOffsetHelpOffset ho in helpOffsets)
			{
				if (this.helpOffsets.ContainsKey((int) ho.IndexOffset))
				{
					if (this.helpOffsets[(int) ho.IndexOffset].HelpOffset != ho.HelpOffset)
					{
						modified = true;
					}
				}
				else
				{
					modified = true;
				}

				dict.Add((int) ho.IndexOffset, ho);
			}

			// Catches keys that were dropped. Every new key may match an old one while the old map
			// still holds more keys.
			if (this.helpOffsets.Count != dict.Count)
			{
				modified = true;
			}

			if (modified)
			{
				this.helpOffsets = dict;
			}

			return modified;
		}

		/// <summary>
		/// Returns the real system variable offset for the help.
		/// Calculates first the index offset. Read the real offset
		/// from the dictionary. If isn't found return -1.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public int GetRealHelpOffset(int index)
		{
			int indexOffet = index - BaseIndex;

			if (indexOffet < 0)
			{
				return NO_HELP_OFFSET;
			}

			PairIndexOffsetHelpOffset retPair = null;

			if (helpOffsets.TryGetValue(indexOffet, out retPair))
			{
				return retPair.HelpOffset;
			}

			return NO_HELP_OFFSET;
		}

		/// <summary>
		/// When the guid does not resolve to a device object, devDescCustomItems keeps its earlier
		/// value.
		/// </summary>
		public void ReadDeviceDescCustomsItems()
		{
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			DeviceObject.IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceObjectGuid).Object as DeviceObject.IDeviceObject;

			if (device != null)
			{
				devDescCustomItems = new DevDescCustomItemsSoftPlcParameterDevice();
				devDescCustomItems.Read(device);
			}
		}

		/// <summary>
		/// An empty dictionary does not count as loaded, so the next GetAllSoftPlcParameterValues
		/// still loads from the store.
		/// </summary>
		public void SetParameterValuesLoaded()
		{
			if (softPlcParameterValues.Count == 0)
			{
				return;
			}

			parameterValuesLoaded = true;
		}

		/// <summary>
		/// Store the device inforamtion into the axis ref files. 
		/// It also store the help offset.
		/// </summary>
		/// <param name="writer"></param>
		public void StoreToConfigAuxillaryFile(System.Xml.XmlWriter writer)
		{
			writer.WriteStartElement(XML_ELEMENT_SOFTPLC_PARAM_DEVICE);
			writer.WriteAttributeString(XML_ATTR_AXISREF_INDEX, BaseIndex.ToString());
			writer.WriteAttributeString(XML_ATTR_AXISREF_DEVICE_TYPE, ((int)DeviceType).ToString());
			writer.WriteAttributeString(XML_ATTR_AXISREF_GUID, DeviceObjectGuid.ToString());

			if (helpOffsets != null && helpOffsets.Count > 0)
			{
				writer.WriteAttributeString(XML_ATTR_HELPOFFSET_EXISTS, "true");

				foreach (PairIndexOffsetHelpOffset ho in helpOffsets.Values)
				{
					writer.WriteStartElement(XML_ELEMENT_HELPOFFSET);
					writer.WriteAttributeString(XML_ATTR_HELPOFFSET_INDEX_OFFSET, ho.IndexOffset.ToString());
					writer.WriteAttributeString(XML_ATTR_HELPOFFSET_OFFSET, ho.HelpOffset.ToString());
					writer.WriteEndElement();
				}
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the axis ref files from a xml file and store it in the device.
		/// It also reads the help offset from the file and store it to the device.
		/// </summary>
		/// <param name="reader"></param>
		public void ReadFromAuxillaryFile(System.Xml.XmlTextReader reader)
		{
			BaseIndex = int.Parse(reader.GetAttribute(XML_ATTR_AXISREF_INDEX));
			DeviceType = (DeviceTypeDef)int.Parse(reader.GetAttribute(XML_ATTR_AXISREF_DEVICE_TYPE));
			deviceObjectGuid = new Guid(reader.GetAttribute(XML_ATTR_AXISREF_GUID));

			string existHelpOffsetAttr = reader.GetAttribute(XML_ATTR_HELPOFFSET_EXISTS);
			// Without the HasHelpOffsets marker, the reader is not advanced past the element.
			if (existHelpOffsetAttr != null && existHelpOffsetAttr.CompareTo("true") == 0)
			{
				bool stopReadingHooffsetElement = false;
				// Reads forward until the closing SoftPlcParamDevice tag, so help offset elements
				// of a following device are not taken in.
				while (!stopReadingHooffsetElement && reader.Read())
				{
					switch (reader.NodeType)
					{
						case System.Xml.XmlNodeType.Element:
							if (reader.Name == XML_ELEMENT_HELPOFFSET)
							{
								ushort indexOffset = ushort.Parse(reader.GetAttribute(XML_ATTR_HELPOFFSET_INDEX_OFFSET));
								int offset = int.Parse(reader.GetAttribute(XML_ATTR_HELPOFFSET_OFFSET));

								helpOffsets.Add(indexOffset, new PairIndexOffsetHelpOffset(indexOffset, offset));
							}
							break;

						case System.Xml.XmlNodeType.EndElement:
							if (reader.Name == XML_ELEMENT_SOFTPLC_PARAM_DEVICE)
							{
								stopReadingHooffsetElement = true;
							}
							break;

						default:
							break;
					}
				}
			}

			// Done after the guid has been read, because the custom items come from the device
			// object named by that guid.
			ReadDeviceDescCustomsItems();
		}

		/// <summary>
		/// Rebuilds the whole LesParameterValues XML from the dictionary and replaces the custom
		/// item on the soft PLC parameter connector. It runs only when values have been loaded and
		/// the dirty stamp shows unsaved changes. Errors are reported through the message service
		/// and not thrown.
		/// </summary>
		public void SaveLesParameterIntoCustomItem()
		{
			if (!parameterValuesLoaded || !IsDirtyCustomItemTransfer)
			{
				return;
			}

			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					// Stream not in using because sometimes the exception will occur.

					System.IO.MemoryStream stream = new System.IO.MemoryStream(20000);

					System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, new System.Text.UTF8Encoding());
					writer.WriteStartDocument();
					writer.WriteStartElement("LesParameterValues");
					writer.WriteAttributeString("SchemaVersion", CUSTOM_ITEM_PARAMETERVALUES_SCHEMA_VERSION);

					foreach (SoftPlcParameterValue val in softPlcParameterValues.Values)
					{
						// Write Parameter Values only if there are in AxisRefMaxIndexOffset or AxisGroupMaxIndexOffset else give message to strging.
						if ((((Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter)val.Parameter).Index - BaseIndex) < (GetMaxIndexOffset(DeviceType)))
						{
							lesControllerDevice.StoreParameterValueIntoCustomItem(writer, DeviceObjectGuid, BaseIndex, (Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter)val.Parameter, val);
						}
						else
						{
							InsertErrorMessageIndexOffsetOutOfRange(((Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter)val.Parameter).Index, ((Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter)val.Parameter).SubIndex, Severity.Error);
						}
					}

					writer.WriteEndElement();
					writer.Close();
					string data = new System.Text.ASCIIEncoding().GetString(stream.ToArray());

					// Write custom item in the device and not in using because ICustomeItem can't implements IDisposable because can't inherited from IDisposable.
					IMetaObject metaObj = null;
					try
					{
						metaObj = APEnvironment.ObjectMgr.GetObjectToModify(pHandle, DeviceObjectGuid);
						DeviceObject.IConnector connector = DevDescCustomItemsSoftPlcParameterDevice.GetSoftPlcParameterConnector((DeviceObject.IDeviceObject)metaObj.Object);

						if (connector != null)
						{
							// The first item with this name is removed, and the loop stops at once
							// because the collection has just changed. The new XML is then added
							// in its place.
							foreach (DeviceObject.ICustomItem item in connector.CustomItems)
							{
								if (item.Name == "LesParameterValues")
								{
									connector.CustomItems.Remove(item);
									break;
								}
							}

							((DeviceObject.ICustomItemList2)connector.CustomItems).Add(data, -1);
						}
					}
					finally
					{
						// IgnoreModifingInTabPage is true only while the object is committed. The
						// dirty stamp is cleared even when the write above failed.
						IgnoreModifingInTabPage = true;
						ClearDirtyCustomItemTransfer();

						if (metaObj != null)
						{
							// An editor is passed to SetObject only when exactly one editor is
							// open on the object; otherwise null is passed.
							IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObj);
							IEditor customEditor = null;
							if (editors.Length == 1)
							{
								customEditor = editors[0];
							}

							APEnvironment.ObjectMgr.SetObject(metaObj, true, customEditor);
						}

						IgnoreModifingInTabPage = false;
					}

					stream.Close();
					stream.Dispose();
				}  
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Removes the LesParameterValues custom item from the connector. The returns inside the
		/// try still run the finally block, so the object is always committed as modified and the
		/// dirty stamp cleared. This method has no catch, so exceptions reach the caller after the
		/// commit.
		/// </summary>
		public void DeleteLesParameterCustomItem()
		{
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				IMetaObject metaObj = null;

				try
				{
					metaObj = APEnvironment.ObjectMgr.GetObjectToModify(pHandle, DeviceObjectGuid);
					DeviceObject.IConnector connector = DevDescCustomItemsSoftPlcParameterDevice.GetSoftPlcParameterConnector((DeviceObject.IDeviceObject)metaObj.Object);

					if (connector != null)
					{
						foreach (DeviceObject.ICustomItem item in connector.CustomItems)
						{
							if (item.Name == "LesParameterValues")
							{
								connector.CustomItems.Remove(item);
								return;
							}
						}

						return;
					}
				}
				finally
				{
					IgnoreModifingInTabPage = true;
					ClearDirtyCustomItemTransfer();

					if (metaObj != null)
					{
						IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObj);
						IEditor customEditor = null;
						if (editors.Length == 1)
						{
							customEditor = editors[0];
						}

						APEnvironment.ObjectMgr.SetObject(metaObj, true, customEditor);
					}

					IgnoreModifingInTabPage = false;
				}
			}
		}

		/// <summary>
		/// Makes the device parameter set mirror a set of values, sorted by a key built from index
		/// and subindex. The values come from the online LES device when StoreInElreviaParameters
		/// is set, otherwise from memory. Parameters with a matching id are written, missing ones
		/// are added to the FAST motion section, and leftover parameters are removed.
		/// </summary>
		public void SynchronizeLesParameterWithElreviaParameters()
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					SortedList<uint, SoftPlcParameterValue> parameters = new SortedList<uint, SoftPlcParameterValue>();

					if (lesControllerDevice.StoreInElreviaParameters)
					{
						IMetaObject metaObjDevice = APEnvironment.ObjectMgr.GetObjectToRead(pHandle, this.DeviceObjectGuid);

						LanguageModel.ICompilerVersionManager7 cvm7 = (LanguageModel.ICompilerVersionManager7)ComponentManager.Singleton.TryGetSystemInstance<LanguageModel.ICompilerVersionManager>();

						if (cvm7 != null && cvm7.CompilerVersionGreaterEq(3, 5, 17, 40))
						{
							// Clear case: Blocker
							if (!APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(this.BaseIndex))
							{
								return;
							}
						}
						else
						{
							//Manage Case:
							// 1-18: SoftPlcLogic -> GenericMaster -> SoftPlcParameterDevice
							// 1-18: SoftPlcLogic -> EtherCATmaster -> EtherCATslave -> SoftPlcParameterDevice
							// Clear case: --

							// there are never more than three softplc parameters and two privalix etc. devices in one table
							// so this shouldn't be a problem
							while (metaObjDevice != null)
							{
								DeviceObject.IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(pHandle, metaObjDevice.ParentObjectGuid)?.Object as DeviceObject.IDeviceObject;
								if (devObj == null || devObj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
								{
									return;
								}

								if (devObj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
								{
									break;
								}

								metaObjDevice = devObj.MetaObject;
							}
						}

						List<Engineering.Parameter.Contracts.Model.IIndexParameter> myPossibleParameterList = GetAllMyParameters(lesControllerDevice);

						if (myPossibleParameterList == null)
						{
							return;
						}

						foreach (Engineering.Parameter.Contracts.Model.IIndexParameter p in myPossibleParameterList)
						{
							Engineering.Parameter.Contracts.Model.IParameterResult readResult = APEnvironment.EngineeringSystemProvider.IndexParameterManager.Read(p, Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Object);
							// Values are taken from the LES device's object data, not from this
							// class's dictionary.
							SoftPlcParameterValue par = new SoftPlcParameterValue(p, readResult.ParameterValue.Value);

							// Index in the upper 16 bits, subindex in the lower. For example,
							// index 0x5000 and subindex 3 give 0x50000003, so the sorted list
							// orders by index and then by subindex.
							uint key = (uint)((p.Index << 16) + p.SubIndex);

							try
							{
								// A duplicate key throws here and is swallowed, so the first value
								// for a key wins.
								parameters.Add(key, par);
							}
							catch
							{
							}
						}
					}
					else
					{
						foreach (SoftPlcParameterValue value in softPlcParameterValues.Values)
						{
							Engineering.Parameter.Contracts.Model.IIndexParameter iParam = (Engineering.Parameter.Contracts.Model.IIndexParameter)value.Parameter;
							uint key = (uint)((iParam.Index << 16) + iParam.SubIndex);

							try
							{
								parameters.Add(key, value);
							}
							catch
							{
							}
						}
					}

					IMetaObject metaObj = null;
					bool setObjectFlag = false;

					try
					{
						metaObj = APEnvironment.ObjectMgr.GetObjectToModify(pHandle, this.DeviceObjectGuid);
						DeviceObject.IDeviceObject devObj = (DeviceObject.IDeviceObject)metaObj.Object;
						DeviceObject.IParameterSet5 parameterSet = devObj.DeviceParameterSet as DeviceObject.IParameterSet5;

						// This return still runs the finally block, which commits with
						// setObjectFlag false.
						if (parameterSet == null)
						{
							return;
						}

						DeviceObject.IParameterSection2 fastMotionSection = GetFastMotionParameterSection(parameterSet);

						// The section is created only when there is something to add to it.
						if (fastMotionSection == null && parameters.Count > 0)
						{
							fastMotionSection = CreateFastMotionParameterSection(devObj, parameterSet);
						}

						// Every existing parameter starts in the cache. Each one matched below is
						// removed, so what remains at the end has no value and is deleted.
						Dictionary<long, DeviceObject.IParameter> parametersCache = new Dictionary<long, DeviceObject.IParameter>();

						foreach (DeviceObject.IParameter param in parameterSet)
						{
							parametersCache.Add(param.Id, param);
						}

						foreach (SoftPlcParameterValue p in parameters.Values)
						{
							Engineering.Parameter.Contracts.Model.IIndexParameter iParam = (Engineering.Parameter.Contracts.Model.IIndexParameter)p.Parameter;
							// The parameter id is built from the offset relative to BaseIndex, not
							// from the absolute index.
							long elreviaParameterId = lesControllerDevice.GetElreviaParId(iParam.Index - BaseIndex, iParam.SubIndex, 0);

							if (parametersCache.ContainsKey(elreviaParameterId))
							{
								parametersCache.Remove(elreviaParameterId);

								if (lesControllerDevice.WriteElreviaParameter(devObj, parameterSet,
													parameterSet.GetParameter(elreviaParameterId), iParam, p.Value, 0))
								{
									setObjectFlag = true;
								}
							}
							else
							{
								if (lesControllerDevice.AddAndWriteElreviaParameter(devObj, parameterSet, fastMotionSection,
													iParam, iParam.Index - BaseIndex, elreviaParameterId, p.Value) != null)
								{
									setObjectFlag = true;
								}
							}
						}

						// Remaining parameters in cache has to be deleted
						if (parametersCache.Count > 0)
						{
							// Deleting parameters is a change, so the object must be committed as
							// modified.
							setObjectFlag = true;
						}

						foreach (long k in parametersCache.Keys)
						{
							parameterSet.RemoveParameter(k);
						}
					}
					catch (Exception ex)
					{
						// A CannotModifyWhileComparingException is swallowed without a message;
						// all other errors are reported. The finally block still commits.
						if (!(ex is CannotModifyWhileComparingException))
						{
							APEnvironment.Engine.MessageService.Error(ex.Message);
						}
					}
					finally
					{
						IgnoreModifingInTabPage = true;

						if (metaObj != null)
						{
							IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObj);
							IEditor customEditor = null;
							if (editors.Length == 1)
							{
								customEditor = editors[0];
							}

							APEnvironment.ObjectMgr.SetObject(metaObj, setObjectFlag, customEditor);
						}

						IgnoreModifingInTabPage = false;
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Writes one value into the device parameter set, adding the parameter to the FAST motion
		/// section when it is absent. Offsets at or above the type's maximum go to the out-of-range
		/// handler instead. The object is committed as modified only if the write or add reports a
		/// change.
		/// </summary>
		private void StoreLesParameterIntoElreViaParameter(Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter indexParameter, object value)
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

					IMetaObject metaObj = null;
					bool objSetFlag = false;

					try
					{
						metaObj = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, DeviceObjectGuid);
						DeviceObject.IDeviceObject devObj = (DeviceObject.IDeviceObject)metaObj.Object;
						DeviceObject.IParameterSet5 parameterSet = devObj.DeviceParameterSet as DeviceObject.IParameterSet5;

						if (parameterSet != null)
						{
							DeviceObject.IParameterSection2 fastMotionSection = GetFastMotionParameterSection(parameterSet);

							// The section is created before the range check, so it is added even
							// when the value turns out to be out of range.
							if (fastMotionSection == null)
							{
								fastMotionSection = CreateFastMotionParameterSection(devObj, parameterSet);
							}

							int idxOffset = indexParameter.Index - BaseIndex;

							if (idxOffset < GetMaxIndexOffset(DeviceType))
							{
								long elreviaParameterId = lesControllerDevice.GetElreviaParId(idxOffset, indexParameter.SubIndex, 0);

								if (parameterSet.Contains(elreviaParameterId))
								{
									objSetFlag = lesControllerDevice.WriteElreviaParameter(devObj, parameterSet, parameterSet.GetParameter(elreviaParameterId), indexParameter, value, 0);
								}
								else
								{
									if (lesControllerDevice.AddAndWriteElreviaParameter(devObj, parameterSet, fastMotionSection,
											indexParameter, indexParameter.Index - BaseIndex, elreviaParameterId, value) != null)
									{
										objSetFlag = true;
									}
								}
							}
							else
							{
								InsertErrorMessageIndexOffsetOutOfRange(indexParameter.Index, indexParameter.SubIndex, Severity.Error);
							}
						}
					}
					catch (Exception ex)
					{
						if (!(ex is CannotModifyWhileComparingException))
						{
							APEnvironment.Engine.MessageService.Error(ex.Message);
						}
					}
					finally
					{
						IgnoreModifingInTabPage = true;
						if (metaObj != null)
						{
							IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObj);
							IEditor customEditor = null;
							if (editors.Length == 1)
							{
								customEditor = editors[0];
							}

							APEnvironment.ObjectMgr.SetObject(metaObj, objSetFlag, customEditor);
						}

						IgnoreModifingInTabPage = false;
					}
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Finds the top-level section by its exact name; null means it does not exist yet.
		/// </summary>
		private static DeviceObject.IParameterSection2 GetFastMotionParameterSection(DeviceObject.IParameterSet5 parameterSet)
		{
			foreach (DeviceObject.IParameterSection2 section in parameterSet.GetTopLevelSections())
			{
				if (section.Name == SECTION_NAME_FASTMOTOPN_PARAMETERS)
				{
					return section;
				}
			}

			return null;
		}

		/// <summary>
		/// Pushes the custom item values into the online LES device. A parameter is written only
		/// when the LES device's object value differs, and parameters the LES device does not know
		/// are skipped. A failure on one parameter is logged as a LES message and the loop goes on.
		/// </summary>
		public void LoadLesParameterFromCustomItemIntoLesDevice()
		{
			Model.Device.IDevice device = lesControllerDevice.GetDeviceFromLes();

			if (device == null)
			{
				return;
			}

			if (!parameterValuesLoaded)
			{
				LoadLesParameterFromCustomItem();
			}

			Engineering.Parameter.Contracts.Services.IIndexParameterManager iPManager = APEnvironment.EngineeringSystemProvider.IndexParameterManager;

			foreach (SoftPlcParameterValue val in GetAllSoftPlcParameterValues())
			{
				Engineering.Parameter.Contracts.Model.IIndexParameter iPCustomItem = val.Parameter as Engineering.Parameter.Contracts.Model.IIndexParameter;
				Engineering.Parameter.Contracts.Model.IIndexParameter iPOnlineDevice = iPManager.GetIndexParameter(device, iPCustomItem.Index, iPCustomItem.SubIndex);

				if (iPOnlineDevice != null)
				{
					Engineering.Parameter.Contracts.Model.IParameterValue customItemPV = iPManager.CreateParameterValue(iPOnlineDevice, val.Value, null);
					Engineering.Parameter.Contracts.Model.IParameterResult readResult = iPManager.Read(iPOnlineDevice, Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Object);

					try
					{
						if (readResult.ParameterValue.Compare(customItemPV) != 0)
						{
							iPManager.Write(customItemPV, Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Object);
						}
					}
					catch (Exception exc)
					{
						IMessage mex = APEnvironment.LanrovelLesAdapter.CreateLesMessage(String.Format(Plugin.Properties.Resources.StoringParameterCompare, iPCustomItem.Index, iPCustomItem.SubIndex, exc.Message), Severity.Error, deviceObjectGuid);
						APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, mex);
					}
				}
			}
		}

		public void ReloadLoadLesParameter()
		{
			softPlcParameterValues.Clear();

			if (lesControllerDevice.StoreInElreviaParameters)
			{
				LoadLesParameterFromElreviaParameter();
			}
			else
			{
				if (lesControllerDevice.SupportsSavingParValuesInCustomItems)
				{
					LoadLesParameterFromCustomItem();
				}
			}
		}

		/// <summary>
		/// Returns false on error or when the guid is not a device. With no primary project it
		/// returns true and loads nothing. A missing custom item still marks the device as loaded,
		/// with whatever values the dictionary holds.
		/// </summary>
		private bool LoadLesParameterFromCustomItem()
		{
			try
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					DeviceObject.IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(pHandle, DeviceObjectGuid).Object as DeviceObject.IDeviceObject;

					if (devObj == null)
					{
						return false;
					}

					DeviceObject.ICustomItem item = DevDescCustomItemsSoftPlcParameterDevice.GetCustomItemParameterSetValues(devObj);
					if (item != null)
					{
						// The item text is encoded as ASCII bytes, the same encoding
						// SaveLesParameterIntoCustomItem used to produce it.
						System.IO.MemoryStream stream = new System.IO.MemoryStream(new System.Text.ASCIIEncoding().GetBytes(item.Data));
						stream.Flush();
						stream.Position = 0;

						ReadParameterValuesFromXmlStream(stream);
					}

					parameterValuesLoaded = true;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads P elements, whose attributes I, S and T give the index offset, subindex and
		/// TypeCode, each followed by a V element holding the value text. The absolute index is
		/// offset plus BaseIndex. Values are added, not replaced, so an id already present throws;
		/// reading then stops with false, and the values added before it stay.
		/// </summary>
		private bool ReadParameterValuesFromXmlStream(System.IO.Stream readStream)
		{
			try
			{
				System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(readStream);
				// With no resolver, external resources named in the XML are not fetched.
				reader.XmlResolver = null;
				bool stopReading = false;
				int currParamIndex = -1;
				int currParamSubIndex = -1;
				TypeCode currTypeCode = TypeCode.Empty;

				while (!stopReading && reader.Read())
				{
					switch (reader.NodeType)
					{
						case System.Xml.XmlNodeType.Element:
							switch (reader.Name)
							{
								case "P":
									string attrValue = reader.GetAttribute("I");
									if (attrValue != null)
									{
										currParamIndex = Int32.Parse(attrValue);
										currParamSubIndex = Int32.Parse(reader.GetAttribute("S"));
									}
									currTypeCode = (TypeCode)Int32.Parse(reader.GetAttribute("T"));
									break;

								case "V":
									int maxIndex = GetMaxIndexOffset(DeviceType);
									int index = currParamIndex + BaseIndex;

									// Offsets at or above the type's maximum are reported as
									// warnings and not stored.
									if (currParamIndex < maxIndex)
									{
										bool errorOccured = false;

										string stringval = reader.ReadString();

										object val = lesControllerDevice.GetConvertedValueFromString(stringval, currTypeCode, out errorOccured);
										if (errorOccured)
										{
											//wrong datatype from lenzedevicelibrary file
											IMessage mex = APEnvironment.LanrovelLesAdapter.CreateLesMessage(String.Format(Plugin.Properties.Resources.StoringValueDataTypeError, String.Format("0x{0:X4}:{1}", index, currParamSubIndex), stringval, currTypeCode.ToString()), Severity.Error, deviceObjectGuid);
											APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, mex);

											SoftPlcParameterId idx = new SoftPlcParameterId(index, currParamSubIndex);
											// A value with a wrong data type is still kept after
											// it is reported, unlike in
											// LoadLesParameterFromElreviaParameter, where it is
											// dropped.
											softPlcParameterValues.Add(idx.IdString, new SoftPlcParameterValue(new SoftPlcParameterIndex(index, currParamSubIndex), val));
										}
										else
										{
											if (val == null)
											{
												IMessage mex = APEnvironment.LanrovelLesAdapter.CreateLesMessage(String.Format(Plugin.Properties.Resources.StoringValueNotRead, index, currParamSubIndex), Severity.Error, deviceObjectGuid);
												APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, mex);
											}
											else
											{
												SoftPlcParameterId idx = new SoftPlcParameterId(index, currParamSubIndex);
												softPlcParameterValues.Add(idx.IdString, new SoftPlcParameterValue(new SoftPlcParameterIndex(index, currParamSubIndex), val));
											}
										}
									}
									else
									{
										InsertErrorMessageIndexOffsetOutOfRange(index, currParamSubIndex, Severity.Warning);
									}
									break;

								default:
									// continue here goes on to the next read of the while loop,
									// the same as break for the switch.
									continue;
							}
							break;

						case System.Xml.XmlNodeType.EndElement:
							if (reader.Name == "LesParameterValues")
							{
								stopReading = true;
							}
							break;

						default:
							continue;
					}
				}
				reader.Close();
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Pushes the values loaded from the device parameter set into the online LES device,
		/// writing only where the LES device's object value differs. Nothing is pushed when there
		/// is no LES device, or when the device manager does not count BaseIndex as a soft PLC
		/// parameter. Errors on single parameters are logged as LES messages.
		/// </summary>
		public void LoadLesParameterFromElreviaParameterIntoLesDevice()
		{
			if (lesControllerDevice.GetDeviceFromLes() == null)
			{
				return;
			}

			if (!parameterValuesLoaded)
			{
				LoadLesParameterFromElreviaParameter();
			}

			Engineering.Parameter.Contracts.Services.IIndexParameterManager iPManager = APEnvironment.EngineeringSystemProvider.IndexParameterManager;

			if (!APEnvironment.LanrovelParameter.SoftPlcParamDeviceManager.IsSoftPlcParameter(BaseIndex))
			{
				return;
			}

			foreach (Engineering.Parameter.Contracts.Model.IParameterValue val in this.GetAllSoftPlcParameterValues())
			{
				Engineering.Parameter.Contracts.Model.IIndexParameter iPElreviaParam = val.Parameter as Engineering.Parameter.Contracts.Model.IIndexParameter;
				Engineering.Parameter.Contracts.Model.IIndexParameter iPOnlineDevice = iPManager.GetIndexParameter(lesControllerDevice.GetDeviceFromLes(), iPElreviaParam.Index, iPElreviaParam.SubIndex);

				if (iPOnlineDevice != null)
				{
					Engineering.Parameter.Contracts.Model.IParameterValue elreviaParamPV = iPManager.CreateParameterValue(iPOnlineDevice, val.Value, null);
					Engineering.Parameter.Contracts.Model.IParameterResult readResult = APEnvironment.EngineeringSystemProvider.IndexParameterManager.Read(iPOnlineDevice, Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Object);
					
					try
					{
						if (readResult.ParameterValue.Compare(elreviaParamPV) != 0)
						{
							iPManager.Write(elreviaParamPV, Engineering.Parameter.Contracts.Model.ParameterValueDataSource.Object);
						}
					}
					catch (Exception exc)
					{
						IMessage mex = APEnvironment.LanrovelLesAdapter.CreateLesMessage(String.Format(Plugin.Properties.Resources.StoringParameterCompare, iPElreviaParam.Index, iPElreviaParam.SubIndex, exc.Message), Severity.Error, deviceObjectGuid);
						APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, mex);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the dictionary from the device parameter set. The controller turns each
		/// parameter id back into an index offset and subindex, and the absolute index is the
		/// offset plus BaseIndex. An exception, for example from a duplicate id string, ends the
		/// loop, keeps the values gathered so far and leaves parameterValuesLoaded unchanged.
		/// </summary>
		public void LoadLesParameterFromElreviaParameter()
		{
			this.softPlcParameterValues.Clear();
			int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			try
			{
				DeviceObject.IDeviceObject devObj = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(pHandle, this.deviceObjectGuid).Object;
				DeviceObject.IParameterSet5 parameterSet = devObj.DeviceParameterSet as DeviceObject.IParameterSet5;
			   
				if (parameterSet != null)
				{
					foreach (DeviceObject.IParameter parameter in parameterSet)
					{
						int indexOffset = ((PlcDesigner.LESAdapter.Contracts.ILesDevice)lesControllerDevice).GetIndexOrCodeFromElreviaParId(parameter.Id);
						int index = indexOffset + this.BaseIndex;
						int subIndex = ((PlcDesigner.LESAdapter.Contracts.ILesDevice)lesControllerDevice).GetSubIndexOrSubCodeFromElreviaParId(parameter.Id);
						int maxIndexOffset = GetMaxIndexOffset(DeviceType);

						// For AxisRef only offset 0 passes, for AxisGroup offsets 0 to 3; every
						// other offset is reported as a warning and skipped.
						if (indexOffset < maxIndexOffset)
						{
                            bool wrongDataType = false;
							SoftPlcParameterId spid = new SoftPlcParameterId(index, subIndex);
							object v = ((PlcDesigner.LESAdapter.Contracts.ILesDevice)lesControllerDevice).GetConvertedValueFromElreviaParameter(parameter.Value, parameter.BaseType, null, out wrongDataType);
							if (wrongDataType)
							{
								//wrong datatype from lenzedevicelibrary file
								IMessage mex = APEnvironment.LanrovelLesAdapter.CreateLesMessage(String.Format(Plugin.Properties.Resources.StoringValueDataTypeErrorPleaseSave, String.Format("0x{0:X4}:{1}", index, subIndex), parameter.Value, parameter.BaseType), Severity.Error, deviceObjectGuid);
								APEnvironment.MessageStorage.AddMessage(APEnvironment.LanrovelLesAdapter.LesMessageCategory, mex);
							}
							else
							{
								softPlcParameterValues.Add(spid.IdString, new SoftPlcParameterValue(new SoftPlcParameterIndex(index, subIndex), v));
							}
						}
						else
						{
							// Invalid Index is configured in this project.
							InsertErrorMessageIndexOffsetOutOfRange(index, subIndex, Severity.Warning);
						}
					}

					// Set only when a parameter set exists, so a device without one is loaded
					// again on the next request.
					parameterValuesLoaded = true;
				}
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Unsaved changes exist when the last change stamp differs from the stamp recorded at the
		/// last custom item transfer.
		/// </summary>
		public bool IsDirtyCustomItemTransfer { get { return oldTimeStampCustomItemTransfer != newTimeStampLesParameter ? true : false; } }

		public long TimeStampLesParameter { get { return this.newTimeStampLesParameter; } }
		
		public void SetDirtyLesParameter()
		{ 
			// The new stamp is always later than the last transfer stamp, even if the clock goes
			// backwards. For example, with the old stamp at 100 and now at 90, the new stamp is
			// 101, which differs from 100, so the state counts as dirty.
			long now = System.DateTime.UtcNow.Ticks;
			newTimeStampLesParameter = now > oldTimeStampCustomItemTransfer ? now : oldTimeStampCustomItemTransfer + 1;
		}

		public void ClearDirtyCustomItemTransfer()
		{ 
			// Marks the current changes as transferred; the next SetDirtyLesParameter makes the
			// state dirty again.
			oldTimeStampCustomItemTransfer = newTimeStampLesParameter;
		}
		#endregion

		#region Private and public methods
		private void InsertErrorMessageIndexOffsetOutOfRange(int index, int subIndex, Severity severity)
		{
		}

		/// <summary>
		/// Returns hte max index offset for this device.
		/// </summary>
		/// <param name="axisType"></param>
		/// <returns></returns>
		internal static int GetMaxIndexOffset(DeviceTypeDef axisType)
		{
			switch (axisType)
			{
				case DeviceTypeDef.AxisRef:
					return SoftplcParameterAxisrefIndexCountForOneEntry;
				case DeviceTypeDef.AxisGroup:
					return SoftplcParameterAxisgroupIndexCountForOneEntry;
				default:
					return NO_HELP_OFFSET;
			}
		}

		/// <summary>
		/// Writes a text dump with a header, the in-memory values, and, when the parameter set is
		/// the store, the stored parameters under their rebuilt absolute ids. Calling
		/// GetAllSoftPlcParameterValues may load the values first.
		/// </summary>
		public void Dump(System.IO.StreamWriter writer)
		{
			writer.WriteLine("Instance-Name: " + GetDeviceName() + " \tAxis type: " + DeviceType.ToString() + " \tBase index: " + BaseIndex.ToString());
			writer.WriteLine();
			writer.WriteLine("SoftPlcParameterValue");
			writer.WriteLine("---------------------");

			foreach (SoftPlcParameterValue item in this.GetAllSoftPlcParameterValues())
			{
				writer.WriteLine("I{0} = {1}  ", item.Parameter.Id.IdString, item.Value.ToString());
			}

			writer.WriteLine();

			if (lesControllerDevice.StoreInElreviaParameters)
			{
				writer.WriteLine("ElreviaParameters");
				writer.WriteLine("---------------------");
				int pHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				try
				{
					DeviceObject.IDeviceObject devObj = (DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(pHandle, deviceObjectGuid).Object;
					DeviceObject.IParameterSet5 parameterSet = devObj.DeviceParameterSet as DeviceObject.IParameterSet5;

					if (parameterSet != null)
					{
                        foreach (DeviceObject.IParameter parameter in parameterSet)
                        {
                            int index = lesControllerDevice.GetIndexOrCodeFromElreviaParId(parameter.Id) + this.BaseIndex;
                            int subIndex = lesControllerDevice.GetSubIndexOrSubCodeFromElreviaParId(parameter.Id);
                            SoftPlcParameterId spid = new SoftPlcParameterId(index, subIndex);
                            writer.WriteLine("I{0} = {1}  ", spid.IdString, parameter.Value);
                        }
					}
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
		}
		#endregion

		#region Private fields
		public const string XML_ELEMENT_SOFTPLC_PARAM_DEVICE = "SoftPlcParamDevice";
		private const string XML_ATTR_AXISREF_INDEX = "Index";
		private const string XML_ATTR_AXISREF_DEVICE_TYPE = "DeviceType";
		private const string XML_ATTR_AXISREF_GUID = "Guid";

		private const string XML_ELEMENT_HELPOFFSET = "HelpOffset";
		private const string XML_ATTR_HELPOFFSET_EXISTS = "HasHelpOffsets";
		private const string XML_ATTR_HELPOFFSET_INDEX_OFFSET = "IndexOffset";
		private const string XML_ATTR_HELPOFFSET_OFFSET = "Offset";

		/// <summary>
		/// These counts are used by GetMaxIndexOffset for the store range checks.
		/// MaxCountParameters takes its counts from the device manager instead.
		/// </summary>
		private const int SoftplcParameterAxisrefIndexCountForOneEntry = 1;
		private const int SoftplcParameterAxisgroupIndexCountForOneEntry = 4;

		private const int DefaultParameterSet = 0;
		private const string SECTION_NAME_FASTMOTOPN_PARAMETERS = "FAST motion parameters";

		protected Guid deviceObjectGuid;
		protected DevDescCustomItemsSoftPlcParameterDevice devDescCustomItems;
		private PlcDesigner.LESAdapter.Contracts.ILesControllerDevice lesControllerDevice;
		/// <summary>
		/// Keyed by index offset from BaseIndex, not by absolute index.
		/// </summary>
		private Dictionary<int, PairIndexOffsetHelpOffset> helpOffsets = new Dictionary<int, PairIndexOffsetHelpOffset>();
		/// <summary>
		/// Keyed by the IdString of the absolute index and subindex; every loader, setter and
		/// lookup in this class uses that same key.
		/// </summary>
		private Dictionary<string, SoftPlcParameterValue> softPlcParameterValues = new Dictionary<string, SoftPlcParameterValue>();
		/// <summary>
		/// Gates the lazy load in GetAllSoftPlcParameterValues and allows
		/// SaveLesParameterIntoCustomItem to write.
		/// </summary>
		private bool parameterValuesLoaded = false;
		/// <summary>
		/// Together with newTimeStampLesParameter, forms the dirty check: the state is dirty while
		/// the two differ.
		/// </summary>
		protected long oldTimeStampCustomItemTransfer = 0;
		protected long newTimeStampLesParameter = 0;
		#endregion

		#region PairIndexOffsetHelpOffset
		/// <summary>
		/// Maps an index offset from BaseIndex to its help offset; SetHelpOffsets and
		/// ReadFromAuxillaryFile key the map by IndexOffset.
		/// </summary>
		public class PairIndexOffsetHelpOffset
		{
			public PairIndexOffsetHelpOffset(ushort indexOffset, int helpOffset)
			{
				IndexOffset = indexOffset;
				HelpOffset = helpOffset;
			}

			public ushort IndexOffset { get; set; }
			public int HelpOffset { get; set; }
		}		
		#endregion

		#region CopiedSoftPlcParameterDeviceData
		/// <summary>
		/// Holds copied values whose indices are offsets from the source BaseIndex, with the source
		/// type and base kept alongside.
		/// </summary>
		public class CopiedSoftPlcParameterDeviceData
		{
			public DeviceTypeDef DeviceType { get; set; }
			public int BaseIndex { get; set; }
			public List<SoftPlcParameterValue> SoftPlcParameterValues = new List<SoftPlcParameterValue>();
		}

		/// <summary>
		/// Special respresentation for copy and paste. 
		/// 
		/// </summary>
		public class PasteData
		{
			/// <summary>
			/// Both guids default to empty until the constructor sets them.
			/// </summary>
			public Guid GuidSource = Guid.Empty;
			public Guid GuidTarget = Guid.Empty;

			public PasteData(Guid guidSource, Guid guidTarget)
			{
				this.GuidSource = guidSource;
				this.GuidTarget = guidTarget;
			}
		}
		#endregion

		#region DeviceTypeDef
		/// <summary>
		/// The numeric values are what StoreToConfigAuxillaryFile writes and ReadFromAuxillaryFile
		/// casts back.
		/// </summary>
		public enum DeviceTypeDef
		{
			AxisRef = 0x00,
			AxisGroup = 0x01
		}
		#endregion

	}
}
