using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface for the control containing UI elements interacting with the host
  /// application.
  /// Note: A control UI element is the displayed UI element corresponding to a
  /// <see cref="Control"/>.
  /// </summary>
  public interface IHostLocalizationControl : IHostControl
	{
    #region public interface
    /// <summary>
    /// Model for the user interface, provides the localization table.
    /// </summary>
    ILocalizationDataModel LocalizationDataModel { get; }
		#endregion
	}
}
