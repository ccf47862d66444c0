using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Represents a keyboard shortcut standing for a specific command.
  /// </summary>
  public interface ICommandShortcut
  {
    /// <summary>
    /// The concrete <see cref="Shortcut"/> for a given command,
    /// which may be activated by pressing the specified combination
    /// of keys on the keyboard.
    /// </summary>
    Shortcut Shortcut { get; }
  }
}
