using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Represents any host control, a page.
  /// </summary>
  public interface IHostControl
  {
    /// <summary>
    /// Which page type of ControlPageType the control currently shows; settable by the host.
    /// </summary>
    ControlPageType SelectedPageType { get; set; }

		/// <summary>
    /// Support for configuration setting of localization.
		/// Gets the settings interface.
		/// </summary>
    IHostLocalizationOptions LocalizationOptions { get; }

		/// <summary>
		/// Runs the delegate on the primary UI thread, waiting for it unless bAsync is true.
		/// </summary>
		void InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync);
	  ITreeTableViewRenderer Renderer { get; }

		/// <summary>
		/// Actions performed between BeginCompoundAction and EndCompoundAction are meant to form
		/// one undo step, so every Begin needs a matching End.
		/// </summary>
		object PerformUndoAction(IUndoableActionGAC action);
		void BeginCompoundAction();
		void EndCompoundAction();
	}
}
