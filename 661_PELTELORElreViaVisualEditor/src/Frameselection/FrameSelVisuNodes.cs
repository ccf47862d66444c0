/*
 * Supplies the leaf rows of a tree-table list of visualisations for frame selection.
 * FrameSelectionUtils turns a navigator node's namespace ancestors into a dotted namespace.
 * FrameSelVisuNodeBase is a read-only, childless ITreeTableNode with two columns: the name data
 * and an optional visual index. The meta object stub subclass adds an icon and a bold highlight
 * that notifies the owning model. Further subclasses carry a frame reference, an initial parameter
 * assignment, or the input and in-out interface variables of the visualisation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

using PELTELOR.ElreVia.VisualObject;

#pragma warning disable 0618 // disable warnings caused by old IMetaObjectStub
namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
    static class FrameSelectionUtils
    {
        internal static string DeriveNamespace(IVisuNavigatorVisuNode node)
        {
            Debug.Assert(node != null, "node != null");
            // Example: for the parent chain visu, namespace "B", folder, namespace "A", root, the
            // ancestors arrive as B then A. Reversing gives A, B, which joins to "A.B". With no
            // namespace ancestors the result is an empty string.
            List<string> lstNs = new List<string>();
            foreach (IVisuNavigatorNamespaceNode ns in GetNamespaceParents(node))
            {
                lstNs.Add(ns.Namespace);
            }
            lstNs.Reverse();
            return string.Join(".", lstNs.ToArray());
        }

        /// <summary>
        /// Walks up through every ancestor but yields only namespace nodes, nearest first, so
        /// intervening folders or other node kinds are skipped.
        /// </summary>
        static IEnumerable<IVisuNavigatorNamespaceNode> GetNamespaceParents(IVisuNavigatorVisuNode node)
        {
            Debug.Assert(node != null, "node != null");
            IVisuNavigatorNode n = node.Parent;
            while (n != null)
            {
                IVisuNavigatorNamespaceNode ns = n as IVisuNavigatorNamespaceNode;
                if (ns != null)
                {
                    yield return ns;
                }
                n = n.Parent;
            }
        }
    }

    public abstract class FrameSelVisuNodeBase : ITreeTableNode
    {
        readonly string _namespace;
        readonly string _name;
        /// <summary>
        /// Lower-cased once at construction with the invariant culture, so callers can compare
        /// names without lowering them again.
        /// </summary>
        readonly string _lowercaseName;

        /// <summary>
        /// A value of -1 means no index has been assigned, and column 1 then shows an empty string.
        /// </summary>
        int _nodeIndex = -1;

        /// <summary>
        /// Model that owns this node; RaiseChanged reports changes to it.
        /// </summary>
        AbstractTreeTableModel _model;

        protected FrameSelVisuNodeBase(string objectName, string nameSpace, AbstractTreeTableModel model)
        {
            Debug.Assert(objectName != null, "objectName != null");
            Debug.Assert(nameSpace != null, "nameSpace != null");
            Debug.Assert(model != null, "model != null");

            _name = objectName;
            _lowercaseName = _name.ToLowerInvariant();
            _namespace = nameSpace;
            _model = model;
        }

        internal int VisualIndex
        {
            get
            {
                return _nodeIndex;
            }
            set
            {
                _nodeIndex = value;
            }
        }
        internal string Name
        {
            get 
            {
                return _name;
            }
        }
        internal string LowerCaseName
        {
            get
            {
                return _lowercaseName;
            }
        }
        internal string Path
        {
            get 
            {
                // An empty namespace yields the bare name. Otherwise, for example, "A.B" and
                // "Motor" give "A.B.Motor".
                if (_namespace != string.Empty)
                {
                    return _namespace + "." + _name;
                }
                return _name;
            }
        }
        internal string Namespace
        {
            get { return _namespace; }
        }

        public int ChildCount
        {
            get { return 0; }
        }
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new InvalidOperationException("Node does not have children");
        }
        public int GetIndex(ITreeTableNode node)
        {
            throw new InvalidOperationException("Node does not have children");
        }
        public object GetValue(int nColumnIndex)
        {
            // Column 0 packs the name, the namespace (null when empty) and the virtual TextColor,
            // FontStyle and Image. This lets subclasses change how the row looks without
            // overriding GetValue.
            if (nColumnIndex == 0)
            {
                return new VisuNodeData(_name, string.IsNullOrEmpty(_namespace) ? null : _namespace, TextColor, FontStyle, Image);
            }
            if (nColumnIndex == 1)
            {
                if (_nodeIndex != -1)
                {
                    return _nodeIndex.ToString();
                }
                return "";
            }
            // Only columns 0 and 1 exist; any other index throws.
            throw new ArgumentOutOfRangeException("nColumnIndex");
        }
        public bool HasChildren
        {
            get { return false; }
        }
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
        /// <summary>
        /// Rows have no parent node of their own; RaiseChanged reports them against the model's
        /// sentinel.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }
        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("Node is read-only");
        }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("Node does not have children");
        }

        internal virtual Image Image
        {
            get
            {
                return null;
            }
        }
        protected virtual Color TextColor
        {
            get
            {
                return Color.Black;
            }
        }
        protected virtual FontStyle FontStyle
        {
            get
            {
                return FontStyle.Regular;
            }
        }

        protected void RaiseChanged()
        {
            // Finds this node's position among the sentinel's children so the model can report a
            // change for that row.
            _model.RaiseChanged(
                new TreeTableModelEventArgs(
                    _model.Sentinel,
                    _model.Sentinel.GetIndex(this),
                    this));
        }
    }

    /// <summary>
    /// Row backed by a meta object stub, with an icon from the environment frame and an optional
    /// bold highlight.
    /// </summary>
    public class FrameSelVisuNodeMetaObjectStub : FrameSelVisuNodeBase
    {
        readonly IMetaObjectStub _mos;
        bool _highLighted;

        internal FrameSelVisuNodeMetaObjectStub(IMetaObjectStub mos, string nameSpace, AbstractTreeTableModel model)
            : base(mos.Name, nameSpace, model)
        {
            Debug.Assert(mos != null, "mos != null");
            _mos = mos;
        }
        /// <summary>
        /// Looks up the stub by project handle and object guid, then builds the node from that
        /// stub.
        /// </summary>
        internal FrameSelVisuNodeMetaObjectStub(int projectHandle, Guid objectGuid, string nameSpace, AbstractTreeTableModel model)
            : this(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid), nameSpace, model)
        {
        }

        internal IMetaObjectStub MetaObjectStub
        {
            get { return _mos; }
        }
        /// <summary>
        /// Denotes whether the node should be marked or not.
        /// </summary>
        internal bool HighLight
        {
            get
            {
                return _highLighted;
            }
            set
            {
                // Raises a change only when the value really differs, so setting the same value
                // again causes no notification.
                if (_highLighted != value)
                {
                    _highLighted = value;
                    RaiseChanged();
                }
            }
        }

        internal override System.Drawing.Image Image
        {
            get
            {
                // The icon comes from the frame on each access and is not cached; a frame that
                // does not implement IFrame2 gives no icon.
                IFrame2 frame2 = APEnvironment.Engine.Frame as IFrame2;
                if (frame2 != null)
                {
                    return frame2.GetComplexIconForObject(_mos, false/*not tries to make safe smallicon bitmap*/);
                }
                return null;
            }
        }

        protected override System.Drawing.FontStyle FontStyle
        {
            get
            {
                // Highlighted rows are drawn bold; all other rows keep the base style.
                if (!_highLighted)
                {
                    return base.FontStyle;
                }
                return FontStyle.Bold;
            }
        }
    }

    /// <summary>
    /// This variant supports the editing scenario where the context visualisation has frame references with parameter info
    /// </summary>
    class FrameSelVisuNodeMetaObjectStubWithParamterInfo : FrameSelVisuNodeMetaObjectStub
    {
        IVisualFrameReference _refInfo;

        internal FrameSelVisuNodeMetaObjectStubWithParamterInfo(int projectHandle, Guid visuObjectGuid, string nameSpace, IVisualFrameReference frameRef, AbstractTreeTableModel model)
            : base(projectHandle, visuObjectGuid, nameSpace, model)
        {
            Debug.Assert(frameRef != null, "frameRef != null");
            _refInfo = frameRef;
        }

        internal IVisualFrameReference FrameReference
        {
            get { return _refInfo; }
        }
    }

    /// <summary>
    /// This variant supports the editing scenario where the context visualisation renders a page with initial input values
    /// </summary>
    class FrameSelVisuNodeMetaObjectStubWithInitialAssign : FrameSelVisuNodeMetaObjectStub, IInitiallyAssignParamInfo
    {
        FrameParameterAssignmentInfo _assignInfo;

        internal FrameSelVisuNodeMetaObjectStubWithInitialAssign(int projectHandle, Guid visuObjectGuid, string nameSpace, FrameParameterAssignmentInfo assignInfo, AbstractTreeTableModel model)
            : base(projectHandle, visuObjectGuid, nameSpace, model)
        {
            Debug.Assert(assignInfo != null, "assignInfo != null");
            _assignInfo = assignInfo;
        }

        #region IInitiallyAssignParamInfo Members
        public string VariableName
        {
            get { return _assignInfo.VariableName; }
        }

        public string Value
        {
            get { return _assignInfo.Value; }
        }
        #endregion
    }

