/*
 * Builds the tree-table model that lists the objects of an IPLCopenXMLFile for import. Refill with
 * a selection shows only the objects that accept the selected object as parent, as checkable nodes
 * with conflict detection; parameterless Refill shows every object without check boxes. Each node
 * mirrors its import object's child hierarchy, and check changes spread to children and ancestors.
 * The renderer draws a check box, an icon and the name. The drop-down editor writes
 * ConflictResolution straight into the import object. After the user edits, GetCheckedObjects
 * collects the chosen objects.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PLCopenXML.Properties;

namespace PELTELOR.ElreVia.PLCopenXML
{
    class PLCopenXMLImportObjectsModel : AbstractTreeTableModel
    {
        internal const int COLUMN_ITEM = 0;
        internal const int COLUMN_CONFLICT_RESOLUTION = 1;
        internal IPLCopenXMLFile File;

        /// <summary>
        /// Filled on the first GetAllObjectTypes call and never reset, including by later Refill
        /// calls.
        /// </summary>
        IEnumerable<string> _allObjectTypes;
        
        /// <summary>
        /// Without conflict resolving only column 0 exists, so COLUMN_CONFLICT_RESOLUTION does not
        /// address a real column.
        /// </summary>
        internal PLCopenXMLImportObjectsModel(IPLCopenXMLFile file, bool supportConflictResolving)
        {
            this.File = file;
            
            this.UnderlyingModel.AddColumn(Resources.Column_Header_InsertableItem, HorizontalAlignment.Left, PLCopenXMLObjectNodeRenderer.Singleton, PLCopenXMLObjectNodeEditor.Singleton, false);
            if(supportConflictResolving)
                this.UnderlyingModel.AddColumn(Resources.Column_Header_ConflictResolution, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new ConflictResolutionDropDownTreeTableViewEditor(), true);
        }
        
        internal void Refill(ISVNode[] selectedSVNodes)
        {
            UnderlyingModel.ClearRootNodes();

            // With more than one node selected the model is left empty. With none, the target is
            // null and each object is asked whether it accepts a null parent.
            if (selectedSVNodes != null && selectedSVNodes.Length > 1) return;
            // Folders cannot be targets, so the walk climbs to the nearest non-folder ancestor, or
            // to null if there is none.
            ISVNode svNode = selectedSVNodes != null && selectedSVNodes.Length > 0 ? selectedSVNodes[0] : null;
            while(svNode != null && svNode.IsFolder) svNode = svNode.Parent;

            IMetaObject obj = svNode != null ? svNode.GetObjectToRead() : null;
            IObject iObject = obj != null ? obj.Object : null;
            InsertInsertableObjects(iObject, this.File.Objects);

            // Sorts the whole tree with the node comparer, which compares the underlying import
            // objects.
            this.Sort(null, true, Comparer.SINGLETON);
        }
        
        internal void Refill()
        {
            UnderlyingModel.ClearRootNodes();

            // These nodes are not checkable, but _bChecked starts true, so GetCheckedObjects on
            // this model returns every object.
            InsertAllObjects(this.File.Objects);

            this.Sort(null, true, Comparer.SINGLETON);
        }

        /// <summary>
        /// Every element is cast to AbstractPLCopenXMLImportObject; any other
        /// IPLCopenXMLImportObject would throw InvalidCastException.
        /// </summary>
        private void InsertAllObjects(IEnumerable<IPLCopenXMLImportObject> objects)
        {
            if (objects != null)
                foreach (AbstractPLCopenXMLImportObject obj in objects)
                    UnderlyingModel.AddRootNode(new PLCopenXMLImportObjectNode(obj, this, false, false));
        }

        private void InsertInsertableObjects(IObject selectedObject, IEnumerable<IPLCopenXMLImportObject> objects)
        {
            if (objects != null)
                foreach (AbstractPLCopenXMLImportObject obj in objects)
                {
                    // A failure in AcceptsParentObject, in conflict checking or in node
                    // construction drops only that object from the list.
                    try
                    {
                        if (obj.AcceptsParentObject(selectedObject))
                            UnderlyingModel.AddRootNode(new PLCopenXMLImportObjectNode(obj, this, true, CheckForConflicts(obj, selectedObject)));
                    }
                    catch { }
                }
        }

        /// <summary>
        /// An object counts as conflicting when asking for a unique name in its namespace returns a
        /// name different from its own. Objects without a namespace, and any exception, give false.
        /// </summary>
        private bool CheckForConflicts(AbstractPLCopenXMLImportObject importObject, IObject selectedObject)
        {
            bool result = false;
            try
            {
                Guid ns;
                if (importObject.TryToGetNamespace(out ns))
                {
                    // With no selected object, the primary project and an empty parent Guid are
                    // used as the scope.
                    Guid parentGuid = Guid.Empty;
                    int projHandle = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;

                    if (selectedObject != null && selectedObject.MetaObject != null)
                    {
                        projHandle = selectedObject.MetaObject.ProjectHandle;
                        parentGuid = selectedObject.MetaObject.ObjectGuid;
                    }
                    Guid guid;
                    string name = APEnvironment.ObjectMgr.GetUniqueName(projHandle, parentGuid, ns, importObject.Name, out guid);
                    // Example: if an object named "Main" comes back as any other name, the name is
                    // treated as taken and the node gets a conflict-resolution cell.
                    result = (name != importObject.Name);
                }
            }
            catch
            {
            }
            return result;
        }
        
        internal ICollection<IPLCopenXMLImportObject> GetCheckedObjects()
        {
            // Used as a set: keys remove duplicates and the null values carry nothing.
            LDictionary<IPLCopenXMLImportObject, object> dict = new LDictionary<IPLCopenXMLImportObject, object>();
            CollectCheckedObjects(dict, this.UnderlyingModel.Sentinel);
            return dict.Keys;
        }

        void CollectCheckedObjects(IDictionary<IPLCopenXMLImportObject, object> dict, ITreeTableNode node)
        {
            // Depth-first over the whole tree; a checked child is collected even when its parent
            // is not.
            for (int i = 0; i < node.ChildCount; i++)
            {
                PLCopenXMLImportObjectNode objNode = node.GetChild(i) as PLCopenXMLImportObjectNode;
                if (objNode != null && objNode.Checked)
                    dict[(IPLCopenXMLImportObject)objNode.Object] = null;
                
                CollectCheckedObjects(dict, objNode);
            }
        }

        internal IEnumerable<string> GetAllObjectTypes()
        {
            if (_allObjectTypes == null)
            {
                // SortedSet removes duplicate type names and returns them in sorted order.
                SortedSet<string> dict = new SortedSet<string>();
                CollectAllObjectTypes(dict, this.UnderlyingModel.Sentinel);
                _allObjectTypes = dict;

            }
            return _allObjectTypes;
        }

        void CollectAllObjectTypes(ISet<string> dict, ITreeTableNode node)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                PLCopenXMLImportObjectNode objNode = node.GetChild(i) as PLCopenXMLImportObjectNode;
                if (objNode != null && objNode.Object != null && objNode.Object.TypeDisplayName != null)
                    dict.Add(objNode.Object.TypeDisplayName);

                CollectAllObjectTypes(dict, objNode);
            }
        }

        /// <summary>
        /// A null type means every node. Matching nodes go through Checked, so their whole subtrees
        /// follow, and a true value also checks their ancestors, whatever type those have.
        /// </summary>
        internal void SetCheck(string stObjectType, bool bCheck)
        {
            SetCheck(this.UnderlyingModel.Sentinel, stObjectType, bCheck);
        }

        void SetCheck(ITreeTableNode node, string stObjectType, bool bCheck)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                PLCopenXMLImportObjectNode objNode = node.GetChild(i) as PLCopenXMLImportObjectNode;
                if (objNode != null && (stObjectType == null || objNode.Object.TypeDisplayName == stObjectType))
                    objNode.Checked = bCheck;

                SetCheck(objNode, stObjectType, bCheck);
            }
        }

        /// <summary>
        /// Only top-level nodes are visited, matching the rule that only top-level conflicting
        /// nodes show and edit a resolution; a change event is raised for each updated node.
        /// </summary>
        internal void SetConflictResolution(ConflictResolve conflictResolve)
        {
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                PLCopenXMLImportObjectNode objNode = Sentinel.GetChild(i) as PLCopenXMLImportObjectNode;
                if (objNode != null && objNode.Object != null && objNode.IsConflicting)
                {
                    objNode.Object.ConflictResolution = conflictResolve;
                    RaiseChanged(new TreeTableModelEventArgs(null, -1, objNode));
                }
            }
        }


        /// <summary>
        /// Adapts node comparison to the non-generic IComparer used by Sort; non-node items throw
        /// InvalidCastException.
        /// </summary>
        private class Comparer : IComparer
        {
            internal readonly static PLCopenXMLImportObjectsModel.Comparer SINGLETON = new PLCopenXMLImportObjectsModel.Comparer();

            public int Compare(object x, object y)
            {
                PLCopenXMLImportObjectNode node1 = (PLCopenXMLImportObjectNode)x;
                PLCopenXMLImportObjectNode node2 = (PLCopenXMLImportObjectNode)y;
                return node1.CompareTo(node2);
            }
        }
    }

    /// <summary>
    /// A tree node wrapping one import object. Root nodes come from the internal constructor; child
    /// nodes come from the private one and are never conflicting.
    /// </summary>
    class PLCopenXMLImportObjectNode : ITreeTableNode, IComparable
    {
        internal PLCopenXMLImportObjectNode(AbstractPLCopenXMLImportObject obj, PLCopenXMLImportObjectsModel model, bool checkable, bool isConflicting)
            : this(obj, null, model, checkable)
        {
            IsConflicting = isConflicting;
            if (IsConflicting)
            {
                // Conflicting roots default to Copy, so an untouched conflict is imported under a
                // new name instead of replacing or being skipped.
                _object.ConflictResolution = ConflictResolve.Copy;
            }
        }

        internal AbstractPLCopenXMLImportObject Object
        {
            get { return this._object; }
        }

        internal bool IsConflicting
        {
            get; private set;
        }

    #region private things

        /// <summary>
        /// Builds the whole subtree at once, passing checkable down, and converts the object's icon
        /// to a bitmap once per node.
        /// </summary>
        private PLCopenXMLImportObjectNode(AbstractPLCopenXMLImportObject obj, PLCopenXMLImportObjectNode parentNode, PLCopenXMLImportObjectsModel model, bool checkable)
        {
            _object = obj;
            _parentNode = parentNode;
            _model = model;
            _checkable = checkable;
            _image = Bitmap.FromHicon(obj.Icon.Handle);

            if (obj.Children != null)
                foreach (AbstractPLCopenXMLImportObject subObj in obj.Children)
                    _childNodes.Add(new PLCopenXMLImportObjectNode(subObj, this, _model, checkable));
        }

        public int ChildCount
        {
            get { return _childNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Returns -1 for foreign node types as well as for nodes that are not children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            if (node is PLCopenXMLImportObjectNode)
                return _childNodes.IndexOf((PLCopenXMLImportObjectNode)node);
            else
                return -1;
        }

        /// <summary>
        /// The item column returns a new data snapshot on every call, so later Checked changes show
        /// only after a change event causes a re-read.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                // The conflict column gives text only for top-level conflicting nodes, using the
                // enum value as an index into the drop-down strings.
                case PLCopenXMLImportObjectsModel.COLUMN_ITEM:
                    return new PLCopenXMLObjectNodeData(_image, _object.Name, _bChecked, _checkable);
                case PLCopenXMLImportObjectsModel.COLUMN_CONFLICT_RESOLUTION:
                    //return human readable conflict resolution on toplevel nodes
                    if (this.Parent == null && IsConflicting)
                        return ConflictResolutionDropDownTreeTableViewEditor.GetHumanReadableConflictResolution(_object.ConflictResolution.Value);
                    else
                        return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return _childNodes.Count > 0; }
        }

        /// <summary>
        /// Only the conflict cell of a conflicting root is editable; the item column never is.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            //only nodes on top level are editable for conflict resolution
            if (this.Parent == null && IsConflicting && nColumnIndex == PLCopenXMLImportObjectsModel.COLUMN_CONFLICT_RESOLUTION)
                return true;

            return false;
        }

        public ITreeTableNode Parent
        {
            get { return _parentNode; }
        }

        /// <summary>
        /// The value is the combo index from
        /// ConflictResolutionDropDownTreeTableViewEditor.AcceptEdit, cast back to ConflictResolve,
        /// so list order must match the enum's numeric order.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == PLCopenXMLImportObjectsModel.COLUMN_CONFLICT_RESOLUTION)
            {
                _object.ConflictResolution = (ConflictResolve)value;
                _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
            }
            else
                throw new InvalidOperationException("This node is read-only.");
        }


        /// <summary>
        /// Swaps only the node list; the import object's Children stays in its old order.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PLCopenXMLImportObjectNode tmp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = tmp;
        }

        public int CompareTo(object obj)
        {
            return this._object.CompareTo(((PLCopenXMLImportObjectNode)obj)._object);
        }

        /// <summary>
        /// Example for A &gt; B &gt; C: checking C checks B and A but not A's other children;
        /// unchecking A unchecks B and C. Unchecking never clears ancestors.
        /// </summary>
        public bool Checked
        {
            get
            {
                return _bChecked;
            }
            set
            {
                this.SetCheckedNonRecursive(value);

                for (int i = 0; i < this.ChildCount; i++)
                    ((PLCopenXMLImportObjectNode)this.GetChild(i)).Checked = value;

                if(value)
                {
                    for (PLCopenXMLImportObjectNode node = _parentNode; node != null; node = node._parentNode)
                        node.SetCheckedNonRecursive(true);
                }
            }
        }

        /// <summary>
        /// The change event fires only on a real change, but a configuration object's
        /// MarkedForImport is written on every call.
        /// </summary>
        public void SetCheckedNonRecursive(bool bChecked)
        {
            if (bChecked != _bChecked)
            {
                _bChecked = bChecked;
                _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
            }
            if (this.Object is ConfigurationPLCopenXMLImportObject)
                ((ConfigurationPLCopenXMLImportObject)(this.Object)).MarkedForImport = bChecked;
        }

        private AbstractPLCopenXMLImportObject _object;
        private LList<PLCopenXMLImportObjectNode> _childNodes = new LList<PLCopenXMLImportObjectNode>();
        private PLCopenXMLImportObjectNode _parentNode;
        private PLCopenXMLImportObjectsModel _model;
        /// <summary>
        /// Nodes start checked, so every listed object is selected for import until the user
        /// unchecks it.
        /// </summary>
        private bool _bChecked = true;
        private bool _checkable;
        private Image _image;
    #endregion
    }

    /// <summary>
    /// Draws an optional check box, the node icon and the name in one cell, and reports the
    /// matching width and text-only edit area.
    /// </summary>
    class PLCopenXMLObjectNodeRenderer : ITreeTableViewRenderer
    {
        public static readonly PLCopenXMLObjectNodeRenderer Singleton = new PLCopenXMLObjectNodeRenderer();

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            PLCopenXMLObjectNodeData data = node.CellValues[nColumnIndex] as PLCopenXMLObjectNodeData;

            // Example: a 16-pixel icon, 80-pixel text and a 13-pixel check image give 16 + 4 + 80
            // + 13 = 113.
            int nWidth = data.Image.Width + 4;
            nWidth += (int)(g.MeasureString(data.Text, view.Font, -1, STRING_FORMAT).Width);

            if (data.Checkable)
            {
                nWidth += IMAGE_CHECKED.Width;
            }

            return nWidth;
        }

        /// <summary>
        /// The edit area skips the icon plus a 4-pixel gap and the check image, so editing covers
        /// only the text.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            PLCopenXMLObjectNodeData data = node.CellValues[nColumnIndex] as PLCopenXMLObjectNodeData;
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
            bounds.X += data.Image.Width + 4;
            bounds.Width -= data.Image.Width + 4;

            if (data.Checkable)
            {
                bounds.X += IMAGE_CHECKED.Width;
                bounds.Width -= IMAGE_CHECKED.Width;
            }

            return bounds;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            PLCopenXMLObjectNodeData data = node.CellValues[nColumnIndex] as PLCopenXMLObjectNodeData;

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);

            if (data != null)
            {
                if (data.Checkable)
                {
                    // Centers the check image vertically: a 20-pixel cell and a 16-pixel image
                    // give a 2-pixel top offset.
                    Rectangle rectangle1 = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - IMAGE_CHECKED.Height) / 2, IMAGE_CHECKED.Width, IMAGE_CHECKED.Height);
                    g.DrawImageUnscaled((data.Checked ? IMAGE_CHECKED : IMAGE_UNCHECKED), rectangle1);

                    bounds.X += IMAGE_CHECKED.Width;
                    bounds.Width -= IMAGE_CHECKED.Width;
                }
                
                Rectangle rectangle2 = new Rectangle(bounds.Left, bounds.Top + (bounds.Height - data.Image.Height) / 2, data.Image.Width, data.Image.Height);
                g.DrawImage(data.Image, rectangle2);

                // The text starts 6 pixels after the icon, while GetPreferredWidth and
                // GetEditableArea count only 4.
                bounds.X += data.Image.Width + 6;
                bounds.Width -= data.Image.Width + 6;

                using (Brush brush = new SolidBrush(view.ForeColor))
                {
                    g.DrawString(data.Text, view.Font, brush, bounds, STRING_FORMAT);
                }
            }
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            PLCopenXMLObjectNodeData data = node.CellValues[nColumnIndex] as PLCopenXMLObjectNodeData;

            if (data == null)
                return string.Empty;
            else
                return data.Text;
        }

        private readonly static StringFormat STRING_FORMAT;
        private readonly static Image IMAGE_CHECKED;
        private readonly static Image IMAGE_UNCHECKED;

        /// <summary>
        /// Shared single-line format: centered vertically, no hotkey underlines, and an ellipsis
        /// when the text is clipped.
        /// </summary>
        static PLCopenXMLObjectNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

            IMAGE_CHECKED = Resources.Checked;
            IMAGE_UNCHECKED = Resources.Unchecked;
        }
        
    }


    /// <summary>
    /// Text editing for the item column that keeps the image and check flags of the edited cell.
    /// </summary>
    internal class PLCopenXMLObjectNodeEditor : TextBoxTreeTableViewEditor
    {
        public static readonly PLCopenXMLObjectNodeEditor Singleton = new PLCopenXMLObjectNodeEditor();

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            PLCopenXMLObjectNodeData data = node.CellValues[nColumnIndex] as PLCopenXMLObjectNodeData;
            // The old data goes into Tag so AcceptEdit can rebuild it with only the text changed.
            Control textBox = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            textBox.Text = data.Text;
            textBox.Tag = data;
            return textBox;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            if (!(control.Tag is PLCopenXMLObjectNodeData))
                throw new ArgumentException("Control does not have a valid tag.");

            // Returns new data, since PLCopenXMLObjectNodeData has no setters.
            PLCopenXMLObjectNodeData oldData = (PLCopenXMLObjectNodeData)control.Tag;
            return new PLCopenXMLObjectNodeData(oldData.Image, control.Text, oldData.Checked, oldData.Checkable);
        }
    }

    /// <summary>
    /// Immutable cell value passed from GetValue to the renderer and editor.
    /// </summary>
    internal class PLCopenXMLObjectNodeData
    {
        private Image _image;
        private string _stText;
        private bool _bChecked;
        private bool _bCheckable;

        internal PLCopenXMLObjectNodeData(Image image, string stText, bool bChecked, bool bCheckable)
        {
            _image = image;
            _stText = stText;
            _bChecked = bChecked;
            _bCheckable = bCheckable;
        }

        internal Image Image
        {
            get { return _image; }
        }

        internal string Text
        {
            get { return _stText; }
        }

        internal bool Checked
        {
            get { return _bChecked; }
        }

        internal bool Checkable
        {
            get { return _bCheckable; }
        }
    }

    /// <summary>
    /// Edits the conflict column with a drop-down list of Replace, Copy and Skip texts.
    /// </summary>
    public class ConflictResolutionDropDownTreeTableViewEditor : ITreeTableViewEditor
    {

        private static IList<string> _conflictResolutions;
        
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // A combo yields its index, which SetValue casts to ConflictResolve; any other control
            // yields its text.
            ComboBox cb = control as ComboBox;
            if (cb != null)
                return cb.SelectedIndex;
            else
                return control.Text;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            object value = node.CellValues[nColumnIndex];
            Rectangle editableArea = node.GetBounds(nColumnIndex, CellBoundsPortion.EditableArea);

            //enlarge for easier editing
            editableArea.Height *= 4;

            // Tag stores the type of the old cell value.
            ComboBox result = new ComboBox
            {
                Parent = view,
                DropDownStyle = ComboBoxStyle.DropDownList,
                BackColor = view.BackColor,
                Bounds = editableArea,
                Font = view.Font,
                ForeColor = view.ForeColor,
                Tag = (value != null) ? value.GetType() : null
            };
            
            //fill with the possible conflict options
            PLCopenXMLImportObjectNode objNode = view.GetModelNode(node) as PLCopenXMLImportObjectNode;

            // The items come from the same list GetHumanReadableConflictResolution uses, so
            // displayed text and selection agree.
            foreach(string conflictResolution in ConflictResolutions)
            {
                result.Items.Add(conflictResolution);
            }

            // Preselects by the enum's integer value; this assumes ConflictResolution has a value,
            // which holds for conflicting roots set to Copy at construction.
            result.SelectedIndex = (int) objNode.Object.ConflictResolution.Value;
            
            return result;
        }

        /// <summary>
        /// Opens the drop-down on a single click instead of a second click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        internal static IList<string> ConflictResolutions
        {
            get {
                if(_conflictResolutions == null)
                {
                    // Built once per process from resources with the periods removed; the order
                    // Replace, Copy, Skip is what maps enum values to indices.
                    _conflictResolutions = new List<string>(new string[] { Resources.ResolveConflict_Replace.Replace(".",""), Resources.ResolveConflict_Copy.Replace(".", ""), Resources.ResolveConflict_Skip.Replace(".", "") });    
                }
                return _conflictResolutions;
            }
        }

        internal static string GetHumanReadableConflictResolution(ConflictResolve conflictResolve)
        {
            // Values beyond the list fall back to the enum member name, or to null for an
            // undefined value.
            if((int)conflictResolve < ConflictResolutions.Count)
            {
                return ConflictResolutions[(int)conflictResolve];
            } else
            {
                return Enum.GetName(typeof(ConflictResolve), conflictResolve);
            }
        }
    }
}
