using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Represents a command with additional arguments needed in order
  /// to execute it
  /// </summary>
  /// <seealso cref="IListCommand"/>
  /// <seealso cref="ICommand"/>
  public interface ICommandWithArgs : ICommandBase
  {
    /// <summary>
    /// Method that has to be called in case the user wants to execute this command.
    /// </summary>
    /// <param name="args">Additional arguments of this command required to execute it.</param>
    void Execute(MainFormBase form, Object args);
  }
}
