namespace _3S.ElreVia.StaticAnalysisManager
{
	#region Using Directives
	using System;
	using System.Xml;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.UtilitiesContrib;
	using PELTELOR.ElreVia.StaticAnalysisTreeModel;
	#endregion

    #region RuleNode
    /// <summary>
    /// A node in the rule tree model
    /// </summary>    
    public class RuleNode : ITreeTableNode2, ITreeTableNode
    {
        #region Column indices
        /// index of the name column
        public const int COLIDX_NAME = 0;
        /// index of the check state column
        public const int COLIDX_CHECKSTATE = 1;
        #endregion

        #region Rule model
        /// this model
        RuleModel _model = null;
        /// the state of this rule        
        ThreeCheckedStates _state;
        /// the original state of this rule        
        ThreeCheckedStates _originalState;
        #endregion
		
		#region Other members
        /// The rule this node handles
        IStaticAnalysisRule _rule = null;
        /// the parent node of this node
        RuleNode _parentNode = null;
        /// the child nodes of this node
        List<RuleNode> _alChildNodes = new List<RuleNode>();
        #endregion

        #region Constructors, destructors and initialization
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rule"></param>
        /// <param name="parentNode"></param>
        public RuleNode(RuleModel model, IStaticAnalysisRule rule, RuleNode parentNode)
		{
            // The model must be set before anything else, since SetValue, StateChanged and
            // RaiseChanged all raise events through it.
            _model = model;
            _rule = rule;
			_parentNode = parentNode;
            // The displayed state comes from two flags: an inactive rule is Unchecked whatever its
            // Warning flag says, and an active one is yellow for a warning and red for an error.
            if (rule.Active)
            {
                if (_rule.Warning)
                {
                    _state = ThreeCheckedStates.CheckedYellow;
                }
                else
                {
                    _state = ThreeCheckedStates.CheckedRed;
                }
            }
            else
            {
                _state = ThreeCheckedStates.Unchecked;
            }
            // The starting state is kept so Changed can tell whether the user edited this node; it
            // is never reset, so a saved node still counts as changed afterwards.
            _originalState = _state;
		}
		#endregion

		#region Public methods
        /// <summary>
        /// Returns the value of the node in the given column.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_NAME:
                    string name = _rule.Name;
                    // Only leaves show their id, for example "Name (12)"; group nodes show the
                    // bare name.
                    if (_alChildNodes.Count == 0)
                    {
                        name += " (" + _rule.Id.ToString() + ")";
                    }
                    return name;

                case COLIDX_CHECKSTATE:
                    return _state;
            }
			
			// Only the two columns defined above are valid; any other index is a caller error.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

        /// <summary>
        /// Returns the tool tip text for the node in the given column.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
            {
                // Only rules that also implement IStaticAnalysisRule2 get a tooltip; every other
                // rule and every other column returns null.
                if (typeof(IStaticAnalysisRule2).IsAssignableFrom(_rule.GetType()))
                {
                    IStaticAnalysisRule2 rule = _rule as IStaticAnalysisRule2;
                    // A null array and an empty array both give the "no corresponding rule" text,
                    // so string.Join never receives null.
                    if (rule.GetPLCopenIds() == null || rule.GetPLCopenIds().Length == 0)
                    {
                        return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NoCorrespondingPLCopenRule");
                    }
                    else
                    {
                        return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CorrespondingPLCopenRules"), string.Join(", ", rule.GetPLCopenIds()));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the value of the node in the given column.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                // The name column is read only, so a write to it is silently ignored rather than
                // rejected.
                case COLIDX_NAME:
                    break;

                case COLIDX_CHECKSTATE:
                    // The value must be a ThreeCheckedStates; any other type throws an invalid
                    // cast here.
                    State = (ThreeCheckedStates)value;
                    // The order matters: first repaint this node, then push the new state down to
                    // every descendant, and only then recompute the grayed states of all ancestors
                    // from the leaves up. Recomputing before the push would mix old child states
                    // into the parent.
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    StateChanged();
                    _model.UpdateState();
                    break;

                default:
                    throw new System.InvalidOperationException("Cannot modify the cells of this node.");
            }
        }

		/// <summary>
		/// Returns the parent of this node.
		/// </summary>
        public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}

