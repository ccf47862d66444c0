/*
 * Selects how a track's data is modelled; aliases share values, so CAMTable, ValueBased and Tappet
 * compare equal.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum DataModel {
        Segments,
        PointTable,
        Tappet,

        // The names the cam editor plug-in (614) uses.
        MaxSegments = Segments,
        DefinedPoints = PointTable,
        ValueBased = Tappet,
        CAMTable = Tappet
    }
}
