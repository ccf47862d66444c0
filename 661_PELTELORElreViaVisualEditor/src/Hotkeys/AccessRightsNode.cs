/*
 * Represents one user group as a flat, childless row of the access-rights tree table, holding the
 * group name and an operable flag copied from an IVisuAccessRightHotkeyInfo. Edits from the view
 * arrive in SetValue, which sets this row's flag and then adjusts the flags of the other rows that
 * AccessRightsModel holds. It takes this row's position from the index the model stores through
 * SetChangedNodeIndex. A row named "None" is handled apart from the others: in the layer model the
 * remaining rows form an ordered chain, while otherwise only the "None" row is kept in step with
 * the rest. Every edit ends by having the model copy all flags back into its info list and fire
 * RightsChanged.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// Tree table node
    /// </summary>
    public class AccessRightsNode : ITreeTableNode
    {
        #region member variables
        /// <summary>
        /// Owning model; SetValue reads the full row array and the changed-row index from it, and
        /// it supplies the sentinel used by GetIndex.
        /// </summary>
        private AccessRightsModel _model;
        private string _groupname;
        /// <summary>
        /// Operable flag of this row; other rows change it directly through SetNodeAccessRight
        /// while propagating an edit.
        /// </summary>
        private bool _bOperable;

        /// <summary>Index of the visible column for group name</summary>
        public const int COLIDX_GROUP = 0;
        /// <summary>Index of the visible column for operable</summary>
        public const int COLIDX_OPERABLE = 1;

        // Image for the states
        private static readonly Image IMAGE_GROUP;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="groupAndRight">Group and Rights object for the leaf</param>
        public AccessRightsNode(IVisuAccessRightHotkeyInfo groupAndRight, AccessRightsModel model)
        {
            // Get Group and Right
            _groupname = groupAndRight.GroupName;
            // Only the flag and the group name are copied; the info object is not kept, and the
            // model writes flags back into its own list by array position.
            if (groupAndRight.IsOperable)
            {
                _bOperable = true;
            }
            _model = model;

        }

        /// <summary>
        /// Runs once for the type, so all rows share a single group icon loaded from the embedded
        /// resources.
        /// </summary>
        static AccessRightsNode()
        {
            IMAGE_GROUP = Bitmap.FromHicon((APEnvironment.Engine.ResourceManager
                .GetIcon(typeof(AccessRightsNode),
                         "PELTELOR.ElreVia.VisualEditor.Resources.UsersAndGroupsSmall.ico")).Handle);
        }
        #endregion

        #region ITreeTableNode Members

        /// <summary>
        /// Implementation of 'ITreeTableNode.GetValue()'
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            // Column 0 yields icon plus group name for the label renderer, column 1 the flag boxed
            // as bool for the check box, and any other column yields null.
            switch (nColumnIndex)
            {
                case COLIDX_GROUP:
                    return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _groupname);

                case COLIDX_OPERABLE:
                    return _bOperable;
                

                default:
                    return null;
            }
        }

        /// <summary>
        /// Implementation of 'ITreeTableNode.SetValue()'
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            // All rows in model order; the propagation below walks this array by position.
            AccessRightsNode[] allNodes = _model.GetAllNodes();
            int nodeCount = allNodes.Length;
            // The edited row's position is taken from the model rather than looked up, so the
            // caller must call SetChangedNodeIndex for this row before SetValue.
            int currentIndex = _model.GetChangedNodeIndex();
            
            bool bNone = false;
            bool bNoneRight = false;
            
            // -1 means no "None" row has been found yet; both the skip-over rule and the final
            // layer-model check depend on it.
            int noneIndex = -1;
            
            // Case with "None" Node
            if (_groupname.Equals("None"))
            {
                // Only a row named exactly "None" (case-sensitive) is the special row; when it is
                // the edited one, its position is known at once.
                bNone = true;
                noneIndex = currentIndex;
            }
            
            // Case with "LayerModel" is dependent
            if (_model.UseLayerModel())
            {
                // The flag is set without refreshing this row, since the whole column is redrawn
                // by RaiseColumnsChanged after propagation.
                SetValueDependingOnLayerModel(nColumnIndex, value, false);
                
                if (bNone)
                {
                    // TRUE or FALSE
                    bNoneRight = GetSetRight(nColumnIndex, value);
                }

                // With a single row there is nothing to propagate.
                if (nodeCount > 1)
                {
                    // Edit on the first row: walk rightwards, and only a cleared left neighbour
                    // next to a checked row causes a change, so a cleared flag spreads to every
                    // later row while a set flag leaves them alone. Example: rows A, B, C all
                    // checked, A cleared: B becomes cleared, then C.
                    if (currentIndex == 0)
                    {
                        for (int i = 1; i < nodeCount; i++)
                        {
                            bool current = allNodes[i].GetNodeAccessRight();
                            bool left = allNodes[i - 1].GetNodeAccessRight();

                            // Case None Node
                            if (bNone)
                            {
                                // When the "None" row itself is checked, every other row is
                                // checked; clearing it changes none of them.
                                if (bNoneRight)
                                {
                                    allNodes[i].SetNodeAccessRight(true);
                                }
                            }
                            // Only Normal Node
                            else if (allNodes[i]._groupname.Equals("None"))
                            {
                                // The "None" row is stepped over: its position is recorded so the
                                // next row compares against the row two places back instead.
                                noneIndex = i;
                            }
                            else if ((i - 1) == noneIndex)
                            {
                                left = allNodes[i - 2].GetNodeAccessRight();

                                if (left != current)
                                {
                                    if (!(left && !current))
                                    {
                                        allNodes[i].SetNodeAccessRight(left);
                                    }
                                }
                            }
                            else if (left != current)
                            {
                                if (!(left && !current))
                                {
                                    allNodes[i].SetNodeAccessRight(left);
                                }
                            }
                            else
                            {
                                // Nothing to change, right is already the same
                            }
                        }
                    }
                    else if (currentIndex == (nodeCount - 1))
                    {
                        // Edit on the last row: walk leftwards, comparing each row with its right
                        // neighbour; a cleared row whose right neighbour is checked gets checked,
                        // so checking the last row checks all earlier rows, while clearing it
                        // changes nothing.
                        for (int i = (nodeCount - 2); i > -1; i--)
                        {
                            bool current = allNodes[i + 1].GetNodeAccessRight();
                            bool left = allNodes[i].GetNodeAccessRight();
                            
                            // Case None Node
                            if (bNone)
                            {
                                if (bNoneRight)
                                {
                                    allNodes[i].SetNodeAccessRight(true);
                                }
                            }
                            // Only Normal Node
                            else if (allNodes[i]._groupname.Equals("None"))
                            {
                                noneIndex = i;
                            }
                            else if ((i+1) == noneIndex)
                            {
                                // Skips over the "None" row to the right by comparing with the row
                                // two places on.
                                current = allNodes[i + 2].GetNodeAccessRight();
                                left = allNodes[i].GetNodeAccessRight();

                                if (left != current)
                                {
                                    if (!(left && !current))
                                    {
                                        allNodes[i].SetNodeAccessRight(current);
                                    }
                                }
                            }
                            else if (left != current)
                            {
                                if (!(left && !current))
                                {
                                    allNodes[i].SetNodeAccessRight(current);
                                }
                            }
                            else
                            {
                                // Nothing to change, right is already the same
                            }
                        }
                    }
                    else
                    {
                        // Leftside
                        for (int i = (currentIndex - 1); i > -1; i--)
                        {
                            // For an edit in the middle both rules apply: rows to the left take a
                            // check from their right neighbour, rows to the right take a clear
                            // from their left neighbour. Example: rows A, B, C, D all cleared, C
                            // checked: B then A become checked, D stays cleared.
                            bool current = allNodes[i+1].GetNodeAccessRight();
                            bool left = allNodes[i].GetNodeAccessRight();
                            
                            // Case None Node
                            if (bNone)
                            {
                                if (bNoneRight)
                                {
                                    allNodes[i].SetNodeAccessRight(true);
                                }
                            }
                            // Only Normal Node
                            else if (allNodes[i]._groupname.Equals("None"))
                            {
                                noneIndex = i;
                            }
                            else if ((i+1) == noneIndex)
                            {
                                current = allNodes[i + 2].GetNodeAccessRight();
                                left = allNodes[i].GetNodeAccessRight();

                                if (left != current)
                                {
                                    if (!(left && !current))
                                    {
                                        allNodes[i].SetNodeAccessRight(current);
                                    }
                                }
                            }
                            else if (left != current)
                            {
                                if (!(left && !current))
                                {
                                    allNodes[i].SetNodeAccessRight(current);
                                }
                            }
                            else
                            {
                                // Nothing to change, right is already the same
                            }
                        }
                        // Rightside
                        for (int i = (currentIndex + 1); i < nodeCount; i++)
                        {
                            // Rightside pass, with the same rule as the first-row case.
                            bool current = allNodes[i].GetNodeAccessRight();
                            bool left = allNodes[i - 1].GetNodeAccessRight();

                            // Case None Node
                            if (bNone)
                            {
                                if (bNoneRight)
                                {
                                    allNodes[i].SetNodeAccessRight(true);
                                }
                            }
                            // Only Normal Node
                            else if (allNodes[i]._groupname.Equals("None") && (i < (nodeCount - 1)))
                            {
                                // A "None" row in the last position is not recorded here, so it
                                // takes part in the chain like any other row.
                                noneIndex = i;
                            }
                            else if ((i - 1) == noneIndex)
                            {
                                current = allNodes[i].GetNodeAccessRight();
                                left = allNodes[i - 2].GetNodeAccessRight();

                                if (left != current)
                                {
                                    if (!(left && !current))
                                    {
                                        allNodes[i].SetNodeAccessRight(left);
                                    }
                                }
                            }
                            else if (left != current)
                            {
                                if (!(left && !current))
                                {
                                    allNodes[i].SetNodeAccessRight(left);
                                }
                            }
                            else
                            {
                                // Nothing to change, right is already the same
                            }
                        }
                    }
                    // Afterwards a checked "None" row that is not last is cleared when the last
                    // row is cleared, so "None" stays checked only while the last row is checked.
                    if ((noneIndex != (nodeCount - 1)) && (noneIndex != -1))
                    {
                        if (allNodes[noneIndex].GetNodeAccessRight() != allNodes[nodeCount - 1].GetNodeAccessRight())
                        {
                            if (allNodes[noneIndex].GetNodeAccessRight() == true)
                            {
                                allNodes[noneIndex].SetNodeAccessRight(false);
                            }
                        }
                    }
                }

                // One column-wide refresh covers every row changed above, since SetNodeAccessRight
                // does not notify the view.
                _model.RaiseColumnsChanged();
            }
            // Case with "LayerModel" is independent
            else
            {
                // Without the layer model the edited row is refreshed at once and the rows are not
                // chained; only the "None" row is kept in step.
                SetValueDependingOnLayerModel(nColumnIndex, value, true);

                if (nodeCount > 1)
                {
                    // The current node is the "normal" one.. another case if its the "None" Node
                    if (!bNone)
                    {
                        // bDesiredState stays true only while every non-"None" row is checked, and
                        // a single cleared row clears the "None" row. Example: "None", A, B all
                        // checked, A cleared: "None" is cleared too.
                        bool bDesiredState = true;
                        bNoneRight = false;

                        // Find the "None"-Node and check the statement
                        for (int i = 0; i < nodeCount; i++)
                        {
                            if (allNodes[i]._groupname.Equals("None"))
                            {
                                noneIndex = i;
                                bNoneRight = allNodes[i].GetNodeAccessRight();
                            }
                            else
                            {
                                if (bDesiredState)
                                {
                                    if (bDesiredState != allNodes[i].GetNodeAccessRight())
                                    {
                                        bDesiredState = false;
                                    }
                                }
                            }
                        }
                        if (bDesiredState == false)
                        {
                            allNodes[noneIndex].SetNodeAccessRight(bDesiredState);
                            _model.RaiseColumnsChanged();
                        }
                    }
                    // We have a different situation, we start with the "None" Node
                    else
                    {
                        // Checking the "None" row checks every cleared row; clearing it leaves the
                        // other rows as they are.
                        bNoneRight = GetSetRight(nColumnIndex, value);
                        bool done = false;

                        for (int i = 0; i < nodeCount; i++)
                        {
                            if (allNodes[i].GetNodeAccessRight() != bNoneRight)
                            {
                                if (allNodes[i].GetNodeAccessRight() == false)
                                {
                                    allNodes[i].SetNodeAccessRight(bNoneRight);
                                    done = true;
                                }
                            }
                        }
                        // Refresh only when a row actually changed.
                        if (done)
                        {
                            _model.RaiseColumnsChanged();
                        }
                    }
                }
            }
            // Runs in both modes, copying every row's flag into the model's info list by index and
            // firing RightsChanged.
            _model.UpdateGroupsAndRights();
        }

        /// <summary>
        /// Returns the requested flag for the operable column, where value must be a boxed bool for
        /// the cast; the group column and any other column give false.
        /// </summary>
        private bool GetSetRight(int nColumnIndex, object value)
        {
            bool b = false;

            switch (nColumnIndex)
            {
                case COLIDX_GROUP:
                    return b;
                case COLIDX_OPERABLE:
                    if ((bool) value)
                    {
                        b = true;
                    }
                    else
                    {
                        b =false;
                    }
                    return b;
                default:
                    return b;
            }
        }

        /// <summary>
        /// Rows are flat: they have no children, an empty SwapChildren and no parent.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }


        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Position among the model's root rows, taken from its sentinel.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _model.Sentinel.GetIndex(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // There are no children, so any request throws.
            throw new ArgumentNullException("NoChild");
        }

        /// <summary>
        /// Only the group name column is read-only; the check box column and any other index count
        /// as editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_GROUP)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <see cref="ITreeTableNode.Parent"/>
        public ITreeTableNode Parent
        {
            get { return null; }
        }

        /// <summary>
        /// Current flag of this row; during propagation it already reflects changes made to rows
        /// visited earlier.
        /// </summary>
        public bool GetNodeAccessRight()
        {
            if (_bOperable)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Private, yet SetValue calls it on other rows of the same class; it changes the flag
        /// without refreshing the view.
        /// </summary>
        private void SetNodeAccessRight(bool right)
        {
            _bOperable = right;
        }

        /// <summary>
        /// Check Column Index and Parameters and set the value.
        /// </summary>
        /// <param name="nColumnIndex">Column Index refers to Value type</param>
        /// <param name="value">Value type before cast</param>
        /// <param name="bImmediateUpdate">Process for the update</param>
        public void SetValueDependingOnLayerModel(int nColumnIndex, object value, bool bImmediateUpdate)
        {
            // The group column takes value.ToString(); the operable column sets the flag and, when
            // bImmediateUpdate is true, asks the model to redraw this row; other column indexes
            // are ignored.
            switch (nColumnIndex)
            {
                case COLIDX_GROUP:
                    _groupname = value.ToString();
                    break;
                case COLIDX_OPERABLE:
                    if ((bool) value == false)
                    {
                        _bOperable = false;
                    }
                    else
                    {
                        _bOperable = true;
                    }
                    if (bImmediateUpdate)
                    {
                        _model.UpdateNode(this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the name, string, of group.
        /// </summary>
        /// <returns>Groupname</returns>
        public string GetNodeGroupname()
        {
            return _groupname;
        }
    }
    #endregion
}
