/*
 * Numbers four text list edit action kinds as unsigned values from zero.
 */
namespace PELTELOR.ElreVia.TextList
{
    public enum TextListActionTypes : uint
    {
        AddTextListRowAction = 0u,
        RemoveTextListRowAction = 1u,
        ChangeTestListRowAction = 2u,
        AddRemoveLanguageAction = 3u,
    }
}
