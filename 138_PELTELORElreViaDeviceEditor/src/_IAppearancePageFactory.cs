using System;
using PELTELOR.ElreVia.Core.DeviceRepository;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Factory returning an appearance page for a specific parameter category and connector.
	/// </summary>
	[ReleasedInterface]
	public interface IAppearancePageFactory
	{
    /// <summary>
    /// Decides through bShowEditor whether the page is shown for this connector; the int return is
    /// a status result.
    /// </summary>
    int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor);
  }
  /// <summary>
  /// Factory returning an appearance page for a specific parameter category and connector.
  /// </summary>
  [ReleasedInterface]
  public interface IAppearancePageFactory2 : IAppearancePageFactory
  {
    /// <summary>
    /// Returns the pages in display order through sortedPages and leaves the passed list as the
    /// input order.
    /// </summary>
    int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages);
  }

}
