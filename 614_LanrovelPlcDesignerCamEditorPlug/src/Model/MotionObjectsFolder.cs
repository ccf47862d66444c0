/*
 * Models the top-level motion objects folder in the project tree and the factory that creates it.
 * The folder can only sit under an application object whose device passes the Common device check,
 * and only once per parent. The factory then adds three child folders at indices 0, 1 and 2, which
 * are the positions the ordered-child methods below accept and report. Track queries and the add
 * methods walk the tree through Common.ObjectManager, starting from this folder's MetaObject, down
 * to the ProfileData child and then to a cam or tappet track folder. The add methods create any
 * folder that is missing on the way.
 */
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    /// <summary>
    /// Folder with a single fixed name that cannot be renamed; its children are ordered by their
    /// type rather than by a stored position.
    /// </summary>
    [TypeGuid("{8469CA6D-116E-4405-959C-E64168A6E7D9}")]
    [StorageVersion("3.9.0.0")]
    public class MotionObjectsFolder : GenericObject2, IMotionObjectsFolder2, IHasAssociatedOnlineHelpTopic
    {
        #region Data
        /// <summary>
        /// Name given to every instance; CheckName accepts only this exact string, and the factory
        /// offers it as the object base name.
        /// </summary>
        internal const string FolderInstanceName = "MotionObjects";
        #endregion

        #region Constructor
        public MotionObjectsFolder()
        {
            // Every new folder starts with the one name CheckName accepts.
            Name = MotionObjectsFolder.FolderInstanceName;
        }
        #endregion

        #region IObject Members

        public override int CompareTo(Object obj)
        {
            MotionObjectsFolder motionObjects = obj as MotionObjectsFolder;
            // Rejects null and any other type, so motionObjects is non-null on the next line.
            if (!(obj is MotionObjectsFolder))
                throw new ArgumentException("The object to compare is not of the same type.");

            // The argument's name is the first operand, so comparing this folder named "A" with an
            // argument named "B" yields a positive value under the current culture.
            return String.Compare(motionObjects.Name, this.Name, System.StringComparison.CurrentCulture);
        }

        public bool CheckName(String stName)
        {
            // String == is ordinal and case-sensitive, so "motionobjects" and null both fail.
            return stName == MotionObjectsFolder.FolderInstanceName;
        }

        public void HandleRenamed()
        {
        }

        /// <summary>
        /// The folder has no searchable content: position text and content strings are empty, and
        /// the ref arguments of GetContentString are left unchanged.
        /// </summary>
        public string GetPositionText(long nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return "";
        }

        /// <summary>
        /// Set from outside; the tree walks below start from its ProjectHandle and ObjectGuid, and
        /// GetTrackGuids, the find and add methods and GetChildIndex return empty results while it
        /// is null.
        /// </summary>
        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get { return Guid.Empty; } }

        /// <summary>
        /// Renaming is refused, which keeps the single name that CheckName accepts.
        /// </summary>
        public bool CanRename { get { return false; } }

        public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[] { }; } }

        public IUniqueIdGenerator UniqueIdGenerator => uniqueIdGenerator;

        /// <summary>
        /// Static, so one generator is shared by every instance of this class.
        /// </summary>
        private static readonly IUniqueIdGenerator uniqueIdGenerator = new LocalUniqueIdGenerator();

        /// <summary>
        /// Never placed at project top level; a parent approved by AcceptsParentObject is required.
        /// </summary>
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }
        #endregion

        #region IMotionObjectsFolder Members

        public bool AcceptsParentObject(IObject parentObject)
        {
            IApplicationObject parent = parentObject as IApplicationObject;
            // Parents that are not application objects, or that have no meta object yet, are
            // rejected before any lookup.
            if (parent?.MetaObject == null)
            {
                return false;
            }

            // Only one motion objects folder per parent: any existing child implementing
            // IMotionObjectsFolder, of any class, blocks another. Children whose meta object
            // cannot be read are passed over by the null-conditional.
            foreach (Guid subGuid in parentObject.MetaObject.SubObjectGuids)
            {
                IObject subObject = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subGuid)?.Object;
                if (subObject is IMotionObjectsFolder)
                {
                    return false;
                }
            }

            // The parent's DeviceGuid names its device; if that object is not an IDeviceObject,
            // the folder is rejected.
            IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(parentObject.MetaObject.ProjectHandle, parent.DeviceGuid).Object as IDeviceObject;
            if (deviceObject == null)
            {
                return false;
            }

            // Final rule: the folder is accepted only when Common's device check passes for this
            // device.
            return Common.IsLanrovelMotionDevice(deviceObject);
        }

        /// <summary>
        /// Accepts any type; the index-aware overload below is the one that limits children to the
        /// three folder types.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// Reports no relationship problems for any combination.
        /// </summary>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public string Name { get; set; }
        #endregion

        #region IMotionFolder Members

        /// <summary>
        /// Delegates to the first child implementing IProfileDataFolder, which chooses the cam or
        /// tappet folder. The result is an empty array when MetaObject is null, when the meta
        /// object cannot be read, or when no such child exists.
        /// </summary>
        public Guid[] GetTrackGuids(TrackType trackType)
        {
            Guid[] trackGuids = new Guid[0];
            if (MetaObject != null)
            {
                // Reads this folder's own meta object again through the object manager and
                // iterates that object's sub-object list.
                IMetaObject motionObjectFolderMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                if (motionObjectFolderMo != null)
                {
                    foreach (Guid subGuid in motionObjectFolderMo.SubObjectGuids)
                    {
                        IMetaObject motionSubdirMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, subGuid);

                        IProfileDataFolder profileDataFolder = motionSubdirMo?.Object as IProfileDataFolder;
                        if (profileDataFolder != null)
                        {
                            // Only the first profile data folder is consulted; the break ignores
                            // any later ones.
                            trackGuids = profileDataFolder.GetTrackGuids(trackType);
                            break;
                        }
                    }

                }
            }
            return trackGuids;
        }

        /// <summary>
        /// Same walk as GetTrackGuids, but it stops at the first ITrackGroupFolder child and
        /// returns its project file GUIDs, or an empty array when there is none.
        /// </summary>
        public Guid[] GetTrackGroupGuids()
        {
            Guid[] trackGroupGuids = new Guid[0];
            IMetaObject motionObjectFolderMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            if (motionObjectFolderMo != null)
            {
                foreach (Guid subGuid in motionObjectFolderMo.SubObjectGuids)
                {
                    IMetaObject motionSubdirMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, subGuid);

                    ITrackGroupFolder trackGroupFolder = motionSubdirMo?.Object as ITrackGroupFolder;
                    if (trackGroupFolder != null)
                    {
                        trackGroupGuids = (trackGroupFolder).GetProjectFileGuids();
                        break;
                    }
                }

            }
            return trackGroupGuids;
        }

        /// <summary>
        /// Flag whether or not the ProfileData folder contains CAM tracks
        /// </summary>
        public bool HasCamTracks
        {
            // Each read walks the tree again through GetTrackGuids; the value is true as soon as
            // one cam track GUID comes back.
            get
            {
                return GetTrackGuids(TrackType.Cam).Length != 0;
            }
        }

        /// <summary>
        /// Flag whether or not the ProfileData folder contains tappet tracks
        /// </summary>
        public bool HasTappetTracks
        {
            // Same as HasCamTracks, but for tappet tracks.
            get
            {
                return GetTrackGuids(TrackType.Tappet).Length != 0;
            }
        }

        /// <summary>
        /// Find the CAM track object with the given name.
        /// </summary>
        /// <param name="name">The name of the CAM track</param>
        /// <returns>GUID of the found CAM track</returns>
        public Guid FindCamTrackObject(String name)
        {
            // Can't work with a null MetaObject.
            if (MetaObject == null)
                return Guid.Empty;

            // Get the ProfileData folder...
            int nProjectHandle = MetaObject.ProjectHandle;

            // Read-only lookup over three levels: the first IProfileDataFolder child of this
            // folder, then its first ICamTrackFolder child, then the first ICamTrack child whose
            // Name equals name. Nothing is created; Guid.Empty is returned as soon as any level is
            // missing.
            IProfileDataFolder pdFolder = null;

            // Find the ProfileData folder.
            foreach (Guid guid in MetaObject.SubObjectGuids)
            {
                // Get the meta object.
                IMetaObject camTrackChildMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // Find the data folder.
                IProfileDataFolder profileDataFolder = camTrackChildMo.Object as IProfileDataFolder;
                if (profileDataFolder != null)
                {
                    pdFolder = profileDataFolder;
                    break;
                }
            }

            // See if we didn't find it.
            if (pdFolder == null)
                return Guid.Empty;

            // Find the CamTracks folder.
            ICamTrackFolder camTrackFolder = null;

            // Go through each child.
            foreach (Guid guid in pdFolder.MetaObject.SubObjectGuids)
            {
                // Get the metaobject for the CAM track folder.
                IMetaObject camTrackFolderMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // Get the CAM track folder interface.
                ICamTrackFolder folder = camTrackFolderMo.Object as ICamTrackFolder;
                if (folder != null)
                {
                    camTrackFolder = folder;
                    break;
                }
            }

            // Check the interface.
            if (camTrackFolder == null)
                return Guid.Empty;

            Guid guidCamTrack = Guid.Empty;

            foreach (Guid guid in camTrackFolder.MetaObject.SubObjectGuids)
            {
                IMetaObject camTrackMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // Both tests must hold, so a child with the right name but of another type is
                // skipped; == is case-sensitive, so "Cam1" does not match "cam1".
                if (camTrackMo.Object is ICamTrack && camTrackMo.Name == name)
                {
                    guidCamTrack = (camTrackMo).ObjectGuid;
                    break;
                }
            }

            // No CAM track found, return empty GUID.
            return guidCamTrack;
        }

        /// <summary>
        /// Add a new CAM track object.
        /// </summary>
        /// <param name="name">Name of the new track object</param>
        /// <returns>GUID for the new track</returns>
        public Guid AddNewCamTrackObject(String name)
        {
            // Can't work with a null MetaObject.
            if (MetaObject == null)
                return Guid.Empty;

            // Get the ProfileData folder...
            int nProjectHandle = MetaObject.ProjectHandle;
            // Get-or-create at each level: the ProfileData folder under this folder, the CamTracks
            // folder under that, then the named track. If a cam track with exactly this name
            // already exists, its GUID is returned and nothing is added, so repeated calls with
            // one name yield one track.
            Guid motionObjectsFolderGuid = MetaObject.ObjectGuid;
            IProfileDataFolder pdFolder = null;

            // Go through each child.
            foreach (Guid guid in MetaObject.SubObjectGuids)
            {
                // Get the meta object.
                IMetaObject childMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // Find the data folder.
                if (typeof(IProfileDataFolder).IsAssignableFrom(childMo.Object.GetType()))
                {
                    pdFolder = childMo.Object as IProfileDataFolder;
                    break;
                }
            }

            // Check if we found the folder.
            if (pdFolder == null)
            {
                // Create the profile data folder object and add it to the project.
                Guid profileDataFolderFactoryGuid = ProfileDataFolderFactory.TypeGuid;
                IObjectFactory profileDataFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(profileDataFolderFactoryGuid);
                IObject profileDataFolder = profileDataFolderFactory.Create();
                // Added at index 2, the slot that AcceptsChildObject and GetChildIndex reserve for
                // ProfileDataFolder; ObjectCreated runs next because it takes the GUID that
                // AddObject returns.
                Guid guidProfileDataFolder = Common.ObjectManager.AddObject(nProjectHandle, motionObjectsFolderGuid, Guid.NewGuid(), profileDataFolder, "ProfileData", 2);
                profileDataFolderFactory.ObjectCreated(nProjectHandle, guidProfileDataFolder);

                // Get the meta object.
                IMetaObject folderMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guidProfileDataFolder);
                // If the new folder cannot be read back, pdFolder stays null and the method
                // returns Guid.Empty.
                if (folderMo != null)
                {
                    // Get the data folder.
                    pdFolder = folderMo.Object as IProfileDataFolder;
                }
            }

            // Check if the profile data folder was not annoyed with us.
            if (pdFolder == null)
                return Guid.Empty;

            // Find the CamTracks folder.
            ICamTrackFolder camTrackFolder = null;

            // Go through each child.
            foreach (Guid guid in pdFolder.MetaObject.SubObjectGuids)
            {
                IMetaObject childMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // IsAssignableFrom on the runtime type works like an is test, so subclasses of the
                // folder type also match.
                if (typeof(ICamTrackFolder).IsAssignableFrom(childMo.Object.GetType()))
                {
                    camTrackFolder = childMo.Object as ICamTrackFolder;
                    break;
                }
            }

            if (camTrackFolder == null)
            {
                // Create the CAM track folder object and add it to the project.
                Guid trackGroupFolderFactoryGuid = CamTrackFolderFactory.TypeGuid;
                IObjectFactory trackGroupFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(trackGroupFolderFactoryGuid);
                IObject trackGroupFolder = trackGroupFolderFactory.Create();
                // Index 0 is the CamTrackFolder slot in ProfileDataFolder's ordered children; the
                // tappet folder uses index 1.
                Guid guidTrackGroupFolder = Common.ObjectManager.AddObject(nProjectHandle, pdFolder.MetaObject.ObjectGuid, Guid.NewGuid(), trackGroupFolder, "CamTracks", 0);
                trackGroupFolderFactory.ObjectCreated(nProjectHandle, guidTrackGroupFolder);
                IMetaObject folderMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guidTrackGroupFolder);
                if (folderMo != null)
                {
                    camTrackFolder = folderMo.Object as ICamTrackFolder;
                }
            }

            // Check if the CAM track folder was not annoyed with us.
            if (camTrackFolder == null)
                return Guid.Empty;

            ICamTrack camTrack = null;
            Guid camTrackChildGuid = Guid.Empty;

            foreach (Guid guid in camTrackFolder.MetaObject.SubObjectGuids)
            {
                IMetaObject camTrackMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);
                ICamTrack track = camTrackMo.Object as ICamTrack;
                // An existing track is reused only when it is an ICamTrack with exactly the same
                // name.
                if (track != null && camTrackMo.Name == name)
                {
                    camTrack = track;
                    camTrackChildGuid = (camTrackMo).ObjectGuid;
                    break;
                }
            }

            if (camTrack == null)
            {
                Guid camTrackFactoryGuid = CamTrackFactory.TypeGuid;
                // New tracks come from the cam track factory with no batch arguments and are added
                // at index -1, which the ordered-child checks accept without a fixed position.
                camTrack = ComponentManager.Singleton.CreateInstance<IObjectFactory>(camTrackFactoryGuid).Create(Array.Empty<string>()) as ICamTrack;
                camTrackChildGuid = Common.ObjectManager.AddObject(nProjectHandle, camTrackFolder.MetaObject.ObjectGuid, Guid.NewGuid(), camTrack, name, -1);
            }

            // Either the found track's GUID or the one assigned by AddObject; Guid.Empty only
            // results from an early return above.
            return camTrackChildGuid;
        }

        /// <summary>
        /// Add a new tappet track object.
        /// </summary>
        /// <param name="name">Name of the new track object</param>
        /// <returns>GUID for the new track</returns>
        public Guid AddNewTappetTrackObject(String name)
        {
            // Can't work with a null MetaObject.
            if (MetaObject == null)
                return Guid.Empty;

            // Get the ProfileData folder...
            int nProjectHandle = MetaObject.ProjectHandle;
            // Same get-or-create walk as AddNewCamTrackObject, ending in the TappetTracks folder;
            // an existing tappet track with the exact name is returned instead of a second one
            // being added.
            Guid motionObjectsFolderGuid = MetaObject.ObjectGuid;
            IProfileDataFolder pdFolder = null;

            // Go through each child.
            foreach (Guid guid in MetaObject.SubObjectGuids)
            {
                // Get the meta object.
                IMetaObject childMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                // Find the data folder.
                if (typeof(IProfileDataFolder).IsAssignableFrom(childMo.Object.GetType()))
                {
                    pdFolder = childMo.Object as IProfileDataFolder;
                    break;
                }
            }

            // Check if we found the folder.
            if (pdFolder == null)
            {
                // Create the profile data folder object and add it to the project.
                Guid profileDataFolderFactoryGuid = ProfileDataFolderFactory.TypeGuid;
                IObjectFactory profileDataFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(profileDataFolderFactoryGuid);
                IObject profileDataFolder = profileDataFolderFactory.Create();
                Guid guidProfileDataFolder = Common.ObjectManager.AddObject(nProjectHandle, motionObjectsFolderGuid, Guid.NewGuid(), profileDataFolder, "ProfileData", 2);
                profileDataFolderFactory.ObjectCreated(nProjectHandle, guidProfileDataFolder);

                // Get the meta object.
                IMetaObject folderMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guidProfileDataFolder);
                if (folderMo != null)
                {
                    // Get the data folder.
                    pdFolder = folderMo.Object as IProfileDataFolder;
                }
            }

            // Check if the profile data folder was not annoyed with us.
            if (pdFolder == null)
                return Guid.Empty;

            // Find the TappetTracks folder.
            ITappetTrackFolder ttFolder = null;

            // Go through each child.
            foreach (Guid guid in pdFolder.MetaObject.SubObjectGuids)
            {
                IMetaObject childMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guid);

                if (typeof(ITappetTrackFolder).IsAssignableFrom(childMo.Object.GetType()))
                {
                    ttFolder = childMo.Object as ITappetTrackFolder;
                    break;
                }
            }

            if (ttFolder == null)
            {
                // Create the tappet track folder object and add it to the project.
                Guid ttFolderFactoryGuid = TappetTrackFolderFactory.TypeGuid;
                IObjectFactory ttFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ttFolderFactoryGuid);
                IObject trackGroupFolder = ttFolderFactory.Create();
                // Index 1 is the TappetTrackFolder slot in ProfileDataFolder, after CamTracks at
                // 0.
                Guid guidTrackGroupFolder = Common.ObjectManager.AddObject(nProjectHandle, pdFolder.MetaObject.ObjectGuid, Guid.NewGuid(), trackGroupFolder, "TappetTracks", 1);
                ttFolderFactory.ObjectCreated(nProjectHandle, guidTrackGroupFolder);

                IMetaObject folderMo = Common.ObjectManager.GetObjectToRead(nProjectHandle, guidTrackGroupFolder);
                if (folderMo != null)
                {
                    ttFolder = folderMo.Object as ITappetTrackFolder;
                }
            }

            // Check if the track folder was not annoyed with us.
            if (ttFolder == null)
                return Guid.Empty;

            // Check if the track exists.
            // Check to see if track is a tappet or not
            ITappetTrack tappetTrack = null;
            Guid tappetTrackGuid = Guid.Empty;

            foreach (Guid guid in ttFolder.MetaObject.SubObjectGuids)
            {
                IMetaObject childMo = (Common.ObjectManager.GetObjectToRead(nProjectHandle, guid));
                // Matches on type and on exact, case-sensitive name; the first match ends the
                // search.
                if (typeof(ITappetTrack).IsAssignableFrom(childMo.Object.GetType()) && childMo.Name == name)
                {
                    tappetTrack = childMo.Object as ITappetTrack;
                    if (tappetTrack == null)
                        break;

                    tappetTrackGuid = childMo.ObjectGuid;
                    break;
                }
            }

            if (tappetTrack == null)
            {
                Guid tappetTrackFactoryGuid = TappetTrackFactory.TypeGuid;
                tappetTrack = ComponentManager.Singleton.CreateInstance<IObjectFactory>(tappetTrackFactoryGuid).Create(new string[0]) as ITappetTrack;
                // Added at index -1 under the tappet track folder; the returned GUID becomes the
                // method's result.
                tappetTrackGuid = Common.ObjectManager.AddObject(MetaObject.ProjectHandle, ttFolder.MetaObject.ObjectGuid, Guid.NewGuid(), tappetTrack, name, -1);
            }

            return tappetTrackGuid;
        }
        #endregion

        #region IOrderedSubObjects Members

        /// <summary>
        /// Fixed child layout: TrackGroupFolder at 0, ProfileReferenceFolder at 1,
        /// ProfileDataFolder at 2, with -1 accepting any of the three without a position. Types are
        /// compared exactly, so subclasses and all other types are refused, and a ProfileDataFolder
        /// offered at index 0 returns false.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType, int nIndex)
        {
            if (childObjectType == typeof(TrackGroupFolder))
            {
                if (nIndex == 0 || nIndex == -1)
                    return true;
            }

            if (childObjectType == typeof(ProfileReferenceFolder))
            {
                if (nIndex == 1 || nIndex == -1)
                    return true;
            }

            if (childObjectType == typeof(ProfileDataFolder))
            {
                if (nIndex == 2 || nIndex == -1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Positions follow from the child type (see GetChildIndex), so nothing is recorded when a
        /// child is added.
        /// </summary>
        public void AddChild(Guid subObjectGuid, int nIndex)
        {
        }

        /// <summary>
        /// Determines the index of the object inside its parent that has the
        /// specified GUID.
        /// </summary>
        /// <param name="subObjectGuid">
        /// The GUID of the desired sub object.
        /// </param>
        /// <returns>
        /// The index  of the object in the parent or
        /// <code>-1</code>, if the sub object cannot be found.
        /// </returns>
        public int GetChildIndex(Guid subObjectGuid)
        {
            if (MetaObject == null)
                return -1;

            IMetaObject mo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, subObjectGuid);
            
            if (mo == null)
                return -1;

            if (mo.Object == null)
                return -1;

            // The index comes from the child's exact runtime type, not from a stored order, and
            // mirrors AcceptsChildObject; for example, a ProfileDataFolder reports 2. Unreadable
            // children, null objects and other types give -1.
            Type childType = mo.Object.GetType();

            if (childType == typeof(TrackGroupFolder))
            {
                return 0;
            }

            if (childType == typeof(ProfileReferenceFolder))
            {
                return 1;
            }

            if (childType == typeof(ProfileDataFolder))
            {
                return 2;
            }

            // Unknown type
            return -1;
        }

        #endregion

        #region IObject Members


        /// <summary>
        /// Nothing is tracked per child, so there is nothing to release on removal.
        /// </summary>
        public void RemoveChild(IMetaObject moRemoved)
        {
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// No keyword; help is reached only through the reference from GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Returns a fixed topic reference into a compiled help file, the same one that
        /// ProfileDataFolder returns.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }

        #endregion
    }

    /// <summary>
    /// Factory looked up by type GUID; it creates empty folders and, once the host has added one to
    /// the project, fills it with its three standard child folders.
    /// </summary>
    [TypeGuid("{4DCB2CC7-9AF0-46E6-9E26-03DC86342DF7}")]
    public class MotionObjectsFolderFactory : IObjectFactory
    {
        #region Data

        /// <summary>
        /// One read-only wizard page per factory instance, returned on every WizardPage request;
        /// its name box serves as ObjectNameControl.
        /// </summary>
        private readonly MotionObjectsFolderAddWizardPage wizard = new MotionObjectsFolderAddWizardPage
        {
            Readonly = true
        };

        #endregion

        #region IObjectFactory Members

        /// <summary>
        /// Creates the bare folder; its children are added later in ObjectCreated.
        /// </summary>
        public IObject Create()
        {
            return new MotionObjectsFolder();
        }

        /// <summary>
        /// Called once the new folder exists under guidObject. It adds TrackGroups,
        /// ProfileReference and ProfileData at indices 0, 1 and 2, the positions the folder's
        /// ordered-child checks accept. Each child factory's ObjectCreated runs right after its
        /// AddObject so that it receives the new child's GUID.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IObjectFactory trackGroupFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(TrackGroupFolderFactory.TypeGuid);
            IObjectFactory profileReferenceFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ProfileReferenceFolderFactory.TypeGuid);
            IObjectFactory profileDataFolderFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(ProfileDataFolderFactory.TypeGuid);

            IObject trackGroupFolder = trackGroupFolderFactory.Create();
            IObject profileReferenceFolder = profileReferenceFolderFactory.Create();
            IObject profileDataFolder = profileDataFolderFactory.Create();

            Guid guidFolderTrackGroup = Common.ObjectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), trackGroupFolder, "TrackGroups", 0);
            trackGroupFolderFactory.ObjectCreated(nProjectHandle, guidFolderTrackGroup);

            Guid guidFolderRefData = Common.ObjectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), profileReferenceFolder, "ProfileReference", 1);
            profileReferenceFolderFactory.ObjectCreated(nProjectHandle, guidFolderRefData);

            Guid guidFolderData = Common.ObjectManager.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), profileDataFolder, "ProfileData", 2);
            profileDataFolderFactory.ObjectCreated(nProjectHandle, guidFolderData);
            // Gives the ProfileData folder instance its meta object, so its own GetTrackGuids has
            // a starting point for its walk.
            profileDataFolder.MetaObject = Common.ObjectManager.GetObjectToRead(nProjectHandle, guidFolderData);
        }

        /// <summary>
        /// Batch arguments are ignored; the result matches Create().
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return new MotionObjectsFolder();
        }

        /// <summary>
        /// Same rules as MotionObjectsFolder.AcceptsParentObject: an application parent with a meta
        /// object, no existing motion objects folder child, and a device that passes Common's
        /// check.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            IApplicationObject parent = parentObject as IApplicationObject;
            if (parent?.MetaObject != null)
            {
                foreach (Guid subGuid in parentObject.MetaObject.SubObjectGuids)
                {
                    IObject subObject = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subGuid)?.Object;
                    if (subObject is IMotionObjectsFolder)
                    {
                        return false;
                    }
                }

                
                IDeviceObject deviceObject = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, parent.DeviceGuid).Object as IDeviceObject;
                if (deviceObject == null)
                {
                    return false;
                }

                if (Common.IsLanrovelMotionDevice(deviceObject))
                {
                    return true;
                }
            }

            return false;
        }

        public Guid Namespace { get { return Guid.Empty; } }

        public string Name { get { return Resources.MotionObjectsFolderTypeName; } }

        public string Description { get { return Resources.MotionObjectsFolderDesc; } }

        /// <summary>
        /// Both icon properties return the same 16x16 closed-folder resource.
        /// </summary>
        public Icon SmallIcon { get { return Resources.Directory_closed_16x16; } }

        public Icon LargeIcon { get { return Resources.Directory_closed_16x16; } }

        public Control WizardPage { get { return wizard; } }

        public Control ObjectNameControl { get { return wizard.NameTextBox; } }

        /// <summary>
        /// The default name offered on creation is the same fixed string that CheckName requires.
        /// </summary>
        public string ObjectBaseName { get { return MotionObjectsFolder.FolderInstanceName; } }

        public Type ObjectType { get { return typeof(MotionObjectsFolder); } }

        /// <summary>
        /// This type has no embedded object types.
        /// </summary>
        public Type[] EmbeddedObjectTypes { get { return null; } }
        #endregion
    }
}
