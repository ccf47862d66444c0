using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Accesses to localized string identified by
  /// their key.
  /// </summary>
  /// <remarks>Normally the return value of <see cref="GetLocalizedText(System.String)"/> is not
  /// localized at all. To allow detection whether the retrieved string
  /// has a localized system or not, another version of the method
  /// sets an extra boolean information about it into the given 
  /// <see cref="Boolean"/> parameter.</remarks>
	public interface ILocalizationTableGAC
	{
    /// <summary>
    /// The out flag tells whether a localized text was found, since the returned string alone does
    /// not show it.
    /// </summary>
    string GetLocalizedText(string stKey, out bool bLocalized);
    /// <summary>
    /// Same lookup without the localized flag.
    /// </summary>
    string GetLocalizedText(string stKey);
	}
}
