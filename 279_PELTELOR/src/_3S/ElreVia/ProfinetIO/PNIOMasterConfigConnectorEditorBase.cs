/*
 * Shared base for the PROFINET connector editors. It holds the project handle and object GUID
 * taken from the connector by Init, and looks up the PROFINET configuration for them.
 * GetHiddenParams reads a safety configuration from the custom data of a mapped device and stores
 * its parameter IDs, which the filter from GetParameterFilter then hides. ConnectorId and
 * ConnectorEditorFrame must be set before GetHiddenParams or SaveData can do anything. The _reload
 * flag, set by derived editors while they reload, keeps SaveData from saving during that time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using _3S.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
// The safety connector's configuration XML classes are the EtherCAT editor's (035).
using SafetyConfig = PELTELOR.ElreVia.Ethercat.SafetyConfig;
using SafetyConfigParameter = PELTELOR.ElreVia.Ethercat.SafetyConfigParameter;
using MappingParameter = PELTELOR.ElreVia.Ethercat.MappingParameter;
using Component = PELTELOR.ElreVia.Ethercat.Component;
using Section = PELTELOR.ElreVia.Ethercat.Section;

namespace _3S.ElreVia.ProfinetIO
{
	class PNIOMasterConfigConnectorEditorBase
	{
		#region HideAndLock
		private int _ConnectorId = 0;
		private IConnectorEditorFrame _ParentFrame = null;
		private List<Int32> _hiddenParams = null;

		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}
		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set
			{
				// Assigning null leaves the current frame in place, so this setter cannot clear
				// the frame.
				if(value == null) return;
				_ParentFrame = value;
			}
		}

		/// <summary>
		/// Add an implementation that returns false to enable the embedded parameter editor (e.g. don't hide the editor).
		/// </summary>
		public virtual Boolean HideGenericEditor
		{
			get { return true; }
		}

		/// <summary>
		/// Add an optional implementation for INotifyParameterChange
		/// </summary>
		/// <returns></returns>
		public virtual HideParameterDelegate GetParameterFilter() 
		{ return new HideParameterDelegate(CheckHide); }

		private bool CheckHide(Int32 paramID, String[] componentPath)
		{
			// Until GetHiddenParams finds a safety configuration, no parameter is hidden.
			if(_hiddenParams != null)
				return _hiddenParams.Contains(paramID);
			return false;
		}

		protected void GetHiddenParams()
		{
            // Hide the parameters listed in the safety configuration
            SafetyConfig safetyDBConfig = null;
            try
            {
                safetyDBConfig = this.GetSafetyConfig();
            }
            catch(System.Exception)
            {
                // no need 
            }
            // If no configuration is found or reading it fails, _hiddenParams keeps its earlier
            // list, so parameters hidden by a previous call stay hidden.
            if (safetyDBConfig != null)
			{
				if (safetyDBConfig.DeviceParameters != null)
				{
					_hiddenParams = new List<Int32>();
					foreach (SafetyConfigParameter parameter in safetyDBConfig.DeviceParameters)
					{
						_hiddenParams.Add(parameter.ParamID);
					}

				}

			}
		}

		/// <summary>
		/// Only a physical logical device is searched. The first mapped entry with a non-empty GUID
		/// that resolves to a device object has its DeviceInfo.Custom string deserialized, and that
		/// result is returned even if the cast to SafetyConfig gives null. A missing frame or
		/// malformed XML throws, and GetHiddenParams catches it.
		/// </summary>
		private SafetyConfig GetSafetyConfig()
		{
			IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
			if (con != null)
			{
				IDeviceObject device = con.GetDeviceObject() as IDeviceObject;
				if (device is ILogicalDevice && (device as ILogicalDevice).IsPhysical)
				{
					ILogicalDevice ldevice = device as ILogicalDevice;
					foreach (IMappedDevice mappedDevice in ldevice.MappedDevices)
					{
						if (mappedDevice.IsMapped)
						{
							Guid deviceGuid = mappedDevice.GetMappedDevice;
							if (deviceGuid != Guid.Empty)
							{
								Int32 projectHandle = device.MetaObject.ProjectHandle;
								IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceGuid).Object as IDeviceObject;

								if (deviceObject != null)
								{
									String customData = deviceObject.DeviceInfo.Custom;
									XmlSerializer serializer = new XmlSerializer(typeof(SafetyConfig));
									XmlReaderSettings settings = new XmlReaderSettings();
									// DTDs are rejected and no external resources are resolved
									// while reading the custom data.
									settings.DtdProcessing = DtdProcessing.Prohibit;
									settings.XmlResolver = null;
									using (XmlReader reader = XmlReader.Create(new StringReader(customData), settings))
									{
										SafetyConfig config = serializer.Deserialize(reader) as SafetyConfig;
										return config;
									}
								}
							}
						}
					}
				}
			}
			return null;
		}
		#endregion

		public PNIOMasterConfigConnectorEditorBase() { }

		internal int projectHandle;
		internal void Init(IConnector con)
		{
			IMetaObject meta = null;
			if (con is IExplicitConnector)
			{
				IExplicitConnector ec = con as IExplicitConnector;
				meta = ec.MetaObject;
			}
			else
			{
				IDeviceObject device = con.GetDeviceObject();
				meta = device.MetaObject;
			}
			projectHandle = meta.ProjectHandle;
			objectGuid = meta.ObjectGuid;
		}

		/// <summary>
		/// Depends on projectHandle and objectGuid, so Init must have run first.
		/// </summary>
		internal PNIOConfig GetPNConfig()
		{
			return APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, objectGuid);
		}
		internal Guid objectGuid = Guid.Empty;

		protected bool _reload = false;
		internal void SaveData(Control sender)
		{
			// Skipped while a reload is in progress, so page updates made by Reload don't trigger
			// a save of the whole editor.
			if(_reload || ConnectorEditorFrame == null || ConnectorEditorFrame.Editor == null)
				return;
			
			// this triggers the save of all controls in the editor frame
			ConnectorEditorFrame.Editor.Save(true);
		}
	} // end class PNIOMasterConfigConnectorEditorBase
}
