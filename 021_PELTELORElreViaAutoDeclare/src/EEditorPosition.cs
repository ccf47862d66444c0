namespace PELTELOR.ElreVia.AutoDeclare;

/// <summary>
/// Names the place in the editor that a visibility, enable or error call applies to.
/// </summary>
public enum EEditorPosition
{
    /// <summary>
    /// Undefined
    /// </summary>
    Undefined,
    /// <summary>
    /// Position of the additional FB init parameters
    /// </summary>
    AdditionalFBInitParameters,
    /// <summary>
    /// Position of the initial values
    /// </summary>
    InitialValues,
    /// <summary>
    /// Apply button
    /// </summary>
    Apply,
    /// <summary>
    /// Reset button
    /// </summary>
    Reset,
    /// <summary>
    /// Ok button
    /// </summary>
    Ok
}
