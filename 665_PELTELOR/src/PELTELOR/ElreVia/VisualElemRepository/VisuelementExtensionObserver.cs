/*
 * Node of the extension tree built by `ExtensionElementsModel`. Extension nodes form three levels
 * (company, profile name, version), version nodes hold one child per repository element, and
 * element nodes hold one child per sub-element type. While a profile's chain is built, each level
 * looks for an existing node with the same name among the roots or among its parent's children,
 * and merges into it instead of creating a duplicate. `SetValue` on a version node makes that
 * version the only active one under its profile-name parent and notifies the owning model. A
 * renderer at the end draws the Active checkbox on version rows only.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ExtensionElementNode : ITreeTableNode
    {
        #region Constants
        /// <summary>
        /// Level 1, the profile name, has no constant of its own and appears as a literal in the
        /// constructor switch.
        /// </summary>
        const int COMPANY_LEVEL = 0;
        const int VERSION_LEVEL = 2;

        /// <summary>
        /// These indices match the column order added by `ExtensionElementsModel`. `SetValue` and
        /// `IsEditable` test the literal 1, which is `SELECTED`.
        /// </summary>
        const int COLUMN_NAME = 0;
        const int SELECTED = 1;
        #endregion

        #region members
        private int _nLevel;
        private bool _bElementNode;
        private bool _bSubElementNode;
        /// <summary>
        /// -1 means the node is not a sub-element node. Otherwise it indexes into `SubElementTypes`
        /// and `SmallIcons`.
        /// </summary>
        private int _iSubIndex = -1;
        /// <summary>
        /// Set while building when an existing node with the same name was found, meaning this node
        /// only served to merge its profile and must not be added itself.
        /// </summary>
        private bool _bNodeExists;
        
        private IVisualElementIdentification _element;
        private IVisualizationExtension _extension;
        private string _stName;

        private ExtensionElementNode _parent;
        private ExtensionElementNode[] _children;

        /// <summary>
        /// The model's list of root nodes, shared by every extension node so company-level nodes
        /// can find an existing root.
        /// </summary>
        private List<ExtensionElementNode> _rootNodes;
        private ITreeTableModel _owningModel;
        #endregion

        #region initialization
        /// <summary>
        /// Builds element or sub-element nodes for repository elements. These have no extension, so
        /// their `_nLevel` stays 0 and their Active cell reads false.
        /// </summary>
        public ExtensionElementNode(ExtensionElementNode parent, IVisualElementIdentification element, int iSubIndex)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            // -1 selects an element node; any other index must lie within `SubElementTypes`.
            if (iSubIndex != -1)
            {
                if ((iSubIndex < 0) || (iSubIndex >= element.SubElementTypes.Length))
                {
                    throw new ArgumentOutOfRangeException("iSubIndex");
                }
            }

            // The flags must be set before `FillChildNodes`, which branches on `ElementNode`.
            // Sub-element nodes get no children.
            _bSubElementNode = !(iSubIndex == -1);
            _bElementNode = !_bSubElementNode;
            _element = element;
            _iSubIndex = iSubIndex;
            _parent = parent;
            // Add child nodes
            if (ElementNode)
            {
                FillChildNodes(null, element);
            }
        }

        public ExtensionElementNode(ExtensionElementNode parent, IVisualElementIdentification element)
            : this(parent, element, -1)
        {
        }

        /// <summary>
        /// Builds one level of a profile's company/name/version chain, then recursively the levels
        /// below it.
        /// </summary>
        public ExtensionElementNode(ITreeTableModel owningModel, ExtensionElementNode parent, IVisualizationProfile2 data, int nLevel, List<ExtensionElementNode> rootNodes)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Data that is not an `IVisualizationExtension` is also rejected with
            // `ArgumentNullException`.
            if (!(data is IVisualizationExtension))
            {
                throw new ArgumentNullException("data");
            }

            _extension = (IVisualizationExtension)data;
            _nLevel = nLevel;
            _rootNodes = rootNodes;
            _parent = parent;
            _owningModel = owningModel;

            switch (_nLevel)
            {
                case COMPANY_LEVEL:
                    _stName = _extension.Company;
                    break;

                case 1:
                    _stName = ((PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile)_extension).Name;
                    break;

                case VERSION_LEVEL:
                    _stName = _extension.Version;
                    break;
            }

            // Add all child nodes
            FillChildNodes(data, null);
        }

        /// <summary>
        /// Exactly one of `data` and `id` is non-null, as asserted in the first two branches.
        /// </summary>
        private void FillChildNodes(IVisualizationProfile2 data, IVisualElementIdentification id)
        {

            //fill VersionNodes
            if (_nLevel == VERSION_LEVEL)
            {
                Debug.Assert(data != null);
                Debug.Assert(id == null);

                IRepositoryProfile xRepProfile = data.RepositoryProfile;
                ArrayList xList = new ArrayList();

                foreach (IVisualElementIdentification xEle in ((IRepositoryContent)xRepProfile.Content).Elements)
                {
                    xList.Add(new ExtensionElementNode(this, xEle));
                }

                _children = new ExtensionElementNode[xList.Count];
                xList.CopyTo(_children);
            }

            // if ElementNode, add subElements
            else if (ElementNode)
            {
                Debug.Assert(data == null);
                Debug.Assert(id != null);

                ArrayList pList = new ArrayList();

                for (int i = 0; i < id.SubElementTypes.Length; i++)
                {
                    pList.Add(new ExtensionElementNode(this, id, i));
                }

                _children = new ExtensionElementNode[pList.Count];
                pList.CopyTo(_children);
            }
            // if not ELement, loop through the children of "parent" (always a clone!!) and add all VisuNodes with same values as children to it (eg., if Visu5 exists as a child of parent, add it to all other child-nodes with Visu5)
            else
            {
                ExtensionElementNode[] xNodes = null;

                if (_nLevel == COMPANY_LEVEL)
                {
                    xNodes = _rootNodes.ToArray();
                }
                else
                {
                    // Here `_parent` is the matching node found one level up, or the new node that
                    // is still being built.
                    xNodes = _parent._children;
                }

                foreach (ExtensionElementNode node in xNodes)
                {
                    // A new parent allocates its one-element `_children` array before building
                    // that child, so the child sees a null slot here.
                    if (node == null)
                    {
                        continue;
                    }

                    if (!node._stName.Equals(_stName))
                    {
                        continue;
                    }

                    _bNodeExists = true;
                    // The found node becomes the child's parent, so the next level searches that
                    // node's children.
                    ExtensionElementNode child = new ExtensionElementNode(_owningModel, node, data, _nLevel + 1, _rootNodes);
                    // A child that merged deeper was already attached there by its own
                    // constructor.
                    if (child.NodeExists)
                    {
                        continue;
                    }

                    node.AddChild(child);

                }

                // No match was found, so this node starts a new branch and holds exactly one child
                // for the next level.
                if (!_bNodeExists)
                {
                    _children = new ExtensionElementNode[1];
                    _children[0] = new ExtensionElementNode(_owningModel, this, data, _nLevel + 1, _rootNodes);
                }
            }
        }

        /// <summary>
        /// Appends by copying into an array one slot longer. `_children` must already be set, which
        /// holds for the non-merged nodes that the search finds.
        /// </summary>
        public void AddChild(ExtensionElementNode node)
        {
            int i = 0;
            ExtensionElementNode[] nodes = _children;

            _children = new ExtensionElementNode[nodes.Length + 1];

            for (i = 0; i < nodes.Length; i++)
            {
                _children[i] = nodes[i];
            }

            _children[i] = node;

        }
        #endregion

        #region ITreeTableNode Member

        #region members
        public bool NodeExists
        {
            get { return _bNodeExists; }
        }

        public bool VersionNode
        {
            get { return _nLevel == VERSION_LEVEL; }
        }

        public bool ElementNode
        {
            get { return _bElementNode; }
        }
        public bool SubElementNode
        {
            get { return _bSubElementNode; }
        }
        public int SubElementIndex
        {
            get
            {
                if (!SubElementNode)
                {
                    throw new InvalidOperationException("SubElementIndex not supported by this element");
                }
                return _iSubIndex;
            }
        }

        public IVisualizationExtension Extension
        {
            get { return _extension; }
        }

        public bool HasChildren
        {
            get
            {
                return ((_children != null) && (_children.Length > 0));
            }
        }

        public int ChildCount
        {
            get
            {
                if (_children == null)
                {
                    return 0;
                }
                return _children.Length;
            }
        }
        #endregion
        #region functions
        /// <summary>
        /// Column 0 returns an icon and label, column 1 the active state. Any other index throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    {
                        try
                        {
                            string stLabel = string.Empty;
                            Image img = Common.Images.VisualElemSmall;

                            if (ElementNode)
                            {
                                stLabel = _element.Name;

                                // An element node uses its own icon only when exactly one small
                                // icon exists; otherwise it keeps the generic element image.
                                if ((_element.SmallIcons.Length == 1) && (_element.SmallIcons[0] != null))

                                {
                                    img = _element.SmallIcons[0].ToBitmap();
                                }
                            }
                            else if (SubElementNode)
                            {
                                // A sub-element takes its label and icon at its own index. If
                                // there are fewer icons than the index, the catch below shows the
                                // exception message instead.
                                stLabel = _element.SubElementTypes[SubElementIndex];
                                if ((_element.SmallIcons.Length > 0) && (_element.SmallIcons[SubElementIndex]) != null)
                                {
                                    img = _element.SmallIcons[SubElementIndex].ToBitmap();
                                }
                            }
                            else
                            {
                                stLabel = _stName;
                                img = Common.Images.LibrarySmall;
                            }

                            return new IconLabelTreeTableViewCellData(img, stLabel);
                        }
                        catch (Exception ex)
                        {
                            return new IconLabelTreeTableViewCellData(null, ex.Message);
                        }
                    }
                case SELECTED:
                    // Element and sub-element nodes carry no extension, so their Active cell reads
                    // false.
                    return (_extension != null) ? _extension.Active : false;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

        }

        /// <summary>
        /// Only the Active cell of a version node can be set, and `value` is not read: the cell
        /// toggles.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if ((nColumnIndex != 1) || (!VersionNode))
            {
                throw new InvalidOperationException("Cannot modify the cells of this node.");
            }

            bool bActive = _extension.Active;

            // Extensions activated by a device cannot be toggled here, and no change is raised.
            if ((_extension is IVisualizationExtension2) && (((IVisualizationExtension2)_extension).ActivatedByDevice))
            {
                return;
            }


            //if the extension should be activated, deactivate the old one of the same profile and fire the modelchange event
            ITreeTableNode oldNode = null;
            // Clears every active sibling, including this node if it was active, and keeps the
            // last one cleared as `oldNode`. For example, if version 1 is active and version 2 is
            // clicked, 1 is cleared, `oldNode` is 1, and 2 becomes active.
            foreach (ExtensionElementNode iNode in _parent._children)
            {
                if (iNode._extension.Active)
                {
                    iNode._extension.Active = false;
                    oldNode = iNode;
                }
            }

            //(de)activate the extension
            _extension.Active = !bActive;

            //inform the manager that the model has changed
            _owningModel.RaiseChanged(new TreeTableModelEventArgs(oldNode, -1, this));

        }

        //
        // Summary:
        //     Return the idex of a given node
        //
        // Parameters:
        //   node:
        //     ITreeTableNode the index is returned for
        //
        // Returns:
        //     int the index of the given node
        public int GetIndex(ITreeTableNode node)
        {
            Debug.Assert(_children != null);

            // Only `ExtensionElementNode` instances are searched; other nodes and nodes not found
            // give -1.
            if (node is ExtensionElementNode)
            {
                ITreeTableNode[] children = _children;
                return Array.IndexOf(children, node);
            }

            return -1;
        }
        /// <summary>
        /// Indices are not checked here; an out-of-range index throws from the array access, as in
        /// `GetChild`.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Debug.Assert(_children != null);
            ExtensionElementNode xTemp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = xTemp;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            Debug.Assert(_children != null);
            return _children[nIndex];
        }

        /// <summary>
        /// Determine whether the specified cell of this node can be edited.
        /// </summary>
        /// <param name="nColumnIndex">Index of the column of the cell</param>
        /// <returns>true if the specified cell can be edited</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Mirrors the checks in `SetValue`, so the view offers editing only where `SetValue`
            // would act.
            if ((nColumnIndex != 1) || (!VersionNode))
            {
                return false;
            }
            if ((_extension is IVisualizationExtension2) && (((IVisualizationExtension2)_extension).ActivatedByDevice))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns the parent of a requested node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return _parent; }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Checkbox renderer for the Active column that draws only on version rows, leaving element,
    /// company and name rows blank.
    /// </summary>
    public class ExtensionsOnlyCheckboxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// One shared instance, passed by `ExtensionElementsModel` when it adds the Active column.
        /// </summary>
        public static ExtensionsOnlyCheckboxTreeTableViewRenderer Singleton = new ExtensionsOnlyCheckboxTreeTableViewRenderer();
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            ExtensionElementNode xNode = node.View.GetModelNode(node) as ExtensionElementNode;
            if ((xNode != null) && (xNode.VersionNode))
            {
                base.DrawCell(node, nColumnIndex, g);
            }
        }
    }
}
