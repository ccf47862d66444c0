/*
 * Models the ProfileData folder that sits under a motion objects folder and holds a cam track
 * folder at index 0 and a tappet track folder at index 1. Track queries pick one of those folders
 * by TrackType and delegate to it. AcceptsParentObject allows at most one such folder per parent.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.Motion.Contracts.EditorFacade;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    /// <summary>
    /// Folder with a fixed role: CheckName accepts any name, but CanRename refuses renaming.
    /// </summary>
    [TypeGuid("{8F0A63AF-BF91-44F0-B977-3BAB32F50E8C}")]
    [StorageVersion("3.9.0.0")]
    public class ProfileDataFolder : GenericObject2, IProfileDataFolder, IHasAssociatedOnlineHelpTopic
    {
        #region Data
        /// <summary>
        /// Static, so every ProfileDataFolder shares one generator.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

        /// <summary>
        /// Same text as the name under which the motion objects folder and its factory add this
        /// folder.
        /// </summary>
        internal const string FolderInstanceName = "ProfileData";
        #endregion

        #region IObject Members

        /// <summary>
        /// Any name passes this check, including an empty one.
        /// </summary>
        public bool CheckName(String stName)
        {
            return true;
        }

        public void HandleRenamed()
        {
        }

        public string GetPositionText(long nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return "";
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get { return Guid.Empty; } }

        public bool CanRename { get { return false; } }

        public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[] { }; } }

        public IUniqueIdGenerator UniqueIdGenerator => _uniqueIdGenerator;

        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        #endregion

        #region IProfileDataFolder Members

        /// <summary>
        /// Rejects the parent if any readable child is already an IProfileDataFolder, of any class.
        /// Otherwise it accepts only parents that implement IMotionObjectsFolder. Children with
        /// unreadable meta objects or null objects are skipped.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Only one instance of IProfileDataFolder is permitted
            // Check this by looking in parentObject for an existing MetaObject to read that is the same type
            foreach (Guid guidSubObject in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObject mo = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, guidSubObject);

                if (mo == null || mo.Object == null)
                    continue;

                if (typeof(IProfileDataFolder).IsAssignableFrom(mo.Object.GetType()))
                    return false;
            }

            return (parentObject as IMotionObjectsFolder) != null;
        }

        /// <summary>
        /// Only the two exact track folder types are accepted; anything else, subclasses included,
        /// is refused.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            if ((childObjectType == typeof(CamTrackFolder)))
                return true;

            if ((childObjectType == typeof(TappetTrackFolder)))
                return true;

            return false;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public string Name { get; set; }
        #endregion

        #region IProfileDataFolder Members

        /// <summary>
        /// Returns the track GUIDs of the first child that matches the requested kind: an
        /// ICamTrackFolder for Cam, an ITappetTrackFolder for Tappet. Any other TrackType value, a
        /// null MetaObject or the lack of a matching child gives an empty array.
        /// </summary>
        public Guid[] GetTrackGuids(TrackType trackType)
        {
            Guid[] trackGuids = new Guid[] { };
            if (MetaObject != null)
            {
                IMetaObject profileDataFolderMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                if (profileDataFolderMo != null)
                {
                    foreach (Guid subGuid in profileDataFolderMo.SubObjectGuids)
                    {
                        IMetaObject trackFolderMo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, subGuid);

                        if (trackFolderMo == null)
                            continue;

                        if (trackType == TrackType.Cam)
                        {
                            ICamTrackFolder camTrackFolder = trackFolderMo.Object as ICamTrackFolder;
                            if (camTrackFolder != null)
                            {
                                trackGuids = camTrackFolder.GetCamTrackGuids();
                                break;
                            }
                        }
                        else if (trackType == TrackType.Tappet)
                        {
                            ITappetTrackFolder tappetTrackFolder = trackFolderMo.Object as ITappetTrackFolder;
                            if (tappetTrackFolder != null)
                            {
                                trackGuids = tappetTrackFolder.GetTappetTrackGuids();
                                break;
                            }
                        }
                    }
                }
            }
            return trackGuids;
        }
        #endregion

        #region IOrderedSubObjects Members

        /// <summary>
        /// CamTrackFolder at 0, TappetTrackFolder at 1, and -1 accepts either without a position;
        /// for example, a TappetTrackFolder offered at index 0 returns false.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType, int nIndex)
        {
            if ((childObjectType == typeof(CamTrackFolder)))
            {
                if (nIndex == 0 || nIndex == -1)
                    return true;
            }

            if ((childObjectType == typeof(TappetTrackFolder)))
            {
                if (nIndex == 1 || nIndex == -1)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reports the slot from the child's exact runtime type, matching AcceptsChildObject;
        /// unreadable children, null objects and other types give -1.
        /// </summary>
        public int GetChildIndex(Guid subObjectGuid)
        {
            IMetaObject mo = Common.ObjectManager.GetObjectToRead(MetaObject.ProjectHandle, subObjectGuid);

            if (mo == null)
                return -1;

            if (mo.Object == null)
                return -1;

            Type childType = mo.Object.GetType();

            if (childType == typeof(CamTrackFolder))
            {
                return 0;
            }

            if (childType == typeof(TappetTrackFolder))
            {
                return 1;
            }

            // Unknown type
            return -1;
        }

        /// <summary>
        /// Positions follow from the child type, so nothing is recorded here.
        /// </summary>
        public void AddChild(Guid subObjectGuid, int nIndex)
        {
        }

        #endregion

        #region IObject Members


        public void RemoveChild(IMetaObject moRemoved)
        {
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Same fixed help reference as MotionObjectsFolder.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }

        #endregion
    }
}
