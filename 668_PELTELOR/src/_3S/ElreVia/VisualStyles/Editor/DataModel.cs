using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.PropertyBrowser;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualStyles;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// A node of the style entries tree. Either represents a single style entry or a virtual node
    /// that structures the displayed entries.
    /// </summary>
    internal interface IStyleEntriesTreeNode : IEnumerable<IStyleEntriesTreeNode>
    {
        /// <summary>
        /// The name of this node.
        /// </summary>
        string NodeName { get; }

        /// <summary>
        /// The represented style entry, or null for virtual nodes.
        /// </summary>
        StyleDataEntry Entry { get; }

        /// <summary>
        /// Sets the part of the node name at the given index.
        /// </summary>
        void SetNameToken(string value, int index);
    }

    /// <summary>
    /// Notified when the informational profile of the displayed style changes.
    /// </summary>
    internal interface IStyleModelDisplayControlNotifyInformationalProfileChange
    {
        void OnInformationalProfileChanged();
    }

    /// <summary>
    /// The pages of the style editor control.
    /// </summary>
    internal enum StyleControlPageType
    {
        General,
        StyleEntries,
        Strings
    }

    /// <summary>
    /// How style entries are arranged in the entries tree: as a hierarchy, as a flat list, or as a
    /// flat list sorted by name.
    /// </summary>
    internal enum StyleControlStylesModelType
    {
        Hierarchical,
        Flat,
        FlatAlphabetical
    }

    /// <summary>
    /// Which part of a style entry a modification changes.
    /// </summary>
    internal enum StyleEntryModificationType
    {
        Comment,
        Type,
        Value,
        Attributes
    }
}
