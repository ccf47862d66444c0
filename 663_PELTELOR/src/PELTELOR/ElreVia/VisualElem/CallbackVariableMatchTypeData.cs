/*
 * Holds an immutable pair of a variable type name and an in/out flag, both set only through the
 * constructor.
 */
namespace PELTELOR.ElreVia.VisualElem
{
    public struct CallbackVariableMatchTypeData
    {
        public CallbackVariableMatchTypeData(string stVariableType, bool bVarInOut)
        {
            VariableType = stVariableType;
            VarInOut = bVarInOut;
        }
        #region Properties

        public string VariableType { get; }
        public bool VarInOut { get; }

        #endregion
    }
}
