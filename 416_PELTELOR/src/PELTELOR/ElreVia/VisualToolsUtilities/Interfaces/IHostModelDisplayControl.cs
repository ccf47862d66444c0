using System;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
  /// <summary>
  /// Interface for host (user interface) elements displaying data of 
  /// the generic data model.
  /// </summary>
  /// <remarks>Let all elements that supposes showing the readable
  /// texts of the localization table or modifying them implement this interface.
  /// This interface is used for automatic updating any identical data model as soon as
  /// a model changes it represented data.</remarks>
  public interface IHostModelDisplayControl
	{
		/// <summary>
		/// Same contract as IModelDisplayControl, but the parent is an IHostControl and the model
		/// an IHostContentModel.
		/// </summary>
		IHostControl ParentControl { get; }
		/// <summary>
		/// Hands the display its model; controls showing the same data are updated through this
		/// interface.
		/// </summary>
		void SetModel(IHostContentModel model);

		/// <summary>
		/// Commands are identified by Guid; call this before ExecuteStandardCommand.
		/// </summary>
		bool CanExecuteStandardCommand(Guid commandGuid);

		/// <summary>
		/// Executes the ICommand with the passed GUID 
		/// </summary>
		/// <param name="commandGuid">The GUID of the ICommand that needs to be executed</param>
		void ExecuteStandardCommand(Guid commandGuid);
	}
}
