/*
 * Base user control for editor pages. It handles Select All and Delete by finding a focused
 * ICommands control and delegating to it. The other page members are empty defaults or return
 * fixed values, and subclasses override PageName, Icon, Control and command handling.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  public partial class EditorPageBase : UserControl, IEditorPage3
  {
    public EditorPageBase()
    {
    }

    #region ICommands Members
 
    /// <summary>
    /// Starts at the page and descends through each ActiveControl that is a ContainerControl. It
    /// stops at the first one that contains focus and implements ICommands, so a page that
    /// implements ICommands itself answers before its children. Returns null if none is found.
    /// </summary>
    private ICommands GetFocusedCommandControl()
    {
      ContainerControl parent = this;
      ICommands cmd = null;
      while (parent != null) {
        if (parent.ContainsFocus) {
          cmd = parent as ICommands;
          if (cmd != null)
            break;
        }
        parent = parent.ActiveControl as ContainerControl;
      }      
      return cmd;
    }

    public virtual bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Only Select All and Delete are supported; any other command is refused.
      if (commandGuid != CommandGuids.GUID_EDITSELECTALL && commandGuid != CommandGuids.GUID_EDITDELETE)
        return false;
      ICommands cmd = GetFocusedCommandControl();
      if (cmd != null) {
        if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
          return cmd.CanSelectAll;
        else if (commandGuid == CommandGuids.GUID_EDITDELETE)
          return cmd.CanDelete;
      }
      return false;
    }

    public virtual void ExecuteStandardCommand(Guid commandGuid)
    {
      ICommands cmd = GetFocusedCommandControl();
      if (cmd != null) {
        if (commandGuid == CommandGuids.GUID_EDITSELECTALL)
          cmd.SelectAll();
        else if (commandGuid == CommandGuids.GUID_EDITDELETE)
          cmd.DeleteSelectedItems();
      }
    }

    #endregion

    #region IEditorPage2 Members

    public void Mark(long nPosition, int nLength, object tag) { }

    public void UnmarkAll(object tag) { }

    public void Select(long nPosition, int nLength) { }

    public void GetSelection(out long lPosition, out short sOffset, out int nLength)
    {
      // Reports position -1 with zero offset and zero length.
      lPosition = -1;
      sOffset = 0;
      nLength = 0;
    }

    #endregion
    #region IEditorPage Members

    public virtual string PageName
    {
      get { return String.Empty; }
    }

    #endregion

    #region IEditorPage3 Members

    public virtual Icon Icon
    {
      get { return null; }
    }

    #endregion

    #region IEditorPage3 Members

    public virtual Control Control
    {
      get { return this; }
    }

    #endregion
  }
}
