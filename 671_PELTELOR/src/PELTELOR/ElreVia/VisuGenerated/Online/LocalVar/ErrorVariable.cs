/*
 * Implements the online variable contract as a permanently failed variable: it reports not good
 * and the Corrupted state, and every read or write, whether as object, double or string, throws
 * InvalidOperationException. ErrorVarRef exposes an instance of it as its Variable. No member uses
 * the globalContext argument. Suspend, Release and Dispose are empty, so an instance holds nothing
 * and needs no cleanup order.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    internal class ErrorVariable : PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable
    {
        public bool IsGood(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState GetState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return PELTELOR.ElreVia.Core.Online.VarRefState.Corrupted;
        }

        public object GetValue(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        public double GetValueAsDouble(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        public string GetValueAsString(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        /// <summary>
        /// Reports failure on every call, since there is nothing to resume.
        /// </summary>
        public bool Resume(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return false;
        }

        public void Release(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        public void Suspend(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
        }

        /// <summary>
        /// Writes are refused just like reads, and the argument is never inspected.
        /// </summary>
        public void WriteValue(object obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        public void WriteValueAsDouble(double obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        public void WriteValueAsString(string obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            throw new System.InvalidOperationException("Accessing the value forbidden");
        }

        public long GetChecksum(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Returns the same fixed number on every call, so a caller comparing checksums between
            // cycles never sees this variable change.
            return 0x12345678;
        }

        public void Dispose()
        {
        }
    }
}
