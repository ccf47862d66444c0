/*
 * Declares editor pages in three layers: first name, icon and control; then reading the current
 * selection; then marking, selecting and running standard commands identified by Guid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// Includes visualization of the editor and provides an interface to communicate with it
  /// </summary>
  [ReleasedInterface]
  public interface IEditorPage
  {
    string PageName { get; }
    Icon Icon { get; }
    Control Control { get; }
  }

  [ReleasedInterface]
  public interface IEditorPage2 : IEditorPage
  {
    /// <summary>
    /// The offset is a short here, while IBaseDeviceEditor2.Select takes an int offset.
    /// </summary>
    void GetSelection(out long lPosition, out short sOffset, out int nLength);
  }

  [ReleasedInterface]
  public interface IEditorPage3 : IEditorPage2
  {
    void Mark(Int64 nPosition, int nLength, object tag);
    void UnmarkAll(object tag);
    void Select(Int64 nPosition, int nLength);

    bool CanExecuteStandardCommand(Guid commandGuid);
    void ExecuteStandardCommand(Guid commandGuid);
  }
}
