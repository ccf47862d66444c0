using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.UndoHistory;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.SyncDownload
{
    /// <summary>
    /// Describes a class being capable of providing the images referenced by alarm configurations for downloading.
    /// </summary>
    [TypeGuid("{518E2A7D-7456-4027-9585-DE9E2228AF44}")]
    internal sealed class SyncImageProvider : ISyncOnlineFileProvider2
    {
        /// <summary>
        /// When the first lookup fails, this replaces the folder part of an image file ID (the text
        /// before '|').
        /// </summary>
        private static readonly Guid ImageSystemFolderGuid = new Guid("{5CE3DA45-DB07-42e7-A21C-A00FFF4ED8F6}");


        #region ISyncOnlineFileProvider Members

        public string Name
        {
            get { return Strings.ImageDownload_SyncProviderName; }
        }

        /// <summary>
        /// Always reports out of date, so the images are offered again on every sync.
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        /// <summary>
        /// Adds one entry per referenced image item per alarm configuration. There is no merging
        /// across configurations, so an image used by two configurations is listed twice. Returns
        /// empty for an empty device GUID or no primary project.
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            LList<ISyncOnlineFile> files = new LList<ISyncOnlineFile>();

            if (Guid.Empty != guidDeviceObject && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                ICollection<IMetaObjectStub> allAlarmConfigurations = new List<IMetaObjectStub>(AlarmCommon.CollectPrimProjectAlarmConfigs(guidDeviceObject));
                foreach (IMetaObjectStub aAlarmConfiguration in allAlarmConfigurations)
                {
                    // Throws if the object is not an AlarmConfigurationObject.
                    AlarmConfigurationObject alarmConfiguration = (AlarmConfigurationObject)APEnvironment.ObjectMgr.GetObjectToRead(aAlarmConfiguration.ProjectHandle, aAlarmConfiguration.ObjectGuid).Object;
                    // The configuration's parent GUID is used as the application of every image
                    // entry.
                    Guid gdApplication = aAlarmConfiguration.ParentObjectGuid;

                    //    ---- determine images referenced by the alarm configuration object ----
                    ICollection<IReferencedImagePool> referencedImagePools = alarmConfiguration.GetImagePoolsReferencedByDisplayOptions();
                    if (referencedImagePools != null)
                    {
                        foreach (IReferencedImagePool referencedImagePool in referencedImagePools)
                        {
                            IImagePoolObject imagePoolObject = referencedImagePool.ImagePool;

                            //   ---- for each item referenced ----
                            foreach (ImagePoolItemDescription item in referencedImagePool.ImagePoolItems)
                            {
                                // The loop casts each item to ImagePoolItemDescription and throws
                                // for other implementations. Item may be null.
                                IImagePoolItem imagePoolItem = item.Item;

                                // The lookup uses the pool's project and object. On a failed first
                                // try it may rewrite imagePoolItem.FileID before ImageFile reads
                                // it.
                                IFileReference fileReference = GetFileReferenceByItem(imagePoolItem, imagePoolObject.MetaObject.ProjectHandle, imagePoolObject.MetaObject.ObjectGuid);
                                // Items without a file reference or file ID are skipped silently,
                                // with no message.
                                if ((null != fileReference) && (null != imagePoolItem) && (null != imagePoolItem.FileID))
                                {
                                    SyncImage syncImageFile = new SyncImage(this,
                                        guidDeviceObject,
                                        gdApplication,
                                        new ImageFile(fileReference, imagePoolItem, item.ReferencingAlarmClass));
                                    files.Add(syncImageFile);
                                }
                            }
                        }
                    }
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

        /// <summary>
        /// Returns null when the image is missing or has no data. Only the missing case is logged.
        /// The tag must be the ImageFile set in UpdateFileInformation.
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, Object tag)
        {
            ImageFile imageFile = tag as ImageFile;
            Debug.Assert(imageFile != null, "imageFile != null");

            Stream imageStream = null;

            try
            {
                // Only FileReferenceNotFoundException is handled; other exceptions reach the
                // caller.
                imageStream = imageFile.FileContent();
            }
            catch (FileReferenceNotFoundException )
            {
                // the referenced image file is missing, log an error for the referencing alarm class
                int nProjectHandle = 0;
                Guid gdLog = System.Guid.Empty;

                IAlarmClassObject referencingAlarmClass = imageFile.ReferencingAlarmClass;
                if (null != referencingAlarmClass)
                {
                    // Without a referencing alarm class, the message is logged with handle 0 and
                    // an empty GUID.
                    nProjectHandle = referencingAlarmClass.MetaObject.ProjectHandle;
                    gdLog = referencingAlarmClass.MetaObject.ObjectGuid;
                }

                // The message names the image ID, not the file name.
                AlarmManagementMessage message = new AlarmManagementMessage(String.Format(Strings.ReferencedImageNotFound_Error, imageFile.ImageID), nProjectHandle, gdLog, 0, Severity.Error);
                APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, message);
            }

            return imageStream;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        #endregion

        private static IFileReference GetFileReferenceById(string stFileId, int nProjectHandle, Guid objectGuid)
        {
            IFileReference fileReference = null; 
            // A null or empty ID returns null without a lookup.
            if (null != stFileId && 0 < stFileId.Length)
            {
                try
                {
                    fileReference = APEnvironment.Engine.FileReferenceManager.CreateExternalFile(stFileId, nProjectHandle, objectGuid, false, Guid.Empty, null);
                }
                catch (System.Exception )
                {
                    // Any exception counts as not found, so the caller cannot tell a missing file
                    // from a failed lookup.
                    fileReference = null;
                }
            }
            
            return fileReference;
        }

        /// <summary>
        /// Tries the stored ID first. If that fails and the ID has a '|', it tries once more under
        /// the system folder.
        /// </summary>
        private static IFileReference GetFileReferenceByItem(IImagePoolItem item, int nProjectHandle, Guid objectGuid)
        {
            IFileReference fileReference = null;

            if (null != item && null != item.FileID && 0 < item.FileID.Length)
            {
                fileReference = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
                if (null == fileReference)
                {
                    // fix for 'undefined' GUIDs in the image pool item path
                    // paths like '{ffffffff-ffff-ffff-ffff-ffffffffffff}|icons\attentionIndicator.ico' are available in AlarmConfigurationObject files
                    //  because of a bug in the AlarmConfigurationObject implementation
                    // The visu editor reparents application visu editor elements to the device before generating the sorted subdir (image pool, gfx and data files are sorted).
                    //  Thus the wrong application path is used which yields an exception at runtime when e.g. replacing a addicon statement.
                    // So replace the parent path with the correct parent path - the system folder (opened visu elements do not make use of system folders as of 03/2010).
                    // Afterwards the local visu manager is able to obtain a filereference in this manner (note: other folders like application is also an unknown path, so its only replacing the undefined path).

                    string[] idParts = item.FileID.Split('|');
                    if (1 < idParts.Length)
                    {
                        // Changes the pool item itself, so the rewritten ID stays after this call.
                        // Parts after the second are dropped: "a|b|c" becomes "{folder}|b". The
                        // retry runs even when the folder was already the system folder.
                        item.FileID = ImageSystemFolderGuid.ToString() + "|" + idParts[1];

                        // one more try with the correct path
                        fileReference = GetFileReferenceById(item.FileID, nProjectHandle, objectGuid);
                    }
                }
            }

            return fileReference;
        }
    }
}
