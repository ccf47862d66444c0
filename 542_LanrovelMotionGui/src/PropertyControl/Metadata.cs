// Written from its callers in this part: the motion GUI's names, declared by no part.
namespace Lanrovel.Motion.Gui.PropertyControl
{
    /// <summary>
    /// The names of the property box: the event names matched as text, and the elements and
    /// attributes of the property dictionary file.
    /// </summary>
    internal static class Metadata
    {
        internal static class Texts
        {
            internal const string Position = "Position";

            internal const string Margin = "Margin";
        }

        internal static class LocalXPath
        {
            internal const string PropertyType = "PropertyType";
        }

        internal static class Tags
        {
            internal const string Mode = "Mode";
        }
    }
}
