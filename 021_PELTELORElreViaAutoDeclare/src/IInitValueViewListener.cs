using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AutoDeclare;

/// <summary>
/// Calls the view makes into the init value model; Initialize must come before the other calls so
/// the model knows variable, type and existing values.
/// </summary>
public interface IInitValueViewListener
{
    /// <summary>
    /// Initializes the model if an implementation exists.
    /// </summary>
    /// <param name="stVariable">The variable</param>
    /// <param name="stType">The type</param>
    /// <param name="stAlreadyExistingInitValue">Already existing init value</param>
    /// <param name="alreadyExistingAdditionalFBInitParameters">Already existing FB init parameters</param>
    /// <param name="gdApplication">Id of the application</param>
    /// <param name="gdCallingPou">Id of the calling pou</param>
    void Initialize(String stVariable, String stType, String stAlreadyExistingInitValue, IEnumerable<IAdditionalFBInitParameter> alreadyExistingAdditionalFBInitParameters, Guid gdApplication, Guid gdCallingPou, bool bConsiderAdditionalFBInitParametersIfNecessary);

    /// <summary>
    /// Assign the init value
    /// </summary>
    /// <param name="stValue">Value</param>
    void InitValueChanged(String stValue);

    /// <summary>
    /// Changes have to be made to the initial value
    /// </summary>
    /// <param name="eOfWhichTable">Of which model</param>
    /// <param name="node">Which node</param>
    void InitValueChanged(EEditorPosition eOfWhichTable, InitValueNode node);

    /// <summary>
    /// Updates the view depending on a changed row selection 
    /// </summary>
    /// <param name="rows">Selected rows</param>
    void RowSelectionChanged(IEnumerable<InitValueNode> rows);

    /// <summary>
    /// Updates the view depending on a changed row selection 
    /// </summary>
    /// <param name="row">Unique selected row</param>
    void RowSelectionChanged(InitValueNode row);

    /// <summary>
    /// Creates initial value as string and assigns value to global strValue
    /// </summary>
    void Apply();

    /// <summary>
    /// Resets the values
    /// </summary>
    void Reset();

    /// <summary>
    /// Shows the error
    /// </summary>
    /// <param name="eEditorPosition">Place where the error message shall be displayed</param>
    /// <param name="stError">The message</param>
    /// <param name="stMessageKey">The position in the table structure or empty if the error cannot be assigned to a specific key</param>
    void ReportError(EEditorPosition eEditorPosition, String stError, String stMessageKey);

    /// <summary>
    /// Returns the init value
    /// </summary>
    /// <returns>theInitValue</returns>
    String GetInitValue();

    /// <summary>
    /// Get the additional FB init parameters
    /// </summary>
    /// <returns>Additional FB init parameters</returns>
    IEnumerable<IAdditionalFBInitParameter> GetAdditionalFBInitParameters();

    /// <summary>
    /// Indicates if the model contains additional FB init parameters
    /// </summary>
    Boolean AdditionalFBInitParametersExist { get; }
}
