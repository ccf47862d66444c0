/*
 * Finds which information models are pre-installed on a device, and when, by reading that device's
 * target settings. ListOfPreInstalledModelsOnDevice resolves the device that owns the given object
 * and fetches its target settings by device identification. It then turns each setting in the
 * opcuaserver informationmodels subsection into a model id with a UTC time stamp. The class is a
 * singleton reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.OpcUaDataModel.Infrastructure
{
	internal class TargetSettingsAccessService
	{
		internal static TargetSettingsAccessService Instance { get; } = new TargetSettingsAccessService();

		internal IEnumerable<WellKnownModelId> ListOfPreInstalledModelsOnDevice(int projectHandle, Guid deviceChild)
		{
			var targetSettings = TargetSettingsFor(projectHandle, deviceChild);

			// A null anywhere along this chain gives an empty result instead of a model list.
			var dataModelInstallerSection = targetSettings?.Sections["opcuaserver"]?.SubSections["informationmodels"];
			if (dataModelInstallerSection is null)
				return Array.Empty<WellKnownModelId>();

			var preInstalledModels = new List<WellKnownModelId>();
			var defaultVal = DateTime.MinValue.ToString();
			foreach (ITargetSetting preInstalledModel in dataModelInstallerSection.Settings)
			{
				// Time Stamp
				var val = targetSettings.GetStringValue($@"opcuaserver\informationmodels\{preInstalledModel.Name}", defaultVal);

				DateTime timeStamp;
				// A value that fails to parse falls back to DateTime.MinValue, and parsed values
				// are converted to UTC, so one bad entry does not stop the loop.
				try
				{
					timeStamp = DateTime.Parse(val, CultureInfo.InvariantCulture).ToUniversalTime();
				}
				catch
				{
					timeStamp = DateTime.MinValue;
				}
				var model = new WellKnownModelId(preInstalledModel.Name, timeStamp);
				preInstalledModels.Add(model);
			}

			return preInstalledModels;
		}
		
		private ITargetSettings TargetSettingsFor(int projectHandle, Guid deviceChild)
		{
			// The device is whichever IDeviceObject owns the given child object.
			var owningObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, deviceChild, typeof(IDeviceObject));
			return GetTargetSettings(owningObject);
		}
  
        private TargetSettingsAccessService()
        { }

		private ITargetSettings GetTargetSettings(IMetaObjectStub deviceMos)
		{
			var deviceObject = APEnvironment
				.ObjectMgr.GetObjectToRead(deviceMos.ProjectHandle, deviceMos.ObjectGuid)?.Object as IDeviceObject;
			// If the object read is not a device, deviceObject is null and a null identification
			// is passed to the lookup.
			return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject?.DeviceIdentification);
		}
	}
}
