/*
 * Drives the POU creation wizard. The view reports each user edit to the controller, which stores
 * it in a POUWizardModel, recomputes which editors are enabled in UpdateControlStates and pushes
 * display changes back through the model listener. Initialize loads stored defaults from the
 * environment facade and must run before other edits, since it fills the access-specifier list
 * that UpdateControlStates reads. Validate checks the model and on success writes the choices back
 * as defaults, while GetInterfaceText and FillFromInterfaceText convert between the model and
 * declaration text. The constructor subscribes to primary project switches, so
 * PresentationLayerDestroyed must be called to unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.ATPlugin;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Utilities.Diagnostics;


namespace PELTELOR.ElreVia.POUObject
{
	public sealed class POUWizardController : IPOUWizardViewListener
	{
		private readonly IPOUWizardModelListener _pouWizardModelListener;
		private readonly IAPEnvironmentFacade _apEnvironmentFacade;
		/// <summary>
		/// Keyword texts with a trailing space, set in Initialize only for compiler versions that
		/// support them; otherwise they stay null, which string concatenation in GetInterfaceText
		/// treats as empty.
		/// </summary>
		private string _stFinalKeyWord;
		private string _stAbstractKeyWord;

		private readonly POUWizardModel _model;

		public POUWizardController(IPOUWizardModelListener pouWizardModelListener, IAPEnvironmentFacade apEnvironmentFacade)
		{
			this._pouWizardModelListener = pouWizardModelListener;
			this._apEnvironmentFacade = apEnvironmentFacade;

			this._model = new POUWizardModel();
			// This subscription keeps the controller attached to the engine until
			// PresentationLayerDestroyed removes the handler.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
		}

		internal static ImplObjectFactoryEntry[] DetermineImplementationLanguages(bool bRemoveWithState)
		{
			// The listener can be null here because DetermineLanguages uses only the facade.
			POUWizardController me = new POUWizardController(null, new APEnvironmentFacade());
			ImplObjectFactoryEntry[] aObjectFactory = me.DetermineLanguages(bRemoveWithState);
			me.PresentationLayerDestroyed(); // Important in radical mode for POU edit dialogs!!! Otherwise wrong state of radical mode for following Code Gen.
			return aObjectFactory;
		}

		private ImplObjectFactoryEntry[] DetermineLanguages(bool bRemoveWithState)
		{
			// Drops stateful languages when asked, as for functions, and any factory reporting
			// itself unavailable; factories without IImplementationObjectFactory2 are kept.
			return (from f in _apEnvironmentFacade.CreateImplementationObjectFactories()
						 where !bRemoveWithState || !(f is IRequiresState)
						 where (!(f is IImplementationObjectFactory2) || ((IImplementationObjectFactory2)f).IsAvailable)
						 select new ImplObjectFactoryEntry(f)).ToArray();
		}

		#region Project Events

		private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// A project switch can add or remove the primary project, which the browse buttons
			// depend on.
			UpdateControlStates();
		}

		#endregion
		
		/// <summary>
		/// Recomputes all enable states from the model; the handlers call it after each change so
		/// the view does not have to track these dependencies.
		/// </summary>
		private void UpdateControlStates()
		{
			// Browse buttons open the input assistant on the primary project, so they stay
			// disabled without one.
			bool bHasNoProject = APEnvironment.Engine.Projects.PrimaryProject == null;

			bool bIsFB = ObjectType.FunctionBlock == _model.POUType;
			bool bIsFunction = ObjectType.Function == _model.POUType;

			// SELECT first (must be enabled, too)
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ExtendsSelect, bIsFB);
			// CONFIGURATION fields
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ExtendsConfigure, bIsFB && _model.FBExtends);
			// BROWSE button
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ExtendsBrowse, bIsFB && _model.FBExtends && !bHasNoProject);

			// SELECT first (must be enabled, too)
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ImplementsSelect, bIsFB);
			// CONFIGURATION fields
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ImplementsConfigure, bIsFB && _model.Implements);
			// BROWSE button
			this._pouWizardModelListener.SetEnabled(EEditorPosition.ImplementsBrowse, bIsFB && _model.Implements && !bHasNoProject);

			// LANGUAGE METHOD combo
			_model.LanguageMethodEnabled = bIsFB && _model.Implements;
			// LanguageMethodEnabled is kept in the model because UpdateUserOptions stores the
			// method language only while it is enabled.
			this._pouWizardModelListener.SetEnabled(EEditorPosition.LanguageMethod, _model.LanguageMethodEnabled);

			// ACCESS SPECIFIERS combo
			_model.AccessSpecifiersEnabled = bIsFB && _model.AccessSpecifiers.Length > 0;
			// AccessSpecifiers is empty below the compiler version checked in Initialize, so the
			// combo then stays disabled even for function blocks; FillFromInterfaceText reads the
			// stored flag.
			this._pouWizardModelListener.SetEnabled(EEditorPosition.AccessSpecifiers, _model.AccessSpecifiersEnabled);

			// ABSTRACT and FINAL
			this._pouWizardModelListener.SetEnabled(EEditorPosition.Abstract, bIsFB);
			this._pouWizardModelListener.SetEnabled(EEditorPosition.Final, bIsFB);

			// RETURN type
			this._pouWizardModelListener.SetEnabled(EEditorPosition.Return, bIsFunction);

			ImplObjectFactoryEntry currentLang = _model.LanguagePOU;
			if (currentLang != null)
			{
				// A language that requires state is not offered for functions; with one selected
				// and Function as type, only the view is told to show Program, and _model.POUType
				// is not changed here.
				bool bInsertable = !(currentLang.Factory is IRequiresState);
				// Memory on/off
				this._pouWizardModelListener.SetEnabled(EEditorPosition.Function, bInsertable);
				// Show the correct POU kind if needed
				if (!bInsertable && bIsFunction)
					this._pouWizardModelListener.ShowPouType(ObjectType.Program);
			}
		}

		public void Initialize()
		{
			// Setting up the user controls
			_model.POUType = _apEnvironmentFacade.DefaultObjectType;
			// The POU type is set first because the POU language list below depends on whether it
			// is a function.
			_pouWizardModelListener.ShowPouType(_model.POUType);

			this._pouWizardModelListener.SetVisible(EEditorPosition.Extends, true);
			this._pouWizardModelListener.SetVisible(EEditorPosition.Implements, true);
			this._pouWizardModelListener.SetVisible(EEditorPosition.Function, true);
			this._pouWizardModelListener.SetVisible(EEditorPosition.Return, true);
			this._pouWizardModelListener.SetEnabled(EEditorPosition.LanguagePOU, true);

			this._model.FBExtends = this._apEnvironmentFacade.FBExtends;
			this._model.FBExtendsType = this._apEnvironmentFacade.FBExtendsType;
			this._pouWizardModelListener.ShowExtends(this._model.FBExtends, this._model.FBExtendsType);

			this._model.Implements = this._apEnvironmentFacade.Implements;
			this._model.ImplementsTypes = this._apEnvironmentFacade.ImplementsTypes;
			this._pouWizardModelListener.ShowImplements(this._model.Implements, this._model.ImplementsTypes);

			// Functions get only stateless POU languages; the method list is always built without
			// stateful languages.
			ImplObjectFactoryEntry[] aPOU = DetermineLanguages(ObjectType.Function == _model.POUType);
			ImplObjectFactoryEntry[] aMethod = DetermineLanguages(true);

			_pouWizardModelListener.ShowLanguages(EEditorPosition.LanguagePOU, aPOU);
			_pouWizardModelListener.ShowLanguages(EEditorPosition.LanguageMethod, aMethod);

			// The saved guid strings go to the view, and whichever entry it returns becomes the
			// model's selection.
			this._model.LanguagePOU = _pouWizardModelListener.SelectLanguage(EEditorPosition.LanguagePOU, _apEnvironmentFacade.LanguagePOU);
			this._model.LanguageMethod = _pouWizardModelListener.SelectLanguage(EEditorPosition.LanguageMethod, _apEnvironmentFacade.LanguageMethod);

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
			List<string> lstStrings = new List<string>();
			// Access specifiers and FINAL are offered only from this compiler version on; the
			// order empty, internal, public gives the indexes 0, 1 and 2 that
			// FillFromInterfaceText selects.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
			{
				lstStrings.Add("");
				lstStrings.Add(scanner.GetOperatorText(Operator.Internal) + " ");
				lstStrings.Add(scanner.GetOperatorText(Operator.Public) + " ");

				_stFinalKeyWord = scanner.GetOperatorText(Operator.Final) + " ";

				this._model.AccessSpecifier = "";
			}
			this._model.AccessSpecifiers = lstStrings.ToArray();
			this._pouWizardModelListener.ShowAccessSpecifiers(this._model.AccessSpecifiers);

			// ABSTRACT requires a later compiler version than FINAL; below it _stAbstractKeyWord
			// stays null.
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
			{
				_stAbstractKeyWord = scanner.GetOperatorText(Operator.Abstract) + " ";
			}

			// Enable states are computed only after every model field has been loaded.
			UpdateControlStates();
		}

		public void PresentationLayerDestroyed()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;
		}

		public void PouTypeChanged(ObjectType eNewPouType)
		{
			// Captured before the model changes so that a switch away from Function is detected
			// too.
			bool bWasFunction = ObjectType.Function == _model.POUType;
			_model.POUType = eNewPouType;

			// Switching to or from Function reloads the list (without stateful languages for a
			// function) and tries to keep the previous selection by its guid.
			if (ObjectType.Function == eNewPouType || bWasFunction)
			{
				string stLanguage = _model.LanguagePOU == null ? null : _model.LanguagePOU.TypeGuidString;
				// Example: Program to FunctionBlock keeps the current list, FunctionBlock to
				// Function reloads it without stateful languages, and Function to Program reloads
				// it with them again.
				ImplObjectFactoryEntry[] aSPU = DetermineLanguages(ObjectType.Function == eNewPouType);
				_pouWizardModelListener.ShowLanguages(EEditorPosition.LanguagePOU, aSPU);
				this._model.LanguagePOU = _pouWizardModelListener.SelectLanguage(EEditorPosition.LanguagePOU, stLanguage);
			}

			UpdateControlStates();
		}

		/// <summary>
		/// Each of these handlers stores one field and then recomputes enable states; the string
		/// overloads take the typed text.
		/// </summary>
		public void ExtendsChanged(bool bExtends)
		{
			_model.FBExtends = bExtends;
			UpdateControlStates();
		}

		public void ExtendsChanged(string stExtends)
		{
			_model.FBExtendsType = stExtends;
			UpdateControlStates();
		}

		public void ImplementsChanged(bool bImplements)
		{
			_model.Implements = bImplements;
			UpdateControlStates();
		}

		public void ImplementsChanged(string stImplements)
		{
			_model.ImplementsTypes = stImplements;
			UpdateControlStates();
		}

		public void LanguageChanged(EEditorPosition eEditorPosition, ImplObjectFactoryEntry language)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.LanguagePOU:
					_model.LanguagePOU = language;
					break;
				case EEditorPosition.LanguageMethod:
					_model.LanguageMethod = language;
					break;
			}

			UpdateControlStates();
		}

		public void FinalChanged(bool bFinal)
		{
			// FINAL and ABSTRACT exclude each other, so setting one clears the other in model and
			// view; no enable state depends on them, so UpdateControlStates is not called.
			_model.Final = bFinal;
			if (bFinal && _model.Abstract)
			{
				_model.Abstract = false;
				_pouWizardModelListener.ShowAbstract(false);
			}
		}

		public void AbstractChanged(bool bAbstract)
		{
			_model.Abstract = bAbstract;
			if (bAbstract && _model.Final)
			{
				_model.Final = false;
				_pouWizardModelListener.ShowFinal(false);
			}
		}

		public void AllowAbstract(bool bAllowAbstract)
		{
			// Hiding the option also clears it, so GetInterfaceText cannot emit the abstract
			// keyword for a choice the user cannot see.
			_pouWizardModelListener.SetVisible(EEditorPosition.Abstract, bAllowAbstract);
			if (!bAllowAbstract)
			{
				_model.Abstract = false;
				_pouWizardModelListener.ShowAbstract(false);
			}
		}

		public void ReturnTypeChanged(string stReturnType)
		{
			_model.ReturnType = stReturnType;
			UpdateControlStates();
		}

		public void NameChanged(string stName)
		{
			_model.Name = stName;
			UpdateControlStates();
		}

		public void AccessSpecifierChanged(string stAccessSpecifier)
		{
			_model.AccessSpecifier = stAccessSpecifier;
			UpdateControlStates();
		}

		public void BrowseReturnType(IWin32Window owner)
		{
			// Any exception from the input assistant is ignored, and a null result means nothing
			// was chosen; in both cases model and view keep their values.
			try
			{
				string stReturnType = _apEnvironmentFacade.LaunchInputAssistantToSelectReturnType(owner);
				if (null != stReturnType)
				{
					_model.ReturnType = stReturnType;
					_pouWizardModelListener.ShowReturnType(stReturnType);
				}
			}
			catch (Exception) { }
		}

		public void BrowseExtends(IWin32Window owner)
		{
			try
			{
				string stExtends = _apEnvironmentFacade.LaunchInputAssistantToSelectTypeToExtend(owner);
				if (null != stExtends)
				{
					_model.FBExtendsType = stExtends;
					// The Extends check box state is passed through unchanged; only the type text
					// is replaced.
					_pouWizardModelListener.ShowExtends(_model.FBExtends, stExtends);
				}
			}
			catch (Exception) { }
		}

		public void BrowseImplements(IWin32Window owner)
		{
			try
			{
				string stImplements = _apEnvironmentFacade.LaunchInputAssistantToSelectInterfaceToImplement(owner);
				if (null != stImplements)
				{
					string stTypes = _model.ImplementsTypes;
					// Interfaces accumulate: with "I1" already entered, choosing I2 gives "I1,
					// I2", while an empty or blank field takes the new name alone.
					if (stTypes.Trim().Length > 0)
						stTypes = stTypes + ", " + stImplements;
					else
						stTypes = stImplements;
					_model.ImplementsTypes = stTypes;
					_pouWizardModelListener.ShowImplements(_model.Implements, stTypes);
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Checks the name, then EXTENDS and IMPLEMENTS for function blocks, the return type for
		/// functions and finally the language; the first failure sets the message key and the
		/// control to focus and returns false, and defaults are saved only when every check passes.
		/// </summary>
		public bool Validate(ref string stMessageKey, ref EEditorPosition eFailedControl)
		{
			// validate
			if (!POUObject.CheckIdentifier(_model.Name.Trim()))
			{
				stMessageKey = "NameMustBeIdentifier";
				eFailedControl = EEditorPosition.Name;
				return false;
			}

			bool bIsFB = ObjectType.FunctionBlock == _model.POUType;
			bool bIsFunction = ObjectType.Function == _model.POUType;

			// EXTENDS and IMPLEMENTS text is checked only while its box is ticked, so leftover
			// text in an unticked field does not block the wizard.
			if (bIsFB && _model.FBExtends && !LmmUtils.IsValidUserdefTypeExpression(_model.FBExtendsType))
			{
				stMessageKey = "FBExtendsMustBeIdentifier";
				eFailedControl = EEditorPosition.ExtendsConfigure;
				return false;
			}
			if (bIsFB && _model.Implements && !LmmUtils.IsValidUserdefTypeExpressionList(_model.ImplementsTypes))
			{
				stMessageKey = "ImplementsMustBeIdentifierList";
				eFailedControl = EEditorPosition.ImplementsConfigure;
				return false;
			}

			if (bIsFunction && _model.ReturnType.Trim().Length == 0)
			{
				stMessageKey = "EmptyReturnType";
				eFailedControl = EEditorPosition.ReturnConfigure;
				return false;
			}

			if (_model.LanguagePOU == null)
			{
				stMessageKey = "NoLanguageSelected";
				eFailedControl = EEditorPosition.LanguagePOU;
				return false;
			}

			UpdateUserOptions();
			return true;
		}

		private void UpdateUserOptions()
		{
			_apEnvironmentFacade.DefaultObjectType = _model.POUType;
			_apEnvironmentFacade.FBExtends = _model.FBExtends;
			_apEnvironmentFacade.FBExtendsType = _model.FBExtendsType;
			_apEnvironmentFacade.Implements = _model.Implements;
			_apEnvironmentFacade.ImplementsTypes = _model.ImplementsTypes;
			// Languages are stored as their guid strings, with an empty string when none is
			// selected.
			_apEnvironmentFacade.LanguagePOU = _model.LanguagePOU == null ? string.Empty : _model.LanguagePOU.TypeGuidString;
			// While the method language combo is disabled, the previously stored method language
			// is left untouched.
			if (_model.LanguageMethodEnabled)
				_apEnvironmentFacade.LanguageMethod = _model.LanguageMethod == null ? string.Empty : _model.LanguageMethod.TypeGuidString;
		}

		#region IWizardViewController Members

		/// <summary>
		/// Builds a declaration skeleton from the model; for example a Function named Foo returning
		/// INT gives "FUNCTION Foo : INT" followed by empty VAR_INPUT and VAR sections. Other POU
		/// types give an empty string.
		/// </summary>
		public string GetInterfaceText()
		{
			StringBuilder interfaceText = new StringBuilder();
			switch (_model.POUType)
			{
				case ObjectType.Program:
					interfaceText.Append("PROGRAM " + _model.Name + "\nVAR\nEND_VAR\n");
					break;
				case ObjectType.FunctionBlock:
					string stAbstractOrFinal = string.Empty;
					// FINAL takes precedence if both flags are set.
					if (_model.Final)
						stAbstractOrFinal = _stFinalKeyWord;
					else if (_model.Abstract)
						stAbstractOrFinal = _stAbstractKeyWord;
					// The access specifier and keyword carry their own trailing space, so the
					// parts join without extra separators; an empty or null specifier adds
					// nothing.
					interfaceText.Append("FUNCTION_BLOCK " + _model.AccessSpecifier + stAbstractOrFinal + _model.Name);
					if (_model.FBExtends)
						interfaceText.Append(" EXTENDS " + _model.FBExtendsType);
					if (_model.Implements)
						interfaceText.Append(" IMPLEMENTS " + _model.ImplementsTypes);
					interfaceText.Append("\nVAR_INPUT\nEND_VAR\nVAR_OUTPUT\nEND_VAR\nVAR\nEND_VAR\n");
					break;
				case ObjectType.Function:
					interfaceText.Append("FUNCTION " + _model.Name + " : " + _model.ReturnType + "\nVAR_INPUT\nEND_VAR\nVAR\nEND_VAR\n");
					break;
			}

			return interfaceText.ToString();
		}

		public void FillFromInterfaceText(string stItf)
		{
			if (stItf == null)
				throw new ArgumentNullException("stItf");

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stItf, false, false, false, false);
			// Without an IParser3 the model is left as is and only the enable states are
			// refreshed.
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			if (parser != null)
			{
				ISignature sign = parser.ParseInterface();

				switch (sign.POUType)
				{
					case Operator.function_block:
						this._model.POUType = ObjectType.FunctionBlock;
						ISignature2 sign2 = sign as ISignature2;
						if (null != sign2)
						{
							// Base and interface expressions are turned back into text with
							// ToString; several interfaces are joined with ", ", the same
							// separator BrowseImplements uses.
							this._model.FBExtends = null != sign2.BaseExpression;
							this._model.FBExtendsType = null == sign2.BaseExpression ? string.Empty : sign2.BaseExpression.ToString();
							if (sign2.InterfaceExpressions != null && sign2.InterfaceExpressions.Length > 0)
							{
								StringBuilder types = new StringBuilder();
								bool b = true;
								foreach (IExpression oInterface in sign2.InterfaceExpressions)
								{
									if (!b)
										types.Append(", ");
									b = false;
									types.Append(oInterface.ToString());
								}
								this._model.ImplementsTypes = types.ToString();
								this._model.Implements = true;
							}
							else
							{
								this._model.ImplementsTypes = string.Empty;
								this._model.Implements = false;
							}
						}
						else
						{
							// Without ISignature2 both check boxes are turned on, but the type
							// texts keep their previous values.
							this._model.FBExtends = true;
							this._model.Implements = true;
						}
						this._pouWizardModelListener.ShowExtends(this._model.FBExtends, this._model.FBExtendsType);
						this._pouWizardModelListener.ShowImplements(this._model.Implements, this._model.ImplementsTypes);
						break;
					case Operator.Program:
						this._model.POUType = ObjectType.Program;
						break;
					case Operator.Function:
						this._model.POUType = ObjectType.Function;
						if (sign.Outputs.Length > 0 && sign.Outputs[0].Type != null)
						{
							this._model.ReturnType = sign.Outputs[0].Type.ToString();
							this._pouWizardModelListener.ShowReturnType(this._model.ReturnType);
						}
						break;
				}
				this._pouWizardModelListener.ShowPouType(this._model.POUType);
				// Enable states are recomputed before the access specifier is read because
				// AccessSpecifiersEnabled depends on the POU type just parsed.
				UpdateControlStates();

				if (_model.AccessSpecifiersEnabled)
				{
					int nIndex = 0;
					// Index 0 is the empty specifier, 1 internal and 2 public; public is found by
					// searching the text, ignoring case, for the keyword surrounded by spaces
					// after the first character.
					if (sign.GetFlag(SignatureFlag.Internal))
						nIndex = 1;
					else if (0 < stItf.IndexOf(" PUBLIC ", StringComparison.InvariantCultureIgnoreCase))
						nIndex = 2;
					_model.AccessSpecifier = _pouWizardModelListener.SelectAccessSpecifier(nIndex);
				}

				// Final and abstract are copied straight from the parsed flags, without the mutual
				// clearing done by FinalChanged and AbstractChanged.
				this._model.Final = sign.GetFlag(SignatureFlag.Final);
				this._pouWizardModelListener.ShowFinal(this._model.Final);
				this._model.Abstract = sign.GetFlag(SignatureFlag.Abstract);
				this._pouWizardModelListener.ShowAbstract(this._model.Abstract);
			}

			UpdateControlStates();
		}

		public IImplementationObjectFactory ImplementationObjectFactory
		{
			// Null until a POU language is selected; Validate does not succeed in that case.
			get { return _model.LanguagePOU == null ? null : _model.LanguagePOU.Factory; }
		}

		public IImplementationObjectFactory MethodImplementationObjectFactory
		{
			get
			{
				// Only function blocks with EXTENDS or IMPLEMENTS ticked and a method language
				// chosen get a method factory; otherwise null is returned.
				if (ObjectType.FunctionBlock == _model.POUType)
				{
					if ((_model.Implements || _model.FBExtends) && _model.LanguageMethod != null)
					{
						return _model.LanguageMethod.Factory;
					}
				}
				return null;
			}
		}
		#endregion
	}
}
