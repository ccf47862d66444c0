/*
 * Areas of a page: the content, its left and right margins, and the content's left and right
 * parts; each value is numbered explicitly.
 */
namespace PELTELOR.ElreVia.CFCObject
{
    public enum PageArea
    {
        [Core.Components.ReleasedEnumMember]
        Content = 0,
        [Core.Components.ReleasedEnumMember]
        LeftMargin = 1,
        [Core.Components.ReleasedEnumMember]
        RightMargin = 2,
        [Core.Components.ReleasedEnumMember]
        ContentLeft = 3,
        [Core.Components.ReleasedEnumMember]
        ContentRight = 4
    }
}
