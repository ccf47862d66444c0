/*
 * Builds the six-column mapping table from the editor's safety mapping object, with one root node
 * per root entry and that entry's children nested under it. Refill either rebuilds every node or
 * updates the existing nodes in place. It updates in place only when a diff lines up one-to-one
 * with the entries and no diff item is one-sided. In-place updates raise a change event per row so
 * the view repaints without losing its node layout.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;


namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class MappingModel : AbstractTreeTableModel
    {
        private SafetyMappingPage _editor;

        public MappingModel(SafetyMappingPage editor)
        {
            _editor = editor;

            // The same margin goes to every column renderer. Columns 0 and 4 pass an extra true
            // flag, which the other four do not.
            int securityMargin = 5;
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderVariable, System.Windows.Forms.HorizontalAlignment.Left, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor(), true);
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderChannel, System.Windows.Forms.HorizontalAlignment.Right, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor());
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderType, System.Windows.Forms.HorizontalAlignment.Right, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor());
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderUnit, System.Windows.Forms.HorizontalAlignment.Left, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor());
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderUsercomment, System.Windows.Forms.HorizontalAlignment.Left, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor(), true);
            UnderlyingModel.AddColumn(StringsSafety.MappingHeaderDescr, System.Windows.Forms.HorizontalAlignment.Left, new SafetyLabelTreeTableViewRenderer(securityMargin), new TextBoxTreeTableViewEditor());
        }


        /// <summary>
        /// diff may be null, which always forces a full rebuild. Otherwise it is expected to hold
        /// one item per entry in TableEntries, in the same order.
        /// </summary>
        internal void Refill(IDiffItem[] diff)
        {
            ISafetyMappingObject safMap = _editor.Object;

            List<ISafetyLogicalIOMappingEntry> lMapEntries = safMap.TableEntries;

            SafetyMappingNode rootEntry = null;
            bool bRefillCompletetlyNeeded = false;
            // A length mismatch also forces a rebuild, because the in-place path indexes
            // lMapEntries by diff position.
            if (diff != null && lMapEntries.Count == diff.Length)
            {
                for (int i = 0; i < diff.Length; i++)
                {
                    // An item present on only one side means rows were added or removed, so
                    // existing nodes can no longer be matched by position.
                    if ((diff[i].LeftItem == null) != (diff[i].RightItem == null))
                    {
                        bRefillCompletetlyNeeded = true;
                        break;
                    }
                }
            }
            else
            {
                bRefillCompletetlyNeeded = true;
            }

            if (bRefillCompletetlyNeeded)
            {
                UnderlyingModel.ClearRootNodes();

                // A running index across roots and children in display order. For example, root A
                // with two children gets 0, 1 and 2, and the next root gets 3.
                int nIndex = 0;
                foreach (ISafetyLogicalIOMappingEntry excel in lMapEntries)
                {
                    // Only roots are visited here. Non-root entries reach the tree through their
                    // root's Children list.
                    if (excel.IsRootEntry)
                    {
                        rootEntry = new SafetyMappingNode(excel, nIndex++, _editor);
                        foreach (ISafetyLogicalIOMappingEntry childEntry in excel.Children)
                        {
                            SafetyMappingNode childNode = new SafetyMappingNode(childEntry, nIndex++, _editor);
                            rootEntry.AddChildNode(childNode);
                        }
                        UnderlyingModel.AddRootNode(rootEntry);
                    }
                }

                // The full rebuild expands every node, so all children are visible afterwards.
                _editor.MappingTableView.ExpandAll();
            }
            else
            {
                int nRootIndex = 0;
                int nChildIndex = 0;

                // This loop requires each root's children to follow it directly in TableEntries.
                // Otherwise nChildIndex would address the wrong node.
                for (int i = 0; i < diff.Length; i++)
                {
                    IDiffItem di = diff[i];
                    switch (di.DiffState)
                    {
                        case DiffState.Added:
                        case DiffState.Removed:
                            // Treated as an internal error, because one-sided items were already
                            // sent to the full rebuild above. States not listed are skipped.
                            throw new SafetyException(StringsSafety.InternalErrorOccured);

                        case DiffState.Different:
                        case DiffState.Equal:
                            if (lMapEntries[i].IsRootEntry)
                            {
                                // The root node is found by its visible position in the view, so
                                // the view must still have the node order from the last full
                                // rebuild.
                                rootEntry = _editor.MappingTableView.GetModelNode(_editor.MappingTableView.Nodes[nRootIndex]) as SafetyMappingNode;
                                rootEntry.Entry = lMapEntries[i];
                                nRootIndex++;
                                // Child numbering restarts under each new root.
                                nChildIndex = 0;
                                RaiseChanged(new TreeTableModelEventArgs(null, 0, rootEntry));
                            }
                            else
                            {
                                // A child entry before any root would leave rootEntry null here.
                                System.Diagnostics.Debug.Assert(rootEntry != null);
                                SafetyMappingNode childEntry = rootEntry.GetChild(nChildIndex) as SafetyMappingNode;
                                childEntry.Entry = lMapEntries[i];
                                nChildIndex++;
                                RaiseChanged(new TreeTableModelEventArgs(null, 0, childEntry));
                            }
                            break;
                    }
                }
            }
        }
    }
}
