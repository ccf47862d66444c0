using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    #region IPropertyWizardModelListener Members

    /// <summary>
    /// Implemented by the page. The controller calls these to change the display; the Select
    /// methods return the value actually chosen.
    /// </summary>
    public interface IPropertyWizardModelListener
    {
        /// <summary>
        /// Fills the language selection controls.
        /// </summary>
        /// <param name="languages"></param>
        void ShowLanguages(ImplObjectFactoryEntry[] languages);
        /// <summary>
        /// Selects a language in the selection controls.
        /// </summary>
        /// <param name="stLanguage">the string representation of the GUID</param>
        /// <returns></returns>
        ImplObjectFactoryEntry SelectLanguage(string stLanguage);

        void ShowAccessSpecifiers(string [] accessSpecifiers);
        /// <summary>
        /// The index follows the access specifier order the controller supplies. An index outside
        /// the list returns null.
        /// </summary>
        string SelectAccessSpecifier(int i);

        void ShowPropertySuggestions(PropertySuggestion[] suggestions);
        void ShowReturnType(string stReturnType);
        void ShowAbstract(bool bAbstract);

        /// <summary>
        /// Changes the visibility of a UI control
        /// </summary>
        /// <param name="eEditorPosition"></param>
        /// <param name="bVisible"></param>
        void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
        /// <summary>
        /// A UI control can be influenced here.
        /// </summary>
        /// <param name="eEditorPosition"></param>
        /// <param name="bEnable"></param>
        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
    }

    #endregion

    #region IPropertyWizardViewListener Members

    /// <summary>
    /// Implemented by the controller. The page forwards user edits here, except those raised while
    /// the controller is updating the display.
    /// </summary>
    internal interface IPropertyWizardViewListener
    {
        /// <summary>
        /// May be called more than once for the same page.
        /// </summary>
        void Initialize(bool bPOUMethod, bool bPropertyAccessor );

        void NameChanged(string stName);
        /// <summary>
        /// Validates the UI controls.
        /// </summary>
        /// <param name="stMessageKey">the key into the resource file with the message</param>
        /// <param name="eFailedControl">the failed control</param>
        /// <returns>true if the content is valid</returns>
        bool Validate(ref string stMessageKey, ref EEditorPosition eFailedControl);

        void BrowseReturnType( IWin32Window owner );

        void AccessSpecifierChanged(string stAccessSpecifier);
        void AbstractChanged (bool bAbstract);

        /// <summary>
        /// Queries the interface descriptor text.
        /// </summary>
        /// <returns></returns>
        string GetInterfaceText();
        /// <summary>
        /// Initializes the wizard from the interface configuration.
        /// </summary>
        /// <param name="stItf">the string interpretation of the interface configuration</param>
        void FillFromInterfaceText(string stItf);

        void ReturnTypeChanged(string stReturnType);
        void LanguageChanged(ImplObjectFactoryEntry language);


        /// <summary>
        /// The first element is always the empty Guid, followed by the declaration text and
        /// arguments specific to the use case.
        /// </summary>
        string[] CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase eObjectCreationUsecase);
    }

    #endregion

}
