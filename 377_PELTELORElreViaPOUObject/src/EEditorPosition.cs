/*
 * Names each editable spot on the POU wizard, so that a single value can tell a listener which
 * control to show, enable or fill.
 */
namespace PELTELOR.ElreVia.POUObject
{
    public enum EEditorPosition
    {
        Undefined,
        Name,
        Extends,
        ExtendsSelect,
        ExtendsConfigure,
        ExtendsBrowse,
        Implements,
        ImplementsSelect,
        ImplementsConfigure,
        ImplementsBrowse,
        Return,
        ReturnConfigure,
        LanguagePOU,
        LanguageMethod,
        Function,
        AccessSpecifiers,
        Abstract,
        Final
    }
}
