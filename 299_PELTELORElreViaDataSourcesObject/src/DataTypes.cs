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
using System.Xml.Serialization;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Die Basisklasse fuer Mappings
    /// Der Name ist immer der im Client
    /// </summary>
    public abstract class MappingTypeBase : GenericObject2, IMappingTypeBase
    {
        #region Storage Variables

        /// <summary>
        /// The name the mapping has in the client. The non-default constructor and the setter
        /// reject null, but the storage default is null, so an object created empty or loaded
        /// without this entry can still hold null.
        /// </summary>
        [DefaultSerializationAttribute("Name")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _name;

        /// <summary>
        /// Typ-ID
        /// </summary>
        [DefaultSerializationAttribute("Id")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(0L)]
        [StorageVersion("3.5.10.0")]
        protected long _id;

        /// <summary>
        /// Der lokale Typname
        /// </summary>
        [DefaultSerializationAttribute("LocalType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _localType;

        /// <summary>
        /// Der Typname im Remote System
        /// </summary>
        [DefaultSerializationAttribute("RemoteType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _remoteType;

        /// <summary>
        /// Der originale Typname im Remote System
        /// </summary>
        [DefaultSerializationAttribute("OriginalRemoteType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.10.0")]
        protected string _originalRemoteType;

        #endregion

        /// <summary>
        /// Used when creating the object before storage fills in the fields. All strings stay null
        /// and the id stays 0 until then.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public MappingTypeBase()
        {
        }

        /// <summary>
        /// CTor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected MappingTypeBase(string name, string localType, string remoteType, string originalRemoteType, long id)
        {
            // Every name must be non-null here. An empty string is still accepted.
            if (name == null)
                throw new ArgumentNullException("name");
            if (localType == null)
                throw new ArgumentNullException("localType");
            if (remoteType == null)
                throw new ArgumentNullException("remoteType");
            if (originalRemoteType == null)
                throw new ArgumentNullException("originalRemoteType");

            // The id is not checked here. It is checked for uniqueness only when the mapping is
            // added to a MappingInformation.
            _name = name;
            _localType = localType;
            _remoteType = remoteType;
            _originalRemoteType = originalRemoteType;
            _id = id;
        }

        #region IMappingTypeBase Members

        /// <summary>
        /// The name of the type in the client to which the mapping occurs
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("Name");
                _name = value;
            }
        }

        /// <summary>
        /// The unique identifier of this type mapping, only unique with in this mapping information
        /// </summary>
        public long Id
        {
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// The name of the type in the server (must match the exact case)
        /// </summary>
        public string RemoteType
        {
            get { return _remoteType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("RemoteType");
                _remoteType = value;
            }
        }

        /// <summary>
        /// The exact case of the type in the server
        /// </summary>
        public string OriginalRemoteType
        {
            get { return _originalRemoteType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("OriginalRemoteType");
                _originalRemoteType = value;
            }
        }


        /// <summary>
        /// The local type name of this type map
        /// </summary>
        public string LocalType
        {
            get { return _localType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("LocalType");
                _localType = value;
            }
        }

        #endregion
    }


    /// <summary>
    /// A mapping of a scalar type
    /// </summary>
    [DebuggerDisplay("MappingTypeScalar: {Name}")]
    [TypeGuid("{D3677860-C106-43D6-B87A-988D52FC27C1}")]
    [StorageVersion("3.5.10.0")]
    public class MappingTypeScalar : MappingTypeBase, IMappingTypeScalar
    {
        public MappingTypeScalar()
        {
        }
        /// <summary>
        /// For a scalar, the name and the local type are the same string, and so are the remote and
        /// original remote types. For example, ("Int32", "INT", 5) gives Name = LocalType = "Int32"
        /// and RemoteType = OriginalRemoteType = "INT".
        /// </summary>
        public MappingTypeScalar(string localType, string remoteType, long id)
            : base(localType, localType, remoteType, remoteType, id)
        {
        }
    }


    /// <summary>
    /// A mapping of a structured type
    /// </summary>
    [DebuggerDisplay("MappingTypeStructured: {Name}")]
    [TypeGuid("{2FA5B7B8-2A3F-46DB-8B9D-2F5EB2403565}")]
    [StorageVersion("3.5.10.0")]
    public class MappingTypeStructured : MappingTypeBase, IMappingTypeStructured2
    {

        #region Storage Variables

        /// <summary>
        /// STORAGE DECLARATION
        /// This is required for old projects
        /// </summary>
        [DefaultSerializationAttribute("Create"),
        DefaultDuplication(DuplicationMethod.Deep),
        StorageVersion("3.5.10.0")]
        private bool CreateForStorage
        {
            // Always reads back false and drops writes, so the old "Create" entry can still be
            // read from stored projects without affecting anything. The create behaviour is held
            // only in MapCreateType.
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
            // The enum is stored as its int value, so renumbering MapCreateType members would
            // change how stored projects load. Any int is accepted on load, even one that no
            // member defines.
            get { return (int)_mapCreateType; }
            set { _mapCreateType = (MapCreateType)value; }
        }


        /// <summary>
        /// Sub mappings belong to this structured type. Their ids are not checked by
        /// MappingInformation, and this collection does not check them on add either.
        /// </summary>
        [DefaultSerializationAttribute("SubMappings")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersion("3.5.10.0")]
        private readonly MappingInstances _subMappings = new MappingInstances();

        /// <summary>
        /// CreateNew is used when neither the constructor nor stored data sets a value.
        /// </summary>
        private MapCreateType _mapCreateType = MapCreateType.CreateNew;

        /// <summary>
        /// If the structured type has a name which differs from the system.mappingtypename
        /// </summary>
        [DefaultSerializationAttribute("MappingTypeNameSet")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(false)]
        [StorageVersion("3.5.10.0")]
        protected bool _bMappingTypeNameSet;

        /// <summary>
        /// Der Basistyp
        /// </summary>
        [DefaultSerializationAttribute("BaseTypeName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.13.0")]
        protected string _baseTypeName;

        #endregion

        #region CTor

        /// <summary>
        /// Used when creating the object before storage fills in the fields. MapCreateType starts
        /// as CreateNew and the base type name stays null.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public MappingTypeStructured()
        {
        }

        /// <summary>
        /// CTor
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public MappingTypeStructured(string name, string localType, string remoteType, string originalRemoteType, MapCreateType mapCreateType, long id, bool bMappingTypeNameSet)
            : base(name, localType, remoteType, originalRemoteType, id)
        {
            // The base type name stays null with this overload.
            _mapCreateType = mapCreateType;
            _bMappingTypeNameSet = bMappingTypeNameSet;
        }
        /// <summary>
        /// Same as the overload above but also sets the base type name, which is storage version
        /// 3.5.13.0. A null base type name is accepted.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public MappingTypeStructured(string name, string localType, string remoteType, string originalRemoteType, MapCreateType mapCreateType, long id, bool bMappingTypeNameSet, string baseTypeName)
            : base(name, localType, remoteType, originalRemoteType, id)
        {
            _mapCreateType = mapCreateType;
            _bMappingTypeNameSet = bMappingTypeNameSet;
            _baseTypeName = baseTypeName;
        }
        #endregion

        #region IMappingTypeStructured Members

        /// <summary>
        /// The mappings of the sub variables is defined inside the type mapping
        /// </summary>
        public IMappingInstances Mappings
        {
            get { return _subMappings; }
        }

        /// <summary>
        /// Specifies whether the structure should be created automatically if not found on server
        /// </summary>
        public MapCreateType MapCreateType
        {
            get { return _mapCreateType; }
            set
            {
                _mapCreateType = value;
            }
        }

        /// <summary>
        /// True if the name of the mapping type should not be changed when changing the client data type
        /// </summary>
        public bool MappingTypeNameSet
        {
            get { return _bMappingTypeNameSet; }
            set { _bMappingTypeNameSet = value; }
        }

        /// <summary>
        /// Unlike the name properties, this accepts null, which means no base type is set.
        /// </summary>
        public string BaseType
        {
            get { return _baseTypeName; }
            set { _baseTypeName = value; }
        }

        #endregion
    }

    /// <summary>
    /// A mapping of an enumeration type. Its name is also used as its local, remote and original
    /// remote type.
    /// </summary>
    [DebuggerDisplay("MappingTypeEnumeration: {Name}")]
    [TypeGuid("{65F3065B-41A9-4F83-BE08-14482697F6D2}")]
    [StorageVersion("4.3.0.0")]
    public class MappingTypeEnumeration : MappingTypeBase, IMappingTypeEnumeration
    {
        /// <summary>
        /// Null after the default constructor unless storage fills it in, so Enumerations can
        /// return null for an object built that way.
        /// </summary>
        [DefaultSerializationAttribute("Enumerations")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("4.3.0.0")]
        private readonly List<IEnumerationValue> _enumerationValues;

        [DefaultSerializationAttribute("BaseTypeName")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("4.3.0.0")]
        protected string _baseTypeName;

        public MappingTypeEnumeration()
        {
        }

        /// <summary>
        /// The name fills all four type names of the base, so it must not be null. The enumerations
        /// must not be null either, or the foreach below throws.
        /// </summary>
        public MappingTypeEnumeration(string name, string baseTypeName, IEnumerable<IEnumerationValue> enumerations,
                                      long id)
            : base(name, name, name, name, id)
        {
            _baseTypeName = baseTypeName;
            // Each value is copied into a new EnumerationValue, so later changes to the caller's
            // objects do not reach this mapping.
            _enumerationValues = new List<IEnumerationValue>();
            foreach (IEnumerationValue value in enumerations)
                _enumerationValues.Add(new EnumerationValue(value.Value, value.Name));
        }

        /// <summary>
        /// Die Enumerations-Werte
        /// </summary>
        public IEnumerable<IEnumerationValue> Enumerations
        {
            // The stored list is returned as it is. A caller that casts it back to a list can
            // change it.
            get { return _enumerationValues; }
        }

        /// <summary>
        /// Der neue Basistyp des Enummerations-Typen
        /// </summary>
        public string BaseTypeName
        {
            get { return _baseTypeName; }
        }
    }

    /// <summary>
    /// A single name/value pair of an enumeration mapping. It cannot be changed after construction
    /// except through storage.
    /// </summary>
    [DebuggerDisplay("EnumValue: {Name}")]
    [TypeGuid("{19645690-1ABA-4DB8-A70C-EEFC3896BDF5}")]
    [StorageVersion("4.3.0.0")]
    public class EnumerationValue : GenericObject2, IEnumerationValue
    {
        /// <summary>
        /// Der Wert des Enum-Wertes
        /// </summary>
        [DefaultSerializationAttribute("Value")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(0L)]
        [StorageVersion("4.3.0.0")]
        protected long _value;

        /// <summary>
        /// Der Namen des Enum-Wertes
        /// </summary>
        [DefaultSerializationAttribute("Name")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageDefaultValue(null)]
        [StorageVersion("4.3.0.0")]
        protected string _name;

        public EnumerationValue()
        {
        }

        /// <summary>
        /// Neither argument is checked, so a null name is kept.
        /// </summary>
        public EnumerationValue(long value, string name)
        {
            _value = value;
            _name = name;
        }

        #region IEnumerationValue Members

        /// <summary>
        /// Der Wert des Enum-Wertes
        /// </summary>
        public long Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Der Namen des Enum-Wertes
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }
        #endregion
    }
}
