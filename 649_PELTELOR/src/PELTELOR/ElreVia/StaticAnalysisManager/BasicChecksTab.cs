/*
 * Shows a flat list of static analysis rules as rows of a tree table, with a name column and an
 * editable check-state column, and writes the chosen states back to the rules and to an option
 * key. BasicChecksModel.Refill builds one BasicCheckNode per rule, skipping id 0, and each node
 * remembers the check state it started with. Edits to the check column go through
 * BasicCheckNode.SetValue, which updates the state and raises a change on the model. StateChanged
 * compares current states with starting states, Save copies the states onto the rules and stores
 * them, and Print lists each rule's active flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{

    /// <summary>
    /// Leaf row for one rule: it has no parent and no children, so the child members return empty
    /// values.
    /// </summary>
    public class BasicCheckNode : ITreeTableNode
    {
        public const int COLIDX_NAME = 0;
        public const int COLIDX_CHECKSTATE = 1;
        private BasicChecksModel _model;
        private IStaticAnalysisRule _rule;
        /// <summary>
        /// Current check state, shown and edited in the check column.
        /// </summary>
        private SeveralCheckedStates _state;
        /// <summary>
        /// Snapshot taken in the constructor; Changed compares against it.
        /// </summary>
        private SeveralCheckedStates _originalState;

        public BasicCheckNode(BasicChecksModel model, IStaticAnalysisRule rule)
        {
            this._model = model;
            this._rule = rule;
            if (rule.Active)
            {
                this._state = SeveralCheckedStates.Checked;
            }
            else
            {
                this._state = SeveralCheckedStates.Unchecked;
            }
            _originalState = _state;
        }

        #region ITreeTableNode

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    return _rule.Name;
                case COLIDX_CHECKSTATE:
                    return _state;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // Edits to the name column are ignored, which matches IsEditable allowing only the
                // check column.
                case COLIDX_NAME:
                    break;
                case COLIDX_CHECKSTATE:
                    // The value must be a boxed SeveralCheckedStates, or the cast throws.
                    this.State = (SeveralCheckedStates)value;
                    // Tells the model's listeners that this node changed.
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    break;
                default:
                    throw new InvalidOperationException("Cannot modify the cells of this node.");
            }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

       public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return nColumnIndex == COLIDX_CHECKSTATE;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        #endregion

        public SeveralCheckedStates State
        {
            get { return _state; }
            set { _state = value; }
        }

        public IStaticAnalysisRule GetRule()
        {
            return _rule;
        }

        /// <summary>
        /// Only Checked and Unchecked set Active; any other state keeps the rule's current Active
        /// value. The flag is then written under a subkey named by the rule id, e.g. "7", and the
        /// rule stores its own settings in that same subkey.
        /// </summary>
        public void Save(IOptionKey key)
        {
            if (_state == SeveralCheckedStates.Unchecked)
            {
                _rule.Active = false;
            }
            else if (_state == SeveralCheckedStates.Checked)
            {
                _rule.Active = true;
            }
            IOptionKey keyForRule = key.CreateSubKey(_rule.Id.ToString());
            keyForRule[OptionsHelper.KEY_ACITVE] = _rule.Active;
            _rule.Store(keyForRule);
        }

        /// <summary>
        /// Reads _rule.Active rather than _state, so edits not yet saved are not shown. A rule
        /// named Foo with id 3 that is active gives "Foo (#3): 1".
        /// </summary>
        public void Print(List<string> stlLines)
        {
            if (_rule.Active)
            {
                stlLines.Add(_rule.Name + " (#" + _rule.Id.ToString() + "): 1");
            }
            else
            {
                stlLines.Add(_rule.Name + " (#" + _rule.Id.ToString() + "): 0");
            }
        }

        public bool Changed()
        {
            if (_state != _originalState)
            {
                return true;
            }
            return false;
        }

    }

    public class BasicChecksModel : AbstractTreeTableModel
    {
        private TreeTableView _treeTableView;

        public BasicChecksModel(TreeTableView treeTableView)
        {
            this._treeTableView = treeTableView;
            
            // Column order must match COLIDX_NAME (0) and COLIDX_CHECKSTATE (1).
            base.UnderlyingModel.AddColumn("", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn("", HorizontalAlignment.Left, SeveralCheckedStatesTreeTableViewRenderer.CheckBox, SeveralCheckStatesEditor.Checkbox, true);
            
        }

        public void Refill(Dictionary<uint, IStaticAnalysisRule> htRules)
        {
            // EndUpdate runs in the finally block, so the view resumes drawing even if building
            // the rows throws.
            _treeTableView.BeginUpdate();
            try
            {
                base.UnderlyingModel.ClearRootNodes();
                
                BasicCheckNode firstBasicCheckNode = null;
                foreach (IStaticAnalysisRule rule in htRules.Values)
                {
                    // Rules with id 0 get no row, so they are never saved or printed by this
                    // model.
                    if (!(rule.Id == 0))
                    {
                        BasicCheckNode newNode = new BasicCheckNode(this, rule);
                        base.UnderlyingModel.AddRootNode(newNode);
                        if (firstBasicCheckNode == null)
                        {
                            firstBasicCheckNode = newNode;
                        }
                    }
                }
                // Selects the first row and focuses its check cell, so it can be toggled at once.
                if (firstBasicCheckNode != null)
                {
                    TreeTableViewNode viewNode = _treeTableView.GetViewNode(firstBasicCheckNode);
                    viewNode.Selected = true;
                    viewNode.Focus(BasicCheckNode.COLIDX_CHECKSTATE);
                }
                // Uses integer division to give about four fifths of the width to the name column.
                // A width of 500 gives 100*4-5 = 395 and 500/5-5 = 95.
                int nTtvWidth = _treeTableView.Width;
                _treeTableView.Columns[0].Width = (nTtvWidth / 5) * 4 - 5;
                _treeTableView.Columns[1].Width = nTtvWidth / 5 - 5;
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        public bool StateChanged()
        {
            // Each root node is taken to be a BasicCheckNode; the loop returns true at the first
            // changed one.
            for (int i = 0; i < base.Sentinel.ChildCount; i++)
            {
                BasicCheckNode node = base.Sentinel.GetChild(i) as BasicCheckNode;
                if (node.Changed())
                {
                    return true;
                }
            }
            return false;
        }

        public void Save(IOptionKey key)
        {
            for (int i = 0; i < base.Sentinel.ChildCount; i++)
            {
                BasicCheckNode node = base.Sentinel.GetChild(i) as BasicCheckNode;
                node.Save(key);
            }
        }

        public void Print(List<string> stlLines)
        {
            // Adds a line break entry to separate this block from earlier lines.
            stlLines.Add(Environment.NewLine);
            for (int i = 0; i < base.Sentinel.ChildCount; i++)
            {
                BasicCheckNode node = base.Sentinel.GetChild(i) as BasicCheckNode;
                node.Print(stlLines);
            }
        }
    }
}
