using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities
{
  /// <summary>
  /// Interface that represents both, model and it's controle, which
  /// may be displayed in the host application.
  /// </summary>
  public interface IControlAndModel
  {
    /// <summary>
    /// Closes the document
    /// </summary>
    void Close();

    /// <summary>
    /// Saves the model, its data etc. to the specified path.
    /// </summary>
    bool SaveAs(string stPath);

    /// <summary>
    /// Saves to the current location and reports success as a bool, like SaveAs.
    /// </summary>
    bool Save();

    /// <summary>
    /// Standard commands are addressed by Guid; check CanExecuteStandardCommand before executing.
    /// </summary>
    void ExecuteStandardCommand(Guid gdCommand);
    bool CanExecuteStandardCommand(Guid gdCommand);

		Control Control { get; }
		/// <summary>
		/// ModifiedChanged is expected to fire whenever Modified flips.
		/// </summary>
		bool Modified{ get; }
		bool Readonly { get; }
    event EventHandler ModifiedChanged;
  }
}
