/*
 * Models the single, non-renamable folder that holds track groups inside a motion objects folder.
 * AcceptsParentObject scans the prospective parent's existing children through the object manager,
 * so at most one such folder can be placed per parent. GetProjectFileGuids lists the folder's own
 * children from its meta object stub.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{79CC5508-BCA9-4fdd-8941-EFEE00F7990C}")]
    [StorageVersion("3.9.0.0")]
    public class TrackGroupFolder : GenericObject2, ITrackGroupFolder, IHasAssociatedOnlineHelpTopic
    {
        # region fixed Fields and Properties

        internal const string FolderInstanceName = "TrackGroups";
        #endregion

        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();


        #region IMotionObject Members

        /// <summary>
        /// Any name is accepted, and CanRename below is false.
        /// </summary>
        public bool CheckName(string stName) { return true; }

        public void HandleRenamed() { }
        #endregion

        #region INode

        public string GetPositionText(long nPosition) { return ""; }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord) { return ""; }
        #endregion

        #region IObject

        /// <summary>
        /// By design, a parent node can hold only one TrackGroup folder.
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Reads each existing child of the parent, so parentObject.MetaObject must not be
            // null. The type is compared exactly, so an object of a type derived from
            // TrackGroupFolder does not block a new folder.
            foreach (var metaObjectGuid in parentObject.MetaObject.SubObjectGuids)
            {
                var metaObject = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle,
                                                                      metaObjectGuid);
                if (metaObject != null && metaObject.Object != null)
                {
                    if (metaObject.Object.GetType() == typeof(TrackGroupFolder))
                        return false;
                }
            }

            // Reached only when the parent holds no folder yet; a parent that is not a
            // MotionObjectsFolder is still rejected.
            return parentObject is MotionObjectsFolder;
        }

        /// <summary>
        /// Any child type is accepted here; TrackGroup in turn accepts only a track group folder as
        /// its parent.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType) { return true; }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return (int)CheckRelationshipsResult.OK;
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace { get { return Guid.Empty; } }

        public bool CanRename { get { return false; } }

        /// <summary>
        /// A new empty array on each read, not null.
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[0]; } }

        public IUniqueIdGenerator UniqueIdGenerator { get { return _uniqueIdGenerator; } }

        public bool AcceptsTopLevel(int nProjectHandle) { return false; }

        #endregion

        public string Name { get; set; }

        #region IMotionFolder Members

        /// <summary>
        /// Returns the GUIDs of this folder's direct sub-objects from its meta object stub;
        /// MetaObject must be set.
        /// </summary>
        public Guid[] GetProjectFileGuids()
        {
            return Common.ObjectManager.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid).SubObjectGuids;
        }
        #endregion

        #region Construction
        public TrackGroupFolder() { }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681"; //OBSERVE: the generic help-URL for this object should always be stated as the URL reference.
        }

        #endregion
    }
}
