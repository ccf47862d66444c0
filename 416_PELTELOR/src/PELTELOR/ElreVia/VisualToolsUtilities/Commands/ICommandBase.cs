using System.Drawing;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Base interface for adding commands to the menu of the main window or the context
  /// menu of the document types.
  /// </summary>
  /// <remarks>
  /// Generally command objects of menu entries implements one of the three 
  /// interfaces which are derived from this interface:
  /// <list type="table">
  /// <listheader>
  /// <term>Interface</term>
  /// <description>Description</description>
  /// </listheader>
  /// <item>
  /// <term><see cref="ICommand"/></term>
  /// <description>Command which is immediately performed after selecting it 
  /// in the menu entry</description>
  /// </item>
  /// <item>
  /// <term><see cref="ICommandWithArgs"/></term>
  /// <description>Command requires additional arguments</description>
  /// </item>
  /// <item>
  /// <term><see cref="IListCommand"/></term>
  /// <description>Command with several additional commands, represented
  /// in a list (e.g. language list)</description>
  /// </item>
  /// </list>
  /// Additionally if your command is implemented for usage in combination 
  /// with batch usage of the development environment, the interface 
  /// <see cref="ICommandBatchCallable"/> has to be additionally implemented.
  /// </remarks>
  /// <seealso cref="ICommand"/>
  /// <seealso cref="ICommandWithArgs"/>
  /// <seealso cref="ICommandBatchCallable"/>
  /// <seealso cref="IListCommand"/>
  /// <seealso cref="ICommandGroup"/>
  /// <seealso cref="ICommandShortcut"/>
  /// <seealso cref="MainFormBase.AddCommands"/>
  public interface ICommandBase
  {
    /// <summary>
    /// Returns the name of the command. This name is visible
    /// in the menu of the main window or the context menu of 
    /// the document.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns the tooltip of the command. This tooltip is visible
    /// when hovering over the command's menu entry or toobar button.
    /// </summary>
    string Tooltip { get; }

    /// <summary>
    /// Returns an optional icon visible in front of the command's menu entry.
    /// </summary>
    /// <remarks>
    /// Do not return the same <see cref="Icon"/> instance for two commands
    /// as this may lead to errors in the user interface.
    /// </remarks>
    Icon OptionalIcon { get; }

    /// <summary>
    /// Returns an optional command shortcut for fast calls of this command
    /// like the standard Strg-C for the copy command.
    /// </summary>
    ICommandShortcut OptionalShortcut { get; }

    /// <summary>
    /// Method that checks whether this command is enabled whereas enabled means to be
    /// visible in the main window menu and the context menus and also to be useable.
    /// </summary>
    bool Enabled(MainFormBase form);

    /// <summary>
    /// Group to which this command shall be assigned.
    /// </summary>
    ICommandGroup Group { get; }

    /// <summary>
    /// Ordinal of the command.
    /// </summary>
    int Ordinal { get; }
  }
}
