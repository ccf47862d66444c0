namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

  /// <summary>
  /// Wraps the EventActionFactory for input actions Configuration. 
  /// </summary>
  public class ScriptInputActionFactory : IScriptInputActionFactory
  {
    /// <summary>
    /// One creator factory per instance; a new ScriptInputActionFactory is built on each access to
    /// input_action_factory.
    /// </summary>
    private readonly IInputActionCreatorFactory _inputActionFactory;

    /// <summary>
    /// Internal constructor
    /// </summary>
    internal ScriptInputActionFactory()
    {
      _inputActionFactory = APEnvironment.CreateInputActionCreatorFactory();
    }
    /// <summary>
    /// Creates an input action which call is triggered by clicking the mouse button on a visual element.
    /// </summary>
    /// <param name="type">The type of how to change the visu</param>
    /// <param name="assignment">The expression for a visualization assignment or the direct visu name.</param>
    /// <returns>The new created ChangeVisualizationAction</returns>
    public IInputAction create_change_shown_visualization(ChangeShownVisualizationType type, string assignment)
    {
      // Creator names passed to CreateInstance are string keys and must match the registered
      // creators; the cast throws if the key yields another creator type.
      var creator = (IChangeVisuInputActionCreator)_inputActionFactory.CreateInstance("ChangeVisuInputAction");
      // The script enum is cast by its numeric value, so both enums must keep identical member
      // values.
      creator.Type = (PELTELOR.ElreVia.VisualElem.ChangeType)type;
      // Only the field matching the chosen type carries the text; the other is cleared to an empty
      // string, so stale values never leak into the action.
      creator.Assign = type == ChangeShownVisualizationType.Assignment ? assignment : string.Empty;
      creator.AssignExpression = type == ChangeShownVisualizationType.AssignmentExpression ? assignment : string.Empty;
      return creator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action which it depends on a local index and frame element which frame visualization is shown.
    /// </summary>
    /// <param name="localFrameElement">The visualization frame which should be changed.</param>
    /// <param name="selectedIndex">The index of the visible child visualization of the visualization frame.</param>
    /// <returns>The new created ChangeVisualizationAction</returns>
    public IInputAction create_switch_frame_visualization_locally(IScriptVisualElement localFrameElement, int selectedIndex)
    {
      var actCreator = (IFrameSelectionChangeInputActionCreator)_inputActionFactory.CreateInstance("FrameSelectionChangeInputAction");
      actCreator.Type = FrameSelectionType.Local;
      // Only the frame's identification is stored, not the element itself; localFrameElement must
      // not be null.
      ILocalFrameSelectionChange configuration = new LocalFrameSelectionChange
      {
        FrameElement = localFrameElement.ReadOnlyElement.Identification,
        SelectedIndex = selectedIndex
      };
      actCreator.LocalConfiguration = configuration;

      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action which changes the globally shown visualization frame.
    /// </summary>
    /// <param name="type">The type of how to change the visu</param>
    /// <param name="assignment">The expression for a visualization assignment or the direct visu name.</param>
    /// <param name="index">The visu index to show in the global visu frame.</param>
    /// <returns>The new created ChangeVisualizationAction</returns>
    public IInputAction create_switch_frame_visualization_globally(SwitchFrameVisualizationGloballyType type, string assignment, string index)
    {
      var actCreator = (IFrameSelectionChangeInputActionCreator)_inputActionFactory.CreateInstance("FrameSelectionChangeInputAction");
      actCreator.Type = FrameSelectionType.Global;
      var configuration = new GlobalFrameSelectionChange
      {
        Type = (GlobalAssignType)type
      };
      // Any type other than the two assignment kinds leaves both assignment fields null, and the
      // assignment text is ignored.
      switch (type)
      {
        case SwitchFrameVisualizationGloballyType.Assignment:
          configuration.AssignDirectly = assignment;
          break;
        case SwitchFrameVisualizationGloballyType.AssignmentExpression:
          configuration.AssignExpression = assignment;
          break;
      }
      configuration.IndexExpression = index;
      actCreator.GlobalConfiguration = configuration;

      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action which call is triggered by clicking the mouse button on a visual element.
    /// </summary>
    /// <param name="stCode">The st code which should be executed. The code can be a single statement or an expression, e.g. myVariable := TRUE; or myFunction();</param>
    /// <returns>The new created ExecuteSTCodeAction</returns>
    public IInputAction create_execute_st_code(string stCode)
    {
      var actCreator = (ISTSnippetInputActionCreator)_inputActionFactory.CreateInstance("STSnippetInputAction");
      actCreator.STSnippet = stCode;
      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action which call is triggered by clicking the mouse button on a visual element.
    /// </summary>
    /// <returns>The new created WriteVariableInputAction</returns>
    public IInputAction create_write_variable_default()
    {
      var actCreator = (IWriteVariableInputActionCreator)_inputActionFactory.CreateInstance("WriteVariableAction");
      // Default input type with no variable, limits or title set.
      actCreator.InputType = "Default";
      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action which call is triggered by clicking the mouse button on a visual element.
    /// </summary>
    /// <param name="variable">The variable specified as a string</param>
    /// <param name="inputType">The input control type. Possible values are "Default's, "Numpad" and "TextInput"</param>
    /// <param name="minimumValue">The minimum value the input can have.</param>
    /// <param name="maximumValue">The maximum value the input can have.</param>
    /// <param name="dialogTitle">Title of the input dialog. If the dialog title is omitted a suitable dialog title will be used.</param>
    /// <param name="passwordInput">If true the input is not displayed or at least not in plain text mode.</param>
    /// <param name="useTextoutputVariable">If true a visu with one html label element with the name "txt_&lt;variable_name&gt;" is opened, instead of the Numpad.</param>
    /// <returns>The new created WriteVariableInputAction</returns>
    public IInputAction create_write_variable(string variable, string inputType, string minimumValue, string maximumValue, string dialogTitle, bool passwordInput, bool useTextoutputVariable)
    {
      var actCreator = (IWriteVariableInputActionCreator)_inputActionFactory.CreateInstance("WriteVariableAction");
      actCreator.Variable = variable;
      actCreator.InputType = inputType;
      actCreator.MinimumValue = minimumValue;
      actCreator.MaximumValue = maximumValue;
      actCreator.DialogTitle = dialogTitle;
      actCreator.PasswordInput = passwordInput;
      actCreator.UseTextoutputVariable = useTextoutputVariable;
      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action to open a dialog
    /// </summary>
    /// <param name="dialog">The unique name of dialog</param>
    /// <param name="parameters">The name/value pairs of arguments need to be passed into the dialog.</param>
    /// <param name="results">The results which shall be returned from the dialog after closing.</param>
    /// <param name="openModal">Modal dialogs blocks the user to interact with other dialogs in this frame (like a message box)</param>
    /// <param name="openCentered">Determines whether the dialog size is evaluated to position the dialog windows centered in the browser </param>
    /// <param name="positionX">The expression for the dialog position. E.g. '100' or 'temp >= 100 ? 100 : 50'.</param>
    /// <param name="positionY">The expression for the dialog position. E.g. '100' or 'temp >= 100 ? 100 : 50'.</param>
    /// <returns>The new created OpenDialogInputAction</returns>
    public IInputAction create_open_dialog(string dialog, IDictionary<object, object> parameters, IList<object> results, bool openModal, bool openCentered, string positionX, string positionY)
    {
      // Scripts pass untyped dictionaries and lists, so each entry is checked and copied into
      // strongly typed collections; the first bad entry throws and no action is created.
      IDictionary<string, string> dictParams = new Dictionary<string, string>();
      // parameters and results must not be null; empty collections are allowed and yield empty
      // settings.
      foreach (var item in parameters)
      {
        // Duplicate keys cannot occur from a dictionary source, but Add would throw if they did.
        if (item.Key is string && item.Value is string)
          dictParams.Add((string)item.Key, (string)item.Value);
        else
          throw new ArgumentException(Strings.ArgumentMustBeIDict);
      }
      IList<int> listResults = new List<int>();
      foreach (var item in results)
      {
        // Only boxed int counts; long or double values from a script are rejected rather than
        // converted.
        if (item is int)
          listResults.Add((int)item);
        else
          throw new ArgumentException(Strings.ArgumentMustBeIList);
      }
      var actCreator = (IOpenDialogInputActionCreator)_inputActionFactory.CreateInstance("OpenDialogInputAction");
      actCreator.Dialog = dialog;
      actCreator.Parameters = dictParams;
      actCreator.Results = listResults;
      actCreator.OpenModal = openModal;
      actCreator.OpenCentered = openCentered;
      actCreator.PositionX = positionX;
      actCreator.PositionY = positionY;
      return actCreator.CreateInputAction();
    }

    /// <summary>
    /// Creates an input action to close all dialog instances of the same name and returns the results.
    /// </summary>
    ///  <param name="dialog">The unique name of dialog</param>
    /// <param name="result">The results which shall be returned from the dialog after closing.</param>
    /// <returns>The new created CloseDialogInputAction</returns>
    public IInputAction create_close_dialog(string dialog, string result)
    {
      var actCreator = (ICloseDialogInputActionCreator)_inputActionFactory.CreateInstance("CloseDialogInputAction");
      actCreator.Dialog = dialog;
      actCreator.Result = result;

      return actCreator.CreateInputAction();
    }

  }
}
