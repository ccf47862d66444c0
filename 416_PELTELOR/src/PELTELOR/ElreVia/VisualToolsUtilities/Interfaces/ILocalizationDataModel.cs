using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Generic data model for the host application's content.
  /// </summary>
  /// <remarks>
  /// The generic data model <see cref="LocalizationTable"/> is visually presented in the generic
  /// UI.
  /// </remarks>
  public interface ILocalizationDataModel
  {
    /// <summary>
    /// The localization texts model.
    /// </summary>
    LocalizationTable Localization { get; }

    /// <summary>
    /// Indicates, whether an error occurred during base resolution process.
    /// </summary>
    /// <remarks>Additionally, this defines a read-only state, where no user interactions may happen
    /// (e.g. opening cell editors).</remarks>
    bool BaseResolutionError { get; }
  }
}
