/*
 * Represents one trace variable as a childless row in the trace tree table. GetValue turns the
 * variable into a color, a visible name and a flag for display, taking the color from a
 * visualization style when the variable names a style color. Only the wrapped variable is marked
 * for serialization and deep duplication. The owning model, parent and style data are set through
 * the constructor or the internal setters, and Invalidate needs both the model and the parent in
 * order to raise a change event for this row.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    // The trace dialogs' helpers (Trace.Common.Utils); PELTELOR.ElreVia.Utils, a namespace, would be found first.
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;

    [TypeGuid("{F2C0AA4A-70F2-41A5-A84C-FA9EFB2DC992}")]
    [StorageVersion("3.5.2.0")]
    public sealed class VariableNode : GenericObject2, IArchivable, ITraceNode
    {
        [DefaultSerialization("Variable")]
        [StorageVersion("3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private TraceMgrVariable _traceMgrVariable = null;

        private RecordSetTreeTableModel _model = null;
        private ITreeTableNode _nodeParent = null;
        private ICollection<IVisualizationStyleEntry> _styleColors = null;
        private IVisualizationStyle _visualizationStyle = null;

        public VariableNode()
        {
        }

        /// <summary>
        /// The variable is kept only if it is a TraceMgrVariable, because the as cast leaves the
        /// field null for any other implementation.
        /// </summary>
        internal VariableNode(ITraceMgrVariable traceMgrVariable, ITraceNode parentNode, RecordSetTreeTableModel model, ICollection<IVisualizationStyleEntry> styleColors, IVisualizationStyle visualizationStyle)
        {
            _traceMgrVariable = traceMgrVariable as TraceMgrVariable;
            this.Parent = parentNode;
            _model = model;
            _styleColors = styleColors;
            _visualizationStyle = visualizationStyle;
        }

        /// <summary>
        /// These setters give a node built by the parameterless constructor its model and style
        /// data.
        /// </summary>
        internal RecordSetTreeTableModel OwningModel
        {
            set
            {
                _model = value;
            }
        }

        internal ICollection<IVisualizationStyleEntry> StyleColors
        {
            set
            {
                _styleColors = value;
            }
        }

        internal IVisualizationStyle VisualizationStyle
        {
            set
            {
                _visualizationStyle = value;
            }
        }

        internal ITraceMgrVariable Variable
        {
            get
            {
                return _traceMgrVariable;
            }
        }

        #region ITreeTableNode Members

        /// <summary>
        /// The column index is ignored, so every column gets the same value.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            string stName = _traceMgrVariable.VariableName;
            // Parameter location names are replaced by their visible name before display.
            if (APEnvironment.ParamHelper.IsParamLoc(stName))
            {
                stName = APEnvironment.ParamHelper.VisibleName(stName, false);
            }

            // GraphColor is read as a packed ARGB int, and it is the color shown unless a style
            // color overrides it.
            Color effectiveColor = Color.FromArgb(_traceMgrVariable.GraphColor);
            ITraceMgrVariable2 traceMgrVariable2 = _traceMgrVariable as ITraceMgrVariable2;
            if (traceMgrVariable2 != null && traceMgrVariable2.GraphStyleColor != null)
            {
                effectiveColor = Utils.DeriveEffectiveStyleColor(_visualizationStyle, _styleColors, traceMgrVariable2.GraphStyleColor, traceMgrVariable2.GraphColor);
            }
            TraceTreeData value = new TraceTreeData(effectiveColor, stName, true);
            return value;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new ArgumentOutOfRangeException();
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
            throw new ArgumentOutOfRangeException();
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _nodeParent;
            }
            set
            {
                _nodeParent = value;
            }
        }

        /// <summary>
        /// Always returns -1 because a variable node has no children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Not needed as no children are present

        }

        #endregion

        #region ITraceNode Members

        internal void Invalidate()
        {
            // The row's index is looked up through its parent, so both Parent and the model must
            // be set.
            _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
        }

        public bool IsRecord()
        {
            return false;
        }

        #endregion

        #region ITraceNode Members

        internal ITraceNode Duplicate(bool bUniqueBuffer)
        {
            // The copy wraps a duplicated variable, has no parent, and is given this node's model
            // and style references.
            return new VariableNode((ITraceMgrVariable)this._traceMgrVariable.Duplicate(), null, this._model, _styleColors, _visualizationStyle);
        }

        #endregion
    }
}
