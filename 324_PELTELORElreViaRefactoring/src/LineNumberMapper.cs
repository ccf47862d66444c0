/*
 * Delegate that turns a long position into an int line number.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedDelegate]
    public delegate int LineNumberMapper( long position );
}
