// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl.Utility
{
    /// <summary>
    /// The names the characteristics property control uses.
    /// </summary>
    internal static class Strings
    {
        internal const string GroupName = "Characteristics";

        internal const string CurveTypePropName = "CurveType";

        internal const string CommentPropName = "CommentCharecteristics";
    }
}
