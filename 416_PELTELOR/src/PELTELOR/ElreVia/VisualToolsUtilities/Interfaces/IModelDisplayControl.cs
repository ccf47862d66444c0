using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface for host (user interface) elements displaying data of 
  /// the generic data model.
  /// </summary>
  /// <remarks>Let all elements that intend to show the readable
  /// texts of the localization table or modify them implement this interface.
  /// This interface is used for automatic updating any identical data model as soon as
  /// a model changes its represented data.</remarks>
	internal interface IModelDisplayControl
	{
		#region public definitions

		/// <summary>
		/// Internal counterpart of IHostModelDisplayControl: its parent is a plain Control and it
		/// takes an ILocalizationDataModel.
		/// </summary>
		Control ParentControl { get; }
    void SetModel(ILocalizationDataModel dataModel);

    /// <summary>
    /// Standard commands are addressed by Guid; test before executing.
    /// </summary>
    bool CanExecuteStandardCommand(Guid commandGuid);

    /// <summary>
    /// Executes the ICommand with the passed GUID 
    /// </summary>
    /// <param name="commandGuid">The GUID of the ICommand that shall be executed</param>
    void ExecuteStandardCommand(Guid commandGuid);

		/// <summary>
		/// Brackets bulk changes; each BeginUpdate needs a matching EndUpdate.
		/// </summary>
		void BeginUpdate();
    void EndUpdate();

		/// <summary>
		/// Runs work that was postponed, for example while updates were suspended.
		/// </summary>
		void ExecuteOptionalDeferredActions();
		#endregion
	}
}
