namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface containing language information.
  /// </summary>
  public interface ILocalizationLanguages
  {
    /// <summary>
    /// Both language names are supplied by the implementation as strings.
    /// </summary>
    string SpecificLanguage { get; }
    string NeutralLanguage { get; }
  }
}
