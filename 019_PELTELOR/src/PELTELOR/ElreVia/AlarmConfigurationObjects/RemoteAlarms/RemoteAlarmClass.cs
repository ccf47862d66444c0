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
    /// <summary><c>RemoteAlarmClass</c></summary> 
    // ***********************************************************************
    [TypeGuid("{A00ACA5A-48A3-4BA1-979E-5A504630DB15}")]
    [StorageVersion("3.5.16.0")]
    public class RemoteAlarmClass : GenericObject2, IRemoteAlarmClass
    {
        /// <summary>
        /// Stored under "AlarmClassName"; the key, not the field name, is what stored projects
        /// depend on.
        /// </summary>
        [DefaultSerialization("AlarmClassName")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stName = string.Empty;
        /// <summary>
        /// Empty until the class is mapped to a local alarm class; the factory import never sets
        /// it.
        /// </summary>
        [DefaultSerialization("MappedLocalAlarmClass")]
        [StorageVersion("3.5.16.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private string _stMappedLocalAlarmClass = string.Empty;

		#region CONSTRUCTOR
		public RemoteAlarmClass()
        {
        }

        public RemoteAlarmClass(string stName)
        {
            _stName = stName;
        }

        /// <summary>
        /// Chains to the name constructor, so the name is set before the mapping.
        /// </summary>
        public RemoteAlarmClass(string stName, string stMappedLocalAlarmClass):
            this(stName)
        {
            this._stMappedLocalAlarmClass = stMappedLocalAlarmClass;
        }
		#endregion

		#region IRemoteAlarmClass Members

		/// <summary>
		/// Gets or sets the remote alarm class's name.
		/// </summary>
		public string Name
        {
            get { return _stName; }
            set { _stName = value; }
        }

        /// <summary>
        /// Gets or sets the mapped local alarm class's name.
        /// </summary>
        public string MappedLocalAlarmClass
        {
            get { return _stMappedLocalAlarmClass; }
            set { _stMappedLocalAlarmClass = value; }
        }

        #endregion
    }
}
