/*
 * Provides one shared storage object, created on first request, whose dictionary maps string keys
 * to alarm instance data.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{139FEFA8-20AD-4F62-B3BE-706FD9C4458D}")]
    [SystemInterface("PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmInstanceTemporaryStorage")]
    class AlarmInstanceTemporaryStorage : IAlarmInstanceTemporaryStorage
    {
        private static AlarmInstanceTemporaryStorage _instance = null;

        /// <summary>
        /// Not set by the constructor, so it is null until a caller assigns a dictionary.
        /// </summary>
        public Dictionary<string, IAlarmInstanceData> CurrentAlarmInstances { get; set; }

        public AlarmInstanceTemporaryStorage()
        {
        }

        #region AlarmInstanceTemporaryStorage-Singelton

        /// <summary>
        /// Returns the shared static instance rather than this object, so every instance hands out
        /// the same storage.
        /// </summary>
        public IAlarmInstanceTemporaryStorage GetAlarmInstanceTemporaryStorage()
        {
            return GetTemporaryStorageInstance();
        }

        internal static IAlarmInstanceTemporaryStorage GetTemporaryStorageInstance()
        {
            if (_instance == null)
            {
                _instance = new AlarmInstanceTemporaryStorage();
            }
            return _instance;
        }
        #endregion
    }
}
