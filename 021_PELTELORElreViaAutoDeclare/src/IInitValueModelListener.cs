namespace PELTELOR.ElreVia.AutoDeclare;

/// <summary>
/// Callbacks through which the init value model drives the editor view, each aimed at a table or
/// button by EEditorPosition.
/// </summary>
public interface IInitValueModelListener
{
    /// <summary>
    /// Allows to set a specific table visible or invisible
    /// </summary>
    /// <param name="eEditorPosition">Which specific table</param>
    /// <param name="bVisible">Visible or invisible</param>
    void SetVisible(EEditorPosition eEditorPosition, bool bVisible);

    /// <summary>
    /// Allows to set specific buttons enabled or disabled
    /// </summary>
    /// <param name="eEditorPosition">Which specific buttons</param>
    /// <param name="bEnable">Enabled or disabled</param>
    void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);

    /// <summary>
    /// Gives the hint that at least one error has occurred.
    /// </summary>
    /// <param name="eEditorPosition">Place where the error message shall be displayed</param>
    /// <param name="eKindOfError">Which error has occurred</param>
    /// <param name="stErrorMessage">The error message</param>
    void ShowErrorMessage(EEditorPosition eEditorPosition, EKindOfError eKindOfError, string stErrorMessage);

    /// <summary>
    /// Sets the table model
    /// </summary>
    /// <param name="eEditorPosition">Which table model?</param>
    /// <param name="tableModel">The model</param>
    void SetTableModel(EEditorPosition eEditorPosition, InitValueModel tableModel);

    /// <summary>
    /// Shows the changes that have been made by other classes
    /// </summary>
    /// <param name="stValue">Which value</param>
    void ShowValue(string stValue);

    /// <summary>
    /// Shows the error
    /// </summary>
    /// <param name="eEditorPosition">Place where the error message shall be displayed</param>
    /// <param name="stError">The message</param>
    /// <param name="stMessageKey">The position in the table structure or empty if the error cannot be assigned to a specific key</param>
    void ReportError(EEditorPosition eEditorPosition, string stError, string stMessageKey);
}
