namespace PELTELOR.ElreVia.VisualElem
{
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.ProjectCompare;
  using PELTELOR.ElreVia.VisualStyles;
  using PELTELOR.ElreVia.VisuGenerated;

  /// <summary>
  /// Implementation for <see cref="ISTSnippetInputActionCreator"/>
  /// </summary>
  [TypeGuid("{77767C4A-B032-4BA8-89DC-9FE161F04793}")]
  public class STSnippetInputActionFactory : IInputActionFactory2, ISTSnippetInputActionCreator, IInputActionFactoryProvidingDiffGeneric
  {
    /// <summary>
    /// A null snippet makes the factory create an action with an empty snippet; any other value,
    /// including an empty string, is passed to the constructor.
    /// </summary>
    private string _stSnippet;

    #region embedded IInputActionFactory interface

    /// <summary>
    /// Is the input action visible in this context?
    /// </summary>
    /// <param name="elem">The full IVisualElem instance.</param>
    /// <param name="stEvent">Name of the event.</param>
    /// <returns>True if the element can be used.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "VisualElem should be provided OK from the UI.")]
    public bool IsAvailable(IVisualElem elem, string stEvent)
    {
      // The action is offered for every element and every event.
      return true;
    }

    /// <summary>
    /// Gets the large icon.
    /// </summary>
    public Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public string Description
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "STSnippetInput_Description");
      }
    }

    public string Name
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "STSnippetInput_Name");
      }
    }

    /// <summary>
    /// Gets the localized category for the action.
    /// </summary>
    /// <value>The category, not specified</value>
    public string Category
    {
      get { return string.Empty; }
    }

    /// <summary>
    /// Creates the Control. 
    /// </summary>
    /// <returns>The edit control for the input action</returns>
    public Control CreateControl()
    {
      return new STSnippetInputActionControl();
    }

    /// <summary>
    /// Creates the action
    /// </summary>
    public IInputAction CreateInputAction()
    {
      // Null is checked here because the action constructor rejects a null snippet.
      if (this._stSnippet != null)
      {
        return new STSnippetInputAction(this._stSnippet);
      }

      return new STSnippetInputAction();
    }

    /// <summary>
    /// Get the small icon
    /// </summary>
    /// <value></value>
    public Icon SmallIcon
    {
      get
      {
        return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico");
      }
    }

    /// <summary>
    /// Tells whether the action is available
    /// </summary>
    /// <param name="elem"><see cref="IVisualElem" /></param>
    /// <param name="condition"><see cref="InputActionCondition" /></param>
    /// <param name="stEvent">event of the action
    /// </param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "VisualElem should be provided OK from the UI.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "InputActionCondition should be provided OK from the UI.")]
    public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
    {
      return true;
    }

    #endregion

    #region IInputActionFactory - Member

    /// <summary>
    /// Gets the type of the input action
    /// </summary>
    /// <returns>The type of the input action</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public System.Type GetActionType()
    {
      return typeof(STSnippetInputAction);
    }

    #endregion IInputActionFactory - Member

    #region ISTSnippetInputActionCreator - Member

    /// <summary>
    /// The ST snippet for the STSnippetInputAction
    /// </summary>
    public string STSnippet
    {
      get
      {
        return this._stSnippet;
      }
      set
      {
        this._stSnippet = value;
      }
    }

    #endregion ISTSnippetInputActionCreator - Member

    #region embedded IInputActionFactoryProvidingDiffGeneric interface

    /// <summary>
    /// Provides diff nodes.
    /// </summary>
    /// <param name="provider">The provider.</param>
    /// <param name="ctx">The context.</param>
    /// <param name="action">The action.</param>
    /// <returns>Diff nodes.</returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "TODO: Refactor class hierarchy !")]
    public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
    {
      // The provider must be the input action diff base class and the action must be this action
      // type; either mismatch throws rather than yielding no nodes.
      if (provider == null)
      {
        throw new System.ArgumentNullException("provider");
      }

      InputActionsDiffSnippetProviderBase inputActionsDiffSnippetProvider = provider as InputActionsDiffSnippetProviderBase;
      if (inputActionsDiffSnippetProvider == null)
      {
        throw new System.InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
      }

      if (action == null)
      {
        throw new System.ArgumentNullException("action");
      }

      STSnippetInputAction stSnippetInputAct = action as STSnippetInputAction;
      if (stSnippetInputAct == null)
      {
        throw new System.InvalidOperationException("Instance of STSnippetInputAction expected");
      }

      // The setter writes through the Snippet property, which rejects null; the formatter shows
      // the snippet on a single line by turning line feeds into spaces and removing carriage
      // returns.
      yield return new InputActionSimpleValueAssignmentNodeFormattable(
        inputActionsDiffSnippetProvider,
        ctx,
        stSnippetInputAct.Snippet,
        (actToModify, value) => ((STSnippetInputAction)actToModify).Snippet = (string)value,
        value => ((string)value).Replace('\n', ' ').Replace("\r", ""));
    }

    #endregion IInputActionFactoryProvidingDiffGeneric - embedded interface
  }
}
