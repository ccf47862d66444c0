using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
  [ReleasedInterface]
  public interface IEditorPageAppearance
  {
    /// <summary>
    /// Stable identifier for the page, used rather than its display name.
    /// </summary>
    string PageIdentifier { get; }
  }

  [ReleasedInterface]
  public interface IEditorPageAppearance2 : IEditorPageAppearance
  {
    /// <summary>
    /// True when the page has an online mode.
    /// </summary>
    bool HasOnlineMode { get; }
  }

  [ReleasedInterface]
  public interface IEditorPageAppearance3 : IEditorPageAppearance2
  {
    /// <summary>
    /// Controls listed here are left out of the online mode handling.
    /// </summary>
    IList<Control> OnlineModeExcludeList { get; }
    /// <summary>
    /// true if page is displayed in online mode
    /// </summary>
    bool IsOnline { set;}
  }
}

namespace PELTELOR.ElreVia.DeviceEditor
{
  /// <summary>
  /// The colours of a page's tab when the editor shows its pages as vertical tabs (the CIP editor's
  /// pages, 034, implement it).
  /// </summary>
  [ReleasedInterface]
  public interface IVerticalTabPageAppearance
  {
    System.Drawing.Color BackgroundColor { get; set; }

    System.Drawing.Color MarkerColor { get; set; }
  }
}
