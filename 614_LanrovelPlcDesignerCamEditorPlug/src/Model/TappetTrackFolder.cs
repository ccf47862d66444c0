/*
 * Defines the folder that holds tappet tracks in the project tree. Its name is fixed to the single
 * allowed value and it cannot be renamed. It accepts only TappetTrack children and can be placed
 * only under an IProfileDataFolder that does not already hold one. It is never top-level, and it
 * reports its child GUIDs as the tappet tracks it contains.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    [TypeGuid("{D9FA45B5-D9E6-4c1f-A9D8-7BBAD688A15E}")]
    [StorageVersion("3.9.0.0")]
    public class TappetTrackFolder : GenericObject2, ITappetTrackFolder, IHasAssociatedOnlineHelpTopic
    {
        #region MetaObject implementation

        /// <summary>
        /// This is the only name CheckName accepts. TappetTrackFolderFactory also offers it as the
        /// base name, so new folders pass the check.
        /// </summary>
        internal const string FolderInstanceName = "TappetTracks";

        /// <summary>
        /// The generator is static, so all folder instances share one generator.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

        /// <summary>
        /// Checks if provided name is correct
        /// <see cref="GenericObject.CheckName"/>
        /// </summary>
        /// <param name="stName"></param>
        /// <returns></returns>
        public bool CheckName(string stName)
        {
            return (stName == FolderInstanceName);
        }

        /// <summary>
        /// Method called after object renamed
        /// <see cref="GenericObject.HandleRenamed"/>
        /// </summary>
        public void HandleRenamed()
        {
        }

        public String GetPositionText(Int64 nPosition)
        {
            return "";
        }

        public String GetContentString(ref Int64 nPosition, ref Int32 nLength, bool bWord)
        {
            return "";
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // The parent's children are scanned first: an existing TappetTrackFolder child blocks
            // a second one. The match is on the exact type, so a subclass does not count.
            foreach (var subObjectGuid in parentObject.MetaObject.SubObjectGuids)
            {
                var obj = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, subObjectGuid);
                if (obj != null && obj.Object != null && obj.Object.GetType() == typeof(TappetTrackFolder))
                {
                    return false;
                }
            }
            if (parentObject is IProfileDataFolder) return true;
            return false;
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return childObjectType == typeof(TappetTrack);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public IMetaObject MetaObject { get; set; }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _uniqueIdGenerator; }
        }

        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        #endregion MetaObject implementation

        #region Public members

        public Guid[] GetTappetTrackGuids()
        {
            // The current stub of this folder is fetched and its child GUIDs are returned. Because
            // AcceptsChildObject admits only TappetTrack, these are the tracks in the folder.
            var metaObject = Common.ObjectManager.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            return metaObject.SubObjectGuids;
        }

        #endregion Public members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            return "LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }
    }
}
