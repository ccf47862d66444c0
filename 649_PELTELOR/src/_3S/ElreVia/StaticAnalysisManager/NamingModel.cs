namespace _3S.ElreVia.StaticAnalysisManager
{
	#region Using Directives
	using System;
	using System.Xml;
    using System.CodeDom;
	using System.Windows.Forms;
	using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Controls.Controls;
	#endregion

	#region NamingNode
	/// <summary>
	/// A node in the naming convention tree model
	/// </summary>
	class NamingNode : ITreeTableNode
	{
		#region Column indices
		/// index of the type column
		public const int COLIDX_TYPE = 0;
		/// index of the prefix column
		public const int COLIDX_PREFIX = 1;
		#endregion

		#region Naming Model
		NamingModel _model = null;
		#endregion

        #region Other members
        INamingConvention _nc = null;
		NamingNode _parentNode = null;
		List<NamingNode> _alChildNodes = new List<NamingNode>();
        #endregion

		#region Constructors, destructors and initialization
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="model"></param>
		/// <param name="nc"></param>
		/// <param name="parentNode"></param>
		public NamingNode(NamingModel model, INamingConvention nc, NamingNode parentNode)
		{
			_model = model;
			_nc = nc;
			_parentNode = parentNode;
		}
		#endregion

		#region Public methods
		/// <summary>
        /// Gets the value of the node in the given column. 
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_TYPE:
					string name = _nc.Name;
					// Only leaves show their id, for example "Name (12)".
					if (_alChildNodes.Count == 0)
					{
						name += " (" + _nc.Id.ToString() + ")";
					}
					return name;

				case COLIDX_PREFIX:
					// Groups show an empty prefix and cannot be edited, so the prefix is only
					// shown and changed on leaves.
					if (_alChildNodes.Count > 0)
					{
						return "";
					}
					return _nc.Prefix;
			}
			
			throw new ArgumentOutOfRangeException("nColumnIndex");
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
				case COLIDX_TYPE:
					// read-only
					break;

				case COLIDX_PREFIX:
					// The value is assumed to be a string; a null value would throw when Trim is
					// called.
					string prefix = ((string)value).Trim();
                    // check prefix string
                    if (!Common.CheckPrefixes(prefix))
                    {
                        string message = string.Format(Strings.InvalidPrefix, prefix);
                        APEnvironment.MessageService.Error(message, Common.STATIC_ANALYSIS_MESSAGE_KEY, new object[0]);
                    }
                    else
                    {
                        _nc.Prefix = prefix;
                        _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    }
                    break;

                default:
                    throw new InvalidOperationException("Cannot modify the cells of this node.");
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
            // Only a leaf's prefix cell can be edited, which matches the empty value GetValue
            // shows for groups.
            return (nColumnIndex == COLIDX_PREFIX) && (ChildCount == 0);
		}

		/// <summary>
		/// Swaps the children at the given indices.
		/// </summary>
		/// <param name="nIndex1"></param>
		/// <param name="nIndex2"></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			NamingNode temp = _alChildNodes[nIndex1];
			_alChildNodes[nIndex1] = _alChildNodes[nIndex2];
			_alChildNodes[nIndex2] = temp;
		}
		#endregion

        /// <summary>
        /// Refill the naming model 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="alNamingConventions"></param>
        public void Refill(NamingModel model, List<INamingConvention> alNamingConventions)
		{
			// find the child naming conventions for the given parent
			foreach (INamingConvention nc in alNamingConventions)
			{
				// Every call scans the whole list; a convention whose ParentId equals its own Id
				// would recurse without end.
				if (nc.ParentId == _nc.Id)
				{                    
					NamingNode newChild = new NamingNode(_model, nc, this);
					_alChildNodes.Add(newChild);                    

					// now refill all of this child's children
					newChild.Refill(model, alNamingConventions);
				}
			}
        }

        /// <summary>
        /// retrieve the child naming conventions of this naming convention
        /// </summary>
		public List<NamingNode> ChildList
        {
            get 
            { 
                return _alChildNodes; 
            }
        }
        /// <summary>
        /// store this naming convention and it's child naming conventions into the corresponding options
        /// </summary>
        /// <param name="key"></param>
        public void Save(IOptionKey key)
        {
            if (_alChildNodes.Count <= 0)
            {
                #region store the naming convention                
                // Each leaf's subkey is named by its id and sits directly under the given key,
                // with the tree nesting flattened.
                IOptionKey theKey = key.CreateSubKey(_nc.Id.ToString());

                theKey[OptionsHelper.KEY_PREFIX] = _nc.Prefix;

                _nc.Store(theKey);
                #endregion
            }
            else
            {
                // go over the child nodes
                foreach (NamingNode node in _alChildNodes)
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
                string nameInformation = _nc.Name + " (#" + _nc.Id.ToString() + ")";

                // The prefix goes through GetValue so that leaves and groups are treated the same
                // way; an empty or null prefix prints as "--".
                string prefixes = GetValue(COLIDX_PREFIX) as string;
                if (!string.IsNullOrEmpty(prefixes))
                {
                    stlLines.Add(nameInformation + ": " + prefixes);
                }
                else
                {
                    stlLines.Add(nameInformation + ": " + "--");
                }
            }
            else
            {
                foreach (NamingNode node in _alChildNodes)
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
            xmlWriter.WriteStartElement("NamingConvention");
            xmlWriter.WriteAttributeString("Name", _nc.Name);
            xmlWriter.WriteAttributeString("Id", _nc.Id.ToString());

            if (_alChildNodes.Count == 0)
            {
                // The Prefix attribute is written only on leaves, matching the editable cells.
                xmlWriter.WriteAttributeString("Prefix", _nc.Prefix);
            }   

            _nc.WriteXml(xmlWriter);
            foreach (NamingNode node in _alChildNodes)
            {
                node.WriteXml(xmlWriter);
            }
            xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Raise changed event for a naming node and its child nodes.
        /// </summary>
        public void RaiseChanged()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
        }
	}
	#endregion

	#region NamingModel
	/// <summary>
    /// A tree table model for the naming conventions
	/// </summary>
	class NamingModel : AbstractTreeTableModel
	{
		/// the tree table view showing this model
		TreeTableView m_treeTableView;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="treeTableView"></param>
		public NamingModel(TreeTableView treeTableView)
		{
			m_treeTableView = treeTableView;

			// Set naming type column
			UnderlyingModel.AddColumn(Strings.Names, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// Set naming prefix column
			UnderlyingModel.AddColumn(Strings.Prefix, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

        #region Public methods
        /// <summary>
        /// Refill all nodes in naming convention model.
        /// </summary>
        /// <param name="alNamingConventions"></param>
        /// <param name="root"></param>
		public void Refill(List<INamingConvention> alNamingConventions, NamingNode root)
		{
			// Unlike the rule model, root itself is never shown; its children become the top
			// nodes, and the first of them is selected with its name column focused.
			m_treeTableView.BeginUpdate();
			try
			{
				UnderlyingModel.ClearRootNodes();

				root.Refill(this, alNamingConventions);
				bool bFirst = true;
				foreach (NamingNode node in root.ChildList)
				{
					UnderlyingModel.AddRootNode(node);
					if (bFirst)
					{
						TreeTableViewNode viewNode = m_treeTableView.GetViewNode(node);
						viewNode.Selected = true;
						viewNode.Focus(0);
						bFirst = false;
					}
				}

				m_treeTableView.ExpandAll();

				int iWidth = m_treeTableView.Width;
				// Columns get four fifths and one fifth of the width, rounded down by the integer
				// division.
				m_treeTableView.Columns[0].Width = iWidth / 5 * 4;
				m_treeTableView.Columns[1].Width = iWidth / 5;
			}
			finally
			{
				m_treeTableView.EndUpdate();
			}
        }

        /// <summary>
        /// Save explicit prefixes in options.
        /// </summary>
        /// <param name="key"></param>
        public void Save(IOptionKey key)
        {
            // go over the root nodes
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as NamingNode).Save(key);
            }
        }

        /// <summary>
        /// Print explicit prefixes to a list of string.
        /// </summary>
        /// <param name="stlLines"></param>
        public void Print(List<string> stlLines)
        {
            // Starts the section with an empty line and a heading, then one line for each leaf
            // convention.
            stlLines.Add(System.Environment.NewLine);

            //Add text "Naming Convention"
            stlLines.Add(Strings.NamingConventions + ":");
            //Add naming conventions
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as NamingNode).Print(stlLines);
            }
        }
        /// <summary>
        /// Print explicit prefixes into xml.
        /// </summary>
        /// <param name="xmlWriter"></param>
        public void WriteXml(XmlTextWriter xmlWriter)
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                (Sentinel.GetChild(i) as NamingNode).WriteXml(xmlWriter);
            }            
        }
        #endregion
	}    
	#endregion
}
