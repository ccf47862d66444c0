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
    /// <summary><c>RemoteAlarmGroup</c></summary> 
    // ***********************************************************************
    [TypeGuid("{9295EA9E-AAF8-4AEB-BA98-53C133FA211D}")]
    [StorageVersion("3.5.16.0")]
    public class RemoteAlarmGroup : GenericObject2, IRemoteAlarmGroup
    {
        /// <summary>
        /// The count is taken as reported by the data source and is not validated, so zero or
        /// negative values are stored unchanged.
        /// </summary>
        [DefaultSerialization("CountAlarms")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private int _nCountAlarms = 0;
        /// <summary>
        /// Stored under "AlarmGroupName"; the key must stay stable for stored projects to load.
        /// </summary>
        [DefaultSerialization("AlarmGroupName")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stName = string.Empty;

		#region CONSTRUCTOR
		public RemoteAlarmGroup()
        {
        }

        public RemoteAlarmGroup(string stName, int nCountAlarms)
        {
            _stName = stName;
            _nCountAlarms = nCountAlarms;
		}
        #endregion

        #region IRemoteAlarmGroup Members

        /// <summary>
        /// Gets or sets the remote alarm group's name.
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// Gets or sets the remote alarm count as displayed on configuration interface.
        /// </summary>
        public int CountAlarms
        {
            get { return _nCountAlarms; }
            set { _nCountAlarms = value; }
        }

        #endregion
    }
}
