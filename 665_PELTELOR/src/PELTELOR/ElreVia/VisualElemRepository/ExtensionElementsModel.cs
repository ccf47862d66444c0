/*
 * Tree-table model that lists visualization extensions grouped by company, profile name and
 * version, with a Name column and an Active checkbox column. The constructor stores the profiles,
 * adds both columns, then builds the root nodes. Nodes that merge into an existing branch are
 * dropped rather than added as roots. When a version node toggles its activation, `RaiseChanged`
 * turns the notification into an `ActiveExtensionsChanged` event carrying both affected profiles,
 * then reports both rows as changed.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;


using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ExtensionElementsModel : AbstractTreeTableModel
    {
        public ExtensionElementsModel(PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] extensions)
        {
            _extensions = extensions;

            // Column order must match the node's column indices: Name is 0 and Active is 1. The
            // checkbox renderer draws only on version rows.
            UnderlyingModel.AddColumn(Strings.Column_Name, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Column_Active, HorizontalAlignment.Center, ExtensionsOnlyCheckboxTreeTableViewRenderer.Singleton, CheckBoxTreeTableViewEditor.CheckBox, true);

            Refill();
        }

        List<ExtensionElementNode> _rootNodes = new List<ExtensionElementNode>();

        private PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile[] _extensions;

        /// <summary>
        /// Rebuilds from `_extensions`. The shared `_rootNodes` list is cleared first, because each
        /// new node searches it for a company root to merge into.
        /// </summary>
        private void Refill()
        {
            UnderlyingModel.ClearRootNodes();
            _rootNodes.Clear();

            // The typed `foreach` casts each profile to `IVisualizationProfile2`, and the node
            // constructor also rejects profiles that are not `IVisualizationExtension`.
            foreach (IVisualizationProfile2 extension in _extensions)
            {
                ExtensionElementNode xNode = new ExtensionElementNode(this, null, extension, 0, _rootNodes);

                // `NodeExists` is true when the profile was merged under an existing root with the
                // same company, so only the first profile for each company becomes a root.
                if (!xNode.NodeExists)
                {
                    _rootNodes.Add(xNode);
                }
            }
            foreach (ExtensionElementNode node in _rootNodes)
            {
                UnderlyingModel.AddRootNode(node);
            }
        }

        /// <summary>
        /// `ExtensionElementNode.SetValue` raises this with `Parent` set to the sibling it
        /// deactivated, or null when none was active, and `Child` set to the toggled version node.
        /// </summary>
        public override void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (e.Parent != null)
            {
                // Both nodes carry extensions because they are version nodes, so each extension is
                // cast back to a profile for the event.
                ActiveExtensionsChanged(this, new ActiveExtensionEventArgs((PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile)((ExtensionElementNode)e.Parent).Extension, (PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile)((ExtensionElementNode)e.Child).Extension));
            }
            else
            {
                ActiveExtensionsChanged(this, new ActiveExtensionEventArgs(null, (PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile)((ExtensionElementNode)e.Child).Extension));
            }

            // Re-reports the previously active row, then the toggled row, each as a change with no
            // parent and index -1, so both checkbox cells are refreshed.
            base.RaiseChanged(new TreeTableModelEventArgs(null, -1, e.Parent));
            base.RaiseChanged(new TreeTableModelEventArgs(null, -1, e.Child));
        }

        public event ActiveExtensionsChangedEventHandler ActiveExtensionsChanged;
    }
}
