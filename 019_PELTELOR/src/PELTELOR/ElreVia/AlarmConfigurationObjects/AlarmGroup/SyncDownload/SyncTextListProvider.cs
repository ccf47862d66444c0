/*
 * Supplies the text lists of alarm groups to the online file sync of a device.
 * UpdateFileInformation walks each alarm configuration of the primary project for that device and
 * collects the text lists of its alarm groups. It skips lists whose property marks them for
 * application download, and also those marked for visu download when the application holds a visu
 * client. The result is one SyncTextList entry per list name, case-insensitive, named after the
 * lowercased name with ".txt". PrepareTransfer sets the visu-client flag that this filter reads,
 * and content is served by GetStream from the TextListFile carried as the entry's tag.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{F1359761-060E-45D9-9A29-820F12D5E23A}")]
    internal sealed class SyncTextListProvider : ISyncOnlineFileProvider2
    {
        /// <summary>
        /// False until PrepareTransfer runs; afterwards it holds the result for the application of
        /// the last call.
        /// </summary>
        private bool _bContainsVisuClientInApp;

        public string Name {
            get { return Strings.TextListDownload_SyncProviderName; }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            // Never reports up to date.
            return false;
        }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            LList<ISyncOnlineFile> toDownload = new LList<ISyncOnlineFile>();

            // An empty device guid or a missing primary project yields an empty list.
            if (guidDeviceObject != Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                foreach (IMetaObjectStub alarmConfigMos in AlarmCommon.CollectPrimProjectAlarmConfigs(guidDeviceObject))
                {
                    Dictionary<string, ITextListObject> dictTextLists;
                    this.CollectTextlistsForDownload(alarmConfigMos, out dictTextLists);

                    foreach (ITextListObject textList in dictTextLists.Values)
                    {
                        // For example, a list named "AlarmTexts" becomes "alarmtexts.txt".
                        string stFileName = string.Format("{0}.txt", textList.MetaObject.Name.ToLowerInvariant());
                        toDownload.Add(new SyncTextList(this, guidDeviceObject, alarmConfigMos.ParentObjectGuid, new TextListFile(stFileName, textList)));
                    }
                }
            }

            return toDownload;
        }

        /// <summary>
        /// Always returns true; its only effect is recording whether the application contains a
        /// visu client.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            this._bContainsVisuClientInApp = AlarmCommon.ContainsVisuClientInApplication(guidApplication);
            return true;
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // nothing to clean up
        }

        /// <summary>
        /// No file stream is offered; content comes through GetStream.
        /// </summary>
        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        /// <summary>
        /// file is only a technical file, don't show it to user
        /// </summary>
        public bool IsVisible {
            get {
                return false;
            }
        }

        /// <summary>
        /// Returns the stream with the content of the text list
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // The tag is the TextListFile placed in the entry by UpdateFileInformation; in release
            // builds a null here is not caught by the assert.
            TextListFile textListFile = tag as TextListFile;
            Debug.Assert(textListFile != null, "textListFile != null");
            return textListFile.FileContent();
        }

        /// <summary>
        /// The online-change flag is ignored.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return this.PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        /// <summary>
        /// Alarm groups are searched in the primary project below the configuration. Keys are
        /// compared ignoring case, so lists whose names differ only in case end up as one entry,
        /// and the last one found wins.
        /// </summary>
        private void CollectTextlistsForDownload(IMetaObjectStub mosAlarmConfig, out Dictionary<string, ITextListObject> dictTextLists)
        {
            AlarmConfigurationObject alarmConfig = (AlarmConfigurationObject)APEnvironment.ObjectMgr.GetObjectToRead(mosAlarmConfig.ProjectHandle, mosAlarmConfig.ObjectGuid).Object;
            List<IObject> alarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IAlarmGroupObject), alarmConfig.MetaObject.ObjectGuid);
            dictTextLists = new Dictionary<string, ITextListObject>(StringComparer.OrdinalIgnoreCase);

            foreach (IObject objectAlarmGroup in alarmGroups)
            {
                IAlarmGroupObject alarmGroup = objectAlarmGroup as IAlarmGroupObject;

                if (alarmGroup != null)
                {
                    try
                    {
                        if (this.IsToDownloadTextlist(alarmGroup))
                        {
                            ITextListObject textList = alarmGroup.TextList;
                            if (textList != null)
                            {
                                // Indexer assignment, so a repeated name replaces the earlier list
                                // instead of throwing.
                                dictTextLists[textList.MetaObject.Name] = textList;
                            }
                        }
                    }
                    catch (TextListNotFoundException)
                    {
                        // A message appeared elsewhere
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the list's property is flagged for application download, or for visu
        /// download while the application has a visu client. Returns true otherwise, including when
        /// the group has no text list or the list has no such property.
        /// </summary>
        private bool IsToDownloadTextlist(IAlarmGroupObject alarmGroup)
        {
            // Null when the group has no text list, and then both property checks below fail.
            IObjectProperty objProperty = alarmGroup.TextList ?.MetaObject
                .GetProperty(VisuUtilities.ObjectTypeGuids.TEXTLIST_PROPERTY_TYPEGUID);

            ITextListObjectProperty4 textListProp = objProperty as ITextListObjectProperty4;
            if (textListProp != null && textListProp.DownloadForApplication)
            {
                return false;
            }

            if (this._bContainsVisuClientInApp)
            {
                ITextListObjectProperty visuProp = objProperty as ITextListObjectProperty;
                if (visuProp != null && visuProp.DownloadForVisu)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
