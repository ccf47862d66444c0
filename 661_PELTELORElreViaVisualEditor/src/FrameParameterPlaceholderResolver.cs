/*
 * Computes the values that a frame element passes into the placeholders of the visualization it
 * shows, and keeps one result per element stack position, keyed by the stack's string form, so
 * that nested frames can look up their caller's values. Resolve first seeds the current position
 * with the default values from the current visualization's frame interface. It then collects the
 * frame element's own assignments through FrameParametersCollectorVisitor and adds
 * Container.Width/Height when the referenced visualization uses its parent's size. Finally it
 * renames each assignment to the referenced interface's variable and replaces string values found
 * in the current or previous level's mapping. GetPlaceholders then reads the result for the
 * current position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls.Controls;
using IHierarchicalPropertyNode = PELTELOR.ElreVia.VisualObject.IHierarchicalPropertyNode;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Determines the value for a placeholder in a frame or any of its children
    /// </summary>
    public class FrameParameterPlaceholderResolver
    {
        /// <summary>
        /// One mapping per element stack position, keyed by _currentElemStack.ToString(); each
        /// Resolve at the same position overwrites its entry, and nothing shown removes entries.
        /// </summary>
        private readonly Dictionary<string, FramePlaceholdersMapping> placeholderMapping = new Dictionary<string, FramePlaceholdersMapping>();
        /// <summary>
        /// Caches Utilities.CheckIfAnyElementUsesParentSize per visualization object; only
        /// InvalidateObjectInformation empties it.
        /// </summary>
        private readonly Dictionary<IVisualObject, bool> _visu2UsesParentSize = new Dictionary<IVisualObject, bool>();
        /// <summary>
        /// Set by Resolve and read by every mapping lookup; while it is null, CurrentMapping reads
        /// null and ignores writes.
        /// </summary>
        private ElementStack _currentElemStack;
        /// <summary>
        /// Filled by GetAssignments; it selects whether the interface is keyed by node Id or by
        /// entry name, which must match the keys the visitor produced.
        /// </summary>
        private bool _usesHierarchicalNodeId;

        /// <summary>
        /// Create dictionary with predefined null-entries for all required values in the object the frame object indirectly references
        /// </summary>
        private void InitializeDictWithDefaultValues(IVisualObject currentVisuObject)
        {
            IEnumerable<IHierarchicalPropertyNode> frameInterfaceConfigurationFlat = GetHierarchicalPropertyNodesFlat(currentVisuObject);
            // Stored as the current mapping with interface variables as keys, so that
            // FindVarInPreviousStack can look names up here during the same Resolve call before
            // this entry is replaced.
            CurrentMapping = new FramePlaceholdersMapping(frameInterfaceConfigurationFlat);
        }

        private bool UsesParentSize(IVisualObject vo)
        {
            bool usesParentSize;
            // Computes the answer only on the first request for a given object and answers later
            // requests from the cache.
            if (!_visu2UsesParentSize.TryGetValue(vo, out usesParentSize))
            {
                usesParentSize = Utilities.CheckIfAnyElementUsesParentSize(vo);
                _visu2UsesParentSize.Add(vo, usesParentSize);
            }
            return usesParentSize;
        }

        /// <summary>
        /// Resolve the frame parameter by the usage of the used visualization and the value set in the frame element 
        /// </summary>
        internal void Resolve(ElementStack elementStack, IVisualElem frameElemToDraw, IVisualObject referencedVisuObject, IVisualObject currentVisuObject, ScaledPainter.ScalingInfo scalingInfo, OfflineRenderer renderer)
        {
            // Must be assigned before InitializeDictWithDefaultValues, because the CurrentMapping
            // setter keys on this stack.
            _currentElemStack = elementStack;
            InitializeDictWithDefaultValues(currentVisuObject);
            // Also sets _usesHierarchicalNodeId, which UpdateFrameAssignmentsKeys reads later in
            // this call.
            var frameAssignments = GetAssignments(frameElemToDraw, out _usesHierarchicalNodeId);

            // Container size is supplied only to visualizations that use their parent's size;
            // otherwise no Container.* entries are added.
            if (UsesParentSize(referencedVisuObject))
            {
                // 1. determine container size
                Rectangle frameRect = new Rectangle();
                frameElemToDraw.GetRect(ref frameRect, true, true);
                int containerWidth = frameRect.Width;
                int containerHeight = frameRect.Height;
                // Optional offsets from the scaling info enlarge or shrink the container by a
                // fixed amount.
                if (scalingInfo.FrameContainerSizeSettings != null)
                {
                    containerWidth += scalingInfo.FrameContainerSizeSettings.OffsetWidth;
                    containerHeight += scalingInfo.FrameContainerSizeSettings.OffsetHeight;
                }

                // Example: a 400x300 TabControl frame gives a width of 395; if
                // DetermineControlOffsetY returns 20, the height is 300-25=275, and if it returns
                // -1, the height is 300-27=273.
                if (frameElemToDraw.ElementName == "TabControl")
                {
                    // container size of the TabControl doesn't include the area for borders 
                    containerWidth -= 5;
                    int offsetY = renderer.ScaledElementPropertiesCache.DetermineControlOffsetY(frameElemToDraw);
                    if (offsetY == -1)
                        offsetY = 27; // fallback value for e.g. HMI screens which are not actually scaled (e.g. in Editor)
                    else
                        offsetY = offsetY + 5;
                    containerHeight -= offsetY;
                }

                // Values assigned explicitly in the frame take precedence over the computed
                // container size.
                if (!frameAssignments.ContainsKey("Container.Width"))
                    frameAssignments["Container.Width"] = containerWidth;
                if (!frameAssignments.ContainsKey("Container.Height"))
                    frameAssignments["Container.Height"] = containerHeight;
            }

            // Replaces the default-value mapping stored at this stack position with the renamed
            // and resolved assignments.
            CurrentMapping = UpdateFrameAssignmentsKeys(referencedVisuObject, frameAssignments);
        }

        /// <summary>
        /// Returns a dictionary of placeholders and the values assigned to them in the frame
        /// </summary>
        public Dictionary<string, object> GetPlaceholders()
        {
            // With no mapping at the current position, a new empty dictionary is returned and not
            // stored; otherwise the caller receives the stored dictionary itself.
            var retVal = CurrentMapping?.Mappings ?? new Dictionary<string, object>();
            return retVal;
        }

        /// <summary>
        /// Forgets the cached information about the visualization objects
        /// </summary>
        internal void InvalidateObjectInformation()
        {
            // Only the parent-size cache is cleared; the placeholder mappings are kept.
            _visu2UsesParentSize.Clear();
        }

        #region private methods

        /// <summary>
        /// Store a placeholder mapping at the current index
        /// </summary>
        private FramePlaceholdersMapping CurrentMapping
        {
            get
            {
                // Looks up the entry stored under the current stack's string form; this is null
                // without a stack or without an entry.
                if (placeholderMapping != null && _currentElemStack != null && placeholderMapping.ContainsKey(_currentElemStack.ToString()))
                {
                    return placeholderMapping[_currentElemStack.ToString()];
                }
                return null;
            }
            set
            {
                // Writes are silently dropped while no element stack is set.
                if (_currentElemStack != null)
                {
                    placeholderMapping[_currentElemStack.ToString()] = value;
                }
            }
        }

        /// <summary>
        /// Returns the mapping one step prior to the current index
        /// </summary>
        /// <returns></returns>
        private FramePlaceholdersMapping GetPreviousMapping()
        {
            if (_currentElemStack != null && placeholderMapping != null)
            {
                // The key of the stack level before the current one, which holds the calling
                // frame's resolved mapping.
                var previousMappingKey = _currentElemStack.GetPreviousToString();
                if (placeholderMapping.ContainsKey(previousMappingKey))
                {
                    return placeholderMapping[previousMappingKey];
                }
            }

            return null;
        }

        /// <summary>
        /// Get assignments as {name}={value} by using IVisualElem.DescriptionTree.Accept(visitor)
        /// </summary>
        private Dictionary<string, object> GetAssignments(IVisualElem visualElem, out bool usesHierarchicalNodeId)
        {
            var visitor = new FrameParametersCollectorVisitor();
            // The visitor walks the element's whole description tree and gathers name/value pairs.
            visualElem.DescriptionTree.Accept(visitor);
            usesHierarchicalNodeId = visitor.HasHierarchicalIdAttribute;
            return visitor.Parameters;
        }

        /// <summary>
        /// Replaces variable placeholder by using a dictionary
        /// </summary>
        private FramePlaceholdersMapping UpdateFrameAssignmentsKeys(IVisualObject referencedVisuObject, Dictionary<string, object> frameAssignments)
        {
            Dictionary<string, string> frameConfigurationVariableMapping = null;
            // The interface of the referenced visualization is read only when the frame assigns at
            // least one value.
            if (frameAssignments.Count > 0)
            {
                frameConfigurationVariableMapping = GetHierarchicalInterfaceAsDictionary(referencedVisuObject);
            }

            // Without interface entries, the assignments are kept under their original keys in a
            // copied dictionary.
            if (frameConfigurationVariableMapping == null || frameConfigurationVariableMapping.Count == 0)
            {
                if (frameAssignments.Count > 0)
                {
                    return new FramePlaceholdersMapping(frameAssignments);
                }
                return new FramePlaceholdersMapping();
            }

            var retVal = new Dictionary<string, object>();
            // If two assignments resolve to the same variable, the later one overwrites the
            // earlier in retVal.
            foreach (var assignment in frameAssignments)
            {
                var resolvedAssignment = ResolveNestedPlaceholders(assignment, frameConfigurationVariableMapping);
                retVal[resolvedAssignment.Key] = resolvedAssignment.Value;
            }
            return new FramePlaceholdersMapping(retVal);
        }

        private Dictionary<string, string> GetHierarchicalInterfaceAsDictionary(IVisualObject referencedVisuObject)
        {
            IEnumerable<IHierarchicalPropertyNode> frameInterfaceConfigurationFlat = GetHierarchicalPropertyNodesFlat(referencedVisuObject);
            if (_usesHierarchicalNodeId)
                return frameInterfaceConfigurationFlat.ToDictionary(item => item.Id.ToString(), item => item.DataEntry.Variable);
            return frameInterfaceConfigurationFlat.ToDictionary(item => item.DataEntry.Name, item => item.DataEntry.Variable);
        }

        /// <summary>
        /// Returns all IHierarchicalPropertyNode derived elements with their category inlined
        /// </summary>
        private static IEnumerable<IHierarchicalPropertyNode> GetHierarchicalPropertyNodesFlat(IVisualObject visualObject)
        {
            // Only IVisualObject9 instances with a frame interface configuration contribute nodes;
            // every other object yields an empty sequence.
            if (visualObject is IVisualObject9 visuObject && visuObject.FrameInterfaceConfiguration != null)
            {
                return visuObject.FrameInterfaceConfiguration.EntriesFlat.OfType<IHierarchicalPropertyNode>();
            }
            return Enumerable.Empty<IHierarchicalPropertyNode>();
        }

        /// <summary>
        /// if actual element is subframe (therefor on further stack level) -> recursive try to lookup
        /// </summary>
        private KeyValuePair<string, object> ResolveNestedPlaceholders(KeyValuePair<string, object> frameAssignment, Dictionary<string, string> frameConfigurationVariableMapping)
        {
            // Example: the frame assigns "Speed"="nIn" and the interface maps "Speed" to "nSpeed";
            // the result is keyed "nSpeed", with value "nIn" unless "nIn" is a key in the current
            // or previous mapping.
            var newVariableName = ReplaceVariablePlaceholder(frameAssignment.Key, frameConfigurationVariableMapping);
            // An assignment that has no interface entry, or is made with no stack set, is returned
            // unchanged under its original key.
            if (string.IsNullOrWhiteSpace(newVariableName) || _currentElemStack == null)
            {
                return frameAssignment;
            }

            // nestedAssignments: if defined in "currentStack", resolve assignment right away
            object newVal = frameAssignment.Value;
            // Values that are not strings become null here, so FindVarInPreviousStack skips them
            // and the value passes through.
            var newValString = newVal as string;
            var newValFromElemStack = FindVarInPreviousStack(newValString);
            if (newValFromElemStack != null)
                newVal = newValFromElemStack;  // resolved nested assignment with element from previous element stack
            return new KeyValuePair<string, object>(newVariableName, newVal);
        }

        /// <summary>
        /// lookup: nested assignments
        /// </summary>
        private object FindVarInPreviousStack(string newVariableName)
        {
            if (string.IsNullOrEmpty(newVariableName))
            {
                return null;
            }

            // current mapping with e.g. screen paramters
            var potentialNestedAssignments = CurrentMapping;
            // The current position's mapping is searched first, then the previous level's mapping;
            // the first mapping that has the name supplies the value.
            if (!potentialNestedAssignments.ContainsKey(newVariableName))
            {
                // resolved mapping with e.g. screen parameters of the calling frame/screen
                potentialNestedAssignments = GetPreviousMapping();
            }

            if (potentialNestedAssignments?.ContainsKey(newVariableName) == true)
            {
                return potentialNestedAssignments.Mappings[newVariableName];
            }

            return null;
        }

        private string ReplaceVariablePlaceholder(string originalAssignmentLeftSide, Dictionary<string, string> hierarchicalMapping)
        {
            // An empty string tells ResolveNestedPlaceholders that the interface has no entry for
            // this key.
            if (hierarchicalMapping.ContainsKey(originalAssignmentLeftSide))
            {
                return hierarchicalMapping[originalAssignmentLeftSide];
            }

            return string.Empty;
        }
        #endregion

        /// <summary>
        /// internal mapping of placeholders at a certain Get() path and their assigned values
        /// </summary>
        private sealed class FramePlaceholdersMapping
        {
            private readonly Dictionary<string, object> _mapping;

            public FramePlaceholdersMapping()
            {
                _mapping = new Dictionary<string, object>();
            }

            public FramePlaceholdersMapping(IEnumerable<IHierarchicalPropertyNode> propertyNodes)
            {
                _mapping = InitializeDictWithFlatEntries(propertyNodes);
            }

            public FramePlaceholdersMapping(Dictionary<string, object> variableToValueMapping)
            {
                // Copies the key/value pairs, so later changes to the caller's dictionary do not
                // reach this mapping.
                _mapping = variableToValueMapping.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }

            private Dictionary<string, object> InitializeDictWithFlatEntries(IEnumerable<IHierarchicalPropertyNode> propertyNodes)
            {
                var frameConfigMap = new Dictionary<string, object>();

                // Only entries with both a name and a variable are kept, keyed by the variable;
                // fonts, colours, named colours and strings are converted, and any other value
                // type is skipped.
                foreach (IHierarchicalPropertiesDataEntry dataEntry in propertyNodes.Select(node => node.DataEntry))
                {
                    if (!string.IsNullOrWhiteSpace(dataEntry.Name) &&
                        !string.IsNullOrWhiteSpace(dataEntry.Variable))
                    {
                        object globDefValue = dataEntry.GenericValue.Value;
                        if (globDefValue is IFontDescription fontDescription)
                            frameConfigMap[dataEntry.Variable] = new VisuUtilities.FontParameterStructure(fontDescription, false);
                        else if (globDefValue is Color color)
                            frameConfigMap[dataEntry.Variable] = (uint)color.ToArgb();  // cast to unsigned to yield same hex notation (eg. 0xFFaaaaaa)
                        else if (NamedColorHelper.IsNamedColor(globDefValue))
                            frameConfigMap[dataEntry.Variable] = (uint)NamedColorHelper.GetColor((object[])globDefValue).ToArgb();
                        else if (globDefValue is string str)
                            frameConfigMap[dataEntry.Variable] = str;
                    }
                }
                return frameConfigMap;
            }

            public bool ContainsKey(string key)
            {
                // A mapping with no dictionary reports that it holds no key.
                return _mapping?.ContainsKey(key) ?? false;
            }

            public Dictionary<string, object> Mappings
            {
                get { return _mapping; }
            }
        }
    }
}
