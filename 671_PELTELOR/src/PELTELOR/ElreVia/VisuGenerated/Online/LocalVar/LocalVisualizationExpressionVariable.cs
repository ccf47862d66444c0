/*
 * Adapts an online expression to the visualization variable interface so that it can be read like
 * any other variable. Reads, state and the monitoring lifecycle are forwarded to the expression,
 * and no member uses the globalContext argument. Writes are accepted and dropped.
 * LocalVisualizationExpressionVarRef creates this class over the same expression it watches, so
 * Release or Dispose here also releases that reference's expression.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    internal sealed class LocalVisualizationExpressionVariable : IVisuOnlineVariable, PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariableVarRef
    {
        private PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression _onlineExpression;
        private PELTELOR.ElreVia.Core.LanguageModel.ICompiledType _type;

        internal LocalVisualizationExpressionVariable(PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpression onlineExpression, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType type)
        {
            _onlineExpression = onlineExpression;
            _type = type;
        }

        public bool IsGood(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // Good is the only state that counts as good; any other state, such as Corrupted,
            // gives false.
            return GetState(globalContext) == PELTELOR.ElreVia.Core.Online.VarRefState.Good;
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState GetState(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return _onlineExpression.State;
        }

        public object GetValue(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return _onlineExpression.Value;
        }

        public double GetValueAsDouble(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            return Utilities.ConvertToDouble(GetValue(globalContext));
        }

        public string GetValueAsString(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // System.Convert.ToString returns an empty string when the value is null.
            return System.Convert.ToString(GetValue(globalContext));
        }

        /// <summary>
        /// Any exception from ResumeMonitoring is swallowed and reported as false, so callers learn
        /// of the failure only through the return value.
        /// </summary>
        public bool Resume(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            try
            {
                _onlineExpression.ResumeMonitoring();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void Release(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            _onlineExpression.Release();
        }

        public void Suspend(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            _onlineExpression.SuspendMonitoring();
        }

        public void WriteValue(object obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // The expression are read only variable by default
        }

        public void WriteValueAsDouble(double obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // The expression are read only variable by default
        }

        public void WriteValueAsString(string obj, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // The expression are read only variable by default
        }

        public long GetChecksum(PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext)
        {
            // The checksum mixes the value's hash code, included only when the state is Good, with
            // the state's hash code. It therefore changes when the state changes or when a good
            // value's hash changes, and Value is never read in a state other than Good.
            PELTELOR.ElreVia.Compression.Checksums.Crc32 cksum = new PELTELOR.ElreVia.Compression.Checksums.Crc32();

            if (_onlineExpression.State == PELTELOR.ElreVia.Core.Online.VarRefState.Good)
            {
                Utilities.UpdateInt(cksum, _onlineExpression.Value.GetHashCode());
            }

            Utilities.UpdateInt(cksum, _onlineExpression.State.GetHashCode());

            return cksum.Value;
        }

        public void Dispose()
        {
            // Does the same as Release.
            _onlineExpression.Release();
        }

        public PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type
        {
            get { return _type; }
        }

        public IVisualElementIEC OwningElement
        {
            get { return null; }
        }

        /// <summary>
        /// Both return null, so callers cannot rely on a path or owning element for expression
        /// variables.
        /// </summary>
        public string InstancePath
        {
            get { return null; }
        }
    }
}
