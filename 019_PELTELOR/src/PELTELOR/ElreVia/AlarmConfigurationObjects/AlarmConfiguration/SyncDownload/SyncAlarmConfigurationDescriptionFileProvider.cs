/*
 * Supplies one XML description file for each alarm configuration that AlarmCommon finds in the
 * primary project for a device, so it can be transferred to the controller. UpdateFileInformation
 * builds the list and attaches an AlarmConfigurationDescriptionFile to each entry as its tag.
 * GetStream later turns that tag's XML into UTF-8 bytes. The provider never reports itself up to
 * date, needs no preparation or cleanup, and stays hidden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.AlarmConfigurationObjects.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.UndoHistory;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmConfiguration.SyncDownload
{
    [TypeGuid("{97CD240C-9B31-4EF0-AE43-71714DCD08CB}")]
    internal sealed class SyncAlarmConfigurationDescriptionFileProvider : ISyncOnlineFileProvider2
    {
        #region ISyncOnlineFileProvider Members

        public string Name
        {
            get { return Strings.AlarmConfigurationDescriptionDownload_SyncProviderName; }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            LList<ISyncOnlineFile> files = new LList<ISyncOnlineFile>();

            // An empty device GUID or a missing primary project yields an empty list, not an
            // error.
            if (Guid.Empty != guidDeviceObject && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                ICollection<IMetaObjectStub> allAlarmConfigurations = new List<IMetaObjectStub>(AlarmCommon.CollectPrimProjectAlarmConfigs(guidDeviceObject));
                foreach (IMetaObjectStub aAlarmConfiguration in allAlarmConfigurations)
                {
                    // The name comes from the configuration's parent object, not from the
                    // configuration itself. For a parent named "App", the file is
                    // "App.AlarmConfiguration.xml". The parent's GUID also becomes the entry's
                    // application GUID.
                    IMetaObjectStub alarmConfigurationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(aAlarmConfiguration.ProjectHandle, aAlarmConfiguration.ParentObjectGuid);
                    string stFileName = String.Format("{0}.AlarmConfiguration.xml", alarmConfigurationStub.Name);

                    // Only the project handle, object GUID and file name are stored here. The XML
                    // is produced later, when GetStream calls XmlContent.
                    AlarmConfigurationDescriptionFile descriptionFile = new AlarmConfigurationDescriptionFile(aAlarmConfiguration.ProjectHandle, aAlarmConfiguration.ObjectGuid, stFileName);
                    SyncAlarmConfigurationDescriptionFile stSyncFile = new SyncAlarmConfigurationDescriptionFile(this,
                        guidDeviceObject,
                        alarmConfigurationStub.ObjectGuid,
                        descriptionFile);
                    files.Add(stSyncFile);
                }
            }

            return files;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // nothing to do
            return true;
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // nothing to do
        }

        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, Object tag)
        {
            // dynamic file, GetStream is used
            return null;
        }

        #endregion

        #region ISyncOnlineFileProvider2 Members

        /// <see cref="ISyncOnlineFileProvider2.IsVisible"/>
        public bool IsVisible
        {
            get { return false; }
        }

        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, Object tag)
        {
            // The tag is the AlarmConfigurationDescriptionFile attached in UpdateFileInformation.
            AlarmConfigurationDescriptionFile descr = tag as AlarmConfigurationDescriptionFile;
            Debug.Assert(descr != null, "alarmConfigurationDescriptionFile != null");

            string stXmlContent = descr.XmlContent();

            // Encoding.UTF8.GetBytes writes no byte-order mark. Each call returns a new stream,
            // which the caller owns.
            return new MemoryStream(Encoding.UTF8.GetBytes(stXmlContent));
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            // The online-change flag is ignored, so this behaves like the three-argument overload
            // and returns true.
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        #endregion
    }
}
