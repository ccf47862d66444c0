using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Represents a datatype with associated attributes
    /// </summary>
    public class DataType
    {
        /// <remarks>May be null, in which case, the bitfield properties are valid</remarks>
        readonly string _stIecDataType;
        /// <summary>
        /// For bitfield types the size stays 0 and signedness stays false.
        /// </summary>
        readonly int _nSize;
        readonly bool _bSigned;
        int _nFirstBit = -1;
        int _nLastBit = -1;

        /// <summary>
        /// Constructs a new DataType
        /// </summary>
        /// <param name="stIecDataType">the IEC datatype name</param>
        /// <param name="nSize">the size in bytes of the given datatype</param>
        public DataType(string stIecDataType, int nSize)
        {
            _stIecDataType = stIecDataType;
            _nSize = nSize;

            //now compile it's signedness
            IScanner s = APEnvironment.LanguageModelMgr.CreateScanner(stIecDataType, false, false, false, false);
            ICompiledType td = APEnvironment.LanguageModelMgr.CreateParser(s).ParseTypeDeclaration();
            _bSigned = false;
            switch (td.Class)
            {
                case TypeClass.DINT:
                case TypeClass.SINT:
                case TypeClass.INT:
                case TypeClass.LINT:
                    _bSigned = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Constructs a new DataType
        /// </summary>
        /// <param name="nFirstBit">the first bit</param>
        /// <param name="nLastBit">the last bit (inclusive)</param>
        public DataType(int nFirstBit, int nLastBit)
        {
            // A null type name is what marks this DataType as a bitfield.
            _stIecDataType = null;

            _nFirstBit = nFirstBit;
            _nLastBit = nLastBit;
        }

        /// <summary>
        /// The IEC datatype name
        /// </summary>
        public string IecDataType
        {
            get
            {
                // Bitfields report an empty name instead of null.
                return _stIecDataType ?? "";
            }
        }

        /// <summary>
        /// Size in bytes
        /// </summary>
        public int Size
        {
            get
            {
                return _nSize;
            }
        }

        /// <summary>
        /// True, if this is a signed type
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return _bSigned;
            }
        }

        /// <summary>
        /// The first bit
        /// </summary>
        public int FirstBit
        {
            get
            {
                return _nFirstBit;
            }
        }

        /// <summary>
        /// The last bit (inclusive)
        /// </summary>
        public int LastBit
        {
            get
            {
                return _nLastBit;
            }
        }

        public bool IsBitfield
        {
            get
            {
                return _stIecDataType == null;
            }
        }

        public DataType Duplicate()
        {
            // Going through this constructor with a null name would parse null, so this path is
            // for named types. The bit range is then copied across.
            DataType dt = new DataType(_stIecDataType, _nSize);
            dt._nFirstBit = _nFirstBit;
            dt._nLastBit = _nLastBit;
            return dt;
        }
    }
}
