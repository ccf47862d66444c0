/*
 * Folder object that holds the cam tracks of a profile data folder. Its name is fixed to CamTracks
 * and cannot be changed, it accepts only CamTrack children, and at most one may exist under a
 * given IProfileDataFolder parent. The text search and position hooks return empty results, and
 * GetCamTrackGuids lists the children through the object manager.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Using Directives

    using System;

    using global::PELTELOR.ElreVia.Core;
    using global::PELTELOR.ElreVia.Core.Components;
    using global::PELTELOR.ElreVia.Core.Objects;
    using global::PELTELOR.ElreVia.Core.OnlineHelp;
    using Lanrovel.PlcDesigner.CamEditor.Contracts;

    #endregion

    [TypeGuid("{E4BFA3D1-FFA5-42b3-AD79-4DF842C5C157}")]
    [StorageVersion("3.9.0.0")]
    public class CamTrackFolder : GenericObject2, ICamTrackFolder, IHasAssociatedOnlineHelpTopic
    {
        #region Static Fields

        internal const string FolderInstanceName = "CamTracks";
        /// <summary>
        /// Static, so every folder instance shares the same id counter.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

        #endregion

        #region Public Properties

        /// <summary>
        ///     Get or sets the metaobject of the folder object
        /// </summary>
        public IMetaObject MetaObject { get; set; }

        /// <summary>
        ///     Gets the CLSID of the namespace of the object
        /// </summary>
        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        ///     Gets a value indicating if this object can be renamed
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }
        
        /// <summary>
        ///     Gets the embedded objects
        /// </summary>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        /// <summary>
        ///     Gets the unique ID generator used internally.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _uniqueIdGenerator; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the exact, case-sensitive name CamTracks is valid.
        /// </summary>
        public bool CheckName(string stName)
        {
            return stName == FolderInstanceName;
        }

        public void HandleRenamed()
        {
        }

        public string GetPositionText(Int64 nPosition)
        {
            return "";
        }

        public string GetContentString(ref long nPosition, ref int nLength, Boolean bWord)
        {
            return "";
        }

        /// <summary>
        /// Returns false as soon as any child of the parent is exactly a CamTrackFolder; a derived
        /// type would not match this exact-type check.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // test whether parent already contains a CamTrackFolder
            // only one CamTrackFolder is allowed
            foreach (Guid guid in parentObject.MetaObject.SubObjectGuids)
            {
                IMetaObject obj = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, guid);
                if (obj != null)
                {
                    if (obj.Object != null)
                    {
                        if (obj.Object.GetType() == typeof(CamTrackFolder))
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached only when no folder exists yet; the parent must then be a profile data
            // folder.
            return parentObject is IProfileDataFolder;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            // Only CamTrack itself is accepted, not derived types.
            return childObjectType == typeof(CamTrack);
        }

        public Int32 CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public Boolean AcceptsTopLevel(Int32 nProjectHandle)
        {
            return false;
        }

        /// <summary>
        /// Reads the child GUIDs from the object manager's stub for this folder, so MetaObject must
        /// be set before this is called.
        /// </summary>
        public Guid[] GetCamTrackGuids()
        {
            return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IObjectManager>()
                                   .GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid).SubObjectGuids;
        }
        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }

        #endregion
    }
}
