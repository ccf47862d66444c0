/*
 * Pairs an alarm configuration, identified by project handle and guid, with a target file name.
 * XmlContent reads that configuration on each call and returns its description, so the text
 * reflects the object's state at the time of the call.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration.SyncDownload
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// wrapper class for the description file of an alarm configuration
    /// </summary>
    internal sealed class AlarmConfigurationDescriptionFile
    {
        private readonly int _projectHandleAlarmConfig;
        private readonly Guid _guidAlarmConfig;
        private readonly string _stFileName;

        internal AlarmConfigurationDescriptionFile(int projectHandleAlarmConfig, Guid guidAlarmConfig,  string stFilename)
        {
            this._projectHandleAlarmConfig = projectHandleAlarmConfig;
            this._guidAlarmConfig = guidAlarmConfig;
            this._stFileName = stFilename;
        }

        internal string XmlContent()
        {
            // The assert checks only in debug builds; the cast requires the object to be the
            // concrete AlarmConfigurationObject.
            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(_projectHandleAlarmConfig, _guidAlarmConfig), "APEnvironment.ObjectMgr.ExistsObject(_projectHandleAlarmConfig, _guidAlarmConfig)");
            
            // get access to the descripion at the AlarmConfiguration
            return ((AlarmConfigurationObject) APEnvironment.ObjectMgr.GetObjectToRead(_projectHandleAlarmConfig, _guidAlarmConfig).Object).GetAlarmConfigurationDescription();
        }

        internal string FileName {
            get { return _stFileName; }
        }
    }
}
