/*
 * Lets a model drive the wizard's view. It hides, shows, enables or disables controls addressed by
 * EEditorPosition, and pushes values into them: POU kind, base type, interfaces, language lists,
 * access specifiers, the Final and Abstract flags, and the return type.
 */
namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUWizardModelListener
    {
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);

        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);

        void ShowPouType(ObjectType ePouType);

        void ShowExtends(bool bExtends, string stPouToExtend);

        void ShowImplements(bool bImplements, string stInterface);

        void ShowLanguages(EEditorPosition eEditorPosition, ImplObjectFactoryEntry[] languages);

        ImplObjectFactoryEntry SelectLanguage(EEditorPosition eEditorPosition, string stLanguage);

        void ShowAccessSpecifiers(string[] accessSpecifiers);

        string SelectAccessSpecifier(int i);

        void ShowFinal(bool bFinal);

        void ShowAbstract(bool bAbstract);

        void ShowReturnType(string stReturnType);
    }
}
