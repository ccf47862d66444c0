using System.Collections.Generic;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
  /// <summary>
  /// Localization table that can be merged with additional texts.
  /// </summary>
  public interface ILocalizationTableMergeable : ILocalizationTableGAC
  {
    /// <summary>
    /// Creates a clone of this table merged with the optional extension texts.
    /// </summary>
    ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts);

    /// <summary>
    /// Keys of all texts of this table.
    /// </summary>
    IEnumerable<string> TextKeys { get; }
  }
}
