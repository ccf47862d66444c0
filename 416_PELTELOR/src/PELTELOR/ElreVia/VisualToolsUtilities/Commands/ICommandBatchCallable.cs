using System;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Interface for commands that are callable in batch mode within the development
  /// environment.
  /// </summary>
  public interface ICommandBatchCallable : ICommandWithArgs
  {
    /// <summary>
    /// (required): Option that is necessary to activate that specific command for usage in batch mode.
    /// </summary>
    /// <remarks>
    /// If no batch mode equivalent for that command exists, create it. It is possible to provide
    /// several command line options for the same command.
    /// The option is provided after the common string '/extcmd-'; e.g. if you need an option named
    /// '/extcmd-printtocsv', this property has to be set to the string 'PrintToCSV'.
    /// </remarks>
    string NecessaryBatchOption { get; }

    /// <summary>
    /// returns the necessary arguments for executing that command in batch mode.
    /// </summary>
    /// <remarks>
    /// Only use string arguments.
    /// </remarks>
    Object GetArgsForInteractiveCall(MainFormBase form); 
  }
}
