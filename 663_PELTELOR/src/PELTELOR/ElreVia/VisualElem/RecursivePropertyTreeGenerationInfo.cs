using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// A simple helper class for internal use by the VE plugin. 
    /// It holds informations, which are relevant during the generation of the whole VE property tree e.g.
    ///  1. is a node hidden?
    ///  2. should incapsulated things be hidden?
    /// </summary>
    /// <remarks>
    /// Historically the attribute "HideNextNodesRecursive" is used for recursively hiding of property nodes.
    /// In the type description tree this attribute is always combined with type VisibleCondition (see <see cref="VisibilityConditionEvaluator"/>.
    /// That means: the next relevant node is only hidden, if the type condition is fulfilled.
    /// Than the recursion begins with the next (!) node in the property tree.
    /// The disadvantage is, that only the children of the next node will be hidden, but NOT the next node itself.
    /// The next node itself is shown, but all of its children are hidden. 
    /// So the children of the first hidden node are also hidden - recursively...
    /// Only if we are at the end of the property tree or no longer hide is required, the rest of the children will be shown.
    /// Here we can find the solution: if we invert the logic of the attribute value
    ///     a) "false" we do NOT hide the next node and it's children, but continue recursively in the property tree
    ///     b) "true" we hide the next node AND it's children, but continue recursively as long as attribute values are evaluated to "false"
    /// <code>
    ///                        root
    ///          +----------+--+------------+-----+
    ///          |          |               |     |
    ///      ChildNode1  ChildNode2       ChildNode3 
    ///          |          |               |     |
    ///          A          True            A     B
    ///          |          |               |     |
    ///         AA         AA              AA    BB 
    ///                     |
    ///                     |
    ///                    AA
    /// 
    /// a) = A, AA
    /// b) = B, BB, C, CC, CCC, CCCC, CCCCC, CCCCCC
    ///       
    /// nodes=property tree nodes                                                                            
    /// True: attribute values are evaluated to "true" --> NOT hide next node and call recursion
    /// A = One level next property tree node with HideNextNodesRecursive and type description attribute "false"
    /// AA = Children of A...
    /// B = One level next property tree node with HideNextNodesRecursive and type description attribute "true"                                                                                        
    /// BB = Children of B...
    /// C =  hide children of B...                                                                                          
    /// CC = recursive calls of next node...                                                                                          
    /// CCC = recursive calls of next node...                                                                                          
    /// CCCC = recursive calls of next node...                                                                                          
    /// CCCCC = recursive calls of next node...                                                                                            
    /// CCCCCC = recursive calls of next node etc....                                                                                                                                                                              
    /// </code>
    /// 
    /// A similar task must be done for attribute "DescriptionRecursiveOverrideByName".    
    /// 
    /// </remarks>    
    internal class RecursivePropertyTreeGenerationInfo
    {
        /// <summary>
        /// Constraints named in a hide attribute cancel its push and pop when active, so both must
        /// see the same array.
        /// </summary>
        private IVisualElemTargetConstraint[] _targetConstraints;
        private IVisualElementIdentification5 _veIdent;

        /// <summary>
        /// Key: a certain property or property node name e.g. <c>"PrivatePictureObjectRef"</c>
        /// Value: here a dummy value. We use this dictionary like a hashset, because no thread
        /// sync is required - in fact we require thread confinement of this object.
        ///  <para>
        ///     property node names, that should be hidden recursively.
        ///  </para>
        /// </summary>
        private Dictionary<string, int/*dummy*/> _dictRecursivelyHiddenNodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// <para>
        ///     property node names, that should be hidden recursively - completely including the sub tree.
        ///     Value is used as counter which node should be pushed onto the stack.
        /// </para>
        /// </summary>
        private Dictionary<string, int/*counter*/> _dictRecursivelyHiddenNodesCompleteSubTree = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Key: a certain property or property node name in the VE property tree e.g. <c>"PrivatePictureObjectRef"</c>
        /// Value: final description to be shown in property view which overrides the type description tree info
        /// </summary>
        private Dictionary<string, string/*final description*/> _dictDescriptionOverrideByVarName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public RecursivePropertyTreeGenerationInfo(IVisualElemTargetConstraint[] targetConstraints,
            IVisualElementIdentification5 veIdent
            )
        {
            _targetConstraints = targetConstraints;
            _veIdent = veIdent;

            string stAttributeValue;
            if (_veIdent != null && _veIdent.TryGetRecursivelyHideByNameAttributeValue(out stAttributeValue)
                && !String.IsNullOrEmpty(stAttributeValue))
            {
                string[] astValues = stAttributeValue.Split(new char[] { '|' });
                foreach (string p in astValues)
                {
                    // Names given on the element itself hide their complete subtree from the
                    // start, each with count 1.
                    _dictRecursivelyHiddenNodesCompleteSubTree[p] = 1;
                }
            }
        }
        /// <summary>
        /// True when no name is hidden either way; description overrides are not counted.
        /// </summary>
        public bool Empty { get { return _dictRecursivelyHiddenNodes.Count == 0 && _dictRecursivelyHiddenNodesCompleteSubTree.Count == 0; } }
        
        public string GetOverrideDescriptionIf(ITypeNode tn)
        {
            Debug.Assert(tn != null, "tn != null");
            string stOverride;
            if (!String.IsNullOrEmpty(tn.Name) && _dictDescriptionOverrideByVarName.TryGetValue(tn.Name, out stOverride))
            {
                return stOverride;
            }
            return null;
        }

        /// <summary>
        /// Helper method to find out, if a given name is already part of current <see cref="RecursivePropertyTreeGenerationInfo"/>.
        /// </summary>
        public bool IsHidden(string stNode, out bool bHideCompleteSubTree)
        {
            bHideCompleteSubTree = false;
            if (String.IsNullOrEmpty(stNode))
            {
                return false;
            }
            if (_dictRecursivelyHiddenNodesCompleteSubTree.ContainsKey(stNode))
            {
                bHideCompleteSubTree = true;
            }
            return _dictRecursivelyHiddenNodes.ContainsKey(stNode) ||
                   _dictRecursivelyHiddenNodesCompleteSubTree.ContainsKey(stNode);
        }

        /// <summary>
        /// Check if attribute value contains hints to propagate the visible childs of the present tn node.
        /// </summary>
        /// <param name="stVal">e.g. "WithVisibleChildrenInfo,AttName1|True,AttName|False"</param>
        bool PushWithVisibleChildrenInfo(string stVal)
        {
            // Upper-casing here means keys are stored in upper case; lookups still match because
            // the dictionaries ignore case.
            string[] stsVals = stVal.Trim().ToUpperInvariant().Split(',');
            if (stsVals != null && stsVals.Length > 0 && stsVals[0].Equals("WithVisibleChildrenInfo".ToUpperInvariant()))
            {
                for (int i = 1; i < stsVals.Length; i++)
                {
                    string[] stPushInfo = stsVals[i].Trim().ToUpperInvariant().Split('|');
                    // Each entry must contain '|'; an entry without it throws an index exception.
                    // Only TRUE entries are counted.
                    if (stPushInfo[1].Equals("TRUE"))
                    {
                        int nCounter = 0;
                        if (_dictRecursivelyHiddenNodesCompleteSubTree.TryGetValue(stPushInfo[0], out nCounter))
                        {
                            _dictRecursivelyHiddenNodesCompleteSubTree[stPushInfo[0]] = nCounter + 1;
                        }
                        else
                        {
                            _dictRecursivelyHiddenNodesCompleteSubTree[stPushInfo[0]] = 1;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// <para>
        ///     Special handler for push operation to be done for a certain type node.
        /// </para>
        /// </summary>
        /// <remarks>
        /// Subsequent calls of next nodes will not be skipped, but all will be hidden.
        /// Simplest way to setup a structure is to include the nodes like a stack.
        /// </remarks>
        public void PushIfNeeded(ITypeNode tn)
        {
            // Push and pop must be called in pairs for the same node so the counters return to
            // their previous values.
            if (tn == null)
            {
                return;
            }

            string stValue;
            if (tn.TryGetRecursivelyHideByNameAttributeValue(out stValue))
            {
                if (string.IsNullOrEmpty(stValue))
                    return;
                // This form of the attribute is handled entirely there, so it never adds plain
                // hidden names.
                if(PushWithVisibleChildrenInfo(stValue))
                    return;

                string[] astValues = stValue.Split(new char[] { '|' });
                if(_targetConstraints != null)
                {
                    foreach (string st in astValues)
                    {
                        foreach (IVisualElemTargetConstraint iConstraint in _targetConstraints)
                        {
                            // If any listed name is an active target constraint, none of the names
                            // are pushed.
                            if (iConstraint.Active && st.Equals(iConstraint.Name))
                                return;
                        }
                    }
                }
                foreach (string p in astValues)
                {
                    Push(p);
                }
            }

            foreach (KeyValuePair<string, string> overrideInfo in GetDescriptionOverrides(tn))
            {
                // Later overrides for the same name replace earlier ones, and popping removes the
                // name rather than restoring the earlier text.
                _dictDescriptionOverrideByVarName[overrideInfo.Key] = overrideInfo.Value;
            }
        }

        IEnumerable<KeyValuePair<string, string>> GetDescriptionOverrides(ITypeNode tn)
        {
            if (tn.Attributes.HasAttribute("DescriptionRecursiveOverrideByName"))
            {
                ITypeNode3 tn3 = tn as ITypeNode3;
                if (tn3 != null)
                {
                                   
                    // Each entry has the form "VarName:Key"; the key is localized through the
                    // node's library and entries without a localization are dropped.
                    string[] astValues =
                        tn.Attributes.GetAttributeValue("DescriptionRecursiveOverrideByName")
                          .Split(
                              new[]
                              {
                                  '|'
                              }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string v in astValues)
                    {
                        string[] astKV = v.Split(new[]
                        {
                            ':'
                        }, StringSplitOptions.RemoveEmptyEntries);
                        if (astKV.Length >= 2)
                        {
                            string stLocalized = LocalizedProperties.Singleton.GetLocalizedName(tn3.LibraryId,
                                astKV[1]);
                            if (!string.IsNullOrEmpty(stLocalized))
                            {
                                yield return new KeyValuePair<string, string>(astKV[0], stLocalized);
                            }
                        }
                    }
                }
            }
            yield break;
        }

        bool PopWithVisibleChildrenInfo(string stVal)
        {
            string[] stsVals = stVal.Trim().ToUpperInvariant().Split(',');
            if (stsVals != null && stsVals.Length > 0 && stsVals[0].Equals("WithVisibleChildrenInfo".ToUpperInvariant()))
            {
                for (int i = 1; i < stsVals.Length; i++)
                {
                    string[] stPushInfo = stsVals[i].Trim().ToUpperInvariant().Split('|');
                    if (stPushInfo[1].Equals("TRUE"))
                    {
                        int nCount = 0;
                        if (_dictRecursivelyHiddenNodesCompleteSubTree.TryGetValue(stPushInfo[0], out nCount))
                        {
                            // Counts above one are decremented; the last one removes the name, so
                            // nested pushes of the same name stay hidden until the outer pop.
                            if (nCount > 1)
                            {
                                _dictRecursivelyHiddenNodesCompleteSubTree[stPushInfo[0]] = nCount - 1;
                            }
                            else
                            {
                                _dictRecursivelyHiddenNodesCompleteSubTree.Remove(stPushInfo[0]);
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public void PopIfNeeded(ITypeNode tn)
        {
            if (tn == null)
            {
                return;
            }
            
            string stValue;
            if (tn.TryGetRecursivelyHideByNameAttributeValue(out stValue))
            {
                if (string.IsNullOrEmpty(stValue))
                    return;
                if(PopWithVisibleChildrenInfo(stValue))
                    return;

                string[] astValues = stValue.Split(new char[] { '|' });
                if (_targetConstraints != null)
                {
                    foreach (string st in astValues)
                    {
                        foreach (IVisualElemTargetConstraint iConstraint in _targetConstraints)
                        {
                            if (iConstraint.Active && st.Equals(iConstraint.Name))
                                return;
                        }
                    }
                }
                foreach (string p in astValues)
                {
                    Pop(p);
                }
            }

            foreach(KeyValuePair<string,string> overrideInfo in GetDescriptionOverrides(tn))
            {
                _dictDescriptionOverrideByVarName.Remove(overrideInfo.Key);
            }
        }

        /// <summary>
        /// Counts how often a name was pushed, so nested hides need the same number of pops.
        /// </summary>
        public void Push(string stNode)
        {
            if (String.IsNullOrEmpty(stNode))
            {
                return;
            }

            int nCounter;
            // stack-push - subsequent calls of next nodes will not be skipped, but all will be hidden
            if (_dictRecursivelyHiddenNodes.TryGetValue(stNode, out nCounter))
            {
                _dictRecursivelyHiddenNodes[stNode] = nCounter + 1;
            }
            else
            {
            _dictRecursivelyHiddenNodes[stNode] = 1;
        }
        }

        public void Pop(string stNode)
        {
            if (String.IsNullOrEmpty(stNode))
            {
                return;
            }

            // stack-pop
            int nCounter = _dictRecursivelyHiddenNodes[stNode];
            if (nCounter == 1)
            {
                _dictRecursivelyHiddenNodes.Remove(stNode);
            }
            else
            {
                _dictRecursivelyHiddenNodes[stNode] = nCounter - 1;
            }
        }
    }
}
