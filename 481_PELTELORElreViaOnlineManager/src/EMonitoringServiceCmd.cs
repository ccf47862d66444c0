/*
 * Implicit values 0 to 2, one lower than Monitoring2Commands Read, Write and Force.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal enum EMonitoringServiceCmd { 
        ERead, 
        EWrite, 
        EForce }


}
