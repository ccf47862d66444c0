using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// A signature of the configuration (a program, list or type, by name and library) with the
    /// access configured for its variables; stored with the configuration object. Its library id
    /// is stored once for all signatures in the object's library id table.
    /// </summary>
    [TypeGuid("{c85366ae-84af-4c79-9926-cc1c8e821ae7}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolSignature : GenericObject2, ISymbolConfigSignature3
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private string _stName;

        /// <summary>
        /// The index of the library id in the object's library id table; -1 outside libraries.
        /// </summary>
        [DefaultSerialization("LibraryIdIndex")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private int _nLibraryIdIndex = -1;

        [DefaultSerialization("SignatureGuid")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Guid _gdSignature;

        [DefaultSerialization("Variables")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<ISymbolConfigVariable> _variables = new LList<ISymbolConfigVariable>();

        [DefaultSerialization("SymbolSetName")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private string _stSymbolSetName;

        private string _stLibraryId;

        /// <summary>
        /// For deserialization.
        /// </summary>
        public SymbolSignature()
        {
        }

        internal SymbolSignature(string stName, string stLibraryId, Guid gdSignature)
        {
            _stName = stName;
            _stLibraryId = stLibraryId;
            _gdSignature = gdSignature;
        }

        internal SymbolSignature(string stName, string stLibraryId, Guid gdSignature, string stSymbolSetName)
            : this(stName, stLibraryId, gdSignature)
        {
            _stSymbolSetName = stSymbolSetName;
        }

        public string Name
        {
            get { return _stName; }
        }

        public string LibraryId
        {
            get { return _stLibraryId; }
            internal set { _stLibraryId = value; }
        }

        internal int LibraryIdIndex
        {
            get { return _nLibraryIdIndex; }
            set { _nLibraryIdIndex = value; }
        }

        public Guid SignatureGuid
        {
            get { return _gdSignature; }
        }

        public IList<ISymbolConfigVariable> Variables
        {
            get { return _variables; }
        }

        /// <summary>
        /// A configured signature is chosen in the editor, not by a 'symbol' attribute.
        /// </summary>
        public bool ExportedViaAttribute
        {
            get { return false; }
        }

        public SymbolAccess AttributeAccessAccess
        {
            get { return SymbolAccess.None; }
        }

        public string SymbolSetName
        {
            get { return _stSymbolSetName; }
            set { _stSymbolSetName = value; }
        }

        public void SetSymbolSetName(string symbolSetName)
        {
            _stSymbolSetName = symbolSetName;
        }

        /// <summary>
        /// A new variable of this signature; the caller adds it to Variables.
        /// </summary>
        public ISymbolConfigVariable CreateVariable(string stName, string stType, SymbolAccess access, SymbolAccess maxAccess, Operator varType)
        {
            return new SymbolVariable(stName, stType, access, maxAccess, varType);
        }

        /// <summary>
        /// The copy has its own list of variables (the variables themselves are shared until one
        /// is replaced).
        /// </summary>
        public override void AfterClone()
        {
            base.AfterClone();
            _variables = new LList<ISymbolConfigVariable>(_variables);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(_stLibraryId) ? _stName : _stName + " (" + _stLibraryId + ")";
        }
    }

    /// <summary>
    /// A variable of a configured signature: its name and type and the access configured for it.
    /// </summary>
    [TypeGuid("{bc5fe304-9bdc-456a-b742-68ec2aaa908d}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolVariable : GenericObject2, ISymbolConfigVariable3
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private string _stName;

        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private string _stType;

        [DefaultSerialization("Access")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private SymbolAccess _access;

        [DefaultSerialization("MaximalAccess")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private SymbolAccess _maxAccess;

        [DefaultSerialization("VariableType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.CopyReference)]
        private Operator _varType;

        /// <summary>
        /// For deserialization.
        /// </summary>
        public SymbolVariable()
        {
        }

        internal SymbolVariable(string stName, string stType, SymbolAccess access, SymbolAccess maxAccess, Operator varType)
        {
            _stName = stName;
            _stType = stType;
            _access = access;
            _maxAccess = maxAccess;
            _varType = varType;
        }

        public string Name
        {
            get { return _stName; }
        }

        public string Type
        {
            get { return _stType; }
        }

        public SymbolAccess Access
        {
            get { return _access; }
        }

        public SymbolAccess MaximalAccess
        {
            get { return _maxAccess; }
        }

        public Operator VariableType
        {
            get { return _varType; }
        }

        // A configured variable carries its access only; what the compiler knows about it comes
        // with the compiler variables (SymbolConfigCompilerVariable).
        public string Comment
        {
            get { return null; }
        }

        public bool ExportedViaAttribute
        {
            get { return false; }
        }

        public SymbolAccess AttributeAccess
        {
            get { return SymbolAccess.Undefined; }
        }

        public string TypeLibraryId
        {
            get { return null; }
        }

        public string FullQualifiedBaseType
        {
            get { return null; }
        }

        public string AliasType
        {
            get { return null; }
        }

        /// <summary>
        /// The same variable with the type the compiler now gives it (an array whose borders
        /// changed).
        /// </summary>
        internal ISymbolConfigVariable CloneWithNewType(string stNewType)
        {
            var clone = (SymbolVariable)Clone();
            clone._stType = stNewType;
            return clone;
        }

        public override string ToString()
        {
            return _stName + ": " + _stType;
        }
    }

    /// <summary>
    /// The library ids of the configured signatures, each once; a signature stores its index.
    /// </summary>
    [TypeGuid("{feaf87d9-5a88-42ee-9c29-c879112ac1ac}")]
    [StorageVersion("3.3.0.0")]
    public class SymbolLibraryIdTable : GenericObject2
    {
        [DefaultSerialization("LibraryIds")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private LList<string> _libraryIds = new LList<string>();

        /// <summary>
        /// For deserialization.
        /// </summary>
        public SymbolLibraryIdTable()
        {
        }

        internal IList<string> LibraryIds
        {
            get { return _libraryIds; }
        }

        /// <summary>
        /// The table of the signatures' library ids; each signature gets the index of its id
        /// (-1 without a library).
        /// </summary>
        internal static SymbolLibraryIdTable CreateAndAssignSymbolSignatures(IEnumerable<SymbolSignature> signatures)
        {
            var table = new SymbolLibraryIdTable();
            foreach (SymbolSignature signature in signatures)
            {
                if (string.IsNullOrEmpty(signature.LibraryId))
                {
                    signature.LibraryIdIndex = -1;
                    continue;
                }
                int index = table._libraryIds.IndexOf(signature.LibraryId);
                if (index < 0)
                {
                    index = table._libraryIds.Count;
                    table._libraryIds.Add(signature.LibraryId);
                }
                signature.LibraryIdIndex = index;
            }
            return table;
        }

        /// <summary>
        /// Gives each signature the library id its stored index names.
        /// </summary>
        internal void AssignLibraryIds(IEnumerable<SymbolSignature> signatures)
        {
            foreach (SymbolSignature signature in signatures)
            {
                int index = signature.LibraryIdIndex;
                signature.LibraryId = index >= 0 && index < _libraryIds.Count ? _libraryIds[index] : null;
            }
        }
    }
}
