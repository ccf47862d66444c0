/*
 * Describes where a device parameter lives: module type, instance, parameter id and bit offset,
 * plus its declared type text. The type text is parsed into a compiled type when the object is
 * built, and its bit size is derived from that. Value-based Equals and GetHashCode let equal
 * descriptions, and through them equal parameter references, map to one cached monitoring entry.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal class ParameterAddressInfo : IParameterAddressInfo
    {
        private readonly int _nModuleType;
        private readonly int _nInstance;
        private readonly long _lParameterId;
        private readonly int _nBitOffset;
        private readonly int _nBitSize;
        private readonly string _stType;
        private readonly ICompiledType _compiledType;

        public ParameterAddressInfo(int nModuleType, int nInstance, long lParameterId, int nBitOffset, string stType)
        {
            _nModuleType = nModuleType;
            _nInstance   = nInstance;
            _lParameterId = lParameterId;
            _nBitOffset = nBitOffset;
            _stType = stType;
            // Parsing must come before GetSize, because GetSize reads _compiledType.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stType, false, false, false, false);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            _compiledType = parser.ParseTypeDeclaration();
            _nBitSize = GetSize(stType);
        }

        public override int GetHashCode()
        {
            // All hashed fields are also compared in Equals, so equal objects hash alike; the type
            // text is compared but not hashed.
            return _lParameterId.GetHashCode() ^ _nBitOffset.GetHashCode() ^ _nModuleType ^ _nInstance;
        }

        public override bool Equals(object obj)
        {
            // Any IParameterAddressInfo can compare equal, and the type text is compared with ==,
            // so its case matters.
            var pai = obj as IParameterAddressInfo;
            if (pai == null)
                return (false);

            return pai.ParameterId == _lParameterId &&
                    pai.BitOffset == _nBitOffset &&
                    pai.ModuleType == _nModuleType &&
                    pai.ModuleInstance == _nInstance &&
                    pai.Type == _stType;
        }


        #region IParameterAddressInfo

        public int Size
        {
            // Rounds bits up to whole bytes: BIT gives 1 bit and (1+7)/8 = 1 byte, and 17 bits
            // give 24/8 = 3 bytes.
            get { return ((_nBitSize + 7) / 8) ; }
        }
         
        public int ModuleType
        {
            get { return _nModuleType; }
        }

        public int ModuleInstance
        {
            get { return _nInstance; }
        }

        public long ParameterId
        {
            get { return _lParameterId; }
        }

        public int BitOffset
        {
            get { return _nBitOffset; }
        }

        public int BitSize
        {
            get { return _nBitSize; }
        }

        public string Type
        {
            get { return _stType; }
        }

        public ICompiledType CompiledType
        {
            get { return _compiledType; }
        }

        #endregion

        #region Protected Methods

        protected int GetSize(string stType)
        {
            // BIT, in any case, is one bit; other types convert the compiled byte size to bits, so
            // 4 bytes give 32, and a size of 0 is counted as 1 bit.
            if (stType.Equals("BIT", StringComparison.OrdinalIgnoreCase))
                return 1;

            int size = _compiledType.Size(null);
            if (size == 0)
                return 1;

            return size * 8;
        }
        #endregion
    }
}
