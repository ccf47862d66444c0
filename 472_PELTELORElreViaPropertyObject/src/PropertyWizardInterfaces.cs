/*
 * Declares three contracts for a wizard. The first supplies environment data: an application id,
 * the selected POU, implementation factories and a return-type picker. The second receives display
 * commands, such as visibility, enablement, suggestions and choices. The third receives user edits
 * and answers validation and interface-text requests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyObject
{
	public interface IAPEnvironmentFacade
	{
		Guid ApplicationGuid { get; }
		string SelectedPou { get; }

		IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories();
		string Language { get; set; }

		/// <summary>
		/// The owner window is passed in so the picker can open over it; the chosen type comes back
		/// as a string.
		/// </summary>
		string LaunchInputAssistantToSelectReturnType(IWin32Window owner);
	}

	public interface IPropertyWizardModelListener
	{
		void SetVisible(EEditorPosition eEditorPosition, bool bVisible);
		void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);
		void ShowPropertySuggestions(PropertySuggestion[] suggestions);
		void ShowLanguages(ImplObjectFactoryEntry[] languages);
		ImplObjectFactoryEntry SelectLanguage(string stLanguage);
		void ShowAccessSpecifiers(string[] accessSpecifiers);
		string SelectAccessSpecifier(int i);
		void ShowAbstract(bool bAbstract);
		void ShowReturnType(string stReturnType);
	}

	public interface IPropertyWizardViewListener
	{
		void Initialize(bool bPOUMethod, bool bPropertyAccessor);

		string[] CreateBatchArgumentsForObjectCreation(EObjectCreationUsecase eObjectCreationUsecase);
		void AbstractChanged(bool bAbstract);
		void ReturnTypeChanged(string stReturnType);
		void LanguageChanged(ImplObjectFactoryEntry language);
		void NameChanged(string stName);
		void AccessSpecifierChanged(string stAccessSpecifier);
		void BrowseReturnType(IWin32Window owner);

		/// <summary>
		/// The result says whether validation passed; the ref parameters carry out a message key
		/// and the editor position that failed.
		/// </summary>
		bool Validate(ref string stMessageKey, ref EEditorPosition eFailedControl);
		string GetInterfaceText();
		/// <summary>
		/// Takes interface text as a string, the same form that GetInterfaceText returns.
		/// </summary>
		void FillFromInterfaceText(string stItf);
	}
}
