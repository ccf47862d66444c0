using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Factory class to create a language changing input action.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{3DBB0386-31B1-4f27-8FF8-C6C6653F90A8}")]
    public class ChangeLanguageInputActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
	{
		public string Name
		{
			get { return Strings.ChangeLanguageInput_Name; }
		}

		public string Description
		{
			get { return Strings.ChangeLanguageInput_Description; }
		}

        public string Category
        {
            get { return string.Empty; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ChangeLanguageSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

		/// <summary>
		/// Is this input action available for this visu element and this event
		/// </summary>
		public bool IsAvailable(PELTELOR.ElreVia.VisualElem.IVisualElem elem, string stEvent)
		{
			return true;
		}

		/// <summary>
		/// Creates a new instance of the according IInputActionControl
		/// </summary>
		public System.Windows.Forms.Control CreateControl()
		{
			return new ChangeLanguageInputActionControl();
		}

		/// <summary>
		/// Creates a new new instance of derived from the IInputAction
		/// </summary>
		public IInputAction CreateInputAction()
		{
			return new ChangeLanguageInputAction();
		}

		/// <summary>
		/// Is this inputaction available for this visuelement and InputActionCondition
		/// </summary>
		/// <param name="elem">currently selected visuelement</param>
		/// <param name="condition">condition like keydown, keypressed and so on</param>
		/// <param name="stEvent">stEvent stops if condition is none</param>
		/// <returns>Returns true if available</returns>
		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			return true;
		}

		/// <summary>
		/// Returns the type of the class which should be handled
		/// </summary>
		/// <returns>Handled type</returns>
		public Type GetActionType()
		{
			return typeof(ChangeLanguageInputAction);
		}

		/// <summary>
		/// Provides the nodes used to compare the language of the given input action
		/// </summary>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			// Only an InputActionsDiffSnippetProviderBase provider and a ChangeLanguageInputAction
			// action are accepted; anything else throws.
			if (provider == null)
				throw new ArgumentNullException("provider");
			InputActionsDiffSnippetProviderBase snippetProvider = provider as InputActionsDiffSnippetProviderBase;
			if (snippetProvider == null)
				throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
			if (action == null)
				throw new ArgumentNullException("action");
			ChangeLanguageInputAction languageAction = action as ChangeLanguageInputAction;
			if (languageAction == null)
				throw new InvalidOperationException("Instance of ChangeLanguageInputAction expected");

			// Yields a single node comparing the language string; the setter writes a merged value
			// back into the action.
			yield return new InputActionSimpleValueAssignmentNode(snippetProvider, ctx, languageAction.Language,
				new InputActionValueAssignment((IInputAction actToModify, object value) =>
				{
					((ChangeLanguageInputAction)actToModify).Language = (string)value;
				}));
		}
	}
}
