/*
 * Holds one remote device: the name under which it is stored ("PlcName") and the alarm
 * configuration read from that device. Both fields are persisted and shallowly duplicated, and the
 * properties read and write them with no checks.
 */
using System;
using System.Windows.Forms;

//Attention: Changes in this file with impact on the storage mechanism have to increase the Storage Version.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    // ***********************************************************************
    /// <summary><c>RemoteDevice</c></summary> 
    // ***********************************************************************
    [TypeGuid("{2F1FBA69-B3D6-4E71-85F7-78E07F72D62A}")]
    [StorageVersion("3.5.16.0")]
    public class RemoteDevice : GenericObject2, IRemoteDevice
    {
        /// <summary>
        /// Persisted under the key "PlcName"; the factory fills it with the data source object's
        /// name.
        /// </summary>
        [DefaultSerialization("PlcName")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stName = string.Empty;
        /// <summary>
        /// Starts as an empty configuration, with zero counts, empty strings and empty lists, so a
        /// device built without one still exposes a usable configuration.
        /// </summary>
        [DefaultSerialization("AlarmConfiguration")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private IRemoteAlarmConfiguration _alarmConfiguration = new RemoteAlarmConfiguration();

		#region CONSTRUCTOR
		public RemoteDevice()
        {
        }

        public RemoteDevice(string stName)
        {
            _stName = stName;
        }

        /// <summary>
        /// Stores the passed configuration reference as given and replaces the default instance; a
        /// null argument leaves AlarmConfiguration null.
        /// </summary>
        public RemoteDevice(string stName, IRemoteAlarmConfiguration alarmConfiguration)
        {
            _stName = stName;
            _alarmConfiguration = alarmConfiguration;
        }

        #endregion

        #region IRemoteDevice Members

        /// <summary>
        /// Gets or sets the remote device's name.
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// A value of a IRemoteAlarmConfiguration stored in the IRemoteDevice.
        /// </summary>
        public IRemoteAlarmConfiguration AlarmConfiguration
        {
            get { return _alarmConfiguration; }
            set { _alarmConfiguration = value; }
        }

        #endregion
    }
}
