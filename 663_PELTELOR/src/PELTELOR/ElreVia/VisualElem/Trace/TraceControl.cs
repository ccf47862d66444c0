using System;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.Trace.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
    /// <summary>
	/// Position calculator for trace diagram pages
    /// </summary>
	[TypeGuid("{DF6123DF-B1B6-4A36-A150-C6E6EFF886A8}")]
    internal sealed class EditorPositionCalculator : IEditorPositionCalculator
    {
        private const byte MAX_COLUMNS_PER_ROW = 31;

        /// <summary>
        /// These are the positions that carry a variable index in the bits above the low byte.
        /// </summary>
        private bool IsVariableSpecificPosition(EEditorPosition position)
        {
            return (position == EEditorPosition.VariableTrigger)
                || (position == EEditorPosition.VariableDragFrom)
                || (position == EEditorPosition.VariableDragTo)
                || (position == EEditorPosition.TraceVariableConfiguration)
                || (position == EEditorPosition.TrendVariableConfiguration)
                || (position == EEditorPosition.TraceVariableMin)
                || (position == EEditorPosition.TraceVariableMax)
                ;
        }

        /// <summary>
        /// The low byte holds the position and the variable index is shifted left by 8. For
        /// example, index 3 adds 0x300. Positions that are not variable-specific are returned
        /// unchanged, and the index is ignored.
        /// </summary>
        public EEditorPosition CalculateEditorPosition(EEditorPosition editorPosition, int iVariableIndex)
        {
            //If a variable specific editor position is stated, add variable index to position byte
            if (IsVariableSpecificPosition(editorPosition))
            {
                return editorPosition | (EEditorPosition)((long)iVariableIndex << 8);
            }

            //Otherwise use editor position directly
            return editorPosition;
        }

        public EEditorPosition DetermineEditorPosition(EEditorPosition position, out int iVariableIndex)
        {
            //Determine actual position without variable index
            long lPosition = ((long)position);
            // Masking to the low byte strips the index before the check, so base positions must
            // fit into 8 bits.
            position      = (EEditorPosition)(lPosition & 0xFF);
            iVariableIndex = -1;

            //If this position requires a variable index, get it and store it in out-parameter
            if (IsVariableSpecificPosition(position))
            { 
			// Only bits 8 to 15 are read back, so indexes 0 to 255 round-trip. Positions that are
			// not variable-specific report -1.
			iVariableIndex = (int)((lPosition & 0xFF00) >> 8); 
			}

            return position;
        }
    }
    
    /// <summary>
    /// Implementation of clipboard data for trace and trend variable tables.
    /// </summary>
    [TypeGuid("{AEB431E6-69BA-408E-9E67-ABBCFB7CFD4A}")]
    [StorageVersion("3.5.2.0")]
    public class TraceClipboardData : GenericObject2, IArchivable
    {  
        /// <summary>
        /// The clipboard format name, returned by Format.
        /// </summary>
        internal const string KEYWORD = "TraceVariable";

        [DefaultSerialization("TraceNode")]
        [StorageVersion("3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private TableModel.ITraceNode _traceNode;

        /// <summary>
        /// Leaves the node null. It is set only by the internal constructor or through
        /// serialization of the field below.
        /// </summary>
        public TraceClipboardData()
        {
        }

        internal TraceClipboardData(TableModel.ITraceNode traceNode)
        {
            _traceNode = traceNode;
        }

        internal TableModel.ITraceNode TraceNode
        {
            get 
            {
                return _traceNode;
            }
        }

        internal string Format
        {
            get { return KEYWORD; }
        }
    }
	
    /// <summary>
    /// Layouting panel that lays out its child controls in a percentage-defined way. 
    /// This layout engine expects the child controls to be a tree table view and another panel (in any order)
    /// </summary>
    internal class LayoutingPanel : Panel
    {
        /// <summary>
        /// Custom layout engine for the edit panel.
        /// </summary>
        private class LayoutingPanelLayoutEngine : LayoutEngine
        {
            /// <summary>
            /// The tree table gets 30% of the width, followed by a 3 px gap, and the panel takes
            /// the rest. For example, width 1000 gives a tree of width 300 and a panel at x 303
            /// with width 697. Returns true and touches no bounds unless there are exactly two
            /// children, one TreeTableView and one Panel.
            /// </summary>
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                LayoutingPanel panel = (LayoutingPanel)container;

                if (2 == panel.Controls.Count) //Should contain only two child controls
                {
                    Control oTreeTableControl = panel.Controls[0];
                    Control oPanelControl = panel.Controls[1];
                    // Accepts either child order. The check below rejects the case where neither
                    // order matches.
                    if (!(oTreeTableControl is TreeTableView && oPanelControl is Panel)) //Swap controls if in wrong order
                    {
                        oTreeTableControl = panel.Controls[1];
                        oPanelControl = panel.Controls[0];
                    }

                    if ((oTreeTableControl is TreeTableView) && (oPanelControl is Panel))
                    {
                        int iPosition;

                        // The cast truncates. Any rounding loss goes to the panel, since its width
                        // is computed from the remainder.
                        iPosition = (int)(panel.Width * 0.30);
                        Rectangle oBounds = oTreeTableControl.Bounds;
                        oBounds.Width = iPosition;
                        oBounds.Height = panel.Height;
                        oTreeTableControl.Bounds = oBounds;

                        iPosition += 3;
                        oBounds = oPanelControl.Bounds;
                        oBounds.Width = panel.Width - iPosition;
                        oBounds.X = iPosition;
                        oBounds.Height = panel.Height;
                        oPanelControl.Bounds = oBounds;

                        return false;
                    }
                }

                return true;
            }
        }

        private LayoutingPanelLayoutEngine _layoutEngine = null;
        
        /// <summary>
        /// Created once per panel and reused for every layout pass.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (null == _layoutEngine)
                {
                    _layoutEngine = new LayoutingPanelLayoutEngine();
                }
                return _layoutEngine;
            }
        }
    }
}
