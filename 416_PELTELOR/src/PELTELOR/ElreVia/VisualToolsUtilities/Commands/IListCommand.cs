using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Represents a command containing multiple, so-called sub commands, which
  /// are visualized as several sub items below the parent command in the
  /// menu hierarchy.
  /// </summary>
  /// <seealso cref="ICommandWithArgs"/>
  /// <seealso cref="ICommand"/>
  public interface IListCommand : ICommandWithArgs
  {
    /// <summary>
    /// Each string is one sub item below the parent entry; Execute with arguments is inherited from
    /// ICommandWithArgs for running a chosen entry.
    /// </summary>
    IEnumerable<string> SubCommands { get; }
  }
}
