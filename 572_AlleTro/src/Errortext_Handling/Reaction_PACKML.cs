/*
 * Lists the reaction levels from None through Abort, including Stop, tagged with a fixed TypeGuid
 * attribute.
 */
using PELTELOR.ElreVia.Core.Components;

namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{A92B3AD7-8F93-4C17-801E-8A39F691858F}")]
    public enum Reaction_PACKML
    {
        None,
        Information,
        Warning,
        Fault,
        SystemFault,
        Stop,
        Abort
    }
}
