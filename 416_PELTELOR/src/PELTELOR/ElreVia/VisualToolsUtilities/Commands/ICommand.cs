using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Represents a command that can be added by extensions to the main form menu
  /// or the contextmenu of a document.
  /// </summary>
  /// <remarks>
  /// Implementing this interface, we specify the additional member for
  /// extensions that implement <see cref="ICommandBase"/>:
  /// <list type="table">
  /// <listheader>
  /// <term>Name</term>
  /// <description>Description</description>
  /// </listheader>
  /// <item>
  /// <term><see cref="Execute"/></term>
  /// <description>Called in case the user activates the command. It may be supposed to execute the intended command</description>
  /// </item>
  /// </list>
  /// </remarks>
  /// <seealso cref="ICommandBase"/>
  /// <seealso cref="MainFormBase.AddCommands"/>
  public interface ICommand : ICommandBase
  {
    /// <summary>
    /// Method that has to be called in case the user wants to execute this command.
    /// </summary>
    void Execute(MainFormBase form);
  }
}
