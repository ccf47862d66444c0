/*
 * Lets the view report each user edit to a model: POU kind, inheritance, interfaces, flags,
 * languages, return type, name and access specifier. Extends and Implements each have two
 * overloads, one for the on/off switch and one for the entered type text. Browse requests carry an
 * owner window. Validate returns a bool and fills two ref parameters, a message key and an editor
 * position.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.POUObject
{
    public interface IPOUWizardViewListener
    {
        void Initialize();

        void PresentationLayerDestroyed();

        void PouTypeChanged(ObjectType eNewPouType);

        void ExtendsChanged(bool bExtends);

        void ExtendsChanged(string stExtends);

        void ImplementsChanged(bool bImplements);

        void ImplementsChanged(string stImplements);

        void FinalChanged(bool bFinal);

        void AbstractChanged(bool bAbstract);

        void AllowAbstract(bool bAllowAbstract);

        void LanguageChanged(EEditorPosition eEditorPosition, ImplObjectFactoryEntry language);

        void ReturnTypeChanged(string stReturnType);

        void NameChanged(string stName);

        void AccessSpecifierChanged(string stAccessSpecifier);

        void BrowseReturnType(IWin32Window owner);

        void BrowseExtends(IWin32Window owner);

        void BrowseImplements(IWin32Window owner);

        bool Validate(ref string stMessageKey, ref EEditorPosition eFailedControl);

        string GetInterfaceText();

        void FillFromInterfaceText(string stItf);

        IImplementationObjectFactory ImplementationObjectFactory { get; }

        IImplementationObjectFactory MethodImplementationObjectFactory { get; }
    }
}
