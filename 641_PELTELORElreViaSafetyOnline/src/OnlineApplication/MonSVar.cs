/*
 * Pairs a monitoring expression with an integer array path supplied at construction.
 * GetVariablePath returns that same array reference, so changes made by a caller to its elements
 * are visible through this object as well.
 */
namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    using ElreVia.Core.Objects;
    using ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;

    internal class MonSVar
    {
        private IMonitoringExpression3 _monExpr;
        private int[] _varPath;

        internal MonSVar(IMonitoringExpression3 monexpr, int[] varpath)
        {
            _monExpr = monexpr;
            _varPath = varpath;
        }

        internal IMonitoringExpression3 MonitoringExpression
        {
            get
            {
                return _monExpr;
            }
        }

        internal int[] GetVariablePath()
        {
            return _varPath;
        }
    }
}
