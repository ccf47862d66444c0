/*
 * Serializable bundle of a meta object, its object and its profile information, saved under the
 * names MetaObject, Object and Profile.
 */
using PELTELOR.ElreVia.Core;using PELTELOR.ElreVia.Core.Components;using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    [TypeGuid("{50BC1B25-F23B-437e-BA8C-F1B290CF21E6}")]
    [StorageVersion("3.4.3.0")]
    public class VersionedExportObject : GenericObject2
    {
        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("MetaObject")]
        IMetaObject _metaObject;

        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("Object")]
        IObject _object;

        [DefaultDuplication(DuplicationMethod.ReferenceCopy)]
        [StorageVersion("3.4.3.0")]
        [DefaultSerialization("Profile")]
        ProfileInformation _profile;

        /// <summary>
        /// Leaves all three fields null until they are loaded.
        /// </summary>
        public VersionedExportObject() { }

        public VersionedExportObject(IMetaObject metaObject, ProfileInformation profile)
        {
            _metaObject = metaObject;
            // The object is read from metaObject once, here, so metaObject must not be null, and
            // later changes to metaObject.Object are not reflected.
            _object = metaObject.Object;
            _profile = profile;
        }

        public IMetaObject MetaObject { get { return _metaObject; } }
        public IObject Object { get { return _object; } }
        public ProfileInformation Profile { get { return _profile; } }
    }
}
