using System;

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTable {
  /// <summary>
  /// To allow different typed nodes, this method delegate cares about insertion of nodes into different visible collections.
  /// </summary>
  /// <param name="node">The new conversion node.</param>
  public delegate void ConversionEventHandler(ConversionTableNode node);
  /// <summary>
  /// To allow different typed nodes, this method delegate cares about insertion of nodes into different visible collections.
  /// </summary>
  /// <param name="node">The referring conversion node.</param>
  /// <param name="name">The new name for renaming.</param>
  public delegate void ConversionNameEventHandler(ConversionTableNode node, String name);
}
