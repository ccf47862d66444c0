/*
 * Lists four reaction levels, from None to Error, tagged with a fixed TypeGuid attribute.
 */
using PELTELOR.ElreVia.Core.Components;

namespace AlleTro.Errortext_Handling
{
    [TypeGuid("{D01D387B-A664-434D-B3C3-DE5B23976E51}")]
    public enum Reaction_FAST
    {
        None,
        Information,
        Warning,
        Error,
    }
}
