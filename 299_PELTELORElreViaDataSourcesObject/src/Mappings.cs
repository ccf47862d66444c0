/*
 * Keeps the records that tie a remote variable to a local variable through a named mapping type.
 * MappingInformation is the root: it owns a list of type mappings and a MappingInstances
 * collection of top-level instance mappings, and it rejects a new type mapping whose id is already
 * used by either one. MappingInstances is an ordered list of instance mappings that are found by
 * id or by position. Both instance classes share a base that holds the names, the id, two access
 * rights and flags, and the top-level class adds a create mode. Attributed fields and properties
 * are filled by the storage layer, which can bypass the null checks in the constructors and
 * setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Die Basis-Klasse fuer alle Instanzen, die eine Mapping-Address eines Modifikators haben
    /// </summary>
    public abstract class MappingInstanceBase : GenericObject2, IMappingInstanceBase
    {
        #region Storage Fields

        /// <summary>
        /// The accessRight
        /// </summary>
        protected Provider.BrowseAccess _accessRight = Provider.BrowseAccess.ReadWrite;

        /// <summary>
        /// Storage declaration
        /// </summary>
        [DefaultSerializationAttribute("VarAccessRight")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue((int)BrowseAccess.ReadWrite)]
        protected int AccessRightForStorage
        {
            // Storage keeps the enum as an int; the cast back does not range-check, so any stored
            // int becomes the access right unchanged.
            get { return (int)_accessRight; }
            set { _accessRight = (Provider.BrowseAccess)value; }
        }


        /// <summary>
        /// The maximal accessRight
        /// </summary>
        protected Provider.BrowseAccess _maximalAccessRight = Provider.BrowseAccess.ReadWrite;

        /// <summary>
        /// Storage declaration
        /// </summary>
        [DefaultSerializationAttribute("MaxVarAccessRight")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        [StorageDefaultValue((int)BrowseAccess.ReadWrite)]
        protected int MaximalAccessRightForStorage
        {
            // Same int round trip as AccessRightForStorage; a missing stored value falls back to
            // ReadWrite through the StorageDefaultValue attribute, which matches the field
            // initializer.
            get { return (int)_maximalAccessRight; }
            set { _maximalAccessRight = (Provider.BrowseAccess)value; }
        }


        /// <summary>
        /// Der Name des Mapping-Typs
        /// </summary>
        [DefaultSerializationAttribute("MappingTypeName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _mappingTypeName;

        /// <summary>
        /// Der Name der lokalen Variablen
        /// </summary>
        [DefaultSerializationAttribute("LocalVarName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _localVarName;

        /// <summary>
        /// Der Name der Remote Variablen
        /// </summary>
        [DefaultSerializationAttribute("RemoteVarName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _remoteVarName;

        /// <summary>
        /// Ob die Variable bei Default-Updates geüpdatet werden soll
        /// </summary>
        [DefaultSerializationAttribute("UpdateByDefault")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(false)]
        [StorageVersion("3.5.10.0")]
        protected bool _bUpdateByDefault;

        /// <summary>
        /// Storage reads and writes the flags through this property because the backing field
        /// _eFlags has no storage attributes; a missing value becomes 0, meaning no flags set.
        /// </summary>
        [StorageDefaultValue(0)]
        [DefaultSerializationAttribute("Flags")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        protected EMappingInstanceFlags MappingInstanceFlagsForStorage { set => _eFlags = value; get => _eFlags; }

        /// <summary>
        /// Die Typ-ID
        /// </summary>
        [DefaultSerializationAttribute("Id")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(0L)]
        [StorageVersion("3.5.10.0")]
        protected long _id;

        /// <summary>
        /// Zusätzliche mapping Flaggen
        /// </summary>
        private EMappingInstanceFlags _eFlags;

        #endregion

        #region CTor


        /// <summary>
        /// Used before storage fills the fields: both access rights start as ReadWrite, the flags
        /// and id as 0, and the three names stay null until loaded.
        /// </summary>
        protected MappingInstanceBase()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="mappingTypeName">The name of the "map to"-type</param>
        /// <param name="localVarName">The name of the local variable</param>
        /// <param name="remoteVarName">The name of the remote variable</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected MappingInstanceBase(string mappingTypeName, string localVarName, string remoteVarName,
            long id, Provider.BrowseAccess accessRight, Provider.BrowseAccess maximalAccessRight, EMappingInstanceFlags eFlags)
        {
            // The three names are required, but the id, rights and flags are taken as given;
            // nothing here checks that the access right stays within the maximal one.
            if (mappingTypeName == null)
                throw new ArgumentNullException("mappingTypeName");
            if (localVarName == null)
                throw new ArgumentNullException("localVarName");
            if (remoteVarName == null)
                throw new ArgumentNullException("remoteVarName");

            // Every value is stored as passed, so a caller building a mapping fixes the flags
            // here, since Flags has no setter.
            _mappingTypeName = mappingTypeName;
            _localVarName = localVarName;
            _remoteVarName = remoteVarName;
            _id = id;
            _accessRight = accessRight;
            _maximalAccessRight = maximalAccessRight;
            _eFlags = eFlags;
        }
        #endregion
        #region IMappingInstanceBase Members

        /// <summary>
        /// Der Name des Mapping-Typs
        /// </summary>
        public string MappingTypeName
        {
            // Can return null when the object came from storage without a stored name, even though
            // the setter refuses null.
            get { return _mappingTypeName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("MappingTypeName");

                // Renaming does not update type mappings in MappingInformation that use the old
                // name; the link is by name only.
                _mappingTypeName = value;
            }
        }

        /// <summary>
        /// The unique identifier of this instance mapping, only unique with in this mapping information
        /// </summary>
        public long Id
        {
            // Only code in this assembly may change the id; uniqueness is checked only when a type
            // mapping is added through MappingInformation, not here.
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// Der Name der lokalen Variablen
        /// </summary>
        public string LocalVariableName
        {
            // Like MappingTypeName, this is null on a default-constructed object until storage
            // sets it.
            get { return _localVarName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("LocalVariableName");

                _localVarName = value;
            }
        }

        /// <summary>
        /// Der Name der Remote Variablen
        /// </summary>
        public string RemoteVariableName
        {
            // The remote name is stored as given; its case is not changed.
            get { return _remoteVarName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("RemoteVariableName");

                _remoteVarName = value;
            }
        }

        /// <summary>
        /// default update behavior
        /// </summary>
        public bool UpdateByDefault
        {
            // Starts false, both by field default and by the storage default value.
            get
            {
                return _bUpdateByDefault;
            }

            set
            {
                _bUpdateByDefault = value;
            }
        }

        /// <summary>
        /// Read-only here: flags come only from the constructor or from
        /// MappingInstanceFlagsForStorage.
        /// </summary>
        public EMappingInstanceFlags Flags
        {
            get
            {
                return _eFlags;
            }
        }


        /// <summary>
        /// Plain field access with no comparison against MaximalAccessRight.
        /// </summary>
        public Provider.BrowseAccess AccessRight
        {
            get
            {
                return _accessRight;
            }
            set
            {
                _accessRight = value;
            }
        }

        /// <summary>
        /// Starts as ReadWrite; setting it does not lower an AccessRight that is already set.
        /// </summary>
        public Provider.BrowseAccess MaximalAccessRight
        {
            get
            {
                return _maximalAccessRight;
            }

            set
            {
                _maximalAccessRight = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Die Instanz eine Member-Modifikators
    /// </summary>
    [DebuggerDisplay("MappingInstanceMember: {_remoteVarName} -> ({_mappingTypeName}) -> {_localVarName}")]
    [TypeGuid("{A68F2C8F-B239-4487-8A92-F22FA7A487C3}")]
    [StorageVersion("3.5.10.0")]
    public class MappingInstanceMember : MappingInstanceBase, IMappingInstanceMember
    {
        /// <summary>
        /// Storage fills every field afterwards; on its own this leaves the names null.
        /// </summary>
        public MappingInstanceMember()
        {
        }
        /// <summary>
        /// Adds nothing to the base: every argument goes straight to the base constructor and its
        /// null checks.
        /// </summary>
        public MappingInstanceMember(string mappingTypeName, string localVarName, string remoteVarName,
            long id, Provider.BrowseAccess accessRight, Provider.BrowseAccess maximalAccessRight, EMappingInstanceFlags eFlags)
            : base(mappingTypeName, localVarName, remoteVarName, id, accessRight, maximalAccessRight, eFlags)
        {
        }
    }

    /// <summary>
    /// Eine Instanz eines toplevel Modifikators
    /// </summary>
    [DebuggerDisplay("MappingInstanceToplevel: {_remoteVarName} -> ({_mappingTypeName}) -> {_localVarName}")]
    [TypeGuid("{28AB6A89-7B00-447B-ACCD-FD070353FEFA}")]
    [StorageVersion("3.5.10.0")]
    public class MappingInstanceToplevel : MappingInstanceBase, IMappingInstanceToplevel
    {
        #region Storage Fields

        /// <summary>
        /// STORAGE DECLARATION
        /// This is required for old projects
        /// </summary>
        [DefaultSerializationAttribute("Create"),
        DefaultDuplication(DuplicationMethod.Deep),
        StorageVersion("3.5.10.0")]
        private bool CreateForStorage
        {
            // Always reports false and drops any value written, so an old "Create" entry in stored
            // data is read but has no effect; MapCreateType is the value that counts.
            get { return false; }
            set { }
        }

        /// <summary>
        /// This here is the real value
        /// </summary>
        [DefaultSerializationAttribute("MapCreateType"),
        DefaultDuplication(DuplicationMethod.Deep),
        StorageVersion("3.5.10.0")]
        private int MapCreateTypeForStorage
        {
            // Same int round trip as the access rights; an out-of-range stored int is kept as an
            // unnamed MapCreateType value.
            get { return (int)_mapCreateType; }
            set { _mapCreateType = (MapCreateType)value; }
        }

        /// <summary>
        /// MapCreate
        /// </summary>
        private MapCreateType _mapCreateType = MapCreateType.CreateNew;

        #endregion
        /// <summary>
        /// Used when creating the object before storage fills in the fields. MapCreateType starts
        /// as CreateNew.
        /// </summary>
        public MappingInstanceToplevel()
        {
        }

        /// <summary>
        /// Same null checks as the base; mapCreateType replaces the CreateNew default only after
        /// the base constructor has run.
        /// </summary>
        public MappingInstanceToplevel(string mappingTypeName, string localVarName, string remoteVarName, MapCreateType mapCreateType,
            long id, Provider.BrowseAccess accessRight, Provider.BrowseAccess maximalAccessRight, EMappingInstanceFlags eFlags)
            : base(mappingTypeName, localVarName, remoteVarName, id, accessRight, maximalAccessRight, eFlags)
        {
            // Any MapCreateType value is accepted, including one cast from an arbitrary int.
            _mapCreateType = mapCreateType;
        }

        #region IMappingInstanceToplevel Members

        /// <summary>
        /// The mapping type specifies if the remote variable should be created on startup
        /// </summary>
        public MapCreateType MapCreateType
        {
            // Setting this changes only this instance; sub-mappings of structured types have their
            // own MapCreateType.
            get { return _mapCreateType; }
            set
            {
                _mapCreateType = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Recordholder für das Mapping
    /// </summary>
    [TypeGuid("{A9A4AFF8-4308-4137-9983-FD229F454D06}")]
    [StorageVersion("3.5.10.0")]
    public class MappingInformation : GenericObject2, IMappingInformation
    {
        /// <summary>
        /// List order is kept and is visible through the index getters and InsertMappingType.
        /// </summary>
        [DefaultSerializationAttribute("TypeMappings")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private readonly List<IMappingTypeBase> _typeMappings = new List<IMappingTypeBase>();

        /// <summary>
        /// Created once and never replaced, so references taken from ToplevelMappings stay valid
        /// after Clear.
        /// </summary>
        [DefaultSerializationAttribute("ToplevelMappings")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private readonly MappingInstances _toplevelMappings = new MappingInstances();

        #region IMappingInformation Members

        /// <summary>
        /// Returns the live list, so a caller holding it sees later additions and removals.
        /// </summary>
        public IEnumerable<IMappingTypeBase> MappingTypes
        {
            get { return _typeMappings; }
        }

        /// <summary>
        /// Gibt den Index des Typen zurück
        /// </summary>
        public int GetIndexOfMappingType(IMappingTypeBase mapping)
        {
            // Finds the object with the list's default equality, which is reference equality
            // unless the mapping type overrides Equals; -1 if it is not found.
            return _typeMappings.IndexOf(mapping);
        }

        /// <summary>
        /// The id is checked before the add, so a failed check leaves the list unchanged.
        /// </summary>
        public void AddMappingType(IMappingTypeBase mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");

            // Ids share one space: an id taken by a top-level instance mapping is also refused
            // here.
            ValidateIdOrThrow(mapping.Id);

            _typeMappings.Add(mapping);
        }

        /// <summary>
        /// The id check runs before List.Insert, so an index below 0 or above the count throws only
        /// after the id has passed, and the list is still unchanged.
        /// </summary>
        public void InsertMappingType(int iIndex, IMappingTypeBase mapping)
        {
            if (mapping == null)
                throw new ArgumentNullException("mapping");

            ValidateIdOrThrow(mapping.Id);

            _typeMappings.Insert(iIndex, mapping);
        }

        /// <summary>
        /// Removes every type mapping with this id; an unknown id does nothing. Top-level instances
        /// are not touched.
        /// </summary>
        public void RemoveMappingTypeById(long id)
        {
            _typeMappings.RemoveAll(delegate(IMappingTypeBase mapping) { return mapping.Id == id; });
        }

        /// <summary>
        /// Empties both lists; sub-mappings held by structured types go with their types.
        /// </summary>
        public void Clear()
        {
            _typeMappings.Clear();

            _toplevelMappings.ClearMappings();
        }

        public IMappingTypeBase GetMappingTypeById(long id)
        {
            // Returns the first match in list order or null, which is also the result on an empty
            // list.
            return _typeMappings.FirstOrDefault(mapping => mapping.Id == id);
        }

        public IMappingTypeBase GetMappingTypeByName(string sType)
        {
            // Exact, case-sensitive ordinal comparison through ==; a null sType matches a mapping
            // whose Name is null.
            return _typeMappings.FirstOrDefault(mapping => mapping.Name == sType);
        }

        public IMappingTypeBase GetMappingTypeByOriginalRemoteName(string sOriginalRemoteType)
        {
            // Looks at OriginalRemoteType, not RemoteType, so a type found under its original
            // server case is matched even if RemoteType differs.
            return _typeMappings.FirstOrDefault(mapping => mapping.OriginalRemoteType == sOriginalRemoteType);
        }

        /// <summary>
        /// Gibt den Index des Typen zurück
        /// </summary>
        public int GetIndexOfType(IMappingTypeBase type)
        {
            // Same lookup as GetIndexOfMappingType: the first position of the object or -1.
            return _typeMappings.IndexOf(type);
        }

        /// <summary>
        /// Instances added through this collection are not id-checked against the type mappings;
        /// only AddMappingType checks ids across both.
        /// </summary>
        public IMappingInstances ToplevelMappings
        {
            get { return _toplevelMappings; }
        }

        #endregion


        /// <summary>
        /// Checks that the id is not used by a mapping type or a toplevel mapping instance
        /// </summary>
        private void ValidateIdOrThrow(long id)
        {
            // First checks the type mappings, for example an existing type with id 5 makes adding
            // another id 5 throw here.
            if (_typeMappings.Find(mapping => mapping.Id == id) != null)
                throw new ArgumentException("id", "Variable with id " + id + " already existing");

            // Then the top-level instances, so id 5 on an instance also blocks a type with id 5.
            // Sub-mappings inside structured types are not searched.
            if (_toplevelMappings.Mappings.FirstOrDefault(mapping => mapping.Id == id) != null)
                throw new ArgumentException("id", "Type with id " + id + " already existing");
        }
    }


    /// <summary>
    /// Stores instance mappings in order, used both as the top-level list of MappingInformation and
    /// as the sub-mappings of a structured type.
    /// </summary>
    [TypeGuid("{0B088E55-A894-4E1A-89A0-CFAD82450B15}")]
    [StorageVersion("3.5.10.0")]
    public class MappingInstances : GenericObject2, IMappingInstances
    {
        #region Member fields for Storage

        /// <summary>
        /// Order is kept in storage and is what GetIndex and InsertMapping work with.
        /// </summary>
        [DefaultSerializationAttribute("ToplevelMappings")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private readonly List<IMappingInstanceBase> _mappings = new List<IMappingInstanceBase>();

        #endregion

        #region IMappingInstances Members

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public IEnumerable<IMappingInstanceBase> Mappings
        {
            get { return _mappings; }
        }

        /// <summary>
        /// Linear search that returns the earliest mapping with the id, or null; with duplicate ids
        /// the later ones are never returned here.
        /// </summary>
        public IMappingInstanceBase GetMappingById(long id)
        {
            foreach (IMappingInstanceBase mappingInstanceBase in _mappings)
            {
                if (mappingInstanceBase.Id == id)
                    return mappingInstanceBase;
            }

            return null;
        }

        /// <summary>
        /// Reference-based position unless the instance type overrides Equals; -1 if absent.
        /// </summary>
        public int GetIndex(IMappingInstanceBase instance)
        {
            return _mappings.IndexOf(instance);
        }

        /// <summary>
        /// Only null is rejected; the id is not checked, so duplicate ids can enter this list.
        /// </summary>
        public void AddMapping(IMappingInstanceBase instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            _mappings.Add(instance);
        }

        /// <summary>
        /// Index rule with Count 3: 0 to 2 insert before that item, 3 appends, 4 throws
        /// ArgumentException. A negative index reaches List.Insert, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InsertMapping(IMappingInstanceBase instance, int iIndex)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            // Checked before any change, so a rejected call leaves the list as it was.
            if (iIndex > _mappings.Count)
                throw new ArgumentException("iIndex");

            // At the end position the item is appended, which gives the same result as inserting
            // at Count.
            if (iIndex == _mappings.Count)
                _mappings.Add(instance);
            else
                _mappings.Insert(iIndex, instance);
        }

        /// <summary>
        /// Removes all instances with this id, so duplicates go together; an unknown id does
        /// nothing.
        /// </summary>
        public void RemoveMappingById(long id)
        {
            _mappings.RemoveAll(delegate(IMappingInstanceBase instance) { return instance.Id == id; });
        }

        /// <summary>
        /// Removes only the list entries, not any sub-mappings held elsewhere.
        /// </summary>
        public void ClearMappings()
        {
            _mappings.Clear();
        }

        /// <summary>
        /// Checks that the id is not used by a mapping instance
        /// </summary>
        private void ValidateIdOrThrow(long id)
        {
            // Throws when any mapping in this list already has the id.
            if (_mappings.Find(mapping => mapping.Id == id) != null)
                throw new ArgumentException("id", "Variable with id " + id + " already existing");
        }
        #endregion
    }
}
