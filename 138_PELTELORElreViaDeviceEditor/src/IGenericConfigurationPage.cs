/*
 * Exposes the generic configuration page's top-level and selected nodes, whole-tree expand and
 * collapse, and writing of prepared parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DataBuffer;

namespace PELTELOR.ElreVia.DeviceEditor
{
  [ReleasedInterface]
  public interface IGenericConfigurationPage
  {
    void WritePreparedParameters();
    void ExpandAll();
    void CollapseAll();

    IList<IGenericConfigurationNode> Nodes { get; }
    IList<IGenericConfigurationNode> SelectedNodes { get; }
    /// <summary>
    /// Handlers read the affected node through ConfigurationNodeEventArgs.Node.
    /// </summary>
    event EventHandler<ConfigurationNodeEventArgs> ConfigurationNodeChanged;
  }
}
