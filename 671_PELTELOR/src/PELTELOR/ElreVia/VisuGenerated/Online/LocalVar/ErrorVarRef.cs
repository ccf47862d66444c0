/*
 * Stands in for a visualization variable reference that could not be resolved: it reports the
 * Corrupted state, and every value member throws InvalidOperationException. Its Variable is an
 * ErrorVariable that behaves the same way. Its Expression is a DummyExpression with a null type
 * and the text "ErrorVarRef". The monitoring and release calls do nothing, and Changed is declared
 * but never raised, so subscribers get no notifications.
 */
namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
    internal class ErrorVarRef : PELTELOR.ElreVia.VisuGenerated.ILocalVisualizationVarRef, PELTELOR.ElreVia.Core.Online.IOnlineVarRef
    {
        private PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.ErrorVariable _errorVar = new PELTELOR.ElreVia.VisuGenerated.Online.LocalVar.ErrorVariable();

        /// <summary>
        /// Captured when the instance is built and returned as Timestamp, so the timestamp marks
        /// when this placeholder was created rather than any read.
        /// </summary>
        private System.DateTime _dtCreation = System.DateTime.Now;
        
        private PELTELOR.ElreVia.OnlineExpressionInterpreter.DummyExpression _expression = new PELTELOR.ElreVia.OnlineExpressionInterpreter.DummyExpression(null, "ErrorVarRef");
        
        public PELTELOR.ElreVia.VisuGenerated.IVisuOnlineVariable Variable
        {
            get { return _errorVar; }
        }

        public void SuspendMonitoring()
        {
        }

        public void ResumeMonitoring()
        {
        }

        public PELTELOR.ElreVia.Core.LanguageModel.IExpression Expression
        {
            get { return _expression; }
        }

        public System.DateTime Timestamp
        {
            get { return _dtCreation; }
        }

        public PELTELOR.ElreVia.Core.Online.VarRefState State
        {
            get { return PELTELOR.ElreVia.Core.Online.VarRefState.Corrupted; }
        }

        public bool Forced
        {
            get { return false; }
        }

        public object Value
        {
            // Callers must check State before touching Value, RawValue or the prepared values,
            // since all of them throw here.
            get { throw new System.InvalidOperationException("Accessing the value forbidden"); }
        }

        public byte[] RawValue
        {
            get { throw new System.InvalidOperationException("Accessing the RawValue forbidden"); }
        }

        public object PreparedValue
        {
            get { throw new System.InvalidOperationException("Accessing the PreparedValue forbidden"); }
            // The setter throws as well, so writes through this reference fail the same way reads
            // do.
            set { throw new System.InvalidOperationException("Accessing the PreparedValue forbidden"); }
        }

        public byte[] PreparedRawValue
        {
            get { throw new System.InvalidOperationException("Accessing the PreparedValue forbidden"); }
        }

        public string GetStateMessage()
        {
            return StringsVisuGenerated.OnlineVarRef_InvalidVarRef;
        }

        public void Release()
        {
        }

        public event PELTELOR.ElreVia.Core.Online.OnlineVarRefEventHandler Changed;
    } 
}
