using System;
using System.Collections.Generic;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.DataSourcesObject
{
    #region start: V3
    
	/// <summary>
	/// Class represents a collection of variable information and belonging types.
	/// </summary>
	[TypeGuid("{01F3C876-BF41-4A4D-B657-AE0F1591FDEF}")]
	[StorageVersion("3.5.10.0")]
    public class VariablesAndDataTypes : GenericObject2, IVariablesAndDataTypes
	{
        /// <summary>
        /// Only the lists are persisted; the name lookup tables are rebuilt after loading or
        /// cloning.
        /// </summary>
        [DefaultSerialization("Variables")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		List<IVariable> _variables;

		[DefaultSerialization("DataTypes")]
		[StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reinitialize)]
        List<IDataType> _dataTypes;
		/// <summary>
		/// Keyed by type name during construction so each type is created only once and shared by
		/// every variable and member that uses it.
		/// </summary>
		Hashtable _htDataTypes;
		/// <summary>
		/// Holds name-to-type entries only while serializing or deserializing; it is cleared once
		/// the links have been restored.
		/// </summary>
		LDictionary<string, IDataType> _dataTypesToSerialize = new LDictionary<string, IDataType>(); // to be able to access types by name on deserialize
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VariablesAndDataTypes"/> class.
		/// </summary>
		public VariablesAndDataTypes() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="VariablesAndDataTypes"/> class.
		/// </summary>
		/// <param name="iVariablesAndDataTypes">The variables and data types.</param>
		public VariablesAndDataTypes(IVariablesAndDataTypes iVariablesAndDataTypes)
		{
            _variables = new List<IVariable>();
			_dataTypes = new List<IDataType>();
            _htDataTypes = new Hashtable();

			// create new data types
			foreach (IDataType dataType in iVariablesAndDataTypes.DataTypes)
			{
				// Types are converted first so the variables below reuse the same instances from
				// the table.
				IDataType createdDataType = GetOrCreateDataType(dataType);
				if (createdDataType != null && !_dataTypes.Contains(createdDataType))
				{
					_dataTypes.Add(createdDataType);
				}
			}

			// add variables
			foreach (IVariable iVariable in iVariablesAndDataTypes.ToplevelVariables)
			{
                // Variables that are not readable are dropped; the same rule applies to structure
                // members.
                if ((iVariable.MaximalAccess == BrowseAccess.Read) || (iVariable.MaximalAccess == BrowseAccess.ReadWrite))
                {
                    IDataType variableType = GetOrCreateDataType(iVariable.Type);
                    if (variableType != null)
                    {
                        _variables.Add(new Variable(iVariable.Name, variableType, iVariable.ImplicitlyAdded));
                    }
				}
			}
		}

		#region fill dynamic hashtable

		public override void BeforeSerialize()
		{
			base.BeforeSerialize();

			// Rebuilt on each save because undo can change the type list between saves. Duplicate
			// type names would throw here.
			_dataTypesToSerialize.Clear(); // maybe there has been a modification (undo) since the last serialization ...
			foreach (IDataType dataType in _dataTypes)
			{
				_dataTypesToSerialize.Add(dataType.Name, dataType);
			}
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();

			_dataTypesToSerialize.Clear(); // maybe there have been modifications (undo) since the last serialization ...
			// Every type is registered before any links are resolved, so a member may refer to a
			// type listed later.
			foreach (IDataType dataType in _dataTypes) // add scalar and enum types first
			{
				_dataTypesToSerialize.Add(dataType.Name, dataType);
			}
			foreach (IDataType dataType in _dataTypes)
			{
				if (dataType is ArrayType)
				{
					ArrayType arrayType = dataType as ArrayType;
					// An array with an empty base name keeps its stored base and members and skips
					// the resolution.
					if (!String.IsNullOrEmpty(arrayType.BaseDataTypeAsString))
					{ // only member types are stored
						// Throws if the stored base name is not in the list, since the dictionary
						// indexer fails on unknown keys.
						arrayType.Base = _dataTypesToSerialize[arrayType.BaseDataTypeAsString] as IDataType;
						foreach (Variable var in arrayType.Members)
						{
							if (!String.IsNullOrEmpty(var.TypeAsString))
							{
								var.Type = _dataTypesToSerialize[var.TypeAsString] as IDataType;
							}
						}
						// Arrays are fully handled here; the continue skips the structure check
						// below.
						continue;
					}
				}
				else if (dataType is Structure)
				{
					foreach (Variable var in (dataType as Structure).Members)
					{
						if (!String.IsNullOrEmpty(var.TypeAsString))
						{
							var.Type = _dataTypesToSerialize[var.TypeAsString] as IDataType;
						}
					}
				}
			}
			// Top-level variables are resolved last, after every type is registered.
			foreach (Variable var in _variables)
			{
				if (!String.IsNullOrEmpty(var.TypeAsString))
				{
					var.Type = _dataTypesToSerialize[var.TypeAsString] as IDataType;
				}
			}
			_dataTypesToSerialize.Clear(); // no longer needed
		}
		public override void AfterClone()
		{
			// A clone shares the source's type instances, so the names are resolved again to link
			// the clone to its own copied types.
			AfterDeserialize(); // since all fields just copied (Types are still the same instances as in cloned origin)
		}

		#endregion

		private IDataType GetOrCreateDataType(IDataType dataType)
		{
			// Returning the cached instance keeps one object per name, which also ends recursion
			// for types that refer to themselves by name.
			if (_htDataTypes.ContainsKey(dataType.Name))
			{
				return _htDataTypes[dataType.Name] as IDataType;
			}

			IDataType createdDataType = null;
			if (dataType is IArrayType)
			{
				IArrayType arrayType = dataType as IArrayType;
				// An array without a base type yields null and is not cached, so the caller
				// receives null.
				if (arrayType.Base != null)
				{
					            createdDataType = new ArrayType(arrayType.Name, arrayType.Size, GetOrCreateDataType(arrayType.Base), arrayType.Dimensions);
				}
			}
			else if (dataType is IStructuredType)
			{
				IStructuredType structType = dataType as IStructuredType;

				Structure structure = new Structure(structType.Name, structType.Size);
				foreach (IVariable member in structType.Members)
				{
	                if ((member.MaximalAccess == BrowseAccess.Read) || (member.MaximalAccess == BrowseAccess.ReadWrite))
					{
						// Member types are created recursively before the structure is complete;
						// the structure is cached only after all members are added.
						IDataType memberType = GetOrCreateDataType(member.Type);
						if (memberType != null)
						{
							structure.Add(new Variable(member.Name, memberType, member.ImplicitlyAdded));
						}
					}
				}
				createdDataType = structure;
			}
			else if (dataType is IEnumerationType)
			{
				createdDataType = new Enumeration(dataType as IEnumerationType);
			}
			else
			{
				// Anything that is not an array, structure or enumeration is treated as scalar,
				// and its size comes from the name table.
				createdDataType = new ScalarType(dataType.Name);
			}
			if (createdDataType != null)
			{
				// Cached under the incoming name and the normalized name the new type stores, so
				// different spellings share one instance.
				if (_htDataTypes.ContainsKey(createdDataType.Name))
				{
					createdDataType = _htDataTypes[createdDataType.Name] as IDataType;
				}
				else
				{
					_htDataTypes.Add(createdDataType.Name, createdDataType);
				}
				if (!_htDataTypes.ContainsKey(dataType.Name))
				{
					_htDataTypes.Add(dataType.Name, createdDataType);
				}
			}
			return createdDataType;
		}

		#region IVariablesAndDataTypes Members
		/// <summary>
		/// Gets all toplevel variables.
		/// </summary>
		/// <value>The toplevel variables.</value>
		public IEnumerable<IVariable> ToplevelVariables
		{
			get
			{
				return _variables;
			}
		}
		/// <summary>
		/// Gets all data types.
		/// </summary>
		/// <value>The data types.</value>
		public IEnumerable<IDataType> DataTypes
		{
			get
			{
				return _dataTypes;
			}
		}
		#endregion
	}

	/// <summary>
	/// Class represents a variable.
	/// </summary>
	[TypeGuid("{49C0914E-02B3-4EA3-8222-1BEC554F2182}")]
	[StorageVersion("3.5.10.0")]
    class Variable : GenericObject2, IVariable
	{
        [DefaultSerialization("Name")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		string _name;
		
        IDataType _type;

		[DefaultSerialization("TypeAsString")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		[StorageDefaultValue((string)null)]
		string _typeAsString; // serialization

		[DefaultSerialization("ImplicitlyAdded")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		[StorageDefaultValue((bool)false)]
		bool _bImplicitlyAdded;

		/// <summary>
		/// Initializes a new instance of the <see cref="Variable"/> class.
		/// </summary>
		public Variable() { }

		internal Variable(string name, IDataType type, bool bImplicitlyAdded)
		{
			_name = name;
			_type = type;
			// Type must not be null. The name is kept so the link can be restored by name after
			// loading.
			_typeAsString = type.Name;
			_bImplicitlyAdded = bImplicitlyAdded;
		}

		#region IVariable Members
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return _name; }
		}
		/// <summary>
		/// Gets the type of the variable to serialize.
		/// </summary>
		/// <value>The type to serialize.</value>
		[DefaultSerialization("Type")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		public IDataType TypeToSerialize
		{
			// The full type is written only when no name is available to restore it.
			get { return String.IsNullOrEmpty(_typeAsString) ? _type : null; } // type must be serialized unless it can be restored by its name
			set { _type = value; }
		}
		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public IDataType Type
		{
			get { return _type; }
			internal set { _type = value; }
		}
		/// <summary>
		/// Gets the type name used to restore the type.
		/// </summary>
		/// <value>The type as string.</value>
		internal string TypeAsString
		{
			get { return _typeAsString; }
		}
		/// <summary>
		/// Gets the maximal access.
		/// </summary>
        /// <value>The maximal access.</value>
        public BrowseAccess MaximalAccess
		{
            // Always read-write, so stored variables are never filtered out again when copied.
            get { return BrowseAccess.ReadWrite; }
		}
		/// <summary>
		/// Gets a value indicating whether it was implicitly added.
		/// </summary>
		/// <value><c>true</c> if [implicitly added]; otherwise, <c>false</c>.</value>
		public bool ImplicitlyAdded
		{
			get { return _bImplicitlyAdded; }
		}
		#endregion
	}

	[TypeGuid("{F15DC6FB-4972-417A-B6AB-E683851039DC}")]
	[StorageVersion("3.5.10.0")]
	abstract class BaseDataType : GenericObject2, IDataType
	{
        [DefaultSerialization("DataTypeName")]
        [StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		protected string _name = string.Empty;

        [DefaultSerialization("DataTypeSize")]
		[StorageVersion("3.5.10.0")]
		[DefaultDuplication(DuplicationMethod.Reinitialize)]
		[StorageDefaultValue((int)-1)]
		protected int _iSize = -1; // initialize to undefined (for base and array+struct member types)

		/// <summary>
		/// Initializes a new instance of the <see cref="BaseDataType"/> class.
		/// </summary>
		public BaseDataType() { }

		internal BaseDataType(string name, int iSize)
		{
			// re-align type name
            _name = name;
			// Normalizes spellings, for example "ARRAY [1..3] OF INT" becomes "ARRAY[1..3] OF INT"
			// and "TIMEOFDAY" becomes "TIME_OF_DAY", so names match when looked up later.
			if (_name.Contains("ARRAY ["))
			{
				_name = _name.Replace("ARRAY [", "ARRAY[");
			}
			else if (_name.Equals("TIMEOFDAY"))
			{
				_name = "TIME_OF_DAY";
			}
			else if (_name.Equals("DATEANDTIME"))
			{
				_name = "DATE_AND_TIME";
			}

			_iSize = iSize;
		}

		#region IDataType Members
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return _name; }
		}
		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <value>The size.</value>
		public int Size
		{
			get { return _iSize; }
		}
		#endregion
	}

    /// <summary>
    /// Class that stores a type dependent size.
    /// </summary>
    [TypeGuid("{66DE8B7F-567C-418D-8EAC-6C3850CC777B}")]
    [StorageVersion("3.5.10.0")]
    class ScalarType : BaseDataType
    {
        /// <summary>
        /// Shared by all instances and filled on first use. The fill is not guarded against
        /// concurrent first calls.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, int> s_scalarTypes = new System.Collections.Generic.Dictionary<string, int>(); // static instead to store/generate this for eache instance in each project ... also when serializing ... instead create it only once at runtime
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ScalarType"/> class.
        /// </summary>
        public ScalarType() { }
        
        internal ScalarType(string name)
            : base(name, GetSizeOfScalarType(name))
        { }
        
        private static int GetSizeOfScalarType(string stTypeName)
        {
            // The table is filled only while it is empty, so the first call pays the setup cost.
            if (s_scalarTypes.Count == 0)
            {
                // all IEC standard types - "ENUM" and "POINTER" occur in pragmas
                s_scalarTypes.Add("BOOL", 1);
                s_scalarTypes.Add("BIT", 1);
                s_scalarTypes.Add("BYTE", 1);
                s_scalarTypes.Add("WORD", 2);
                s_scalarTypes.Add("DWORD", 4);
                s_scalarTypes.Add("LWORD", 8);
                s_scalarTypes.Add("SINT", 1);
                s_scalarTypes.Add("INT", 2);
                s_scalarTypes.Add("DINT", 4);
                s_scalarTypes.Add("LINT", 8);
                s_scalarTypes.Add("USINT", 1);
                s_scalarTypes.Add("UINT", 2);
                s_scalarTypes.Add("UDINT", 4);
                s_scalarTypes.Add("ULINT", 8);
                s_scalarTypes.Add("REAL", 4);
                s_scalarTypes.Add("LREAL", 8);
                // Size of a string without a length, in bytes.
                s_scalarTypes.Add("STRING", 81); // pragma default
                s_scalarTypes.Add("WSTRING", 162);// pragma default
                s_scalarTypes.Add("ENUM", 4);
                s_scalarTypes.Add("DATE", 4);
                s_scalarTypes.Add("LDATE", 8);
                s_scalarTypes.Add("TIME", 4);
                s_scalarTypes.Add("LTIME", 8);
                s_scalarTypes.Add("TIME_OF_DAY", 4);
                s_scalarTypes.Add("TIMEOFDAY", 4);
                s_scalarTypes.Add("TOD", 4);
                s_scalarTypes.Add("DT", 4);
                s_scalarTypes.Add("DATE_AND_TIME", 4);
                s_scalarTypes.Add("DATEANDTIME", 4);
                s_scalarTypes.Add("POINTER", 4);
                s_scalarTypes.Add("REFERENCE", 4);
                s_scalarTypes.Add("LTIME_OF_DAY", 8); // not present in current V3 documentation
                s_scalarTypes.Add("LTOD", 8);
                s_scalarTypes.Add("LDT", 8);
                s_scalarTypes.Add("LDATE_AND_TIME", 8); // not present in current V3 documentation 
            }

            // For a sized string the size is taken from the number in brackets, such as STRING(80)
            // giving 81 with one byte for the terminator.
            if (stTypeName.StartsWith("STRING("))
            {
                int iSize;
                // Index 1 is the text between the brackets; if it does not parse, the name falls
                // through to the table lookup below.
                if (int.TryParse(stTypeName.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[1], out iSize))
                {
                    return iSize + 1; // '+1' compared to configuration information
                }
            }
            if (stTypeName.StartsWith("WSTRING("))
            {
                int iSize2;
                if (int.TryParse(stTypeName.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries)[1], out iSize2))
                {
                    // Two bytes per character plus a two-byte terminator, so WSTRING(80) gives
                    // 162.
                    return (iSize2 * 2) + 2; // '+2' and double length compared to configuration information
                }
            }
            // A name that is not in the table throws KeyNotFoundException.
            return s_scalarTypes[stTypeName];
        }
    }

    [TypeGuid("{5D302219-6D62-4E1A-8311-6AD07D25EAC4}")]
    [StorageVersion("3.5.10.0")]
    class Structure : BaseDataType, IStructuredType
    {
        [DefaultSerialization("Variables")]
        [StorageVersion("3.5.10.0")]
        [DefaultDuplication(DuplicationMethod.Reinitialize)]
        protected List<IVariable> _variables; // intentionally not readonly to be able to discard implicitly added members (Ultra DS). otherwise some nested arrays do not appear in IEC code

        /// <summary>
        /// Initializes a new instance of the <see cref="Structure"/> class.
        /// </summary>
        public Structure() 
        { }

        internal Structure(string name, int iSize)
            : base(name, iSize)
        {
			_variables = new List<IVariable>();
        }

        internal void Add(IVariable var)
		{
			_variables.Add(var);
		}

        #region IStructuredType Members

        /// <summary>
        /// Gets the list of the members of the type.
        /// </summary>
		/// <value>The members.</value>
        public virtual IEnumerable<IVariable> Members
		{
			get { return _variables; }
		}
        /// <summary>
        /// Gets the number of members in the type.
        /// </summary>
        /// <value>The member count.</value>
        public virtual int MemberCount
		{
			get {
				return _variables.Count;
			}
		}

        #endregion
    }

    /// <summary>
    /// Class holds enumeration values.
    /// </summary>
	[TypeGuid("{1323AE1D-343F-4066-8EBD-79CAE3A8913B}")]
    [StorageVersion("4.3.0.0")]
    class Enumeration : BaseDataType, IEnumerationType
    {
        [DefaultSerialization("Enumerations")]
        [StorageVersion("4.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reinitialize)]
		[StorageDefaultValue((object)null)]
		readonly List<IEnumerationValue> _enumerationValues;

        [DefaultSerialization("BaseTypeName")]
        [StorageVersion("4.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Reinitialize)]
		[StorageDefaultValue((object)null)]
        protected string _baseTypeName;
		
		/// <summary>
        /// Initializes a new instance of the <see cref="Enumeration"/> class.
        /// </summary>
        public Enumeration() { }

        internal Enumeration(IEnumerationType enumerationType)
            : base(enumerationType.Name, enumerationType.Size)
        {
            // Only the base type name is kept; BaseType builds a new scalar from it on every call.
            _baseTypeName = enumerationType.BaseType.Name;
            _enumerationValues = new List<IEnumerationValue>();
            foreach (IEnumerationValue ev in enumerationType.Enumerations)
			{
				_enumerationValues.Add(new EnumerationValue(ev.Value, ev.Name));
			}
        }

		#region IEnumerationType Members
		/// <summary>
        /// Gets the collection of enumeration values defined in the type.
        /// </summary>
        ///<value>The enumerations.</value>
        public IEnumerable<IEnumerationValue> Enumerations
        {
            get { return _enumerationValues; }
        }
        /// <summary>
        /// Gets the name of the base type.
        /// </summary>
        /// <value>The name of the base type.</value>
        public string BaseTypeName
        {
            get { return _baseTypeName; }
        }
        /// <summary>
        /// Gets the number of enumeration values defined in the type.
        /// </summary>
        /// <value>The value count.</value>
        public int ValueCount
        {
            get 
			{ 
				return _enumerationValues.Count; 
			}
        }
        /// <summary>
        /// Gets the base type.
        /// </summary>
        /// <value>The type of the base.</value>
        public IDataType BaseType
        {
            // A new instance on each access, so two reads never return the same object; the name
            // must be known to the scalar table or this throws.
            get { return new ScalarType(_baseTypeName); }
        }
		#endregion
	}
    #endregion
}