		/// <summary>
		/// Returns whether it has child nodes.
		/// </summary>
		public bool HasChildren
		{
            get { return _alChildNodes.Count != 0; }
		}

		/// <summary>
		/// Returns the count of child nodes.
		/// </summary>
		public int ChildCount
		{
            get { return _alChildNodes.Count; }
		}

		/// <summary>
		/// Returns the child node at the given index.
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
		{
            // An index outside 0..ChildCount-1 throws from the list indexer.
            return _alChildNodes[nIndex];
		}

        /// <summary>
        /// Returns the index of the child node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _alChildNodes.Count; i++)
            {
                // Matching is by reference, and -1 means the node is not a direct child.
                if (_alChildNodes[i] == node)
                {
                    return i;
                }
            }

            return -1;
        }

		/// <summary>
		/// Returns whether it is editable in the given column.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public bool IsEditable(int nColumnIndex)
		{
            // Only the check box column can be edited; the name column never can, whatever kind of
            // node it is.
            return (nColumnIndex  == COLIDX_CHECKSTATE);
		}

		/// <summary>
		/// Swaps the children at the given indices.
		/// </summary>
		/// <param name="nIndex1"></param>
		/// <param name="nIndex2"></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			RuleNode temp = _alChildNodes[nIndex1];
			_alChildNodes[nIndex1] = _alChildNodes[nIndex2];
			_alChildNodes[nIndex2] = temp;
		}
		#endregion
        #region Public methods 
        /// <summary>
        /// Refill the rule model 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="alRules"></param>
        public void Refill(RuleModel model, List<IStaticAnalysisRule> alRules)
        {
            // find the child rules for the given parent
            foreach (IStaticAnalysisRule rule in alRules)
            {
                // Every call scans the whole list, so building the tree costs nodes times rules. A
                // rule whose ParentId equals its own Id would recurse without end, and a rule
                // listed twice becomes two nodes.
                if (rule.ParentId == _rule.Id)
                {                    
                    // Children are attached to this node's own model, not to the model argument;
                    // the argument is only passed on down.
                    RuleNode newChild = new RuleNode(_model, rule, this);
                    _alChildNodes.Add(newChild);                    

                    // now refill all of this child's children
                    newChild.Refill(model, alRules);
                }
            }
        }

        /// <summary>
        /// Get/set the state of this rule
        /// </summary>
        public ThreeCheckedStates State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }
        /// <summary>
        /// retrieve the child rules of this rule
        /// </summary>
        public List<RuleNode> ChildList
        {
            get 
            { 
                return _alChildNodes; 
            }
        }        
        /// <summary>
        /// return the rule of this node
        /// </summary>
        /// <returns></returns>
        public IStaticAnalysisRule GetRule()
        {
            return _rule;
        }
        /// <summary>
        /// store this rule and it's child rules into the corresponding options
        /// </summary>
        /// <param name="key"></param>
        public void Save(IOptionKey key)
        {
            // Only leaf rules are written to the options; a group node just passes the key on to
            // its children.
            if (_alChildNodes.Count <= 0)
            {
                #region store the rule
                // The state is turned back into the rule's flags first. A grayed state on a leaf
                // matches no branch, so the rule's existing flags are stored unchanged.
                if (_state == ThreeCheckedStates.Unchecked)
                {
                    _rule.Active = false;
                }
                else if (_state == ThreeCheckedStates.CheckedRed)
                {
                    _rule.Active = true;
                    _rule.Warning = false;
                }
                else if (_state == ThreeCheckedStates.CheckedYellow)
                {
                    _rule.Active = true;
                    _rule.Warning = true;
                }

                // Each leaf gets a subkey named by its id directly under the given key, so the
                // tree nesting is not kept in the options and two leaves with the same id would
                // share one subkey.
                IOptionKey theKey = key.CreateSubKey(_rule.Id.ToString());
                
                theKey[OptionsHelper.KEY_ACITVE] = _rule.Active;
                theKey[OptionsHelper.KEY_WARNING] = _rule.Warning;

                _rule.Store(theKey);
                #endregion
            }
            else
            {
                // go over the child nodes
                foreach (RuleNode node in _alChildNodes)
                {
                    node.Save(key);
                }
            }
        }
        /// <summary>
        /// Store this node and its child nodes to the list of string. It is used to create the report text file.
        /// </summary>
        /// <param name="stlLines"></param>
        public void Print(List<string> stlLines)
        {
            if (_alChildNodes.Count <= 0)
            {
                // The text report reads both the active and the warning flag from the node's
                // state, so it reflects the edited state even before Save.
                if (_state == ThreeCheckedStates.CheckedRed || _state == ThreeCheckedStates.CheckedYellow)
                {
                    string stRuleState = Strings.ReportAsError;
                    if (_state == ThreeCheckedStates.CheckedYellow)
                    {
                        stRuleState = Strings.ReportAsWarning;
                    }
                    stlLines.Add(_rule.Name + " (#" + _rule.Id.ToString() + "): " + stRuleState);
                }
                else
                {
                    // An inactive rule prints as "Name (#id): --".
                    stlLines.Add(_rule.Name + " (#" + _rule.Id.ToString() + "): --");
                }
            }
            else
            {
                foreach (RuleNode node in _alChildNodes)
                {
                    node.Print(stlLines);
                }
            }
        }
        /// <summary>
        /// Store this node and its child nodes to the XML string. It is used to create the report XML file.
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void WriteXml(XmlTextWriter xmlWriter)
        {
            // Like Print, the XML report takes both flags from the current node state, so a
            // grayed or unchecked node is written as not activated and not a warning.
            bool bRuleActive = false;
            bool bRuleWarning = false;

            if (_state == ThreeCheckedStates.CheckedRed )
            {
                bRuleActive = true;
                bRuleWarning = false;
            }
            else if (_state == ThreeCheckedStates.CheckedYellow)
            {
                bRuleActive = true;
                bRuleWarning = true;
            }

            // Every node is written, groups as well, with its child Rule elements nested inside
            // its own element.
            xmlWriter.WriteStartElement("Rule");
            xmlWriter.WriteAttributeString("Name", _rule.Name);
            xmlWriter.WriteAttributeString("Id", _rule.Id.ToString());
            xmlWriter.WriteAttributeString("Activated", bRuleActive ? "TRUE" : "FALSE");
            xmlWriter.WriteAttributeString("Warning", bRuleWarning ? "TRUE" : "FALSE");

            _rule.WriteXml(xmlWriter);                    
            foreach (RuleNode node in _alChildNodes)
            {
                node.WriteXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Raise changed event for a rule node and its child nodes.
        /// </summary>
        public void RaiseChanged()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Sets the state of child nodes when a node's state is changed.
        /// </summary>
        private void StateChanged()
        {
            // The new state is pushed depth first to every descendant, each one raising its own
            // change event; a leaf has nothing to push.
            foreach (RuleNode node in _alChildNodes)
            {
                node.State = _state;
                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
                node.StateChanged();
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Checks whether the rule is changed.
        /// </summary>
        /// <returns></returns>
        public bool Changed()
        {
            // The node's own state is compared first, then every child is asked in turn, so a
            // changed leaf is reported even when its group's state is the same.
            if (_state != _originalState)
            {
                return true;
            }

            foreach (RuleNode node in _alChildNodes)
            {
                if (node.Changed())
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
    #endregion

    #region RuleModel
    /// <summary>
    /// A tree table model for the rules
    /// </summary>
    public class RuleModel : AbstractTreeTableModel
    {
        /// the tree table view showing this model
        TreeTableView m_treeTableView;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="treeTableView"></param>
        public RuleModel(TreeTableView treeTableView)
        {
            m_treeTableView = treeTableView;

            // Set rule name column
            UnderlyingModel.AddColumn(Strings.Rules, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            // Set rule state columns
            UnderlyingModel.AddColumn("", HorizontalAlignment.Left, ThreeCheckedStatesTreeTableViewRenderer.CheckBox, ThreeCheckStatesEditor.Checkbox, true);
        }

        #region Public methods
        /// <summary>
        /// Clears the view, builds the tree below root from the flat rule list, and shows root as
        /// the single top node, selected, with its state column focused.
        /// </summary>
        public void Refill(List<IStaticAnalysisRule> alRules, RuleNode root)
        {
            // The update bracket hides the intermediate redraws, and the finally always closes it
            // even if building the tree throws.
            m_treeTableView.BeginUpdate();
            try
            {
                UnderlyingModel.ClearRootNodes();

                root.Refill(this, alRules);
                UnderlyingModel.AddRootNode(root);

                TreeTableViewNode viewNode = m_treeTableView.GetViewNode(root);
                viewNode.Expand();
                viewNode.Selected = true;
                viewNode.Focus(1);

                // Group states are computed only after the whole tree is attached, because they
                // depend on the leaf states.
                UpdateState();

                m_treeTableView.ExpandAll();

                int iWidth = m_treeTableView.Width;
                // The name column gets four fifths of the view width and the state column one
                // fifth; integer division drops the remainder, so for a width of 503 the columns
                // are 400 and 100 wide.
                m_treeTableView.Columns[RuleNode.COLIDX_NAME].Width = iWidth / 5 * 4;
                m_treeTableView.Columns[RuleNode.COLIDX_CHECKSTATE].Width = iWidth / 5;
            }
            finally
            {
                m_treeTableView.EndUpdate();
            }
        }
        /// <summary>
        /// Checks whether any of the rules are changed.
        /// </summary>
        /// <returns></returns>
        public bool StateChanged()
        {
            // Only the top nodes below the sentinel are checked here, and Changed also looks at
            // their descendants, so edits made only to leaves below them are detected too.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                if ((Sentinel.GetChild(i) as RuleNode).Changed())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Save the changed states of rules in options.
        /// </summary>
        /// <param name="key"></param>
        public void Save(IOptionKey key)
        {
            // go over the root nodes
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as RuleNode).Save(key);
            }
        }

        /// <summary>
        /// Update the states of all nodes.
        /// </summary>
        public void UpdateState()
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                // Each top node is recomputed from its leaves and then repainted at its own index
                // below the sentinel.
                RuleNode rule = Sentinel.GetChild(i) as RuleNode;
                UpdateStateRecursive(rule);
                RaiseChanged(new TreeTableModelEventArgs(null, Sentinel.GetIndex(rule), rule));
            }
        }

        /// <summary>
        /// Update the states of the node and all its child nodes.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public ThreeCheckedStates UpdateStateRecursive(RuleNode node)
        {
            // A leaf keeps its own state and is the base case of the recursion.
            if (node.ChildCount == 0)
            {
                return node.State;
            }

            int iRedNodeCount = 0;
            int iYellowNodeCount = 0;
            int iUncheckNodeCount = 0;
            foreach (RuleNode childnode in node.ChildList)
            {
                // Children are recomputed before they are counted, so every group's state is
                // derived bottom up from the leaves.
                ThreeCheckedStates state = UpdateStateRecursive(childnode);
                switch (state)
                {
                    case ThreeCheckedStates.CheckedRed:
                        iRedNodeCount++;
                        break;
                    case ThreeCheckedStates.CheckedYellow:
                        iYellowNodeCount++;
                        break;
                    case ThreeCheckedStates.Unchecked:
                        iUncheckNodeCount++;
                        break;
                }
            }
            // Worked example with four children: four red gives red and four yellow gives yellow.
            // Two red and two yellow have no unchecked child, so the result is light gray. One red
            // and three unchecked have a mix that includes unchecked, so the result is gray. A
            // grayed child is counted in none of the three counters, so it can only lead to a
            // grayed parent.
            if (iRedNodeCount == node.ChildCount)
            {
                node.State = ThreeCheckedStates.CheckedRed;
            }
            else if (iYellowNodeCount == node.ChildCount)
            {
                node.State = ThreeCheckedStates.CheckedYellow;
            }
            else if (iUncheckNodeCount == node.ChildCount)
            {
                node.State = ThreeCheckedStates.Unchecked;
            }
            else if (iUncheckNodeCount == 0)
            {
                node.State = ThreeCheckedStates.CheckedLightGrayed;
            }
            else
            {
                node.State = ThreeCheckedStates.CheckedGrayed;
            }

            RaiseChanged(new TreeTableModelEventArgs(null, -1, node));
            return node.State;
        }
        /// <summary>
        /// Print all rules to a list of string.
        /// </summary>
        /// <param name="stlLines"></param>
        public void Print(List<string> stlLines)
        {
            // Starts the section with an empty line and a heading, then one line for each leaf
            // rule.
            stlLines.Add(System.Environment.NewLine);

            //Add rules heading
            stlLines.Add(Strings.Rules + ": ");
            //Add rule descriptions
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as RuleNode).Print(stlLines);
            }
        }
        /// <summary>
        /// Print all rules into XML.
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void WriteXml(XmlTextWriter xmlWriter)
        {
            // Only one element per top node is written here; children are nested by
            // RuleNode.WriteXml.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as RuleNode).WriteXml(xmlWriter);
            }
        }
        #endregion
    }
    #endregion

    #region ThreeCheckedStatesTreeTableViewRenderer
    /// <summary>
    /// A tree table view renderer that renders ThreeCheckedStates values as check boxes
    /// </summary>
    public class ThreeCheckedStatesTreeTableViewRenderer : SmallImageBasedTreeTableViewRenderer
    {
        /// checked image
        static readonly Image s_checkedImage;
        /// red checked image
        static readonly Image s_checkedRedImage;
        /// yellow checked image
        static readonly Image s_checkedYellowImage;
        /// grey checked image
        static readonly Image s_checkedGrayedImage;
        /// light grey checked image
        static readonly Image s_checkedLightGrayedImage;
        /// unchecked image
        static readonly Image s_uncheckedImage;
        /// checkbox renderer
        static ITreeTableViewRenderer s_checkBox;

        /// <summary>
        /// The static constructor.
        /// </summary>
        static ThreeCheckedStatesTreeTableViewRenderer()
        {
            // Each bitmap is read from an embedded resource under this type's namespace, so
            // renaming the resources or the namespace breaks the load when the type is first used.
            s_checkedImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.Checked.bmp", new Point(0, 0));
            s_checkedRedImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.CheckedRed.bmp", new Point(0, 0));
            s_checkedYellowImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.CheckedYellow.bmp", new Point(0, 0));
            s_checkedGrayedImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.CheckedGrayed.bmp", new Point(0, 0));
            s_checkedLightGrayedImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.CheckedLightGrayed.bmp", new Point(0, 0));
            s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(ThreeCheckedStatesTreeTableViewRenderer), "_3S.ElreVia.StaticAnalysisManager.Resources.Unchecked.bmp", new Point(0, 0));

            // One shared instance is created after the images, and the CheckBox property hands it
            // out.
            s_checkBox = new ThreeCheckedStatesTreeTableViewRenderer();
        }

        /// <summary>
        /// Gets the preferred width of the node in the column.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="g"></param>
        /// <returns></returns>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Every state image is assumed to be as wide as the checked image.
            return s_checkedImage.Width;
        }

        /// <summary>
        /// Returns the image representing the value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override Image GetImageByValue(object value)
        {
            // A value that is not a ThreeCheckedStates fails the cast here; a state with no image
            // throws below.
            switch ((ThreeCheckedStates)value)
            {
                case ThreeCheckedStates.Unchecked:
                    return s_uncheckedImage;

                case ThreeCheckedStates.CheckedGrayed:
                    return s_checkedGrayedImage;

                case ThreeCheckedStates.CheckedLightGrayed:
                    return s_checkedLightGrayedImage;

                case ThreeCheckedStates.CheckedRed:
                    return s_checkedRedImage;

                case ThreeCheckedStates.CheckedYellow:
                    return s_checkedYellowImage;
            }

            throw new InvalidOperationException("Unsupported Checked State");
        }

        /// <summary>
        /// Returns whether this renderer can render the given value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected override bool IsValidValue(object value)
        {
            return (value is ThreeCheckedStates);
        }

        /// <summary>
        /// Returns a renderer that renders ThreeCheckedStates values.
        /// </summary>
        public static ITreeTableViewRenderer CheckBox
        {
            get
            {
                return s_checkBox;
            }
        }
    }
    #endregion

    #region SeveralCheckStatesEditor
    /// <summary>
    /// A cell editor that handles either of the two SeveralCheckedStates values
    /// </summary>
    class SeveralCheckStatesEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Check box editor
        /// </summary>
        public static readonly SeveralCheckStatesEditor Checkbox = new SeveralCheckStatesEditor();
        #region ITreeTableViewEditor Members

        /// <summary>
        /// Asks for the edited value from the edit control.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The clicked cell's old value comes from the Tag that BeginEdit set. A single click
            // toggles it: either blue state becomes Unchecked and Unchecked becomes bold blue.
            if (control.Tag != null && control.Tag is SeveralCheckedStates)
            {
                SeveralCheckedStates state = (SeveralCheckedStates)control.Tag;
                if (state == SeveralCheckedStates.CheckedBlueWithOthers || state == SeveralCheckedStates.CheckedBoldBlue)
                {
                    return SeveralCheckedStates.Unchecked;
                }
                else if(state == SeveralCheckedStates.Unchecked)
                {
                    return SeveralCheckedStates.CheckedBoldBlue;
                }
                else
                {
                    // Any other state gives null, which here stands for "no new value".
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Asks the editor to prepare for editing a cell.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete"></param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The text box has empty bounds, so it is never seen; it only carries the old cell
            // value to AcceptEdit, and bEditComplete makes the edit finish at once.
            TextBox textBox = new TextBox();
            textBox.Bounds = Rectangle.Empty;
            textBox.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return textBox;
        }

        /// <summary>
        /// Returns whether this editor supports one click editing.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
    #endregion

    #region ThreeCheckStatesEditor
    /// <summary>
    /// A cell editor that handles either of the three ThreeCheckedStates values.
    /// </summary>
    class ThreeCheckStatesEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Check box editor
        /// </summary>
        public static readonly ThreeCheckStatesEditor Checkbox = new ThreeCheckStatesEditor();
        #region ITreeTableViewEditor Members

        /// <summary>
        /// Asks for the edited value from the edit control.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // One click moves through the states: Unchecked to red, red to yellow, yellow to
            // Unchecked. Ctrl plus a click on red goes straight to Unchecked, and any grayed group
            // state goes to Unchecked.
            if (control.Tag != null && control.Tag is ThreeCheckedStates)
            {
                ThreeCheckedStates state = (ThreeCheckedStates)control.Tag;
                if (state == ThreeCheckedStates.CheckedRed)
                {
                    // The test is equality, so Ctrl together with other modifier keys still gives
                    // yellow.
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        return ThreeCheckedStates.Unchecked;
                    }
                    return ThreeCheckedStates.CheckedYellow;
                }
                else if (state == ThreeCheckedStates.CheckedYellow)
                {
                    return ThreeCheckedStates.Unchecked;
                }
                else if (state == ThreeCheckedStates.CheckedGrayed || state == ThreeCheckedStates.CheckedLightGrayed)
                {
                    return ThreeCheckedStates.Unchecked;
                }
                else if(state == ThreeCheckedStates.Unchecked)
                {
                    return ThreeCheckedStates.CheckedRed;
                }
                else
                {
                    // Any other value gives null, which here stands for "no new value".
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Asks the editor to prepare for editing a cell.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete"></param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // The text box has empty bounds, so it is never seen; it only carries the old cell
            // value to AcceptEdit, and bEditComplete makes the edit finish at once.
            TextBox textBox = new TextBox();
            textBox.Bounds = Rectangle.Empty;
            textBox.Tag = node.CellValues[nColumnIndex];
            bEditComplete = true;
            return textBox;
        }

        /// <summary>
        /// Returns whether this editor supports one click editing.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        #endregion
    }
    #endregion
}
