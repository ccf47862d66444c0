using System.Collections.Generic;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface for the host application's localization options persistence
  /// layer
  /// </summary>
  public interface IHostLocalizationOptions
  {
    /// <summary>
    /// Gets the set of languages which are selected (i.e. visible).
    /// </summary>
    /// <param name="fileName">Name of the localization file for which the
    /// localization options shall be gotten.</param>
    /// <returns>Enumeration of strings being the ISO language names selected
    /// in the localization table.</returns>
    IEnumerable<string> GetSelectedLocalizations(string fileName);

    /// <summary>
    /// Stores the set of selected languages to the options.
    /// </summary>
    /// <param name="fileName">Name of the localization file for which the
    /// localization options shall be set.</param>
    /// <param name="selection">Enumeration of strings being the ISO language names
    /// selected in the localization table.</param>
    void SetSelectedLocalizations(string fileName,
      IEnumerable<string> selection);

    /// <summary>
    /// Retrieves the information about the currently focused cell or no cell
    /// at all if the application has to start with an empty focus.
    /// </summary>
    /// <param name="fileName">Name of the localization file for which the
    /// localization options shall be gotten.</param>
    /// <returns>FocusLocalization object:
    /// <br/>a) if the application has to start with an empty focus:
    /// <c>KeyIfFocus == null</c> and a default value for ColumnIndex.
    /// <br/>b) otherwise the key of the currently focused row and the column
    /// index of the currently focused language cell.
    /// </returns>
    FocusLocalization GetFocusedLocalization(string fileName);

    /// <summary>
    /// Stores the key of the focused row and the column index of the focused
    /// language cell. If no cell has focus, specify <c>null</c> to
    /// <paramref name="keyIfFocus"/>.
    /// </summary>
    /// <param name="fileName">Name of the localization file for which the
    /// localization options shall be set.</param>
    /// <param name="keyIfFocus">if any cell has focus, the key of the currently
    /// focused row or <c>null</c> if no cell has the focus.</param>
    /// <param name="columnIndex">if <paramref name="keyIfFocus"/> is not
    /// <c>null</c>, the column index of the focused language cell.
    /// </param>
    void SetFocusedLocalization(string fileName, string keyIfFocus, int columnIndex);
  }
}
