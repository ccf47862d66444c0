/*
 * Describes the data types and build errors of a symbolic controller data model through the
 * provider's IDataType family of interfaces. Scalar, fixed-size string, structure and array types
 * share an abstract base, and each builds its IEC-style Name from its own state. Structures keep
 * their components both in insertion order and in a case-insensitive name index. Arrays hold a
 * base type and a list of immutable dimensions that MergeDimensions can widen. A build error pairs
 * the symbol that failed with its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse;
using IArrayDimension = PELTELOR.ElreVia.DataSourcesObject.Provider.IArrayDimension;
using IArrayType = PELTELOR.ElreVia.DataSourcesObject.Provider.IArrayType;
using IVariable = PELTELOR.ElreVia.DataSourcesObject.Provider.IVariable;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.DataModel
{
    /// <summary>
    /// Common root for the handler's types; subclasses supply only Name and Class.
    /// </summary>
    public abstract class PlcHandlerType : IDataType
    {
        public abstract String Name { get; }
        /// <summary>
        /// No byte size is tracked for these types, so every one of them reports -1.
        /// </summary>
        public int Size { get { return -1; } }
        public abstract TypeClass Class { get; }

        protected PlcHandlerType()
        {

        }
    }

    [DebuggerDisplay("Structure: {_name}")]
    public class PlcHandlerStructureType : PlcHandlerType, IStructuredType
    {
        private readonly string _name;
        private readonly List<PlcHandlerVariable> _components = new List<PlcHandlerVariable>();
        /// <summary>
        /// Case-insensitive index kept in step with _components by Add, so "Speed" and "SPEED" name
        /// the same component.
        /// </summary>
        private Dictionary<string, PlcHandlerVariable> _name2component = new Dictionary<string, PlcHandlerVariable>(StringComparer.OrdinalIgnoreCase);

        public PlcHandlerStructureType(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (name == string.Empty)
                throw new ArgumentException("Non empty structure name expected", "name");
            _name = name;
        }

        public override String Name
        {
            get { return _name; }
        }

        public override TypeClass Class
        {
            get { return TypeClass.Userdef; }
        }

        public IEnumerable<PlcHandlerVariable> Components
        {
            get { return _components; }
        }

        public int ComponentCount
        {
            get { return _components.Count; }
        }

        internal bool Contains(string name)
        {
            return _name2component.ContainsKey(name);
        }

        internal bool TryGetComponent(string name, out PlcHandlerVariable var)
        {
            return _name2component.TryGetValue(name, out var);
        }

        /// <summary>
        /// The dictionary is filled first, so a name already present in any letter case throws
        /// ArgumentException before the list changes, and the two collections never disagree.
        /// </summary>
        public void Add(PlcHandlerVariable component)
        {
            _name2component.Add(component.Name, component);
            _components.Add(component);
        }

        IEnumerable<IVariable> IStructuredType.Members
        {
            get { return Components; }
        }

        /// <summary>
        /// Counts by enumerating the components, so it gives the same number as ComponentCount.
        /// </summary>
        public int MemberCount
        {
            get { return Components.Count(); }
        }
    }

    /// <summary>
    /// One index range of an array with both bounds inclusive, as in 0..3 covering four elements.
    /// </summary>
    public class PlcHandlerArrayDimension : IArrayDimension
    {
        private readonly int _lowerBound;
        private readonly int _upperBound;

        public PlcHandlerArrayDimension(int lowerBound, int upperBound)
        {
            _lowerBound = lowerBound;
            _upperBound = upperBound;
        }

        public int LowerBound
        {
            get { return _lowerBound; }
        }

        public int UpperBound
        {
            get { return _upperBound; }
        }
    }

    [DebuggerDisplay("Array")]
    public class PlcHandlerArrayType : PlcHandlerType, IArrayType
    {
        /// <summary>
        /// Stays null until BaseType is set, and Name reads it, so BaseType must be set before Name
        /// is asked for.
        /// </summary>
        private IDataType _base;
        private readonly List<PlcHandlerArrayDimension> _dimensions = new List<PlcHandlerArrayDimension>();

        public PlcHandlerArrayType()
        {

        }

        public override TypeClass Class
        {
            get { return TypeClass.Array; }
        }

        /// <summary>
        /// Builds the declaration text; for example, dimensions 0..3 and 1..2 over INT give
        /// ARRAY[0..3, 1..2] OF INT, and the counter i keeps the separator off the last dimension.
        /// </summary>
        public override String Name
        {
            get
            {
                StringBuilder result = new StringBuilder();
                result.Append("ARRAY[");
                int i = 0;
                foreach (PlcHandlerArrayDimension dimension in Dimensions)
                {
                    result.Append(String.Format("{0}..{1}", dimension.LowerBound, dimension.UpperBound));
                    if (++i < Dimensions.Count)
                        result.Append(", ");
                }
                result.Append("] OF ");
                result.Append(_base.Name);
                return result.ToString();
            }
        }

        /// <summary>
        /// Hands out the live list, so dimensions are added through this property.
        /// </summary>
        public ICollection<PlcHandlerArrayDimension> Dimensions
        {
            get { return _dimensions; }
        }

        public IDataType BaseType
        {
            get { return _base; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("BaseType");
                _base = value;
            }
        }

        /// <summary>
        /// Multiplies each dimension's length, upper - lower + 1: 0..3 and 1..2 give 4 * 2 = 8, and
        /// an array with no dimensions gives 0.
        /// </summary>
        public int MemberCount
        {
            get
            {
                int result = 0;
                foreach (PlcHandlerArrayDimension dimension in _dimensions)
                {
                    if (result == 0)
                        result = dimension.UpperBound - dimension.LowerBound + 1;
                    else
                        result = (dimension.UpperBound - dimension.LowerBound + 1) * result;
                }
                return result;
            }
        }

        /// <summary>
        /// Widens the dimensions so that one index access fits, matching the n-th index to the n-th
        /// dimension. A dimension 0..3 hit by 5 becomes 0..5, and hit by -1 becomes -1..3; an index
        /// already in range changes nothing. indexAccesses must not have more entries than there
        /// are dimensions. A widened dimension is replaced by a new object because dimensions are
        /// immutable.
        /// </summary>
        internal void MergeDimensions(ICollection<int> indexAccesses)
        {
            int dim = 0;
            foreach (int index in indexAccesses)
            {
                if (index < _dimensions[dim].LowerBound)
                    _dimensions[dim] = new PlcHandlerArrayDimension(index, _dimensions[dim].UpperBound);
                else if (index > _dimensions[dim].UpperBound)
                    _dimensions[dim] = new PlcHandlerArrayDimension(_dimensions[dim].LowerBound, index);
                ++dim;
            }
        }

        IDataType IArrayType.Base
        {
            get { return BaseType; }
        }

        /// <summary>
        /// ToArray copies the list, so changing the returned array leaves this type's dimensions
        /// untouched.
        /// </summary>
        IArrayDimension[] IArrayType.Dimensions
        {
            get
            {
                IArrayDimension[] result = _dimensions.ToArray();
                return result;
            }
        }
    }

    /// <summary>
    /// Scalar type known only by its TypeClass; its name comes from the table below.
    /// </summary>
    [DebuggerDisplay("Scalartype: {_class}")]
    public class PlcHandlerScalarType : PlcHandlerType
    {
        private readonly TypeClass _class;

        public PlcHandlerScalarType(TypeClass tc)
        {
            _class = tc;
        }

        /// <summary>The IEC names of the scalar kinds the controller reports (its bit-or-byte kind is a BYTE).</summary>
        private static readonly Dictionary<TypeClass, string> s_names = new Dictionary<TypeClass, string>
        {
            { TypeClass.Bool, "BOOL" }, { TypeClass.Bit, "BIT" }, { TypeClass.Biton, "BYTE" }, { TypeClass.Byte, "BYTE" },
            { TypeClass.Word, "WORD" }, { TypeClass.Dword, "DWORD" }, { TypeClass.Lword, "LWORD" }, { TypeClass.Sint, "SINT" },
            { TypeClass.Usint, "USINT" }, { TypeClass.Int, "INT" }, { TypeClass.Uint, "UINT" }, { TypeClass.Dint, "DINT" },
            { TypeClass.Udint, "UDINT" }, { TypeClass.Lint, "LINT" }, { TypeClass.Ulint, "ULINT" }, { TypeClass.Real, "REAL" },
            { TypeClass.Lreal, "LREAL" }, { TypeClass.String, "STRING" }, { TypeClass.Widestring, "WSTRING" }, { TypeClass.Time, "TIME" },
            { TypeClass.Ltime, "LTIME" }, { TypeClass.Date, "DATE" }, { TypeClass.Tod, "TIME_OF_DAY" }, { TypeClass.Datetime, "DATE_AND_TIME" },
            { TypeClass.Reference, "REFERENCE" }, { TypeClass.Void, "VOID" },
        };

        /// <summary>The IEC name of the scalar type, e.g. INT; a kind without one gives its enum name.</summary>
        public override String Name
        {
            get
            {
                string stName;
                return s_names.TryGetValue(_class, out stName) ? stName : _class.ToString();
            }
        }

        public override TypeClass Class
        {
            get { return _class; }
        }
    }

    /// <summary>
    /// String type with a fixed byte capacity that includes the terminator: a STRING of n
    /// characters takes n + 1 bytes, a WSTRING takes (n + 1) * 2.
    /// </summary>
    [DebuggerDisplay("Fixedsize String({_byteSize}, Wide: {_wstring}")]
    public class PlcHandlerFixedSizeStringType : PlcHandlerType
    {
        private readonly bool _wstring;
        private readonly uint _byteSize;

        public PlcHandlerFixedSizeStringType(bool wstring, uint size)
        {
            _byteSize = size;
            _wstring = wstring;
        }

        /// <summary>
        /// Derives the character count back from ByteSize, and the default length of 80 gets the
        /// bare name. For narrow strings, 81 bytes give STRING and 21 give STRING(20); for wide
        /// strings, 162 bytes give WSTRING and 42 give WSTRING(20).
        /// </summary>
        public override String Name
        {
            get
            {
                string result;
                if (_wstring)
                {
                    if (ByteSize == 80 * 2 + 2)
                        return "WSTRING";
                    result = string.Format("WSTRING({0})", ByteSize / 2 - 1);
                }
                else
                {
                    if (ByteSize == 80 + 1)
                        return "STRING";
                    result = string.Format("STRING({0})", ByteSize - 1);
                }
                return result;
            }
        }

        public uint ByteSize
        {
            get
            {
                return _byteSize;
            }
        }

        public override TypeClass Class
        {
            get
            {
                if (!_wstring)
                    return TypeClass.String;
                return TypeClass.WString;
            }
        }
    }

    /// <summary>
    /// Pairs a browse symbol that failed with the text describing why; the symbol is exposed only
    /// inside the assembly.
    /// </summary>
    public class PlcHandlerDataModelBuildError
    {
        private readonly IecVarAccessBrowsingSymbolInfo _failedSymbol;
        private readonly string _message;

        internal PlcHandlerDataModelBuildError(IecVarAccessBrowsingSymbolInfo symbol, string msg)
        {
            _failedSymbol = symbol;
            _message = msg;
        }

        internal IecVarAccessBrowsingSymbolInfo Symbol
        {
            get { return _failedSymbol; }
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
