// Stand-in for the PLC designer's native symbol database reader (SDB files; not served by a
// registry, and its file format is the PLC designer's own). It reads no symbol file: every load
// answers a read error, so the callers report it and go on without the internal variables.
using System.Collections.Generic;

namespace Service_Tools_PlcDesignerSymbolDatabase
{
    public static class PLCDESIGNERSTATE
    {
        public enum PLCDESIGNER_BASE_STATE
        {
            PLCDESIGNER_BASE_RESULT_OK = 0,
            PLCDESIGNER_BASE_RESULT_READ_ERROR = 1
        }
    }

    /// <summary>Where a symbol's variable lives; the application's own variables are zone 0.</summary>
    public enum SymbolSource
    {
        Application = 0,
        Ram = 1
    }

    public class PlcDesignerSymbolDatabase
    {
        private readonly List<string> variableNames = new List<string>();

        public int CountVariables => variableNames.Count;

        public IList<string> VariableNames => variableNames;

        public int LoadSymbolFile(string fileName)
        {
            return (int)PLCDESIGNERSTATE.PLCDESIGNER_BASE_STATE.PLCDESIGNER_BASE_RESULT_READ_ERROR;
        }

        public int GetDataSegment(int index) => throw new System.ArgumentOutOfRangeException(nameof(index));

        public int GetOffset(int index) => throw new System.ArgumentOutOfRangeException(nameof(index));

        public string GetVariableTypeAsName(int index) => throw new System.ArgumentOutOfRangeException(nameof(index));

        public void Destroy()
        {
            variableNames.Clear();
        }
    }
}
