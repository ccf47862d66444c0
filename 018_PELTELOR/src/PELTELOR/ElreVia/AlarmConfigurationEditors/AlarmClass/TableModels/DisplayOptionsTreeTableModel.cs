/*
 * Builds the table model for editing an alarm class's display options. It has six columns (state,
 * font, background color, bitmap, transparent and transparent color) and one root row per state of
 * the alarm state graph for the given acknowledge method. Each row is a
 * DisplayOptionsTreeTableNode. When a row is edited, the change comes back through
 * RaiseDisplayOptionsChanged to DisplayOptionsChanged subscribers, and RaiseChanged tells views to
 * refresh a row. Merge takes display options from another model by matching alarm states. Nested
 * renderers give the state and color columns a minimum width.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

using PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Renderer;
using System.Drawing;
using System.Drawing.Text;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Renderer;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Editor;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    public sealed class DisplayOptionsTreeTableModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Handler signature receiving the edited row node, its row index, the column index and the
        /// new value.
        /// </summary>
        internal delegate void DisplayOptionsEventHandler(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value);
        /// <summary>
        /// Raised from a node's SetValue; with no subscriber, edits go nowhere.
        /// </summary>
        internal event DisplayOptionsEventHandler DisplayOptionsChanged;

        #region Members
        /// <summary>
        /// Number of root rows the constructor added, one per alarm state.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "Int is the right type for this member.")]
        private int _iRowCount;
        private AcknowledgeMethod _acknowledgeMethod;
        /// <summary>
        /// States from the state graph, in the order the rows are added; when null, the model has
        /// no rows.
        /// </summary>
        private AlarmState[] _states;
        #endregion

        
        /// <summary>
        /// Label renderer that keeps a width stored by the base class and otherwise never reports
        /// less than the given minimum.
        /// </summary>
        private sealed class MinimumWidthLabelTreeTableViewRenderer : ColumnWidthPreservingTreeTableRenderer
        {
            private int _iMinWidth;

            internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth) : base(false)
            {
                _iMinWidth = iMinWidth;
            }


            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "int is the correct return type for this method.")]
            public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                if(IsStoredColumnWidthAvailable(node, nColumnIndex))
                {
                    return base.GetPreferredWidth(node, nColumnIndex, g);
                }
                int tmp = base.GetPreferredWidth(node, nColumnIndex, g);
                // Example: with a minimum of 170, a measured 120 gives 170 and a measured 200
                // gives 200.
                if(_iMinWidth < tmp)
                {
                    return tmp;
                }
                return _iMinWidth;
            }

        }

        /// <summary>
        /// Color renderer for the two color columns. It does not check for a stored width, so it
        /// always reports at least 200 pixels.
        /// </summary>
        private sealed class MinimumWidthColorLabelTreeTableViewRenderer : ColorLabelTreeTableViewRenderer
        {
            private const int MIN_WIDTH = 200;
            internal MinimumWidthColorLabelTreeTableViewRenderer() : base(false)
            {
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "int is the correct return type for this method.")]
            public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                int tmp = base.GetPreferredWidth(node, nColumnIndex, g);
                if (MIN_WIDTH < tmp)
                {
                    return tmp;
                }
                return MIN_WIDTH;
            }

            public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                if (null != node) //Only draw a color cell if the cell contains a color value
                {
                    // Draws only Color values; when no color is set, the node returns an empty
                    // string and the cell is left blank.
                    if (node.CellValues[nColumnIndex] is Color)
                    {
                        base.DrawCell(node, nColumnIndex, g);
                    }
                }
            }

        }

        #region Construction
        /// <summary>
        /// Without an alarm class object, every row starts with null display options and shows
        /// default values.
        /// </summary>
        internal DisplayOptionsTreeTableModel(AcknowledgeMethod acknowledgeMethod, bool bAckInsteadOfConfirm, int iProjectHandle, Guid applObjectGuid, Guid objectGuid) : 
            this(acknowledgeMethod, bAckInsteadOfConfirm, null, iProjectHandle, applObjectGuid, objectGuid)
        {
        }

        internal DisplayOptionsTreeTableModel(AcknowledgeMethod acknowledgeMethod, bool bAckInsteadOfConfirm, IAlarmClassObject alarmClassObject, int iProjectHandle, Guid applObjectGuid, Guid objectGuid)
        {
            _acknowledgeMethod = acknowledgeMethod;
            // The column order here has to match the COLIDX constants in
            // DisplayOptionsTableColumns.
            UnderlyingModel.AddColumn(Strings.DisplayModeTableAlarmState_Title, HorizontalAlignment.Left, new MinimumWidthLabelTreeTableViewRenderer(170), TextBoxTreeTableViewEditor.TextBox, false); //0
            UnderlyingModel.AddColumn(Strings.DisplayModeTableFont_Title, HorizontalAlignment.Left, new ColoredFontViewRenderer(false), new ColoredFontTreeTableViewEditor(), true); //1
            // One color editor instance serves both the background color and the transparent color
            // columns.
            ColorTreeTableViewEditor colEd = new ColorTreeTableViewEditor( true /*bShowCustomColors*/, true /*bShowSystemColors*/);
            UnderlyingModel.AddColumn(Strings.DisplayModeTableBackgroundColor_Title, HorizontalAlignment.Left, new MinimumWidthColorLabelTreeTableViewRenderer(), colEd, true); //2
            Guid guidApplObject = applObjectGuid;
            bool bIsApplObject = true;
            // When no application object GUID is given, the object GUID is used instead and the
            // bitmap renderer and editor are told it is not an application object.
            if (Guid.Empty.Equals(guidApplObject))
            {
                guidApplObject = objectGuid;
                bIsApplObject = false;
            }
            ImagePoolItemTreeTableViewRenderer iptir = new ImagePoolItemTreeTableViewRenderer();
            iptir.MinimumWidth = 120;
            iptir.Initialize(iProjectHandle, guidApplObject, bIsApplObject);
            ImagePoolItemTreeTableViewEditor iptic = new ImagePoolItemTreeTableViewEditor();
            iptic.Initialize(iProjectHandle, guidApplObject, bIsApplObject);
            UnderlyingModel.AddColumn(Strings.DisplayModeTableBitmap_Title, HorizontalAlignment.Left, iptir, iptic, true); //3
            UnderlyingModel.AddColumn(Strings.DisplayModeTableTransparent_Title, HorizontalAlignment.Center, new CheckBoxTreeTableViewRenderer(), new CheckBoxTreeTableViewEditor(), true); //4
            UnderlyingModel.AddColumn(Strings.DisplayModeTableTransparentColor_Title, HorizontalAlignment.Left, new MinimumWidthColorLabelTreeTableViewRenderer(), colEd, true); //5

            // The acknowledge method selects the state graph, and that graph decides how many rows
            // there are and in what order.
            IAlarmStateGraph alarmStateGraph = APEnvironment.AlarmStateGraphFactory.CreateInstance(acknowledgeMethod);
            _states = alarmStateGraph.States;
            _iRowCount = 0;
            if (null != _states)
            {
                for(int i=0; i<_states.Length; i++)
                {

                    IDisplayOptions displayOptions = null;
                    if (null != alarmClassObject)
                    {
                        // Each row receives the display options that the alarm class stores for
                        // its state.
                        displayOptions = alarmClassObject.GetDisplayOptions(_states[i]);
                    }
                    DisplayOptionsTreeTableNode node = new DisplayOptionsTreeTableNode(displayOptions, _states[i], this, bAckInsteadOfConfirm);
                    UnderlyingModel.AddRootNode(node);
                    ++_iRowCount;
                }
            }
        }
        #endregion
        
        internal DisplayOptionsTreeTableNode[] Nodes
        {
            get
            {
                // Builds a new array from the sentinel's children on every call; the cast relies
                // on every root node being a DisplayOptionsTreeTableNode, as the constructor adds
                // them.
                int iCount = UnderlyingModel.Sentinel.ChildCount;
                DisplayOptionsTreeTableNode[] retVal = new DisplayOptionsTreeTableNode[iCount];
                for(int i=0; i<iCount; i++)
                {
                    retVal[i] = (DisplayOptionsTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);
                }
                return retVal;
            }
        }

        /// <param name="other">The other model must share the same columns as this model</param>
        internal void Merge(DisplayOptionsTreeTableModel other)
        {
            // Keyed by alarm state; Dictionary.Add throws ArgumentException if the other model
            // contains the same state twice.
            Dictionary<AlarmState, IDisplayOptions> states = new Dictionary<AlarmState,IDisplayOptions>();
            
            DisplayOptionsTreeTableNode[] nodes = other.Nodes;
            if (null != nodes)
            {
                for (int i = 0; i < nodes.Length; ++i)
                {
                    states.Add(nodes[i].State, nodes[i].DisplayOptions);
                }
                nodes = this.Nodes;
                if (null != nodes)
                {
                    for (int i = 0; i < nodes.Length; ++i)
                    {
                        IDisplayOptions displayOptions = null;
                        // States missing from the other model keep their current options, and
                        // states found only in the other model are ignored.
                        if (states.TryGetValue(nodes[i].State, out displayOptions))
                        {
                            // Only the node's reference changes; no change event is raised here.
                            nodes[i].DisplayOptions = displayOptions;
                        }
                    }
                }
            }
        }

        internal void RaiseChanged(DisplayOptionsTreeTableNode node)
        {
            // Reports a change for the node's row, located by its index under the sentinel.
            base.RaiseChanged(new TreeTableModelEventArgs(base.Sentinel, base.Sentinel.GetIndex(node), node));
        }

        internal void RaiseDisplayOptionsChanged(DisplayOptionsTreeTableNode node, int iRow, int iCol, object value)
        {
            // Nothing happens when no handler is attached.
            if(null!=DisplayOptionsChanged)
            {
                DisplayOptionsChanged(node, iRow, iCol, value);
            }
        }
    }
}
