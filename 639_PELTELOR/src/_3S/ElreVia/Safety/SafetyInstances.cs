/*
 * Exposes the checker service of the safety editor's environment through one static property.
 */
using PELTELOR.ElreVia.SafetyChecker;

namespace _3S.ElreVia.Safety
{
    internal static class SafetyInstances
    {
        internal static ICheckerService CheckerService
        {
            get { return SafetyEditor.APEnvironment.SafetyCheckerService; }
        }
    }
}
