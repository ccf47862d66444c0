/*
 * Holds a monitoring expression together with an instance path and two integer indices, all taken
 * from the constructor and then exposed through read-only properties. No field is reassigned after
 * construction, so each instance keeps the same values for its whole lifetime. The object does no
 * work of its own beyond storing what it is given.
 */
namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    internal class FlowVar
    {
        private PELTELOR.ElreVia.Core.Online.IMonitoringExpression3 _monExpr;
        private int _iNetworkIndex;
        private int _iVarCallIx;
        private string _stInstPath;

        internal FlowVar(PELTELOR.ElreVia.Core.Online.IMonitoringExpression3 monexpr, string instpath, int nwix, int callix)
        {
            _monExpr = monexpr;
            _stInstPath = instpath;
            _iNetworkIndex = nwix;
            _iVarCallIx = callix;
        }

        internal PELTELOR.ElreVia.Core.Online.IMonitoringExpression3 MonitoringExpression
        {
            get
            {
                return _monExpr;
            }
        }

        internal string InstPath
        {
            get
            {
                return _stInstPath;
            }
        }

        internal int NetworkIndex
        {
            get
            {
                return _iNetworkIndex;
            }
        }

        internal int CallIndex
        {
            get
            {
                return _iVarCallIx;
            }
        }
    }
}
