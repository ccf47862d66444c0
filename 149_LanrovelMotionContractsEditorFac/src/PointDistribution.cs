/*
 * Two point distribution modes, 0 Equidistant and 1 Optimized, which are the ints
 * ITrackFileChecker reports; aliases reuse them.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum PointDistribution {
        Equidistant,
        Optimized,

        // The names the cam editor plug-in (614) uses.
        Equidistance = Equidistant,
        DistributeEqually = Equidistant,
        Path = Optimized
    }
}
