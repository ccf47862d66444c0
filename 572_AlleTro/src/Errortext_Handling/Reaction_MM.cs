/*
 * Lists the reaction levels from None through SystemFault, tagged with a fixed TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Components;

namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{64D71E76-3EC9-490D-88B0-727C94EAB20D}")]
    public enum Reaction_MM
    {
        None,
        Information,
        Warning,
        Quickstop,
        Fault,
        SystemFault,
    }
}
