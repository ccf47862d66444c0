/*
 * The three kinds of text list update: add, remove and rename.
 */
namespace PELTELOR.ElreVia.VisualObject.TextListSupport
{
    enum TextlistUpdateType
    {
        AddTextList,
        RemoveTextList,
        Rename
    }
}
