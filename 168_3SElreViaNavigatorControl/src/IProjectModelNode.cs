using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.NavigatorControl
{
  #region IProjectModelNode
  /// <summary>
  /// Nodes form a tree through ParentNode and GetChildNodes. A root node is expected to have a null
  /// ParentNode.
  /// </summary>
  [ReleasedInterface]
  /// <summary>
  /// Interface used by Navigator to represent tree nodes through
  /// the navigator data model. 
  /// 
  /// Extensions may provide their own implementations of this
  /// interface by providing an implementation for
  /// IProjectModelProvider.
  /// </summary>
  public interface IProjectModelNode {
      /// <summary>
      /// This links the node to the structured-view node the control displays.
      /// </summary>
      ISVNode SVNode { get; }
      int ProjectHandle { get; }
      Guid ObjectGuid { get; }
      IProjectModelNode ParentNode { get; }
      IEnumerable<IProjectModelNode> GetChildNodes();
      string Name { get; }
      /// <summary>
      /// Rename is the mutating counterpart of Name. Model implementations are expected to report
      /// the change through IProjectModel.NodeRenamed.
      /// </summary>
      void Rename(string name);
  }
  #endregion IProjectModelNode
}
