/*
 * Provides the drop-down editor for a conflict-resolution cell in a tree table view. BeginEdit
 * fills a drop-down-only combo box with the cached resolution labels and preselects the one at the
 * index of the import object's current ConflictResolution. AcceptEdit hands back the selected
 * index rather than the label. GetHumanReadableConflictResolution uses the same index mapping, so
 * label order has to follow the numeric enum values.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.IecXchange
{
    internal class ConflictResolutionDropDownTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Built on first access and then shared by every editor instance and by the label lookup.
        /// </summary>
        private static IList<string> _conflictResolutions;

        internal static IList<string> ConflictResolutions
        {
            get
            {
                if (_conflictResolutions == null)
                {
                    // Position defines meaning: the label at index i stands for the
                    // ConflictResolve value whose integer is i, and periods are removed from the
                    // resource texts.
                    _conflictResolutions = new List<string>(new string[]
                    {
                        Resources.ResolveConflict_Replace.Replace("." , ""),
                        Resources.ResolveConflict_Copy.Replace("." , ""),
                        Resources.ResolveConflict_Skip.Replace("." , "")
                    });
                }
                return _conflictResolutions;
            }
        }

        internal static string GetHumanReadableConflictResolution(ConflictResolve conflictResolve)
        {
            // Values past the three labels fall back to the enum member name, so the integer 3
            // would show its name rather than throw.
            if ((int)conflictResolve < ConflictResolutions.Count)
            {
                return ConflictResolutions[(int)conflictResolve];
            }
            return Enum.GetName(typeof(ConflictResolve), conflictResolve);
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox combo = control as ComboBox;
            if (combo != null)
            {
                // Returns an int index for the combo, while any other control yields its text.
                return combo.SelectedIndex;
            }

            return control.Text;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.", "node");
            }

            object cellValue = node.CellValues[nColumnIndex];

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
            bounds.Height *= 4;

            ComboBox combo = new ComboBox
            {
                Parent = view,
                DropDownStyle = ComboBoxStyle.DropDownList,
                BackColor = view.BackColor,
                Bounds = bounds,
                Font = view.Font,
                ForeColor = view.ForeColor,
                Tag = cellValue?.GetType()
            };

            var importNode = view.GetModelNode(node) as IecXchangeImportObjectNode;

            foreach (var conflictResolution in ConflictResolutions)
            {
                combo.Items.Add(conflictResolution);
            }

            // Reads the stored resolution so the list opens on the current choice.
            combo.SelectedIndex = (int)importNode.Object.ConflictResolution;

            return combo;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Returning true lets a single click start the edit.
            return true;
        }
    }
}
