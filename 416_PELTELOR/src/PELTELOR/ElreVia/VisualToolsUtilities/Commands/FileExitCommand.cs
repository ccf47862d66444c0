using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
  /// <summary>
  /// Standard implementation for the file exit command.
  /// Usually this command is automatically added to the standard
  /// File menu.
  /// </summary>
  public class FileExitCommand : ICommand
  {
    #region IStandardCommand Members

    /// <summary>
    /// Technical name of the standard file exit command.
    /// </summary>
    public virtual string Name
    {
      // Name and Tooltip come from the assembly resources, so they follow the UI culture; both are
      // virtual so a derived command can replace them.
      get { return Resources.FileExit_Name; }
    }

    /// <summary>
    /// Tooltip of the standard file exit command.
    /// </summary>
    public virtual string Tooltip
    {
      get { return Resources.FileExit_Tooltip; }
    }

    /// <summary>
    /// Optional icon of the standard file exit command.
    /// </summary>
    public Icon OptionalIcon
    {
      // No icon and no shortcut are offered, so the menu entry shows neither.
      get { return null; }
    }

    /// <summary>
    /// Optional shortcut of the standard file exit command.
    /// </summary>
    public ICommandShortcut OptionalShortcut
    {
      get { return null; }
    }

    /// <summary>
    /// Always <c>true</c>.
    /// A <see cref="MainFormBase"/> instance should always be able to shut
    /// down.
    /// </summary>
    public bool Enabled(MainFormBase form)
    {
      // Enabled ignores the form, so the entry is always shown and usable.
      return true;
    }

    /// <summary>
    /// Group to which the standard file exit command is added.
    /// </summary>
    public ICommandGroup Group
    {
      // Group and Ordinal are not virtual; with 100000 the entry sorts after commands with smaller
      // ordinals in the File group.
      get { return FileCommandGroup.Singleton; }
    }

    /// <summary>
    /// 100.000 to sort the standard file exit command.
    /// </summary>
    public int Ordinal
    {
      get { return 100000; }
    }

    /// <summary>
    /// Executes the command. The base implementation does nothing;
    /// derived classes may override it.
    /// </summary>
    public virtual void Execute(MainFormBase form)
    {
    }

    #endregion
  }
}
