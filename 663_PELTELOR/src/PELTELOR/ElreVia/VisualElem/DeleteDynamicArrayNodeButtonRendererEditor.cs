/*
 * Shows an icon-and-label button in a property-view cell and, when it is activated, removes one
 * dynamic array element. The abstract base draws and sizes the button and builds the edit panel.
 * Its BeginEdit stores the node value, then calls the subclass's Execute at once. The delete
 * editor reads the element index from the node path. It shifts each later element's stored member
 * values down one index, removes the last element's values and the array child, and rebuilds the
 * caller's property tree. The factory hands out one shared instance for every guid.
 */
using PELTELOR.ElreVia.PropertyView;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    internal abstract class AbstractDynamicArrayNodeButtonRendererEditor : IPropertyViewRenderer, IPropertyViewEditor3
    {
        #region const fields

        /// <summary>
        /// Padding added to the text and icon widths in DeriveWidth.
        /// </summary>
        private const int TOTAL_MARGIN = 10;

        #endregion const fields

        #region fields

        private Icon _icon;
        private string _sLabel;
        private GenericVisualElem _caller; // if null, hierarchical update is not done!
        /// <summary>
        /// Node value captured by the most recent BeginEdit. TypeNode and AcceptEdit read it, and
        /// it stays set after editing ends.
        /// </summary>
        private object _oldValue;

        #endregion fields

        internal AbstractDynamicArrayNodeButtonRendererEditor(GenericVisualElem caller)
        {
            _caller = caller;
            // GetButtonTitleKey and GetIcon are called from the base constructor, before the
            // subclass constructor body runs, so overrides must not depend on fields set in that
            // body.
            _sLabel = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.VisualElem.Strings), GetButtonTitleKey());
            _icon = GetIcon();
        }

        #region abstract methods

        protected abstract string GetButtonTitleKey();

        protected abstract Icon GetIcon();

        protected abstract void Execute();

        #endregion abstract methods

        #region properties

        protected GenericVisualElem Caller
        {
            get { return _caller; }
        }

        protected ITypeNode TypeNode
        {
            get
            {
                // Null when nothing has been captured yet or when the captured value is not an
                // ITypeNode.
                ITypeNode node = null;
                if (_oldValue != null && _oldValue is ITypeNode)
                {
                    node = (ITypeNode)_oldValue;
                }
                return node;
            }
        }

        #endregion properties

        #region helper methods

        protected void UpdatePropertyTree()
        {
            // Invalidates and then recreates the caller's property tree, in that order; nothing
            // happens when there is no caller.
            if (_caller != null)
            {
                _caller.InvalidateDescriptionTree();
                _caller.CreatePropertyTree();
            }
        }

        #endregion helper methods

        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Paints a button of the preferred width, capped at the cell width, centred in the
            // cell and inset one pixel vertically. It then draws the icon at the button's left
            // edge and the label after it.
            Rectangle r = nodeDescription.Bounds;
            Pen p = new Pen(Color.Black);
            int w = Math.Min(DeriveWidth(nodeDescription, g), nodeDescription.Bounds.Width);

            Rectangle bR = new Rectangle();
            bR.Height = r.Height - 2;
            bR.Width = w;
            bR.X = r.Left + (r.Width - w) / 2;
            bR.Y = r.Top + 1;
            ControlPaint.DrawButton(g, bR, ButtonState.Normal);

            Rectangle iR = new Rectangle();
            iR.X = bR.X;
            iR.Y = bR.Y;
            iR.Height = bR.Height;

            if (_icon != null)
            {
                iR.Width = _icon.Width;
                g.DrawIcon(_icon, iR);
            }

            // The label starts 5 pixels after the icon, and the width shrinks only by the icon
            // width. With a 16-pixel icon and a button at X=20 of width 80, the text box is at
            // X=41 with width 64. Without an icon iR.Width stays 0, so the offset is 5 and the
            // width stays 80.
            int offset = iR.Width + 5;
            bR.X = bR.X + offset;
            bR.Width = bR.Width - (offset - 5);

            Brush b = new SolidBrush(Color.Black);
            g.DrawString(_sLabel, nodeDescription.Font, b, bR);
        }

        private int DeriveWidth(IPropertyViewNodeDescription nodeDescription, Graphics g)
        {
            // For example, 40-pixel text, a 16-pixel icon and the 10-pixel margin give a width of
            // 66.
            return DeriveExactTextWidth(nodeDescription, g) + (_icon == null ? 0 : _icon.Width) + TOTAL_MARGIN;
        }

        private int DeriveExactTextWidth(IPropertyViewNodeDescription nodeDescription, Graphics g)
        {
            // Uses MeasureString's default format with no width limit and rounds the result up to
            // whole pixels.
            return (int)Math.Ceiling(g.MeasureString(_sLabel, nodeDescription.Font).Width);
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Unlike the drawn button, the whole cell counts as editable.
            return nodeDescription.Bounds;
        }


        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return DeriveWidth(nodeDescription, g);
        }

        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // Returns the label whatever the node value is.
            return _sLabel;
        }

        #endregion

        #region IPropertyViewEditor2 Members

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
            // display a panel containing a button
            object value = nodeDescription.Value;
            // Recorded before anything else, because Execute, called at the end, reads it through
            // TypeNode, and AcceptEdit reads it later. Setting bEditComplete and running Execute
            // at once makes starting the edit the button press itself.
            _oldValue = value;

            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            panel.GotFocus += new EventHandler(OnPanelGotFocus);

            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = _sLabel;
            button.Size = panel.Bounds.Size;
            button.Location = new Point(panel.Bounds.Width / 2 - button.Size.Width / 2, 0);
            button.Font = nodeDescription.Font;

            if (_icon != null)
            {
                // With an icon, the button shows a bitmap copy of it at its top-left corner.
                button.Image = _icon.ToBitmap();
                button.ImageAlign = ContentAlignment.TopLeft;
            }

            panel.Tag = value;
            button.Tag = panel;

            panel.Controls.Add(button);

            bEditComplete = true;

            Execute();

            return panel;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return true;
        }

        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            Button button = ((Panel)sender).Controls[0] as Button;
            if (button != null) {
                button.Focus();
            }
        }

        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // The tree may have been rebuilt, so the old node is looked up again by CRC id in the
            // caller's current description tree and the fresh instance is returned. Without a
            // match, a caller or a type node, the old value is returned unchanged.
            ITypeNode oldNode = _oldValue as ITypeNode;
            if (oldNode != null && _caller != null)
            {
                FindNodeByIdVisitor visitor = new FindNodeByIdVisitor(oldNode.CRCIdNumber);
                _caller.DescriptionTree.Accept(visitor);
                if (visitor.ResultNode != null)
                {
                    return visitor.ResultNode;
                }
            }
            return _oldValue;
        }

        #endregion

        #region IPropertyViewEditor3 Members

        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            Execute();
            return null;	
        }

        public bool IsTextEditable(Control control)
        {
            return false;
        }

        public String ConvertToString(Control control)
        {
            return _sLabel;
        }

        public void ConvertFromString(String stText, Control control)
        {
        }

        #endregion

        public void SetPositionOffset(long lPositionOffset, Control control)
        {
        }

        public long GetPositionOffset(Control control)
        {
            return -1;
        }

        #region inner class definitions

        /// <summary>
        /// Searches depth-first for a node whose CRCIdNumber equals the given id; ResultNode stays
        /// null when no node matches.
        /// </summary>
        private class FindNodeByIdVisitor : ITypeNodeVisitor
        {
            private long _id;
            private ITypeNode _result;

            internal FindNodeByIdVisitor(long id)
            {
                _id = id;
            }

            internal ITypeNode ResultNode
            {
                get { return _result; }
            }

            private void visitBase(ITypeNode node)
            {
                // Once a match is set, further visits return at once and remaining children are
                // skipped. A node is checked before its children, so the first match in pre-order
                // wins.
                if (_result == null)
                {
                    if (node.CRCIdNumber == _id)
                    {
                        _result = node;
                    }
                    else
                    {
                        for (int i = 0; i < node.ChildCount; i++)
                        {
                            if (_result == null)
                            {
                                // Recursion goes through Accept, so each child dispatches to its
                                // visit overload, and every overload just calls visitBase.
                                node.GetChild(i).Accept(this);
                            }
                        }
                    }
                }
            }

            #region implementation interface ITypeNodeVisitor

            public void visit(IStructuredTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IArrayTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IPointerTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IBasicTypeNode node)
            {
                visitBase(node);
            }

            public void visit(IDynamicArrayNode node)
            {
                visitBase(node);
            }

            public void visit(IVisualizationNode node)
            {
                visitBase(node);
            }

            #endregion implementation interface ITypeNodeVisitor
        }

        #endregion inner class definitions
    }

    internal sealed class DeleteDynamicArrayNodeButtonRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        private DeleteDynamicArrayNodeButtonRendererEditor _rendererEditor;

        /// <summary>
        /// Builds one delete renderer-editor for the given caller and member id; both factory
        /// methods return that instance for every guid.
        /// </summary>
        internal DeleteDynamicArrayNodeButtonRendererEditorFactory(GenericVisualElem caller, long lMemberId)
        {
            _rendererEditor = new DeleteDynamicArrayNodeButtonRendererEditor(caller, lMemberId);
        }

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _rendererEditor;
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _rendererEditor;
        }
    }

    internal sealed class DeleteDynamicArrayNodeButtonRendererEditor : AbstractDynamicArrayNodeButtonRendererEditor
    {
        /// <summary>
        /// Loaded once for the type and shared by all instances; GetIcon returns it.
        /// </summary>
        private static Icon _iconDelete = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InsertDynamicArrayNodeButtonRendererEditor), "PELTELOR.ElreVia.VisualElem.Resources.DeleteDynamicArrayNode.ico");

        /// <summary>
        /// Id of the member whose value holds the current type node; Execute reads the member again
        /// to get the newest value.
        /// </summary>
        private long _lMemberId;

        internal DeleteDynamicArrayNodeButtonRendererEditor(GenericVisualElem caller, long lMemberId)
            : base(caller)
        {
            _lMemberId = lMemberId;
        }

        protected override string GetButtonTitleKey()
        {
            return "DeleteDynamicArrayNode_Title";
        }

        protected override Icon GetIcon()
        {
            return _iconDelete;            
        }

        protected override void Execute()
        {
            // Starts from the node captured in BeginEdit and uses its path only to find the
            // element index. Any failed check on the way leaves everything unchanged.
            ITypeNode ParentNode = this.TypeNode;
            if (ParentNode != null)
            {
                string stPath = ParentNode.CompletePath;

                // The path must contain a bracket and end with one; the index is taken from the
                // last bracket pair, and a non-numeric index leaves -1, so nothing is deleted.
                if (stPath.IndexOf("[") >= 0 && stPath.EndsWith("]"))
                {
                    int iIndex = -1;
                    int start = stPath.LastIndexOf("[");
                    if (start >= 0)
                    {
                        // Searches for the first ] at or after the last [. The path ends with ],
                        // so such a ] exists.
                        int end = stPath.IndexOf("]", start);
                        // For "a[12]", start is 1 and end is 4, which gives "12". Empty brackets
                        // skip parsing and leave the index at -1.
                        string szIndex = stPath.Substring(start + 1, end - start - 1);
                        if (!string.IsNullOrEmpty(szIndex))
                        {
                            try
                            {
                                // Non-numeric text falls into the catch and leaves -1. A signed
                                // value such as "-3" parses but fails the 0 <= check below.
                                iIndex = int.Parse(szIndex);
                            }
                            catch (System.FormatException)
                            {
                                iIndex = -1;
                            }
                        }
                    }

                    if (0 <= iIndex)
                    {
                        // get the type node with the most current value
                        IVisualElemMember member = Caller.GetVisualElemMember(_lMemberId, "", false, null);
                        // Falls back to the node captured in BeginEdit when the member is missing
                        // or its value is not a type node.
                        if (member != null && member.Value != null && member.Value is ITypeNode)
                        {
                            ParentNode = (ITypeNode)member.Value;
                        }

                        // was the TypeNode set to something useful??
                        if (ParentNode != null && ParentNode.ChildCount > 1)
                        {
                            ITypeNode child = ParentNode.GetChild(0);
                            ITypeNode childName = ParentNode.GetChild(1);

                            // Only proceeds when child 0 of the node is a dynamic array.
                            if (child is IDynamicArrayNode)
                            {
                                IDynamicArrayNode dynamicArrayNode = (IDynamicArrayNode)child;
                                int iChildCount = dynamicArrayNode.ChildCount;
                                // The cast requires the concrete DynamicArrayNode type. The
                                // template's Parent is set to the array before its subtree is
                                // walked for paths under the array's prefix.
                                ITypeNode childTemplate = ((DynamicArrayNode)dynamicArrayNode).ChildTemplate;
                                childTemplate.Parent = dynamicArrayNode;
                                
                                string stDynArrayNodePrefix = dynamicArrayNode.CompletePath;

                                // Shifts every later element down one index. With 5 children and
                                // index 2, values move from 3 to 2 and from 4 to 3, and then index
                                // 4's values are removed. When the deleted element is the last
                                // one, the loop does not run.
                                for (int i = iIndex; i < iChildCount - 1; i++)
                                {
                                    // copy config from i + 1 to i
                                    CopyConfiguration(childTemplate, stDynArrayNodePrefix, i + 1, i);
                                }
                                // last element should be deleted
                                DeleteExistingConfiguration(childTemplate, stDynArrayNodePrefix, iChildCount - 1);
                                // remove from member
                                dynamicArrayNode.RemoveChild(iIndex);
                                // Rebuilt because both the member values and the array's children
                                // have changed.
                                UpdatePropertyTree();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the marker string rather than a node, so the base lookup by CRC id is not used
        /// after a deletion.
        /// </summary>
        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // GUID denotes, that UpdateTree in VisualElemEditContext should be done
            // unfortunately we cannot INT this cause we dont know what feature we are looking at.
            // this should maybe have some other means (maybe supported by propertyview), e.g. a 
            // RAISEPROPERTIESCHANGED only (that's it!)
            return "UGLYHACK_RaisePropertiesChanged_{6490893A-F058-4F9C-93A6-179A743A27E5}";
        }

        private void CopyConfiguration(ITypeNode childTemplate, string stDynArrayNodePrefix, int iFromIndex, int iToIndex)
        {
            // Reads the source element's values into target-index paths first, then clears the
            // members at the target index, then writes. Reading first keeps the values safe from
            // the deletion step.
            TypeNodeConfiguration currentConfiguration = new TypeNodeConfiguration(); // Path -> Value
            ReadConfiguration(currentConfiguration, childTemplate, stDynArrayNodePrefix, iFromIndex, iToIndex);
            DeleteExistingConfiguration(childTemplate, stDynArrayNodePrefix, iToIndex);
            WriteConfiguration(currentConfiguration);
        }

        private void DeleteExistingConfiguration(ITypeNode childTemplate, string stDynArrayNodePrefix, int iIndex)
        {
            // read configuration
            TypeNodeConfiguration currentConfiguration = new TypeNodeConfiguration(); // Path -> Value
            // Reading with the same index as source and target lists that element's existing
            // member paths. Only members that currently have a non-null value are listed, and each
            // one found is removed from the caller.
            ReadConfiguration(currentConfiguration, childTemplate, stDynArrayNodePrefix, iIndex, iIndex);

            // delete all configured child pathes
            ICollection paths = currentConfiguration.GetPaths();
            IVisualElemMember member = null;
            foreach (object obj in paths)
            {
                if (obj is string)
                {
                    member = Caller.GetVisualElemMember((string)obj);
                    if (member != null)
                    {
                        Caller.Remove(member);
                    }
                }
            }
        }

        private void WriteConfiguration(TypeNodeConfiguration currentConfiguration)
        {
            // Asks the caller for each path's member, passing true and the value, and then sets
            // the value on the member it returns.
            ICollection paths = currentConfiguration.GetPaths();
            IVisualElemMember member = null;
            string stPath = null;
            object value = null;
            foreach (object obj in paths)
            {
                if (obj is string)
                {
                    stPath = (string)obj;
                    value = currentConfiguration.GetValue(stPath);
                    member = Caller.GetVisualElemMember(stPath, true, value);
                    if (member != null)
                    {
                        member.Value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the template subtree depth-first. For each node under the array prefix, it builds
        /// a path pattern with a {0} index slot. If the member at the source-index path has a
        /// value, it records that value under the target-index path.
        /// </summary>
        private void ReadConfiguration(TypeNodeConfiguration configuration, ITypeNode typeNode, string stDynArrayNodePrefix, int iFromIndex, int iToIndex)
        {
            string aktPath = typeNode.CompletePath;
            if (aktPath.StartsWith(stDynArrayNodePrefix)) // use only TypeNodes with correct Prefix
            {
                // store configuration for this TypeNode from key "stPath" + FromIndex to data "stPath" + iToIndex
                StringBuilder sb = new StringBuilder();
                // With prefix "A.arr" and node path "A.arr.val", Substring(6) is "val", so the
                // pattern is "A.arr.[{0}]val" and source index 3 reads "A.arr.[3]val".
                sb.Append(stDynArrayNodePrefix).Append(".[{0}]");
                sb.Append(aktPath.Substring(stDynArrayNodePrefix.Length + 1));
                string sGeneralPath = sb.ToString();

                string keyPath = string.Format(sGeneralPath, iFromIndex);
                IVisualElemMember member = Caller.GetVisualElemMember(keyPath);
                // Members without a value are skipped, so they are neither copied nor deleted.
                if (member != null && member.Value != null)
                {
                    string targetPath = string.Format(sGeneralPath, iToIndex);
                    configuration.AddConfigurationItem(targetPath, member.Value);
                }
            }

            // read each child
            if (typeNode.ChildCount > 0)
            {
                for (int i = 0; i < typeNode.ChildCount; i++)
                {
                    ReadConfiguration(configuration, typeNode.GetChild(i), stDynArrayNodePrefix, iFromIndex, iToIndex);
                }
            }
        }

        #region helper class TypeNodeConfiguration

        /// <summary>
        /// Maps target path to value. The first value added for a path wins and later duplicates
        /// are ignored. Hashtable key order is unspecified, so writes and removals follow no set
        /// order.
        /// </summary>
        private class TypeNodeConfiguration
        {
            private Hashtable _configuration = new Hashtable();

            internal void AddConfigurationItem(string stPath, object value)
            {
                if (!_configuration.ContainsKey(stPath))
                {
                    _configuration.Add(stPath, value);
                }
            }

            internal ICollection GetPaths()
            {
                // Returns the table's live key collection.
                return _configuration.Keys;
            } 

            internal object GetValue(string stPath)
            {
                return _configuration[stPath];
            }
        }

        #endregion helper class TypeNodeConfiguration
    }
}
