/*
 * Wraps one import object as a node of the import tree table and, on construction, builds the
 * node's whole subtree from the object's Children. The view asks each node for cell values by
 * column: column 0 gives an IecXchangeObjectNodeData snapshot for the renderer and editor, column
 * 1 the conflict resolution text, and column 2 the device text. SetValue writes edits back to the
 * wrapped object and raises a change on the model that all nodes of the tree share. Checking a
 * node also checks its descendants and ancestors and updates MarkedForImport.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;

namespace ELREVIA.IecXchange
{
    /* Node for import object tree view */
    [SuppressMessage("Minor Code Smell", "S1210:\"Equals\" and the comparison operators should be overridden when implementing \"IComparable\"", Justification = "The methods are currently not used.")]
    class IecXchangeImportObjectNode : ITreeTableNode, IComparable
    {
        #region Constructors

        /* Constructs a new node that wraps the specified object */
        internal IecXchangeImportObjectNode(IIecXchangeImportObject obj, IecXchangeImportObjectsModel model, bool checkable, bool isConflicting) : this(obj, null, model, checkable)
        {
            // This constructor passes a null parent, so it only creates root nodes; GetValue and
            // IsEditable show and edit the conflict column only on roots.
            IsConflicting = isConflicting;

            // Conflicting roots start with AskUser until a choice is made in column 1.
            if (IsConflicting)
            { Object.ConflictResolution = ConflictResolve.AskUser; }
        }

        #endregion

        #region ITreeTableNode Members

        public int ChildCount
        { get { return _childNodes.Count; } }

        public ITreeTableNode GetChild(int nIndex)
        { return _childNodes[nIndex]; }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for a node of another type and, through IndexOf, for a node that is not a
            // direct child.
            if (node is IecXchangeImportObjectNode treeNode)
            { return _childNodes.IndexOf(treeNode); }
            else
            { return -1; }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // A new snapshot is built on every call, so a change to the check state shows
                    // up at the next GetValue.
                    return new IecXchangeObjectNodeData(_image, Object.Name, _bChecked, _checkable);

                case 1:
                    // Only a conflicting root shows a resolution; its children get empty text.
                    if (Parent == null && IsConflicting)
                    {
                        return ConflictResolutionDropDownTreeTableViewEditor.GetHumanReadableConflictResolution(Object.ConflictResolution);
                    }
                    else
                    {
                        return string.Empty;
                    }

                case 2:
                    if (Object is ConfigurationIecXchangeImportObject configObj)
                    {
                        return DeviceSelectionTreeTableViewEditor.GetDisplayString(configObj.Device);
                    }
                    else
                    {
                        return string.Empty;
                    }

                default:
                    // Only columns 0 to 2 exist.
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren
        { get { return _childNodes.Count > 0; } }

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 1:
                    // Column 0 is never editable through this method; column 2 is editable on
                    // every node, although SetValue changes only configuration objects.
                    return Parent == null && IsConflicting;

                case 2:
                    return true;

                default:
                    return false;
            }
        }

        public ITreeTableNode Parent
        { get { return _parentNode; } }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 1:
                    // The value must be a ConflictResolve; any other type throws
                    // InvalidCastException.
                    Object.ConflictResolution = (ConflictResolve)value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
                    break;

                case 2:
                    {
                        // A null device is ignored and raises no change event.
                        if (Object is ConfigurationIecXchangeImportObject configObj && value != null)
                        {
                            configObj.Device = (IDeviceIdentification)value;
                            _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
                        }

                        break;
                    }

                default:
                    // Column 0 and unknown columns throw here.
                    throw new InvalidOperationException("This node is read-only.");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // The swap raises no change event.
            IecXchangeImportObjectNode tempNode = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = tempNode;
        }

        public int CompareTo(object obj)
        {
            // Delegates to the wrapped object's comparison and returns -1 when that object is not
            // an AbstractIecXchangeImportObject; obj must be a node, otherwise the cast throws.
            return (Object as AbstractIecXchangeImportObject)?.CompareTo(((IecXchangeImportObjectNode)obj).Object) ?? -1;
        }

        #endregion

        #region Public Members

        public bool Checked
        { get { return _bChecked; } }

        public void SetChecked(bool value, bool checkChildren = true)
        {
            SetCheckedNonRecursive(value);

            // Unchecking changes only this node: children keep their state and ancestors stay
            // checked.
            if (value && checkChildren)
            {
                for (int iChildIndex = 0; iChildIndex < ChildCount; ++iChildIndex)
                {
                    ((IecXchangeImportObjectNode)GetChild(iChildIndex)).SetChecked(value, checkChildren);
                }
            }

            if (value)
            {
                // Ancestors are checked without recursion, so their other children keep their
                // state. For example, checking a leaf checks its parent and grandparent but not
                // the leaf's siblings.
                IecXchangeImportObjectNode iterNode = _parentNode;

                while (iterNode != null)
                {
                    iterNode.SetCheckedNonRecursive(true);
                    iterNode = iterNode._parentNode;
                }
            }

            Object.MarkedForImport = value;
        }

        public void SetCheckedNonRecursive(bool bChecked)
        {
            // The event is raised only on a real change, to avoid redundant updates.
            if (bChecked != _bChecked)
            {
                _bChecked = bChecked;
                _model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, -1, this));
            }

            // For configuration objects, MarkedForImport follows the check state even when the
            // state did not change.
            if (Object is ConfigurationIecXchangeImportObject iecImportObject)
            {
                iecImportObject.MarkedForImport = bChecked;
            }
        }

        #endregion

        #region Private Members

        /* Constructor for use by this class */
        private IecXchangeImportObjectNode(IIecXchangeImportObject obj, IecXchangeImportObjectNode parentNode, IecXchangeImportObjectsModel model, bool checkable)
        {
            Object = obj;
            _parentNode = parentNode;
            _model = model;
            _checkable = checkable;
            // The import mark starts equal to checkable, while _bChecked always starts true.
            obj.MarkedForImport = checkable;

            AbstractIecXchangeImportObject aixiObj = obj as AbstractIecXchangeImportObject;
            
            if (aixiObj != null)
            {
                // The icon becomes a bitmap once here; for other object types _image stays null.
                _image = System.Drawing.Bitmap.FromHicon(aixiObj.Icon.Handle);
            }

            if (obj.Children != null)
            {
                foreach (IIecXchangeImportObject child in obj.Children)
                {
                    // Each child gets the same model and checkable flag, so the whole subtree
                    // shares them.
                    _childNodes.Add(new IecXchangeImportObjectNode(child, this, _model, checkable));
                }
            }
        }

        private readonly List<IecXchangeImportObjectNode> _childNodes = new List<IecXchangeImportObjectNode>();
        private readonly IecXchangeImportObjectNode _parentNode;
        private readonly IecXchangeImportObjectsModel _model;
        /// <summary>
        /// SetCheckedNonRecursive compares against this value to decide whether to raise a change.
        /// </summary>
        private bool _bChecked = true;
        private readonly bool _checkable;
        private readonly Image _image;

        internal IIecXchangeImportObject Object { get; private set; }

        internal bool IsConflicting { get; private set; }

        #endregion
    }
}
