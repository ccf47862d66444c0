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
  /// <summary>
  /// A node of the generic configuration page.
  /// </summary>
  /// <seealso cref="IGenericConfigurationPage"/>
  [ReleasedInterface]
  public interface IGenericConfigurationNode
  {
    /// <summary>
    /// Child nodes; the tree is walked recursively through this list.
    /// </summary>
    IList<IGenericConfigurationNode> Nodes { get; }
    
    /// <summary>
    /// Expand the node with all sub nodes.
    /// </summary>
    void ExpandAll();
    /// <summary>
    /// Expand the node without the sub nodes.
    /// </summary>
    void Expand();

    /// <summary>
    /// Collapse the node with all sub nodes.
    /// </summary>
    void CollapseAll();
    
    /// <summary>
    /// Collapse the node without the sub nodes.
    /// </summary>
    void Collapse();

    /// <summary>
    /// True while the value of the node is being edited.
    /// </summary>
    bool IsEditing { get; }
    /// <summary>
    /// Reflects expansion of this node only, not of its children.
    /// </summary>
    bool IsExpanded { get; }

    /// <summary>
    /// Gets or sets the value as prepared.
    /// </summary>
    /// <value>The value.</value>
    string PreparedValue { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    string Value { get; set; }

    /// <summary>
    /// Get online variable id.
    /// </summary>
    /// <value>The online ref id.</value>
    IOnlineVarRef OnlineVarRef { get; }

    /// <summary>
    /// Get Idataelement.
    /// </summary>
    /// <value>Get Idataelement.</value>
    IDataElement DataElement { get; }
    /// <summary>
    /// Parameter behind the node; DataElement is the element of it shown in this row.
    /// </summary>
    IParameter Parameter { get; }
  }
}
