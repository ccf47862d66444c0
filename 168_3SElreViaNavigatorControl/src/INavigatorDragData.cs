using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl
{
  #region INavigatorDragData
  /// <summary>
  /// Common interface for the drag helper classes
  /// accessed only by IProjectModelDragDrop
  /// </summary>
  /// <category type="Derive">
  ///</category>
  [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface INavigatorDragData : IArchivable {

    /// <summary>
    /// the process of the source
    /// </summary>
    int SourceProcessHandle { get; }

		/// <summary>
    /// the project of the drag
    /// </summary>
    int SourceProjectHandle { get; }

    /// <summary>
    /// the sview-guid of the source
    /// </summary>
    Guid SourceStructuredViewGuid { get; }

    /// <summary>
    /// the ROOT-objects of the drag
    /// </summary>
    Guid[] ObjectGuids { get; }
	}
  #endregion INavigatorDragData
}
