/*
 * Holds one variable placed in a network-variable data unit. It records the variable's name, its
 * language-model type and the size computed for that type when it was added, which the unit counts
 * against its packet size. All three are fixed at construction.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class NetVarVariable
    {
        public NetVarVariable(string stVarName, IType type, int nTypeSize)
        {
            _stVarName = stVarName;
            _type = type;
            _nTypeSize = nTypeSize;
        }

        #region private member
        private readonly string _stVarName;
        private readonly IType _type;
        private readonly int _nTypeSize;
        #endregion

        #region public member
        public string VarName
        {
            get { return _stVarName; }
        }

        public IType VarType
        {
            get { return _type; }
        }

        public int TypeSize
        {
            get { return _nTypeSize; }
        }
        #endregion
    }
}