#pragma warning disable 1591
    /// <summary>
    /// Row built from a navigator visu node, which also collects the visualisation's parameter
    /// variables when it is constructed.
    /// </summary>
    class FrameSelVisuNodeNavigator : FrameSelVisuNodeMetaObjectStub
    {
        List<IVisualInterfaceVariable> _paramVars = new List<IVisualInterfaceVariable>();

        /// <summary>
        /// The stub and namespace are both derived from the navigator node, so this node's Path
        /// matches the node's place in the navigator.
        /// </summary>
        internal FrameSelVisuNodeNavigator(IVisuNavigatorVisuNode node, AbstractTreeTableModel model)
            : base(DeriveMOS(node), FrameSelectionUtils.DeriveNamespace(node), model)
        {
            FillInterfaceInfo();
        }

        internal IEnumerable<IVisualInterfaceVariable> ParameterVars
        {
            get
            {
                return _paramVars;
            }
        }

        /// <summary>
        /// Loads the visualisation through the interface service and keeps only Input and InOut
        /// variables; any other variable type is left out.
        /// </summary>
        void FillInterfaceInfo()
        {
            IVisualInterfaceService intSvc = APEnvironment.CreateVisualInterfaceService();
            intSvc.Initialize(GetVisu());
            IVisualInterfaceVariable[] vars = intSvc.GetVariables(GetVariablesRequest.All);
            _paramVars.AddRange(
                Fun.Filter(
                    new Fun1<IVisualInterfaceVariable, bool>(
                        variable => variable.VariableType == Operator.InOut ||
                            variable.VariableType == Operator.Input),
                    vars));
        }

        private IVisualObject GetVisu()
        {
            // The object is read by the stub's project handle and guid. If it is not a visual
            // object, the result is null, and that is checked only in debug builds.
            IVisualObject vo = APEnvironment.ObjectMgr.GetObjectToRead(this.MetaObjectStub.ProjectHandle, this.MetaObjectStub.ObjectGuid).Object as IVisualObject;
            Debug.Assert(vo != null, "vo != null");
            return vo;
        }

        static IMetaObjectStub DeriveMOS(IVisuNavigatorVisuNode node)
        {
            Debug.Assert(node != null, "node != null");
            return APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
        }
    }
#pragma warning restore 1591
}
#pragma warning restore
