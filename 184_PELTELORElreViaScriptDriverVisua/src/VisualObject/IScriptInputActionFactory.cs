/*
 * Declares the event kinds and mode choices a script picks when building input actions, and the
 * factory interface whose methods each return a new IInputAction built from plain strings, flags
 * and collections. ScriptVisualElement.add_input_action takes such an action together with an
 * InputActionEventType and appends it to the matching event of an element.
 */
namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.ScriptEngine;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.VisualElem;

    [VersionHint("4.7.0.0")]
    public enum InputActionEventType : int
    {
        /// <summary>
        /// Only the first value is fixed and the rest count up from it, so OnDialogClosed is 7.
        /// ScriptVisualElement turns each value into an event name spelled like the member, and any
        /// other number raises ArgumentException.
        /// </summary>
        OnMouseClick = 0,
        OnMouseDown,
        OnMouseUp,
        OnMouseMove,
        OnMouseEnter,
        OnMouseLeave,
        OnValueChanged,
        OnDialogClosed
    }

    [VersionHint("4.7.0.0")]
    public enum ChangeShownVisualizationType : int
    {
        Assignment = 0,
        AssignmentExpression,
        PreviousShownVisualization,
        NextShownVisualization
    }

    [VersionHint("4.7.0.0")]
    public enum SwitchFrameVisualizationGloballyType : int
    {
        Assignment = 0,
        AssignmentExpression
    }

    /// <summary>
    /// Provides access to parametrize input actions.
    /// </summary>
    [ExtendsAttribute("All visual element lists", "4.7.0.0", new System.Type[] { typeof(IScriptObject) })]
    public interface IScriptInputActionFactory
    {
        IInputAction create_change_shown_visualization(ChangeShownVisualizationType type,
            string assignment);

        IInputAction create_switch_frame_visualization_locally(
            IScriptVisualElement localFrameElement,
            int selectedIndex);

        IInputAction create_switch_frame_visualization_globally(
            SwitchFrameVisualizationGloballyType type,
            string assignment, string index);

        IInputAction create_execute_st_code(
            string stCode);

        // Counterpart of create_write_variable that takes none of its seven settings.
        IInputAction create_write_variable_default();

        IInputAction create_write_variable(
            string variable,
            string inputType,
            string minimumValue,
            string maximumValue,
            string dialogTitle,
            bool passwordInput,
            bool useTextoutputVariable);

        IInputAction create_open_dialog(
            string dialog,
            IDictionary<object, object> parameters,
            IList<object> results,
            bool openModal,
            bool openCentered,
            string positionX,
            string positionY);

        IInputAction create_close_dialog(
            string dialog,
            string result);
    }
}
