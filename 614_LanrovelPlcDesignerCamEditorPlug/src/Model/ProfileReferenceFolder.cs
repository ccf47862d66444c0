using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Xml.Serialization;
using System.ComponentModel;

using Lanrovel.PlcDesigner.CamEditor.Contracts;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Model
{
    #region Class ProfileReferenceFolder
    /// <summary>
    /// This class implements the IObject interface. It will be instantiated by the <see cref="ProfileReferenceFolderFactory"/>
    /// class. For detailed description of available methods or properties see the <see cref="IObject"/> interface class.
    /// 
    /// Hint: An implementation of the IArchivable, IGenericObject and IObject2 interfaces can 
    /// be found in <see cref="GenericObject2"/>. Classes derived from this class id object will normally only have to 
    /// implement those methods, that are specific to this type of object.
    /// </summary>
    [TypeGuid("{BEC6D6EF-0473-42ef-87EF-3D00A9FD2C62}")]
    [StorageVersion("3.9.0.0")]
    public class ProfileReferenceFolder : GenericObject2, IProfileReferenceFolder, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Constant name of this object instance 
        /// </summary>
        internal const string FolderInstanceName = "ProfileReference";

        /// <summary>
        /// Not supported for this object.
        /// </summary>
        /// <param name="stName">Not used</param>
        /// <returns><c>true</c></returns>
        public bool CheckName(string stName)
        {
            // Any name passes because the name is the fixed FolderInstanceName and renaming is
            // disabled.
            return true;
        }

        public void HandleRenamed()
        {
            // Not supported for this object.
        }

        /// <summary>
        /// Not supported for this object.
        /// </summary>
        /// <param name="nPosition">Not used.</param>
        /// <returns>Always <see cref="string.Empty"/>.</returns>
        public string GetPositionText(long nPosition)
        {
            // Not supported for this object.
            return String.Empty;
        }

        /// <summary>
        /// Not supported for this object.
        /// </summary>
        /// <param name="nPosition">Not used.</param>
        /// <param name="nLength">Not used.</param>
        /// <param name="bWord">Not used.</param>
        /// <returns>Always <see cref="string.Empty"/>.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Not supported for this object.
            return String.Empty;
        }

        /// <summary>
        /// This method will check if a given parent object is valid for this object.
        /// </summary>
        /// <param name="parentObject">The <see cref="IObject"/> the validity should be checked on.</param>
        /// <returns><c>true</c> if the handed <see cref="IObject"/> is valid as a parent for this object.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // At most one ProfileReferenceFolder may sit under a parent: any existing sibling of
            // exactly this type rejects the new one, so derived types do not count.
            foreach (Guid i in parentObject.MetaObject.SubObjectGuids)
            {
                // Sub objects that cannot be read or have no loaded object are skipped rather than
                // blocking the check.
                IMetaObject existing = Common.ObjectManager.GetObjectToRead(parentObject.MetaObject.ProjectHandle, i);
                if ((existing != null) && (existing.Object != null))
                {
                    if (existing.Object.GetType() == typeof(ProfileReferenceFolder))
                        return false;
                }
            }
            // Even with no duplicate, only a MotionObjectsFolder is an allowed parent.
            return parentObject is MotionObjectsFolder;
        }


        /// <summary>
        /// Not supported for this object.
        /// </summary>
        /// <param name="childObjectType">Not used.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // No child type is rejected here; each child decides its own parent through its own
            // AcceptsParentObject.
            return true;
        }

        /// <summary>
        /// Not supported for this object.
        /// </summary>
        /// <param name="parentObject">Not used.</param>
        /// <param name="childObjects">Not used.</param>
        /// <returns>Always 0.</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }


        #region IObject Members

        /// <summary>
        /// Gets or sets the meta object associated with this object. (see IObject.MetaObject)
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public IMetaObject MetaObject { get; set; }

        /// <summary>
        /// Gets the namespace this object intend to live in.
        /// </summary>
        public Guid Namespace
        {
            get
            {
                // Guid.Empty places the folder in no particular namespace.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Always <c>false</c> because this is a folder.
        /// </summary>
        public bool CanRename
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Empty: this folder has no embedded objects.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                // A new empty array is returned on every call, so callers never receive null.
                return new IEmbeddedObject[0];
            }
        }

        /// <summary>
        /// Returns <see cref="UniqueIdGenerator"/>.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _uniqueIdGenerator;
            }
        }

        /// <summary>
        /// The folder can only be created under a parent, never at the project root.
        /// </summary>
        public bool AcceptsTopLevel(int nProjectHandle)
        {
            return false;
        }

        public string Name
        {
            get;set;
        }


        /// <summary>
        /// One generator is shared by all instances because the field is static.
        /// </summary>
        private static readonly IUniqueIdGenerator _uniqueIdGenerator = new LocalUniqueIdGenerator();

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // Help link into the compiled help file shipped with the editor; the anchor must match
            // a topic in that file.
            return @"LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }

        #endregion
    }
    #endregion
}
