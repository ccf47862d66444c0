/*
 * Builds lists of the standard properties of the installed "VisuFbFrame" element for the
 * hierarchical properties editor. A list is either a fixed default set or every visible type node,
 * keyed by raw or localized name and ranked by the node's "SortFlag" attribute.
 * GetStandardFrameProperties is the entry point. The filtered and available variants call it for
 * all properties and then remove the names already used by sibling or top-level nodes.
 * FindStandardFramePropertyNode maps a raw or localized name back to its type node, and treats the
 * input configuration and forward-inputs entries as properties that have no type node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    public static class HierarchicalStandardPropertiesUtils
    {
        /// <summary>
        /// Returns an empty list when the element is not installed or has no type nodes. Otherwise
        /// it returns the dictionary keys ordered by rank. OrderBy is stable, so properties with
        /// equal rank keep the order in which the dictionary yields them.
        /// </summary>
        internal static List<String> GetStandardFrameProperties(bool bUseAll, bool bUseLocalizedName, HierarchicalPropertiesEditorMode editorMode)
        {
            Dictionary<String, int> propertyNames;
            IVisualElementIdentification elem = APEnvironment.VisualElementRepository.FindInstalledElement("VisuFbFrame");

            if (elem != null && elem.GenericElementTree.TypeNodes.Length > 0)
            {
                if (bUseAll == false)
                    propertyNames = GetDefaultStandardFrameProperties(elem.GenericElementTree.TypeNodes, bUseLocalizedName);
                else
                    propertyNames = GetAllStandardFrameProperties(elem.GenericElementTree.TypeNodes, bUseLocalizedName, editorMode);

                // Example: entries ranked 180, 10000 and 50 come back in the order 50, 180, 10000.
                return propertyNames.OrderBy(x => x.Value).Select(x => x.Key).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Only the four names in lstDefaultAttributes are taken, each ranked 180 unless it carries
        /// a SortFlag. A SortFlag value that is not an integer makes Int32.Parse throw.
        /// </summary>
        private static Dictionary<String, int> GetDefaultStandardFrameProperties(ITypeNode[] typeNodes, bool bUseLocalizedName)
        {
            Dictionary<String, int> propertyNames = new Dictionary<String, int>();
            ILocalizedPropertiesHelper help = APEnvironment.CreateLocalizedPropertiesHelper();
            List<String> lstDefaultAttributes = new List<string> { "m_StaticPosition", "m_StaticCenter", "m_pAbsoluteAnimation", "m_pStateVariables" };

            foreach (ITypeNode node in typeNodes)
            {
                if (node.Name == "m_References")
                    continue;

                if (lstDefaultAttributes.Contains(node.Name))
                {
                    int iValue = 180;

                    if (node.Attributes.HasAttribute("SortFlag"))
                        iValue = Int32.Parse(node.Attributes.GetAttributeValue("SortFlag"));

                    String stLocalizedNameNode = help.GetNameFromVisibleNode(node);

                    AddFramePropertyToDict(bUseLocalizedName, node.Name, stLocalizedNameNode, iValue, ref propertyNames);
                }
            }

            return propertyNames;
        }

        /// <summary>
        /// In BaseConfigurationPropertyCollection mode this falls back to the default set.
        /// Otherwise every node not marked hidden is taken, with a default rank of 1000. Both paths
        /// then append the input configuration entry, and the forward-inputs entry is added outside
        /// base configuration mode.
        /// </summary>
        private static Dictionary<String, int> GetAllStandardFrameProperties(ITypeNode[] typeNodes, bool bUseLocalizedName, HierarchicalPropertiesEditorMode editorMode)
        { 
            Dictionary<String, int> propertyNames = new Dictionary<String, int>();
            ILocalizedPropertiesHelper2 help = APEnvironment.CreateLocalizedPropertiesHelper();

            if (ExcludePropertyNecessary(editorMode) == true)
            { 
                propertyNames = GetDefaultStandardFrameProperties(typeNodes, bUseLocalizedName);
            }
            else
            { 
                foreach (ITypeNode node in typeNodes)
                {
                    if (node.Name == "m_References")
                        continue;

                    if (node.Attributes.HasAttribute("Visible"))
                    {
                        // The comparison is exact and case-sensitive, so a value of "false" keeps
                        // the node in the list.
                        if (node.Attributes.GetAttributeValue("Visible") == "False")
                            continue;
                    }

                    int iValue = 1000;

                    if (node.Attributes.HasAttribute("SortFlag"))
                        iValue = Int32.Parse(node.Attributes.GetAttributeValue("SortFlag"));

                    String stLocalizedNameNode = help.GetNameFromVisibleNode(node);

                    AddFramePropertyToDict(bUseLocalizedName, node.Name, stLocalizedNameNode, iValue, ref propertyNames);
                }
            }

            // Rank 10000 sorts this entry after the default-ranked nodes (180 and 1000), unless
            // some SortFlag is larger.
            AddFramePropertyToDict(bUseLocalizedName, "m_pInputHandler", help.InputConfiguration, 10000, ref propertyNames);

            if(editorMode != HierarchicalPropertiesEditorMode.BaseConfigurationPropertyCollection)
                AddFramePropertyToDict(bUseLocalizedName, "ForwardInputs", help.ForwardInputs, 10000, ref propertyNames);

            return propertyNames;
        }

        private static bool ExcludePropertyNecessary(HierarchicalPropertiesEditorMode editorMode)
        {
            return editorMode == HierarchicalPropertiesEditorMode.BaseConfigurationPropertyCollection;
        }

        /// <summary>
        /// A blank localized name falls back to the raw name, and if both are blank nothing is
        /// added. Dictionary.Add throws ArgumentException on a duplicate key, for example when two
        /// nodes share a localized name.
        /// </summary>
        private static void AddFramePropertyToDict(bool bUseLocalizedName, string stName, string stLocalizedName, int iRankOrder, ref Dictionary<String, int> propertyNames)
        {
            if (bUseLocalizedName && !String.IsNullOrWhiteSpace(stLocalizedName))
                propertyNames.Add(stLocalizedName, iRankOrder);
            else if (!String.IsNullOrWhiteSpace(stName))
                propertyNames.Add(stName, iRankOrder);
        }

        /// <summary>
        /// Returns the localized names of all standard properties, minus those used by the other
        /// children of rootNode. The selected node is skipped, so its own current name stays
        /// available. Children hold raw names, which are looked up and turned into localized names
        /// before removal.
        /// </summary>
        internal static List<string> GetFilteredStandardFrameProperties(ITreeTableNode rootNode, StandardPropertyNode selectedNode, HierarchicalPropertiesEditorMode editorMode)
        {
            ILocalizedPropertiesHelper2 helper = APEnvironment.CreateLocalizedPropertiesHelper();
            HashSet<string> allProperties = new HashSet<string>(GetStandardFrameProperties(true, true, editorMode));
            HashSet<string> toBeRemoved = new HashSet<string>();

            for (int i = 0; i < rootNode.ChildCount; i++)
            {
                var child = rootNode.GetChild(i) as StandardPropertyNode;

                if (child == null || child.Text == selectedNode.Text)
                    continue;

                string name;
                // The lookup returns null for the input configuration and forward-inputs entries,
                // so those two are handled by the else-if branches below.
                var node = FindStandardFramePropertyNode(child.Text, out name, false);

                if (node != null)
                {
                    string localizedNode = helper.GetNameFromVisibleNode(node);
                    if (!String.IsNullOrWhiteSpace(localizedNode))
                        toBeRemoved.Add(localizedNode);
                }
                else if (child.Text == "m_pInputHandler")
                    toBeRemoved.Add(helper.InputConfiguration);
                else if (child.Text == "ForwardInputs")
                    toBeRemoved.Add(helper.ForwardInputs);
            }

            allProperties.ExceptWith(toBeRemoved);
            // The result is sorted alphabetically with the default string comparer, not by rank.
            return allProperties.OrderBy(x => x).ToList();
        }

        /// <summary>
        /// Works on raw names. Every top-level node that is a standard property node removes its
        /// DataEntry.Name from the full set. No ordering is applied after the set difference.
        /// </summary>
        internal static List<string> GetAvailableStandardFrameProperties(IEnumerable<IHierarchicalPropertiesNodeBase> topLevelNodes, HierarchicalPropertiesEditorMode editorMode)
        {
            HashSet<string> allProperties = new HashSet<string>(GetStandardFrameProperties(true, false, editorMode));
            HashSet<string> toBeRemoved = new HashSet<string>();

            foreach (var e in topLevelNodes)
                if (e is IHierarchicalStandardPropertyNode)
                    toBeRemoved.Add(e.DataEntry.Name);

            allProperties.ExceptWith(toBeRemoved);
            return allProperties.ToList();
        }

        #region string helpers

        /// <summary>
        /// stName receives the raw name of the match, or stays empty when nothing matches. The two
        /// special entries are checked first, so for them the method returns null but still sets
        /// stName. In localized mode each node's visible name is computed while comparing.
        /// </summary>
        internal static ITypeNode FindStandardFramePropertyNode(string stNameToCompare, out string stName, bool bUseLocalizedName)
        {
            IVisualElementIdentification elem = APEnvironment.VisualElementRepository.FindInstalledElement("VisuFbFrame");
            ILocalizedPropertiesHelper2 help = APEnvironment.CreateLocalizedPropertiesHelper();
            stName = string.Empty;

            // Null, empty or whitespace input returns null with stName empty.
            if(string.IsNullOrWhiteSpace(stNameToCompare))
                return null;

            if (IsInputConfiguration(stNameToCompare, out stName, help))
                return null;

            if (IsForwardInputs(stNameToCompare, out stName, help))
                return null;

            if (elem != null && elem.GenericElementTree.TypeNodes.Length > 0)
            {
                foreach (ITypeNode n in elem.GenericElementTree.TypeNodes)
                {
                    if ((bUseLocalizedName && stNameToCompare == help.GetNameFromVisibleNode(n)) ||
                        (!bUseLocalizedName && n.Name == stNameToCompare))
                    {
                        stName = n.Name;
                        return n;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Matches either the localized label or the raw name "m_pInputHandler", and in both cases
        /// reports the raw name.
        /// </summary>
        private static bool IsInputConfiguration(string stNameToCompare, out string stName, ILocalizedPropertiesHelper localizedpropertiesHelper)
        {
            stName = string.Empty;

            if (stNameToCompare == localizedpropertiesHelper.InputConfiguration || stNameToCompare == "m_pInputHandler")
            { 
                stName = "m_pInputHandler";
                return true;
            }

            return false;
        }

        private static bool IsForwardInputs(string stNameToCompare, out string stName, ILocalizedPropertiesHelper2 localizedpropertiesHelper)
        {
            stName = string.Empty;

            if (stNameToCompare == localizedpropertiesHelper.ForwardInputs || stNameToCompare == "ForwardInputs")
            { 
                stName = "ForwardInputs";
                return true;
            }

            return false;
        }
        #endregion
    }
}
