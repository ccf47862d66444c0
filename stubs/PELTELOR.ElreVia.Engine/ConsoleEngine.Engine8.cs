// Stand-in for the IDE platform's engine (the host, not rebuilt): the engine serves the interface version the visual
// element repository (665) is handed (IEngine8 adds no members to IEngine7 and IEngine5 here).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Engine
{
   public partial class ConsoleEngine : IEngine8
   {
   }
}
