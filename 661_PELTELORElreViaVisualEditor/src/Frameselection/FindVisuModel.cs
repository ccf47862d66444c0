/*
 * Builds a flat list of visualization nodes from a navigator tree and, on each Find call, fills
 * the tree-table's root level with the matches in three ordered groups. The constructor walks the
 * node tree once, wrapping every visualization node. Find then tests each wrapper by name prefix,
 * name substring or parameter type, depending on the flags. When a pre-compile context is given,
 * both the search text and parameter types are normalized through a type matcher, so a type string
 * or instance path can match parameter types. The renderer column reads the current search string
 * through a delegate, so it always shows the latest Find value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    internal class FindVisuModel : AbstractTreeTableModel
    {
        private string _findWhat;
        /// <summary>
        /// Wrapped visualization nodes searched by Find, in depth-first pre-order; filled once by
        /// the constructor.
        /// </summary>
        private readonly LList<FrameSelVisuNodeNavigator> _allVisuNodes = new LList<FrameSelVisuNodeNavigator>();
        /// <summary>
        /// Caches each original parameter type string against its lower-cased, possibly normalized
        /// form. Keys ignore case, so "INT" reuses the entry computed for "int".
        /// </summary>
        private readonly Dictionary<string, string> _dictComparisonType =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Null when no pre-compile context is given; types and the search string are then compared
        /// as plain lower-cased text.
        /// </summary>
        private readonly FrameArgumentTypeMatcher _optTypeHelper;
        private readonly FindVisuFlags _flags;

        internal FindVisuModel(IEnumerable<IVisuNavigatorNode> nodes, FindVisuFlags flags, IPreCompileContext comcon)
        {
            // the NodeRenderer decorates the search string
            this.UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left,
                new VisuNodeRenderer(delegate { return _findWhat; }), 
                TextBoxTreeTableViewEditor.TextBox, false);
            _allVisuNodes = VisuNodesOnly(nodes);
            _flags = flags;
            if (comcon != null)
            {
                _optTypeHelper = new FrameArgumentTypeMatcher(comcon);
            }
        }

        internal void Find(string substring)
        {
            Debug.Assert(substring != null, "substring != null");
            this.UnderlyingModel.ClearRootNodes();
            _findWhat = substring;
            // A blank or whitespace-only search leaves the table empty, because the roots were
            // already cleared.
            if (_findWhat.Trim().Length == 0)
            {
                return;
            }

            // When the text resolves to a type, name checks also use the normalized type name, not
            // the typed text. Without a type helper, "Motor" simply becomes "motor".
            string substringLower = GetAdjustedSearchString().ToLowerInvariant();
            // first those starting with the substring, then those containing the substring,
            // then those whose parameters match the given type or instance path
            LList<FrameSelVisuNodeNavigator> startsWith = new LList<FrameSelVisuNodeNavigator>();
            LList<FrameSelVisuNodeNavigator> contains = new LList<FrameSelVisuNodeNavigator>();
            LList<FrameSelVisuNodeNavigator> visuParams = new LList<FrameSelVisuNodeNavigator>();
            foreach (FrameSelVisuNodeNavigator nav in _allVisuNodes)
            {
                // Each node lands in at most one group. A prefix match wins over a substring
                // match, and parameter types are checked only when neither name test matched, so
                // no node is added twice.
                if (HasFlag(FindVisuFlags.ByVisuName) &&
                    nav.LowerCaseName.StartsWith(substringLower))
                {
                    startsWith.Add(nav);
                }
                else if (HasFlag(FindVisuFlags.ByVisuName) && 
                         nav.LowerCaseName.IndexOf(substringLower) >= 0)
                {
                    contains.Add(nav);
                }
                else if (HasFlag(FindVisuFlags.ByTypeOrInstance))
                {
                    foreach (PELTELOR.ElreVia.VisualElem.IVisualInterfaceVariable var in nav.ParameterVars)
                    {
                        // This is exact equality, so a parameter type must normalize to exactly
                        // the adjusted search string. The first matching parameter adds the node,
                        // and the break skips its remaining parameters.
                        if (GetComparisonType(var.Type) == substringLower)
                        {
                            visuParams.Add(nav);
                            break;
                        }
                    }
                }
            }
            // Groups are appended in the order prefix, substring, parameter. Each group is sorted
            // on its own, so the groups never interleave.
            AddNodesForMatches(startsWith);
            AddNodesForMatches(contains);
            AddNodesForMatches(visuParams);
        }

        /// <summary>
        /// Returns a string being suitable for the comparison of the given type
        /// </summary>
        private string GetComparisonType(string orgType)
        {
            Debug.Assert(orgType != null, "orgType != null");
            string result;
            if (!_dictComparisonType.TryGetValue(orgType, out result))
            {
                result = orgType;
                if (_optTypeHelper != null)
                {
                    IType type = _optTypeHelper.GetTypeOfTypeString(orgType);
                    if (type != null)
                    {
                        result = _optTypeHelper.NormalizeType(type);
                    }
                }
                // The result is lowered after normalization so it compares with the lowered search
                // string.
                result = result.ToLowerInvariant();
                _dictComparisonType.Add(orgType, result);
            }
            Debug.Assert(result != null, "result != null");
            return result;
        }

        private bool HasFlag(FindVisuFlags flag)
        {
            // All bits of the given flag must be set, so a combined flag value needs every one of
            // its bits.
            return (_flags & flag) == flag;
        }

        /// <summary>
        /// Returns the type name if the the search argument is a type string, or the normalized 
        /// type name if the search argument is an instance path -> else return the original search string
        /// </summary>
        private string GetAdjustedSearchString()
        {
            if (_optTypeHelper != null)
            {
                IType type = _optTypeHelper.GetTypeOfTypeStringOrInstancePath(_findWhat);
                if (type != null)
                {
                    return _optTypeHelper.NormalizeType(type);
                }
            }
            return _findWhat;
        }
        private void AddNodesForMatches(LList<FrameSelVisuNodeNavigator> matches)
        {
            // Orders by lower-cased name using culture-sensitive string.Compare.
            matches.Sort(
                delegate(FrameSelVisuNodeNavigator left, FrameSelVisuNodeNavigator right)
                { return string.Compare(left.LowerCaseName, right.LowerCaseName); });
            foreach (FrameSelVisuNodeNavigator nav in matches)
            {
                this.UnderlyingModel.AddRootNode(nav);
            }
        }

        private LList<FrameSelVisuNodeNavigator> VisuNodesOnly(IEnumerable<IVisuNavigatorNode> nodes)
        {
            LList<FrameSelVisuNodeNavigator> result = new LList<FrameSelVisuNodeNavigator>();
            CollectVisuNodes(nodes, result);
            return result;
        }

		/// <summary>
		/// The walk descends into every node, not only visualization nodes, so visualization nodes
		/// nested under other nodes are found too. Each wrapper receives this model.
		/// </summary>
		private void CollectVisuNodes(IEnumerable<IVisuNavigatorNode> nodes, LList<FrameSelVisuNodeNavigator> result)
		{
		    Debug.Assert(nodes != null, "nodes != null");
		    Debug.Assert(result != null, "result != null");
		    foreach (IVisuNavigatorNode node in nodes)
		    {
		        IVisuNavigatorVisuNode visuNode = node as IVisuNavigatorVisuNode;
		        if (visuNode != null)
		        {
		            result.Add(new FrameSelVisuNodeNavigator(visuNode, this));
		        }
		        CollectVisuNodes(node.Children, result);
		    }
		}
    }
}
