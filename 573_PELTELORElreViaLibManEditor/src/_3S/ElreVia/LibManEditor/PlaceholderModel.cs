/*
 * Builds the tree shown by the placeholder dialog from a library manager object. Each placeholder
 * library item becomes a PlaceholderNode. It is placed under a PlaceholderGroupNode when the
 * profile manager resolves its name to an entry with a group name, and at the root otherwise; one
 * group node is made per group name. A second pass adds the group's other profile placeholders
 * that no library uses, so a group lists all of its members. The single column uses
 * PlaceholderNodeRenderer, and the tree is sorted at the end.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class PlaceholderModel : AbstractTreeTableModel
    {
        internal PlaceholderModel(ILibManObject5 lmo)
        {
            if (lmo == null)
            {
                throw new System.ArgumentNullException("lmo");
            }

            UnderlyingModel.AddColumn(String.Empty,
                System.Windows.Forms.HorizontalAlignment.Left,
                PlaceholderNodeRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);

            // Fill model
            ILibManItem[] allLibs = lmo.GetAllLibraries(true);
            Debug.Assert(allLibs != null);
            LDictionary<string, PlaceholderNode> hashedPlaceholders = new LDictionary<string, PlaceholderNode>();
            LDictionary<string, PlaceholderGroupNode> dictHashedGroups = new LDictionary<string, PlaceholderGroupNode>();

            // May be null; then no groups are made, dictHashedGroups stays empty, and the second
            // pass never calls the manager.
            ILibraryProfileManager manager = Common.LibraryProfileMgr;

            foreach (ILibManItem lmi in allLibs)
            {
                IPlaceholderLibManItem4 plmi = lmi as IPlaceholderLibManItem4;
                if (plmi != null)
                {
                    PlaceholderGroupNode groupingNode = null;
                    if (manager != null)
                    {
                        ILibraryProfileEntry entry = manager.Resolve(plmi.PlaceholderName);
                        if (entry != null && !String.IsNullOrEmpty(entry.GroupName))
                        {
                            dictHashedGroups.TryGetValue(entry.GroupName, out groupingNode);
                            if (groupingNode == null)
                            {
                                // Create new group node
                                groupingNode = new PlaceholderGroupNode(this, entry.GroupName);
                                dictHashedGroups[entry.GroupName] = groupingNode;
                                // Add to model
                                UnderlyingModel.AddRootNode(groupingNode);
                            }
                        }
                    }

                    // The stored redirection becomes both the node's current and original
                    // resolution, while the effective resolution that ignores redirection becomes
                    // its default.
                    string stResolution = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(plmi.PlaceholderName);
                    PlaceholderNode node = new PlaceholderNode(this, groupingNode, plmi.PlaceholderName, stResolution, plmi.EffectiveResolutionIgnoreRedirection, plmi.ResolutionInfo);
                    // Add to hashtable
                    hashedPlaceholders[plmi.PlaceholderName] = node;
                    // Add to model
                    if (groupingNode != null)
                    {
                        groupingNode.AddChild(node);
                    }
                    else
                    {
                        UnderlyingModel.AddRootNode(node);
                    }
                }
            }

            // Profile entries can list one placeholder for several versions; adding each new node
            // to hashedPlaceholders stops later entries from adding it again. These nodes get the
            // not-in-use info and, as default, the resolved entry's resolution, or an empty string
            // when nothing resolves.
            foreach (KeyValuePair<string, PlaceholderGroupNode> kvp in dictHashedGroups)
            {
                foreach (ILibraryProfileEntry entry in manager.GetEntries())
                {
                    if (entry.GroupName == kvp.Key && !hashedPlaceholders.ContainsKey(entry.PlaceholderName))
                    {
                        string stResolution = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(entry.PlaceholderName);
                        ILibraryProfileEntry entryDefault = manager.Resolve(entry.PlaceholderName);
                        string stDefaultResolution = entryDefault != null ? entryDefault.Resolution : string.Empty;
                        PlaceholderNode node = new PlaceholderNode(this, kvp.Value, entry.PlaceholderName, stResolution, stDefaultResolution, Strings.ResolutionInfoNotInUse);
                        // Add to hashtable
                        hashedPlaceholders[entry.PlaceholderName] = node;
                        // Add to model
                        kvp.Value.AddChild(node);
                    }
                }
            }

            UnderlyingModel.Sort(null, true, PlaceholderNodeComparer.Singleton);
        }
    }
}
