using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region ICallbackHelper

  /// <summary>
  /// Helps to determine which variables are compatible with a given variable type.
  /// </summary>
  [ReleasedInterface]
  public interface ICallbackHelper
  {
    /// <summary>
    /// Initializes the helper for a variable type and resets the state of the last callback.
    /// </summary>
    /// <param name="stVariableType">The variable type to check against.</param>
    /// <param name="bVarInOut">Indicates whether the variable is an in-out variable.</param>
    void InitAndResetFromLastCallback(string stVariableType, bool bVarInOut);

    /// <summary>
    /// Gets the callback that accepts variables compatible with the variable type.
    /// </summary>
    AcceptVariableEventHandler CompatibleTypeToVariableCallback { get; }

    /// <summary>
    /// Checks whether a variable type matches the used type.
    /// </summary>
    /// <param name="variableTypeToCheck">The variable type to check.</param>
    /// <returns>True if the type matches, otherwise false.</returns>
    bool TypeMatchesUsedType(string variableTypeToCheck);
  }

  #endregion
}
