/*
 * Wraps one project object together with its identity, parent link, name, type guids, timestamps
 * and a property collection keyed by type guid, and loads the wrapped object lazily through the
 * owning project, found by handle. Constructors fill this state either from a given object or from
 * a project source node, where the parent and structured-view folder links are recomputed.
 * AddProperty, RemoveProperty and ReplaceObject first check that the project allows modification;
 * the two property calls then raise the project's modifying event, which can veto by returning an
 * exception, change state, and raise the modified event. The serialization and clone hooks keep
 * the public ObjectTypeGuid, EmbeddedObjectTypeGuids and PropertyTypeGuids in step with the stored
 * fields. Equality and hashing use only the project handle and the object guid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// This non-public class represents an 'ordinary' <see cref="IMetaObject"/> that
    /// encapsulates an <see cref="IObject"/> and its associated information.
    /// </summary>
    [TypeGuid("{81297157-7EC9-45ce-845E-84CAB2B88ADE}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("Name: {_stName}, Project: {_nProjectHandle}, Guid: {_objectGuid}")]
    internal sealed partial class MetaObject : GenericObject2, IMetaObject8, ICompiledLibraryAmendableMetaObject
    {
        #region Member variables

        /// <summary>
        /// Identity of the object inside its project; together with _nProjectHandle it is the only
        /// input to Equals and GetHashCode.
        /// </summary>
        [DefaultSerialization("Guid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private Guid _objectGuid;

        /// <summary>
        /// Guid.Empty means no parent object. AdjustParentFromSource sets it so for folder nodes
        /// and for nodes whose ancestors are all folders.
        /// </summary>
        [DefaultSerialization("ParentGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private Guid _parentObjectGuid = Guid.Empty;

        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private string _stName;

        /// <summary>
        /// Type guids of the embedded objects, matching _cachedEmbeddedObjectTypes by index; set to
        /// null when the loaded object reports no embedded objects.
        /// </summary>
        [DefaultSerialization("EmbeddedTypeGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCloneable)]
        private Guid[] _embeddedObjectTypeGuids;

        /// <summary>
        /// Carries no serialization attribute; SafeGetProject uses it to look up the owning
        /// project.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private int _nProjectHandle;

        /// <summary>
        /// The loaded object, or null while unloaded. SetObject keeps the object's MetaObject
        /// back-reference pointing at this instance.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ObjectCloneable)]
        private IObject _obj;

        /// <summary>
        /// Resolved lazily from a type guid by UpdateCachedTypes; falls back to the IUnknownObject
        /// type when resolution throws.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.ObjectCloneable)]
        private Type _cachedObjectType;

        [DefaultDuplication(DuplicationMethod.ObjectCloneable)]
        private Type[] _cachedEmbeddedObjectTypes;

        /// <summary>
        /// Ticks of DateTime.Now from the last SetObject call that asked for a timestamp update,
        /// unless that caller passed an explicit value.
        /// </summary>
        [DefaultSerialization("Timestamp")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private long _nObjectTimeStamp;

        /// <summary>
        /// Ticks of the last Object read or SetObject call; it is not serialized and is exposed
        /// internally through ObjectLastAccessTime.
        /// </summary>
        private long _nObjectLastAccessTime;

        /// <summary>
        /// Keyed by each property's TypeGuid, so the collection holds at most one property per
        /// property type.
        /// </summary>
        [DefaultSerialization("Properties")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectCloneable)]
        private GuidToObjectPropertyDictionary _properties = new GuidToObjectPropertyDictionary();

        /// <summary>
        /// Stored type guid of the wrapped object; UpdateCachedTypes reads it only while _obj is
        /// null.
        /// </summary>
        [DefaultSerialization("TypeGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ObjectSerializable)]
        private Guid _objectTypeGuid = Guid.Empty;

        #endregion

        #region ctors

        /// <summary>
        /// Parameterless constructor, used when the state is filled afterwards by deserialization.
        /// </summary>
        public MetaObject()
        {
        }

        public MetaObject(int nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
        }

        public MetaObject(int nProjectHandle, Guid objectGuid, IObject obj, string stName)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (stName == null)
            {
                throw new ArgumentNullException("stName");
            }

            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            // SetObject with a timestamp update and -1 makes the timestamp the current tick count
            // and derives the type guids and cached types from obj.
            SetObject(obj, true, -1);
            _stName = stName;
        }

        /// <summary>
        /// Builds the instance from a project source node without loading an object, so _obj stays
        /// null and types come from the node.
        /// </summary>
        internal MetaObject(int nProjectHandle, IProjectSourceNode node, Guid structuredViewGuid)
        {
            _nProjectHandle = nProjectHandle;

            _objectGuid = node.ObjectGuid;
            _stName = node.Name;
            // Must run before AdjustParentFromSource, so that an SV folders property already
            // imported from the node is reused instead of a second one being added.
            ISVFoldersProperty firstSVFoldersProp = AddPropertiesFromSource(node);
            AdjustParentFromSource(node, firstSVFoldersProp, structuredViewGuid);

            _cachedEmbeddedObjectTypes = node.EmbeddedObjectTypes;
            if (_cachedEmbeddedObjectTypes != null)
            {
                // Maps each embedded type to its TypeGuid. If the node reports null, the guids
                // stay null and EmbeddedObjectTypes later resolves to an empty array.
                _embeddedObjectTypeGuids = Array.ConvertAll<Type, Guid>(_cachedEmbeddedObjectTypes,
                    t => TypeGuidAttribute.FromType(t).Guid);
            }
            _cachedObjectType = node.ObjectType;
            _objectTypeGuid = TypeGuidAttribute.FromType(node.ObjectType).Guid;
        }

        /// <summary>
        /// Copies the node's properties into _properties. Only the first ISVFoldersProperty is kept
        /// and later ones are dropped; that first one, or null if there is none, is returned for
        /// AdjustParentFromSource.
        /// </summary>
        private ISVFoldersProperty AddPropertiesFromSource(IVirtualPSNode node)
        {
            // first collect the properties from the VPSN
            // Note: For migration from 2.2 the order of the SVFoldersProperties in the
            // property collection needs to be preserved
            ISVFoldersProperty firstSVFoldersProp = null;
            foreach (var prop in node.GetProperties())
            {
                var svfoldersProp = prop as ISVFoldersProperty;
                if (svfoldersProp != null)
                {
                    if (firstSVFoldersProp == null)
                    {
                        firstSVFoldersProp = svfoldersProp;
                        _properties.Add(TypeGuidAttribute.FromObject(prop).Guid, svfoldersProp);
                    }
                }
                else
                {
                    _properties.Add(TypeGuidAttribute.FromObject(prop).Guid, prop);
                }
            }
            return firstSVFoldersProp;
        }

        private void AdjustParentFromSource(IProjectSourceNode node,
            ISVFoldersProperty existingSVFoldersProp, Guid defaultSVGuid)
        {
            // Adjust meta object (MO) and special property resulting from virtual project source node (VPSN),
            // so that parent (and structured view) are handled just like usual:
            //  1. If the VPSN has no parent node, then the MO's parent guid needs to be set to Guid.Empty.
            //  2. If the VPSN is a folder, the parent node gets walked upward until we reach a non-folder VPSN.
            //  3. If the node or it's parent node are folders, their parent SVObjectGuid is collected to build
            //      the parent object guid according to usual approach.
            //      If an SV has not been set, then the default structured view object Guid is set to the folder.
            IProjectSourceNode it = node.Parent;
            // Worked example: a non-folder N under folder F under object P. This block runs
            // because F is a folder; the SV folders property gets (F's structured view, F's guid),
            // the loop walks up to P, and ParentObjectGuid becomes P's guid. If N itself is a
            // folder under P, the property gets (N's structured view, P's guid) and
            // ParentObjectGuid becomes Guid.Empty.
            if (it != null &&
                (Typeof.IFolderObject.IsAssignableFrom(node.ObjectType) ||
                Typeof.IFolderObject.IsAssignableFrom(it.ObjectType)))
            {
                // Prefers the node's own folder object; otherwise uses the folder object of the
                // direct parent.
                IFolderObject folder = Typeof.IFolderObject.IsAssignableFrom(node.ObjectType)
                    ? node.GetObject() as IFolderObject
                    : it.GetObject() as IFolderObject;
                Debug.Assert(folder != null);
                // A folder without a structured view receives defaultSVGuid through the
                // IFolderObject2 setter before its guid is read below.
                if (folder.StructuredViewGuid == Guid.Empty)
                {
                    ((IFolderObject2)folder).StructuredViewGuid = defaultSVGuid;
                }
                // Reuses the property imported from the node; only a newly created one is added
                // under SVFoldersProperty.TypeGuid.
                var svfp = existingSVFoldersProp ?? new SVFoldersProperty();
                svfp.SetParentObject(folder.StructuredViewGuid, it.ObjectGuid);
                if (existingSVFoldersProp == null)
                {
                    _properties.Add(SVFoldersProperty.TypeGuid, svfp);
                }
            }
            while (it != null && Typeof.IFolderObject.IsAssignableFrom(it.ObjectType))
            {
                it = it.Parent;
            }
            // A folder node gets Guid.Empty whatever its ancestors are, because its parent is
            // expressed through the SV folders property instead.
            if (it == null || Typeof.IFolderObject.IsAssignableFrom(node.ObjectType))
            {
                ParentObjectGuid = Guid.Empty;
            }
            else
            {
                ParentObjectGuid = it.ObjectGuid;
            }
        }

        #endregion

        /// <summary>
        /// After the base stores the value, mirrors the three guid-carrying values into the public
        /// read-only views. A null for EmbeddedTypeGuids or Properties becomes an empty array.
        /// </summary>
        public override void SetSerializableValue(string stValueName, object value)
        {
            base.SetSerializableValue(stValueName, value);
            if (stValueName == "TypeGuid")
            {
                ObjectTypeGuid = (Guid)value;
            }
            else if (stValueName == "EmbeddedTypeGuids")
            {
                if (value != null)
                {
                    EmbeddedObjectTypeGuids = (Guid[])value;
                }
                else
                {
                    EmbeddedObjectTypeGuids = new Guid[0];
                }
            }
            else if (stValueName == "Properties")
            {
                if (value != null)
                {
                    GuidToObjectPropertyDictionary properties = (GuidToObjectPropertyDictionary)value;
                    PropertyTypeGuids = GetPropertyTypeGuids(properties);
                }
                else
                {
                    PropertyTypeGuids = new Guid[0];
                }
            }
        }

        /// <summary>
        /// Returns a snapshot of the keys in enumeration order, or an empty array for null. Because
        /// it is a copy, callers must reassign PropertyTypeGuids after every change to _properties.
        /// </summary>
        private Guid[] GetPropertyTypeGuids(GuidToObjectPropertyDictionary properties)
        {
            if (properties != null)
            {
                Guid[] result = new Guid[properties.Count];
                int index = 0;
                foreach (DictionaryEntry e in properties)
                {
                    result[index++] = (Guid)e.Key;
                }
                return result;
            }
            return new Guid[0];
        }

        #region IMetaObject4 Members (only creation-time operations + EnsureObjectLoaded)

        /// <summary>
        /// Delegates with the read-only check enabled.
        /// </summary>
        public void AddProperty(IObjectProperty property)
        {
            AddProperty(property, true);
        }

        /// <summary>
        /// With bCheckModifiable false, only the read-only check is skipped; the project lookup and
        /// both events still happen.
        /// </summary>
        public void AddProperty(IObjectProperty property, bool bCheckModifiable)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            if (bCheckModifiable && !IsToModify)
            {
                throw new ObjectReadOnlyException(ProjectHandle, ObjectGuid,
                    Common.SafeGetFullName(ProjectHandle, ObjectGuid));
            }

            Project projectRW = SafeGetProject();
            if (projectRW == null)
            {
                // If the project handle no longer resolves, the call returns without adding
                // anything or raising events.
                return;
            }

            // Properties are keyed by type guid, so an existing property of the same type is
            // reported as the old value and gets replaced; oldProperty is null when none exists.
            Guid propertyGuid = TypeGuidAttribute.FromObject(property).Guid;
            IObjectProperty oldProperty = GetProperty(propertyGuid);
            Exception e;
            // A non-null exception from the modifying event aborts the call before any change, and
            // that exception is thrown.
            e = projectRW.RaiseObjectPropertyModifying(ProjectHandle, ObjectGuid, oldProperty, property);
            if (e != null)
            {
                throw e;
            }

            _AddProperty(property);

            projectRW.RaiseObjectPropertyModified(ProjectHandle, ObjectGuid, oldProperty, property);
        }

        /// <summary>
        /// Casts the stored value; RemoveProperty treats a null result as an absent property.
        /// </summary>
        public IObjectProperty GetProperty(Guid propertyGuid)
        {
            return (IObjectProperty)_properties[propertyGuid];
        }

        /// <summary>
        /// Builds a fresh array on each call, so changes to the array do not reach _properties.
        /// </summary>
        public IObjectProperty[] Properties
        {
            get
            {
                IObjectProperty[] result = new IObjectProperty[_properties.Count];
                int index = 0;
                foreach (DictionaryEntry e in _properties)
                {
                    result[index++] = (IObjectProperty)e.Value;
                }
                return result;
            }
        }

        /// <summary>
        /// Removing a guid that has no property raises no events and changes nothing, but the
        /// read-only check still runs first.
        /// </summary>
        public void RemoveProperty(Guid propertyGuid)
        {
            if (!IsToModify)
            {
                throw new ObjectReadOnlyException(ProjectHandle, ObjectGuid,
                    Common.SafeGetFullName(ProjectHandle, ObjectGuid));
            }
            Project projectRW = SafeGetProject();
            if (projectRW == null)
            {
                return;
            }

            IObjectProperty oldProperty = GetProperty(propertyGuid);
            if (oldProperty != null)
            {
                Exception e;
                e = projectRW.RaiseObjectPropertyModifying(ProjectHandle, ObjectGuid, oldProperty, null);
                if (e != null)
                {
                    throw e;
                }

                _properties.Remove(propertyGuid);
                PropertyTypeGuids = GetPropertyTypeGuids(_properties);

                projectRW.RaiseObjectPropertyModified(ProjectHandle, ObjectGuid, oldProperty, null);
            }
        }

        /// <summary>
        /// Replaces the whole collection without read-only checks or events; if two source
        /// properties share a type guid, the later one wins.
        /// </summary>
        internal void CopyPropertiesFrom(IMetaObject metaObject)
        {
            Debug.Assert(metaObject != null);

            _properties.Clear();
            IObjectProperty[] properties = metaObject.Properties;
            Debug.Assert(properties != null);
            foreach (IObjectProperty prop in properties)
            {
                _AddProperty(prop);
            }
        }


        /// <summary>
        /// Uses indexer assignment, so adding a property whose type is already present overwrites
        /// it instead of failing. PropertyTypeGuids is then refreshed.
        /// </summary>
        private void _AddProperty(IObjectProperty property)
        {
            Debug.Assert(property != null);

            Guid propertyGuid = TypeGuidAttribute.FromObject(property).Guid;
            _properties[propertyGuid] = property;
            PropertyTypeGuids = GetPropertyTypeGuids(_properties);
        }

        public Guid ParentObjectGuid
        {
            get
            {
                return _parentObjectGuid;
            }
            set
            {
                _parentObjectGuid = value;
            }
        }

        /// <summary>
        /// Goes through Object, so reading the namespace may load the wrapped object.
        /// </summary>
        public Guid Namespace
        {
            get
            {
                return Object.Namespace;
            }
        }

        /// <summary>
        /// Returns an empty array when the project can no longer be found.
        /// </summary>
        public Guid[] SubObjectGuids
        {
            get
            {
                Project thisProject = SafeGetProject();
                if (thisProject == null)
                {
                    return new Guid[0];
                }

                return thisProject.GetSubObjectGuids(ObjectGuid);
            }
        }

        /// <summary>
        /// Returns -1 when the project can no longer be found.
        /// </summary>
        public int Index
        {
            get
            {
                Project thisProject = SafeGetProject();
                if (thisProject == null)
                {
                    return -1;
                }

                return thisProject.GetIndex(ObjectGuid);
            }
        }

        public bool OrderedSubObjects
        {
            get
            {
                return Typeof.IOrderedSubObjects.IsAssignableFrom(ObjectType);
            }
        }

        /// <summary>
        /// Returns the current reference without triggering a load, unlike Object.
        /// </summary>
        internal IObject CurrentObjectReference
        {
            get
            {
                return _obj;
            }
        }

        /// <summary>
        /// The following assertion expects LoadObject to have set _obj. When the project reports
        /// that the object need not stay loaded, the loaded instance is still returned, but the
        /// field is cleared in the finally block, so the next access loads it again.
        /// </summary>
        public IObject Object
        {
            get
            {
                bool bKeepObjectLoaded = true;
                // The access time is refreshed on every read, whether or not a load happens.
                _nObjectLastAccessTime = System.DateTime.Now.Ticks;

                if (_obj == null)
                {
                    Project projectRW = SafeGetProject();
                    if (projectRW != null)
                    {
                        projectRW.LoadObject(this, out bKeepObjectLoaded);
                    }
                    else
                    {
                        // if project does not exist anymore
                        _obj = new UnknownObject();
                    }
                }
                Debug.Assert(_obj != null);

                try
                {
                    return _obj;
                }
                finally
                {
                    if (!bKeepObjectLoaded)
                    {
                        _obj = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same load path as Object, but the keep-loaded flag is ignored, so a loaded object stays
        /// referenced. This path does not touch the access time.
        /// </summary>
        internal void EnsureObjectLoaded()
        {
            if (_obj == null)
            {
                Project projectRW = SafeGetProject();
                if (projectRW != null)
                {
                    bool bKeepObjectLoaded;
                    projectRW.LoadObject(this, out bKeepObjectLoaded);
                }
                else
                {
                    // if project does not exist anymore
                    _obj = new UnknownObject();
                }
            }
        }

        /// <summary>
        /// nNewTimestamp of -1 means "now": with bUpdateObjectTimestamp true and -1, the timestamp
        /// equals the tick value just stored in _nObjectLastAccessTime.
        /// </summary>
        public void SetObject(IObject obj, bool bUpdateObjectTimestamp, long nNewTimestamp)
        {
            _nObjectLastAccessTime = System.DateTime.Now.Ticks;
            if (bUpdateObjectTimestamp)
            {
                _nObjectTimeStamp = (nNewTimestamp == -1) ? _nObjectLastAccessTime : nNewTimestamp;
            }

            // The previous object is detached and disposed unless it is the very instance being
            // set again. Exceptions from Dispose are swallowed so the replacement still completes.
            if (_obj != null)
            {
                _obj.MetaObject = null;
                IDisposable disposable = _obj as IDisposable;
                if (disposable != null && (object)disposable != obj)
                {
                    try
                    {
                        disposable.Dispose();
                    }
                    catch
                    {
                    }
                }
            }

            _obj = obj;

            if (_obj != null)
            {
                _obj.MetaObject = this;
            }

            // Order matters: the type guids are refreshed first because UpdateCachedTypes resolves
            // the embedded types from them.
            UpdateTypeGuids();
            UpdateCachedTypes();
        }

        private void UpdateTypeGuids()
        {
            if (_obj == null || (_obj is IUnknownObject))
            {
                // Do not try to update anything here when an UnknownObject exists.
                // Otherwise we would loose the embedded type guids and the object
                // could not be serialized afterwards.
                return;
            }
            _objectTypeGuid = TypeGuidAttribute.FromObject(_obj).Guid;
            // Null embedded objects give null guids, which UpdateCachedTypes turns into an empty
            // type array.
            var embeddedObjs = _obj.EmbeddedObjects;
            if (embeddedObjs == null)
            {
                _embeddedObjectTypeGuids = null;
            }
            else
            {
                _embeddedObjectTypeGuids = new Guid[embeddedObjs.Length];
                for (int i = 0; i < embeddedObjs.Length; i++)
                {
                    _embeddedObjectTypeGuids[i] = TypeGuidAttribute.FromObject(embeddedObjs[i]).Guid;
                }
            }
        }

        public bool IsObjectLoaded
        {
            get
            {
                return _obj != null;
            }
        }

        #endregion

        #region IMetaObject4 Members

        /// <summary>
        /// Returns false when the project can no longer be found; otherwise the project decides.
        /// </summary>
        public bool IsToModify
        {
            get
            {
                Project projectRW = SafeGetProject();
                if (projectRW == null)
                {
                    return false;
                }

                return projectRW.IsObjectToModify(this);
            }
        }

        #endregion

        #region IMetaObject2 Members

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _stName = value;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Resolved on first use. While _obj is null, resolution uses the stored _objectTypeGuid.
        /// </summary>
        public Type ObjectType
        {
            get
            {
                if (_cachedObjectType == null)
                {
                    UpdateCachedTypes();
                }
                Debug.Assert(_cachedObjectType != null);
                return _cachedObjectType;
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                if (_cachedEmbeddedObjectTypes == null)
                {
                    UpdateCachedTypes();
                }
                Debug.Assert(_cachedEmbeddedObjectTypes != null);
                return _cachedEmbeddedObjectTypes;
            }
        }

        /// <summary>
        /// Each guid is resolved separately, and a failure maps only that slot to the
        /// IUnknownObject type. For example, guids [A, B] with B unresolvable give [type of A,
        /// IUnknownObject type].
        /// </summary>
        private void UpdateCachedTypes()
        {
            try
            {
                Guid objectTypeGuid = (_obj == null) ?
                    _objectTypeGuid : TypeGuidAttribute.FromObject(_obj).Guid;
                _cachedObjectType = APEnvironment.GetType(objectTypeGuid);
            }
            catch
            {
                _cachedObjectType = Typeof.IUnknownObject;
            }

            if (_embeddedObjectTypeGuids != null)
            {
                _cachedEmbeddedObjectTypes = new Type[_embeddedObjectTypeGuids.Length];
                for (int i = 0; i < _embeddedObjectTypeGuids.Length; i++)
                {
                    try
                    {
                        _cachedEmbeddedObjectTypes[i] =
                            APEnvironment.GetType(_embeddedObjectTypeGuids[i]);
                    }
                    catch
                    {
                        _cachedEmbeddedObjectTypes[i] = Typeof.IUnknownObject;
                    }
                }
            }
            else
            {
                _cachedEmbeddedObjectTypes = new Type[0];
            }
        }

        /// <summary>
        /// Rebuilds the public guid views from the restored fields, then calls SetObject without
        /// changing the timestamp to re-attach the back-reference and refresh the caches. Entries
        /// whose value is not an IObjectProperty are collected into a separate list first, so the
        /// dictionary is not changed while it is being enumerated.
        /// </summary>
        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            ObjectTypeGuid = _objectTypeGuid;
            EmbeddedObjectTypeGuids = _embeddedObjectTypeGuids;
            PropertyTypeGuids = GetPropertyTypeGuids(_properties);

            // set new object
            SetObject(_obj, false, -1);

            // sanitize propertycollection
            LList<Guid> invalidProp = new LList<Guid>();
            foreach (DictionaryEntry entry in _properties)
            {
                if (!(entry.Value is IObjectProperty))
                {
                    invalidProp.Add((Guid)entry.Key);
                }
            }
            foreach (Guid key in invalidProp)
            {
                _properties.Remove(key);
            }
        }

        /// <summary>
        /// Performs the same resynchronization after cloning as after deserialization, but without
        /// removing invalid property entries.
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();

            ObjectTypeGuid = _objectTypeGuid;
            EmbeddedObjectTypeGuids = _embeddedObjectTypeGuids;
            PropertyTypeGuids = GetPropertyTypeGuids(_properties);
            SetObject(_obj, false, -1);
        }

        /// <summary>
        /// Only "Properties" with version info gets special handling. If any IArchivable6 property
        /// cannot be serialized for the target version, a filtered copy is returned and the
        /// reporter gets one warning per dropped property; _properties itself is left unchanged.
        /// </summary>
        public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            if (info == null)
            {
                return base.GetSerializableValue(stValueName, info, reporter);
            }
            if (stValueName != "Properties")
            {
                return base.GetSerializableValue(stValueName, info, reporter);
            }
            bool hasInvalidProperties = false;
            foreach (DictionaryEntry d in _properties)
            {
                IArchivable6 ap = d.Value as IArchivable6;
                if (ap != null && !ap.IsSerializableForVersion(info))
                {
                    hasInvalidProperties = true;
                    break;
                }
            }
            if (hasInvalidProperties)
            {
                GuidToObjectPropertyDictionary list = new GuidToObjectPropertyDictionary();
                foreach (DictionaryEntry d in _properties)
                {
                    Guid propertyTypeGuid = (Guid)d.Key;
                    IObjectProperty property = (IObjectProperty)d.Value;
                    IArchivable6 ap = property as IArchivable6;
                    if (ap == null || ap.IsSerializableForVersion(info))
                    {
                        list.Add(propertyTypeGuid, property);
                    }
                    else if (reporter != null)
                    {
                        reporter.Warn(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings,
                            "ObjectPropertyRemoved"));
                    }
                }
                return list;
            }
            return base.GetSerializableValue(stValueName, info, reporter);
        }

        #endregion

        #region Internal members

        internal long ObjectLastAccessTime
        {
            get
            {
                return _nObjectLastAccessTime;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the wrapped object; _obj keeps its reference, and exceptions from Dispose
        /// are swallowed.
        /// </summary>
        public void Dispose()
        {
            SafeDispose();
        }

        private void SafeDispose()
        {
            try
            {
                IDisposable disposable = _obj as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region object overrides
        /// <summary>
        /// This override is <b>required</b> to be consistent with GetHashCode.
        /// This implementation ignores everything except ProjectHandle and ObjectGuid.
        /// </summary>
        /// <param name="obj">
        /// <inheritdoc cref="Object.Equals(object)"/>
        /// </param>
        /// <returns>
        /// <inheritdoc cref="Object.Equals(object)"/>
        /// </returns>
        public override bool Equals(object obj)
        {
            // Two instances are equal when their project handle and object guid match, even if
            // their names or loaded objects differ.
            MetaObject mObj = obj as MetaObject;
            return mObj != null && (_nProjectHandle == mObj._nProjectHandle && _objectGuid == mObj._objectGuid);
        }

        /// <summary>
        /// This override uses ProjectHandle and ObjectGuid only to be consistent
        /// with Equals. This is suppressed from SonarLint as it is designed this way
        /// intentionally.
        /// </summary>
        /// <returns>
        /// <inheritdoc cref="Object.GetHashCode"/>
        /// </returns>
        [SuppressMessage("SonarLint", "S2328",
            Justification = "developed historically")]
        public override int GetHashCode()
        {
            // XOR of the same two fields Equals compares, so equal instances hash alike.
            return _nProjectHandle.GetHashCode() ^
                _objectGuid.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Replaces the object after the read-only check and stamps the current time through
        /// SetObject; no property events are raised.
        /// </summary>
        public void ReplaceObject(IObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (!IsToModify)
            {
                throw new ObjectReadOnlyException(ProjectHandle,
                    ObjectGuid, Common.SafeGetFullName(ProjectHandle, ObjectGuid));
            }
            SetObject(obj, true, -1);
        }

        public long TimeStamp
        {
            get
            {
                return _nObjectTimeStamp;
            }
            internal set
            {
                _nObjectTimeStamp = value;
            }
        }

        public int ModificationCounter
        {
            get
            {
                Project projectRo = SafeGetProject();
                // Returns 0 when the project can no longer be found.
                return projectRo == null ? 0 : projectRo.GetModificationCounter(ObjectGuid);
            }
        }

        public bool DeserializedIncompletely
        {
            get
            {
                // True once any incomplete-deserialization info has been set; clearing it to null
                // makes this false again.
                return this.IncompleteDeserializationInfo != null;
            }
        }

        public IIncompleteDeserializationInfo IncompleteDeserializationInfo
        {
            get;
            set;
        }

        public void SetIncompleteDeserializationInfo(IIncompleteDeserializationInfo deserializationInfo)
        {
            this.IncompleteDeserializationInfo = deserializationInfo;
        }

        public Guid ObjectTypeGuid
        {
            get;
            private set;
        }

        public IEnumerable<Guid> EmbeddedObjectTypeGuids
        {
            get;
            private set;
        }

        public IEnumerable<Guid> PropertyTypeGuids
        {
            get;
            private set;
        }

        /// <summary>
        /// Turns InvalidProjectHandleException into null, which callers treat as "project gone";
        /// any other exception propagates.
        /// </summary>
        private Project SafeGetProject()
        {
            try
            {
                return APEnvironment.ObjectMgr.GetProject(_nProjectHandle);
            }
            catch (InvalidProjectHandleException)
            {
                return null;
            }
        }

        /// <summary>
        /// Adds the given properties directly to the clone through _AddProperty, with no read-only
        /// check and no events. A property whose type already exists replaces the cloned one.
        /// </summary>
        public IMetaObject CloneWithAdditionalProperties(IEnumerable<IObjectProperty> properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            MetaObject clonedMetaObj = (MetaObject)this.Clone();

            foreach (IObjectProperty p in properties)
            {
                clonedMetaObj._AddProperty(p);
            }

            return clonedMetaObj;
        }
    }
}
