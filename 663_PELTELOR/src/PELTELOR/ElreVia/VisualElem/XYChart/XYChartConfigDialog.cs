using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.XYChart.Background;
using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.Curve;
using PELTELOR.ElreVia.VisualElem.XYChart.AxisSettings.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElem.Trace.Common;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
	#region Class XYChartConfigDialog

	/// <summary>
	/// Dialog for visualisation element chart.
	/// </summary>
	[TypeGuid("{496BBC16-A4E8-4C6B-8ABB-0EF8466E43CA}")]
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_dlg_xy_chart_configuration.htm")]
	internal class XYChartConfigDialog : Form, IXYChartConfigDialogModelListener, IXYChartConfigurator2, IXYChartConfigDialog
	{
		#region Private Variables(private attributes) - Rule 8.3

		#region _configDialogViewListener	
		/// <summary>
		/// _configDialogViewListenerController
		/// </summary>
		private IXYChartConfigDialogViewListener2 _configDialogViewListener = null;

		/// <summary>
		/// _fromController
		/// </summary>
		private bool _fromController = false;
		#endregion

		#region _treeViewinEdit	
		/// <summary>
		/// _treeViewinEdit
		/// </summary>
		private bool _treeViewinEdit = false;
		#endregion

		#region _positionError	
		/// <summary>
		/// Validation error position
		/// </summary>
		private static ushort _positionError = ushort.MaxValue;
		#endregion

		#region _newPacketAlreadyDone	
		/// <summary>
		/// _newPacketAlreadyDone.
		/// </summary>
		private bool _newPacketAlreadyDone = false;
		#endregion

		#region _editorPositionError	
		/// <summary>
		/// Editor Position Error.
		/// </summary>
		private EXYCodeGenPosition _editorPositionError = EXYCodeGenPosition.NOT_POSITION_ERROR;
		#endregion
		#region _closeDialogOk	
		/// <summary>
		/// Set by OnClickOk from the controller's OkBtn result and read by FormIsClosing, which
		/// cancels the close when it is false. It starts as true, so a close that is not preceded
		/// by an OK click (Cancel, the window close box) is not blocked. FormIsClosing resets it to
		/// true after every check, so a refused OK affects only that one closing attempt.
		/// </summary>
		private bool _closeDialogOk = true;
		#endregion
		#region _backgroundUserControl	
		/// <summary>
		/// User control with the configuration of background
		/// </summary>
		private BackgroundUserControl _backgroundUserControl;
		#endregion

		#region _curveUserControl	
		/// <summary>
		/// User control with the configuration of curves
		/// </summary>
		private CurveUserControl _curveUserControl;
		#endregion

		#region _axisUserControl	
		/// <summary>
		/// User control with the configuration of axis
		/// </summary>
		private AxisUserControl _axisUserControl;
		#endregion

		#region _currControl	
		/// <summary>
		/// Control part to paint data
		/// </summary>
		private UserControl _currControl = null;
		#endregion

		#region _currController	
		/// <summary>
		/// Control part to paint data
		/// </summary>
		private AbstractXYController _currController = null;
		#endregion

		#region _currNode
		/// <summary>
		/// _currNode
		/// </summary>
		private AbstractTreeTableNode _currNode = null;
		#endregion

		#region _packetWorkingCopy
		/// <summary>
		/// _packetWorkingCopy
		/// </summary>
		private IXYChartPropertiesPacket _packetWorkingCopy = null;
		#endregion

		#region _iProjectHandle
		/// <summary>
		/// Projecthandle throw the plugin interface 
		/// </summary>
		private int _iProjectHandle = 0;
		#endregion

		#region _gdApplication
		/// <summary>
		/// The guid application where this element is inserted into.
		/// </summary>
		private Guid _gdApplication = Guid.Empty;
		#endregion

		#region _gdVisualization
		/// <summary>
		/// The guid of the visualization where this element is inserted into.
		/// </summary>
		private Guid _gdVisualization = Guid.Empty;
		#endregion

		#region _visualizationStyle	
		/// <summary>
		/// _styleDefinition
		/// </summary>
		private IVisualizationStyle _visualizationStyle = null;
		#endregion
		#endregion

		#region Designer fields
		/// <summary>
		/// Container for the designer-created components that are not child controls, here the
		/// context menu and the tooltip; it is disposed in Dispose(bool) when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _btOk;
		private System.Windows.Forms.Button _btCancel;
		/// <summary>
		/// Holds at most one settings page at a time; SelecNode clears it and adds the background,
		/// curve or axis user control that matches the selected node.
		/// </summary>
		private System.Windows.Forms.Panel _panelSettings;
		/// <summary>
		/// Fixed3D label used as a visual separator between the settings area and the buttons.
		/// </summary>
		private System.Windows.Forms.Label _divider;
		/// <summary>
		/// Shows the background (root), axis and curve nodes of the model set by SetTableModel. Its
		/// SelectionChanged drives the node shown on the right, and its BeforeEdit/AfterEdit events
		/// toggle _treeViewinEdit.
		/// </summary>
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		/// <summary>
		/// Container for the tree view and both tool strips, so they are laid out together as the
		/// left-hand part of the dialog.
		/// </summary>
		private System.Windows.Forms.Panel _panelTreeView;
		private System.Windows.Forms.ToolStrip _toolStrip2;
		/// <summary>
		/// The move buttons are enabled or disabled only through SetActivity, together with their
		/// context menu counterparts.
		/// </summary>
		private System.Windows.Forms.ToolStripButton _btMoveUp;
		private System.Windows.Forms.ToolStripButton _btMoveDw;
		private System.Windows.Forms.ToolStrip _toolStrip1;
		/// <summary>
		/// Add, delete and duplicate buttons share their click handlers with the matching context
		/// menu items, so both paths reach the same controller calls.
		/// </summary>
		private System.Windows.Forms.ToolStripButton _btAdd;
		private System.Windows.Forms.ToolStripButton _btDelete;
		/// <summary>
		/// Attached to the tree table view as its ContextMenuStrip, so it opens on a right-click
		/// inside the tree.
		/// </summary>
		private System.Windows.Forms.ContextMenuStrip _contextMenu;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuAdd;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuDelete;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuMoveUp;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuMoveDw;
		private System.Windows.Forms.ToolStripButton _btDuplicate;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuDuplicate;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		/// <summary>
		/// Cut, copy and paste exist only as context menu items; SetActivity therefore toggles just
		/// the menu item for these activities.
		/// </summary>
		private System.Windows.Forms.ToolStripMenuItem _contextMenuCut;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuCopy;
		private System.Windows.Forms.ToolStripMenuItem _contextMenuPaste;
        /// <summary>
        /// Created with the components container, so it is disposed together with the context menu.
        /// </summary>
        private System.Windows.Forms.ToolTip _tt;
		#endregion

		#region Constructor


		/// <summary>
		/// Create a new instance of the visualisation element chart configuration class
		/// </summary>
		public XYChartConfigDialog(int iProjectHandle, Guid gdApplication, Guid gdVisualization, IXYChartPropertiesPacket propertiesPacket, PELTELOR.ElreVia.VisualElem.IVisualElem element)
		{
            // Receives the scheme file name from the style lookup; the constructor does not use it
            // afterwards.
            string strSchemeFilename = null;
            // The handle and GUIDs are stored first because the style lookup right after reads
            // _iProjectHandle from the field.
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;

            //Load style
            _visualizationStyle = Utils.GetVisualizationStyle(_iProjectHandle, gdVisualization, out strSchemeFilename);

            //If it is a new packet, we have to set the default values but only if it is a whole new packet. If it is a duplicated packet we don't need to change the default values.
            if (propertiesPacket.NewPacket)
            {
                // Runs before Initialize so that the dialog controller already receives the
                // defaulted packet. SetDefaultPackageValues removes every existing axis and curve
                // first, which is why a duplicated packet, whose NewPacket flag is false, must not
                // go through here.
                SetDefaultPackageValues(propertiesPacket, _visualizationStyle);
            }

            // initialize dialog
            this.Initialize(iProjectHandle, gdApplication, gdVisualization, propertiesPacket);
		}
        #endregion

        #region position manager

        /// <summary>
        /// Calculates the absolute position by the relative position from the editor and the auxiliary index
        /// </summary> 
        /// <param name="editorPosition">Relative position from the editor(e.g. EXYCodeGenPosition.CurveVariable)</param>
        /// <param name="auxIndex">0 if no auxiliary index is set, otherwise the auxiliary index</param> 
        /// <returns>The absolute code gen position</ returns>
        public ushort CalculatePosition(EXYCodeGenPosition editorPosition, int auxIndex)
        {
            // Pure forwarding to the static EditorPositionCalculator, so the dialog can offer the
            // calculation through its configurator interface without holding any state for it.
            return EditorPositionCalculator.CalculatePosition(editorPosition, auxIndex);
        }


        /// <summary>
        /// Determines the relative/editor position and the auxiliary index by the absolute position from
        /// the codegenerator
        /// </summary> 
        /// <param name="position">absolute position from the codegenerator</param>
        /// <param name="auxIndex">out: 0 if no auxiliary index is determined, otherwise the auxiliary index</param> 
        /// <returns>The editor position</ returns>
        public EXYCodeGenPosition DetermineEditorPosition(ushort position, out int auxIndex)
        {
            // auxIndex comes back as the 1-based axis or curve number, or 0 when the position has
            // no index; GetXYChartAxisPacket and GetXYChartCurvePacket treat any value of 0 or
            // less as no item.
            return EditorPositionCalculator.DetermineEditorPosition(position, out auxIndex);
        }


        /// <summary>
        /// Checks if the position lies in the range of the our editor.
        /// </summary>
        /// <param name="position">position to check</param>
        /// <returns>true if the position is in the range</returns>
        public bool IsInConfigPage(ushort position)
        {
            // Lets callers test whether a code-generation position belongs to this element's
            // editor before asking for paths or variable names.
            return EditorPositionCalculator.IsInConfigPage(position);
        }


        /// <summary>
        /// Calculates the code gen position for a curve editor position and a certain curve
        /// </summary>
        /// <param name="editorPosition">The editor position</param>
        /// <param name="curve">The curve number (index+1)</param>
        /// <returns>The curve specific code gen position</returns>
        public ushort CalculatePositionForCurve(EXYCodeGenPosition editorPosition, int curve)
        {
            // The curve number is 1-based; GetSearchableVariables passes i + 1 for array index i,
            // so the first curve uses 1.
            return EditorPositionCalculator.CalculatePositionForCurve(editorPosition, curve);
        }


        /// <summary>
        /// Calculates the code gen position for an axis editor position and a certain axis
        /// </summary>
        /// <param name="editorPosition">The editor position</param>
        /// <param name="axis">The axis number (index+1)</param>
        /// <returns>The axis specific code gen position</returns>
        public ushort CalculatePositionForAxis(EXYCodeGenPosition editorPosition, int axis)
        {
            // The axis number is 1-based as well; the first entry of packet.Axes is axis 1.
            return EditorPositionCalculator.CalculatePositionForAxis(editorPosition, axis);
        }


        /// <summary>
        /// Sets the position of the error from the codegeneration.
        /// Necessary for the initial selection of the correct page in the
        /// editor
        /// </summary>
        /// <param name="position">The position of the error</param>
        public void SetPositionError(ushort position)
        {
            // _positionError is static, so the value is shared by every instance of this dialog.
            // OnTableViewSelectionChanged consumes it on the first selection of a packet that is
            // not new and resets it to ushort.MaxValue, the marker for no pending error.
            _positionError = position;
        }

        #endregion

        //-------------------------------------------------------------------------//

        #region Implement IVisualElementConfigurator2
        #region function GetVariablePositionPath
        /// <summary>
        /// returns the path of a variable for the given position. The path is supposed
        /// to be human readable and intuitively understandable in order to be shown to the end user.
        /// </summary>
        /// <param name="packet">Packet</param>
        /// <param name="position">codegen position</param>
        /// <returns>the path of the variable for the given position</returns>
        public string GetVariablePositionPath(IXYChartPropertiesPacket packet, ushort position)
        {
            // Stays empty when the position decodes to an editor position that neither switch
            // handles, so unknown positions yield an empty path rather than an exception.
            string strPath = String.Empty;
            string curveName = String.Empty;
            string axisName = String.Empty;

            // The -1 is only an initializer; DetermineEditorPosition overwrites it through the out
            // parameter.
            int auxIndex = -1;
            EXYCodeGenPosition editorPosition = DetermineEditorPosition(position,
                                                        out auxIndex);

            // The first switch only resolves the name of the curve or axis that the path will
            // contain. Example: CurveVariable with auxIndex 2 reads packet.Curves[1].CurveName;
            // with only one curve the lookup returns null and the name stays empty, so the path is
            // still built with an empty segment.
            switch (editorPosition)
            {
                case EXYCodeGenPosition.CurveVariable:
                case EXYCodeGenPosition.ValueVariable:
                case EXYCodeGenPosition.DataXVariable:
                case EXYCodeGenPosition.DataYVariable:
                case EXYCodeGenPosition.DataXVariableElement:
                case EXYCodeGenPosition.DataYVariableElement:
                case EXYCodeGenPosition.DataIxMinValue:
                case EXYCodeGenPosition.DataIxMaxValue:
                    IXYChartPropertiesCurve packetCurve = GetXYChartCurvePacket(packet, auxIndex);
                    curveName = string.Empty;
                    if (packetCurve != null)
                    {
                        curveName = packetCurve.CurveName;
                    }
                    break;

                case EXYCodeGenPosition.AxisVariable:
                case EXYCodeGenPosition.AxisMin:
                case EXYCodeGenPosition.AxisMax:
                    IXYChartPropertiesAxis packetAxis = GetXYChartAxisPacket(packet, auxIndex);
                    axisName = string.Empty;
                    if (packetAxis != null)
                    {
                        axisName = packetAxis.AxisName;
                    }
                    break;
            }

            // The second switch assembles a backslash-separated path from resource strings.
            // Example: AxisMin for an axis named AxisY1 gives the Axes name, then AxisY1, then the
            // position group text, then the minimum text.
            switch (editorPosition)
            {
                case EXYCodeGenPosition.BG_Update:
                    strPath = String.Format("{0}\\{1}\\{2}", Resources.XYChartBack_Name,
                                            Resources.CompareBG_Update, 
                                            Resources.GenericText_Variable);
                    break;

                case EXYCodeGenPosition.BG_AutUpdEnaVar:
                    strPath = String.Format("{0}\\{1}\\{2}", Resources.XYChartBack_Name,
                                            Resources.CompareExtVars, 
                                            Resources.CompareBG_ExtVarsAuto);
		            break;

		        case EXYCodeGenPosition.BG_Element:
                    strPath = String.Format("{0}\\{1}\\{2}", Resources.XYChartBack_Name,
                                            Resources.CompareExtVars, 
                                            Resources.CompareBG_ExtVarsElem);
                    break;

		        case EXYCodeGenPosition.BG_CursorVariable:
                    strPath = String.Format("{0}\\{1}\\{2}", Resources.XYChartBack_Name,
                                            Resources.CompareBG_CursorM,
                                            Resources.CompareBG_XCursVar);
                    break;

		        case EXYCodeGenPosition.AxisVariable:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartAxes_Name, axisName,
                                            Resources.CompareExtVars,
                                            Resources.CompareAX_AxisVariable);
                    break;

		        case EXYCodeGenPosition.AxisMin:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartAxes_Name, axisName,
                                            Resources.CompareAX_Position,
                                            Resources.Compare_Minimum);
                    break;

		        case EXYCodeGenPosition.AxisMax:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartAxes_Name, axisName,
                                            Resources.CompareAX_Position,
                                            Resources.Compare_Maximum);
                    break;

		        case EXYCodeGenPosition.CurveVariable:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareExtVars,
                                            Resources.CompareCV_CurveVariable);
                    break;

		        // Unlike the other curve entries, the value variable path has only three segments:
		        // curves, curve name and the value variable text, with no group segment in
		        // between.
		        case EXYCodeGenPosition.ValueVariable:
                    strPath = String.Format("{0}\\{1}\\{2}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_ValueVariable);
                    break;

		        case EXYCodeGenPosition.DataXVariable:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_DataX,
                                            Resources.GenericText_Variable);
                    break;

		        case EXYCodeGenPosition.DataYVariable:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_DataY,
                                            Resources.GenericText_Variable);
                    break;

		        case EXYCodeGenPosition.DataXVariableElement:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_DataX,
                                            Resources.CompareCV_ElementToUse);
                    break;

		        case EXYCodeGenPosition.DataYVariableElement:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_DataY,
                                            Resources.CompareCV_ElementToUse);
                    break;

		        case EXYCodeGenPosition.DataIxMinValue:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_ArrayIx,
                                            Resources.Compare_Minimum);
                    break;

		        case EXYCodeGenPosition.DataIxMaxValue:
                    strPath = String.Format("{0}\\{1}\\{2}\\{3}", Resources.XYChartCurves_Name, curveName,
                                            Resources.CompareCV_ArrayIx,
                                            Resources.Compare_Maximum);
                    break;
            }  // switch (editorPosition)

            // Returned as built; callers get an empty string for positions outside the handled
            // cases.
            return strPath;
        } // end of GetVariablePositionPath()
        #endregion

        #region function GetSearchableVariables
        /// <summary>
        /// Collects one SearchableTextBlock for each non-empty variable reference in the packet, in
        /// a fixed order: the four background variables, then each axis in array order, then each
        /// curve in array order. Each block carries the code-generation position that
        /// GetVariableNameFromPosition and ReplaceVariableNameFromPosition later decode.
        /// </summary>
        public IList<SearchableTextBlock> GetSearchableVariables(IXYChartPropertiesPacket packet, int iElemIndexOrID) 
        {
            ushort position; 
            SearchableTextBlock text;

            // LList is filled in the order below; that order is the order in which search results
            // appear.
            LList<SearchableTextBlock> texts = new LList<SearchableTextBlock>();

		    // Null or empty fields are skipped, so an unset variable produces no block and no
		    // position.
		    if (!string.IsNullOrEmpty(packet.VariableUpdate))
		    { 
			    position = CalculatePosition( 
				    EXYCodeGenPosition.BG_Update,
				    0);

			    text = AddXYChartVariable(position, packet.VariableUpdate, iElemIndexOrID); 
			    texts.Add(text);
		    }

		    if (!string.IsNullOrEmpty(packet.AutoUpdEnaVariable))
		    {
			    position = CalculatePosition( 
				    EXYCodeGenPosition.BG_AutUpdEnaVar,
				    0);

			    text = AddXYChartVariable(position, packet.AutoUpdEnaVariable, iElemIndexOrID); 
			    texts.Add(text);
            }

		    if (!string.IsNullOrEmpty(packet.VariableElement))
		    {
			    position = CalculatePosition( 
				    EXYCodeGenPosition.BG_Element,
				    0);

			    text = AddXYChartVariable(position, packet.VariableElement, iElemIndexOrID); 
			    texts.Add(text);
		    }

		    if (!string.IsNullOrEmpty(packet.MainCursorPosVariable))
		    {
			    position = CalculatePosition( 
				    EXYCodeGenPosition.BG_CursorVariable,
				    0);

			    text = AddXYChartVariable(position, packet.MainCursorPosVariable, iElemIndexOrID); 
			    texts.Add(text);
            }
    		
		    // Axis positions use i + 1 because the position calculator expects 1-based numbers;
		    // the axis at array index 0 is stored under axis number 1.
		    IXYChartPropertiesAxis[] axes = packet.Axes;
            int count = axes.Length;

		    for (int i = 0; i<count; i++)
		    {              
			    // Minimum and maximum variables exist only on axes that also implement
			    // IXYChartPropertiesAxis2; for other axes only VariableAxis is searched.
			    IXYChartPropertiesAxis2 axis2 = axes[i] as IXYChartPropertiesAxis2;

			    if (!string.IsNullOrEmpty(axes[i].VariableAxis))
			    {
				    position = CalculatePositionForAxis(
					    EXYCodeGenPosition.AxisVariable,
					    i + 1);

				    text = AddXYChartVariable(position, axes[i].VariableAxis, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (axis2 != null)
			    {
				    if (!string.IsNullOrEmpty(axis2.MinValueVar))
				    {
					    position = CalculatePositionForAxis(
						    EXYCodeGenPosition.AxisMin,
						    i + 1);

					    text = AddXYChartVariable(position, axis2.MinValueVar, iElemIndexOrID); 
					    texts.Add(text);
				    }

				    if (!string.IsNullOrEmpty(axis2.MaxValueVar))
				    {
					    position = CalculatePositionForAxis(
						    EXYCodeGenPosition.AxisMax,
						    i + 1);

					    text = AddXYChartVariable(position, axis2.MaxValueVar, iElemIndexOrID); 
					    texts.Add(text);
				    }
			    } // IXYChartPropertiesAxis2			    
		    } // for
    		
		    // The count variable is reused for the curve loop after the axis loop has finished
		    // with it.
		    IXYChartPropertiesCurve[] curves = packet.Curves;
            count = curves.Length;

		    for (int i = 0; i<count; i++)
		    {
			    if (!string.IsNullOrEmpty(curves[i].CurveVariable))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.CurveVariable,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].CurveVariable, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (!string.IsNullOrEmpty(curves[i].ValueVariable))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.ValueVariable,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].ValueVariable, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (!string.IsNullOrEmpty(curves[i].DataXVariable))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.DataXVariable,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].DataXVariable, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (!string.IsNullOrEmpty(curves[i].DataYVariable))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.DataYVariable,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].DataYVariable, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (!string.IsNullOrEmpty(curves[i].DataXVariableElement))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.DataXVariableElement,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].DataXVariableElement, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    if (!string.IsNullOrEmpty(curves[i].DataYVariableElement))
			    {
				    position = CalculatePositionForCurve(
					    EXYCodeGenPosition.DataYVariableElement,
					    i + 1);

				    text = AddXYChartVariable(position, curves[i].DataYVariableElement, iElemIndexOrID); 
				    texts.Add(text);
			    }

			    // The array index range entries exist only on curves implementing
			    // IXYChartPropertiesCurve2.
			    IXYChartPropertiesCurve2 curve2 = curves[i] as IXYChartPropertiesCurve2;

			    if (curve2 != null)
			    {
				    // An index bound marked with the literal attribute bit holds a constant, not a
				    // variable, so it is left out of the search. Example: DataIxMinValue "10" with
				    // VAR_ATTR_IS_LITERAL set makes the AND non-zero and skips the entry.
				    if ((!string.IsNullOrEmpty(curve2.DataIxMinValue))&&
					    ((int)curve2.DataIxMinValueAttrib & (int)EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0)
				    {
					    position = CalculatePositionForCurve(
						    EXYCodeGenPosition.DataIxMinValue,
						    i + 1);

					    text = AddXYChartVariable(position, curve2.DataIxMinValue, iElemIndexOrID); 
					    texts.Add(text);
				    }

				    if ((!string.IsNullOrEmpty(curve2.DataIxMaxValue))&&
					    ((int)curve2.DataIxMaxValueAttrib & (int)EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0)
				    {
					    position = CalculatePositionForCurve(
						    EXYCodeGenPosition.DataIxMaxValue,
						    i + 1);

					    text = AddXYChartVariable(position, curve2.DataIxMaxValue, iElemIndexOrID); 
					    texts.Add(text);
				    }
			    }		
            }
		    // May be empty when the packet references no variables.
		    return texts;
	    } // end of GetSearchableVariables()


        /// <summary>
        /// Wraps one variable name into a search block whose position identifies both the element
        /// and the field inside the element.
        /// </summary>
        private SearchableTextBlock AddXYChartVariable(ushort editorPosition, string variable, int iElemIndexOrID)
        {
            IVisualSourcePosition9 srcPos = APEnvironment.CreateVisualSourcePosition(); 
		    // The element index or ID is cast to short; in C#'s default unchecked context a value
		    // outside the short range keeps only its low 16 bits.
		    srcPos.SetElementNumber((short)iElemIndexOrID); 
		    srcPos.SetElementSpecificPosition(editorPosition); 
 
            // PositionIds holds two entries, -1 and the combined source position, and
            // PositionOffsets is a fresh two-element int array, so both offsets are 0 and the
            // match starts at the beginning of the variable text.
            SearchableTextBlock text = new SearchableTextBlock() 
		    { 
			    Text = variable, 
                PositionIds = new long[] { -1, srcPos.Position }, 
			    PositionOffsets = new int[2] 
		    }; 

            return text;
        }
        #endregion

        #region function GetVariableNameFromPosition
        /// <summary>
        /// returns the variable that corresponds to the specified position
        /// </summary>
        /// <param name="packet">Packet</param>
        /// <param name="position">position</param>
        /// <returns>name of the variable</returns>
        public string GetVariableNameFromPosition(IXYChartPropertiesPacket packet, ushort position)
        {
            // Returned unchanged when the position decodes to an unhandled case or the indexed
            // axis or curve does not exist.
            string strVariable = String.Empty;

            int auxIndex = -1;
            EXYCodeGenPosition editorPosition = DetermineEditorPosition(position, out auxIndex);


            // Each case returns the same field that GetSearchableVariables used to create the
            // position, so a position handed out there maps back to its variable here.
            switch (editorPosition)
            {
                case EXYCodeGenPosition.BG_Update:
                    strVariable = packet.VariableUpdate;
                    break;

                case EXYCodeGenPosition.BG_AutUpdEnaVar:
                    strVariable = packet.AutoUpdEnaVariable;
                    break;

                case EXYCodeGenPosition.BG_Element:
                    strVariable = packet.VariableElement;
                    break;

                case EXYCodeGenPosition.BG_CursorVariable:
                    strVariable = packet.MainCursorPosVariable;
                    break;

                case EXYCodeGenPosition.AxisVariable:
                    IXYChartPropertiesAxis packetAxis = GetXYChartAxisPacket(packet, auxIndex);
                    if (packetAxis != null)
                    {
                        strVariable = packetAxis.VariableAxis;
                    }
                    break;

                case EXYCodeGenPosition.AxisMin:
                    // Minimum and maximum variables are read only when the axis implements
                    // IXYChartPropertiesAxis2; otherwise the result stays empty.
                    IXYChartPropertiesAxis2 packetAxis2 =
                        GetXYChartAxisPacket(packet, auxIndex) as IXYChartPropertiesAxis2;
                    if (packetAxis2 != null)
                    {
                        strVariable = packetAxis2.MinValueVar;
                    }
                    break;

                case EXYCodeGenPosition.AxisMax:
                    IXYChartPropertiesAxis2 packetAxis3 =
                        GetXYChartAxisPacket(packet, auxIndex) as IXYChartPropertiesAxis2;
                    if (packetAxis3 != null)
                    {
                        strVariable = packetAxis3.MaxValueVar;
                    }
                    break;

                case EXYCodeGenPosition.CurveVariable:
                    IXYChartPropertiesCurve packetCurve = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve != null)
                    {
                        strVariable = packetCurve.CurveVariable;
                    }
                    break;

                case EXYCodeGenPosition.ValueVariable:
                    IXYChartPropertiesCurve packetCurve1 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve1 != null)
                    {
                        strVariable = packetCurve1.ValueVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataXVariable:
                    IXYChartPropertiesCurve packetCurve2 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve2 != null)
                    {
                        strVariable = packetCurve2.DataXVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataYVariable:
                    IXYChartPropertiesCurve packetCurve3 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve3 != null)
                    {
                        strVariable = packetCurve3.DataYVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataXVariableElement:
                    IXYChartPropertiesCurve packetCurve4 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve4 != null)
                    {
                        strVariable = packetCurve4.DataXVariableElement;
                    }
                    break;

                case EXYCodeGenPosition.DataYVariableElement:
                    IXYChartPropertiesCurve packetCurve5 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve5 != null)
                    {
                        strVariable = packetCurve5.DataYVariableElement;
                    }
                    break;

                case EXYCodeGenPosition.DataIxMinValue:
                    IXYChartPropertiesCurve2 packetCurve6 =
                        GetXYChartCurvePacket(packet, auxIndex) as IXYChartPropertiesCurve2;
                    // As in the search, a literal array index bound is not returned as a variable
                    // name; with the literal bit set the method yields an empty string.
                    if ((packetCurve6 != null) &&
                        ((packetCurve6.DataIxMinValueAttrib &
                            EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0))
                    {
                        strVariable = packetCurve6.DataIxMinValue;
                    }
                    break;

                case EXYCodeGenPosition.DataIxMaxValue:
                    IXYChartPropertiesCurve2 packetCurve7 =
                        GetXYChartCurvePacket(packet, auxIndex) as IXYChartPropertiesCurve2;
                    if ((packetCurve7 != null) &&
                       ((packetCurve7.DataIxMaxValueAttrib &
                          EXYVariableAttrib.VAR_ATTR_IS_LITERAL) == 0))
                    {
                        strVariable = packetCurve7.DataIxMaxValue;
                    }
                    break;
            }

            return strVariable;
        }


        /// <summary>
        /// Returns an XYChartPacket for the specified axis index
        /// </summary> 
        /// <param name="packet">The whole packet</param>
        /// <param name="index">Index of packets axis</param> 
        /// <returns>The appropriate XYChartPacket</ returns>
        private IXYChartPropertiesAxis GetXYChartAxisPacket(IXYChartPropertiesPacket packet, int index)
        {
            // index is the 1-based axis number from the position decoder. Example: index 3 with
            // two axes becomes 2 after the decrement, 2 < 2 fails and null is returned; index 0 or
            // below returns null without touching the array.
            IXYChartPropertiesAxis xyChartPacket = null;

            if (index > 0)
            {
                // The local is named curves but holds the axes array.
                IXYChartPropertiesAxis[] curves = packet.Axes;

                index--;
                if (index < curves.Length)
                {
                    xyChartPacket = curves[index];
                }
            }
            return xyChartPacket;
        }


        /// <summary>
        /// Returns an XYChartPacket for the specified curve index
        /// </summary> 
        /// <param name="packet">The whole packet</param>
        /// <param name="index">Index of packets curve</param> 
        /// <returns>The appropriate XYChartPacket</ returns>
        private IXYChartPropertiesCurve GetXYChartCurvePacket(IXYChartPropertiesPacket packet, int index)
        {
            // Same 1-based lookup as for axes: index 1 returns Curves[0], index 0 or an index past
            // the end returns null.
            IXYChartPropertiesCurve xyChartPacket = null;

            if (index > 0)
            {
                IXYChartPropertiesCurve[] curves = packet.Curves;

                index--;
                if (index < curves.Length)
                {
                    xyChartPacket = curves[index];
                }
            }
            return xyChartPacket;
        }
        #endregion

        #region function ReplaceVariableNameFromPosition
        /// <summary>
        /// The variable name starting at position with length _length <b>has to be</b> replaced by the string
        /// replacement. This might move around things if the string replacement differs in length.
        /// </summary>		
        /// <param name="packet">Packet</param>
        /// <param name="position">position</param>
        /// <param name="positionOffset">offset inside the string</param>
        /// <param name="length">length of the string to be replaced</param>
        /// <param name="replacement">new string</param>
        public void ReplaceVariableNameFromPosition(IXYChartPropertiesPacket packet, ushort position,
                                                        int positionOffset, int length, string replacement)
        {
            // Every case reads the field, removes length characters at positionOffset, inserts the
            // replacement there and writes the result back. Example: "Sensor.x" with offset 0,
            // length 6 and replacement "Probe" becomes "Probe.x".
            string strVariable = string.Empty;

            int auxIndex = -1;
            EXYCodeGenPosition editorPosition = DetermineEditorPosition(position, out auxIndex);

            // An unhandled position leaves the packet unchanged.
            switch (editorPosition)
            {
                case EXYCodeGenPosition.BG_Update:
                    strVariable = packet.VariableUpdate;
                    // String.Remove throws ArgumentOutOfRangeException when positionOffset plus
                    // length runs past the end of the string, and a null field throws on the call
                    // itself, because the background cases have no null check.
                    strVariable = strVariable.Remove(positionOffset, length);
                    strVariable = strVariable.Insert(positionOffset, replacement);
                    packet.VariableUpdate = strVariable;
                    break;

                case EXYCodeGenPosition.BG_AutUpdEnaVar:
                    strVariable = packet.AutoUpdEnaVariable;
                    strVariable = strVariable.Remove(positionOffset, length);
                    strVariable = strVariable.Insert(positionOffset, replacement);
                    packet.AutoUpdEnaVariable = strVariable;
                    break;

                case EXYCodeGenPosition.BG_Element:
                    strVariable = packet.VariableElement;
                    strVariable = strVariable.Remove(positionOffset, length);
                    strVariable = strVariable.Insert(positionOffset, replacement);
                    packet.VariableElement = strVariable;
                    break;

                case EXYCodeGenPosition.BG_CursorVariable:
                    strVariable = packet.MainCursorPosVariable;
                    strVariable = strVariable.Remove(positionOffset, length);
                    strVariable = strVariable.Insert(positionOffset, replacement);
                    packet.MainCursorPosVariable = strVariable;
                    break;

                case EXYCodeGenPosition.AxisVariable:
                    // For axis and curve cases a missing item (out-of-range index) silently skips
                    // the replacement.
                    IXYChartPropertiesAxis packetAxis = GetXYChartAxisPacket(packet, auxIndex);
                    if (packetAxis != null)
                    {
                        strVariable = packetAxis.VariableAxis;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetAxis.VariableAxis = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.AxisMin:
                    IXYChartPropertiesAxis2 packetAxis2 =
                        GetXYChartAxisPacket(packet, auxIndex) as IXYChartPropertiesAxis2;
                    if (packetAxis2 != null)
                    {
                        strVariable = packetAxis2.MinValueVar;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetAxis2.MinValueVar = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.AxisMax:
                    IXYChartPropertiesAxis2 packetAxis3 =
                        GetXYChartAxisPacket(packet, auxIndex) as IXYChartPropertiesAxis2;
                    if (packetAxis3 != null)
                    {
                        strVariable = packetAxis3.MaxValueVar;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetAxis3.MaxValueVar = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.CurveVariable:
                    IXYChartPropertiesCurve packetCurve = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve != null)
                    {
                        strVariable = packetCurve.CurveVariable;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve.CurveVariable = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.ValueVariable:
                    IXYChartPropertiesCurve packetCurve1 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve1 != null)
                    {
                        strVariable = packetCurve1.ValueVariable;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve1.ValueVariable = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataXVariable:
                    IXYChartPropertiesCurve packetCurve2 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve2 != null)
                    {
                        strVariable = packetCurve2.DataXVariable;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve2.DataXVariable = strVariable;

                        // The same offset and length are applied to DataXVariablePath as well, so
                        // the path string must contain the replaced name at that same offset.
                        strVariable = packetCurve2.DataXVariablePath;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve2.DataXVariablePath = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataYVariable:
                    IXYChartPropertiesCurve packetCurve3 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve3 != null)
                    {
                        strVariable = packetCurve3.DataYVariable;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);

                        packetCurve3.DataYVariable = strVariable;
                        // DataYVariablePath is edited with the same offset and length as
                        // DataYVariable, mirroring the X case.
                        strVariable = packetCurve3.DataYVariablePath;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve3.DataYVariablePath = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataXVariableElement:
                    IXYChartPropertiesCurve packetCurve4 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve4 != null)
                    {
                        strVariable = packetCurve4.DataXVariableElement;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve4.DataXVariableElement = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataYVariableElement:
                    IXYChartPropertiesCurve packetCurve5 = GetXYChartCurvePacket(packet, auxIndex);
                    if (packetCurve5 != null)
                    {
                        strVariable = packetCurve5.DataYVariableElement;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve5.DataYVariableElement = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataIxMinValue:
                    IXYChartPropertiesCurve2 packetCurve6 =
                        GetXYChartCurvePacket(packet, auxIndex) as IXYChartPropertiesCurve2;
                    if (packetCurve6 != null)
                    {
                        // Unlike the lookup and search, the index range cases do not check the
                        // literal attribute here and edit the text regardless.
                        strVariable = packetCurve6.DataIxMinValue;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve6.DataIxMinValue = strVariable;
                    }
                    break;

                case EXYCodeGenPosition.DataIxMaxValue:
                    IXYChartPropertiesCurve2 packetCurve7 =
                        GetXYChartCurvePacket(packet, auxIndex) as IXYChartPropertiesCurve2;
                    if (packetCurve7 != null)
                    {
                        strVariable = packetCurve7.DataIxMaxValue;
                        strVariable = strVariable.Remove(positionOffset, length);
                        strVariable = strVariable.Insert(positionOffset, replacement);
                        packetCurve7.DataIxMaxValue = strVariable;
                    }
                    break;
            }
        } // end of ReplaceVariableNameFromPosition()
        #endregion

        #region M_bool GetVariableTypes
        /// <summary>
        /// Returns the variable types allowed for a given control position
        /// </summary>
        /// <param name="position">Position</param>
        /// <param name="types">List of available type</param>
        /// <returns>True type exist, otherwise false</returns>
        public bool GetVariableTypes(EXYCodeGenPosition position, ArrayList types)
        {
            // Translates a code-generation position into one of three control-position enums and
            // asks a temporary curve, background or axis controller for the allowed types, which
            // that controller adds to the types list. Returns false when no case matches.
            bool blRet = false;
            ECvControlPosition curvePos = ECvControlPosition.None;
            EBgControlPosition backPos = EBgControlPosition.None;
            EAxControlPosition axisPos = EAxControlPosition.None;

            switch (position)
            {
                case EXYCodeGenPosition.DataXVariable:
                    curvePos = ECvControlPosition.DataXVariable;
                    break;
                case EXYCodeGenPosition.DataYVariable:
                    curvePos = ECvControlPosition.DataYVariable;
                    break;
                case EXYCodeGenPosition.DataIxMinValue:
                    curvePos = ECvControlPosition.DataIxMinValue;
                    break;
                case EXYCodeGenPosition.DataIxMaxValue:
                    curvePos = ECvControlPosition.DataIxMaxValue;
                    break;
                case EXYCodeGenPosition.CurveVariable:
                    curvePos = ECvControlPosition.CurveVariable;
                    break;
                case EXYCodeGenPosition.ValueVariable:
                    // The curve value variable is mapped to the curve controller's cursor variable
                    // position.
                    curvePos = ECvControlPosition.CursorVariable;
                    break;
                case EXYCodeGenPosition.BG_Element:
                    backPos = EBgControlPosition.Element;
                    break;
                case EXYCodeGenPosition.BG_Update:
                    backPos = EBgControlPosition.Update;
                    break;
                case EXYCodeGenPosition.BG_AutUpdEnaVar:
                    backPos = EBgControlPosition.AutoUpdEnaVar;
                    break;
                case EXYCodeGenPosition.BG_CursorVariable:
                    backPos = EBgControlPosition.CursorVariable;
                    break;
                case EXYCodeGenPosition.AxisVariable:
                    axisPos = EAxControlPosition.AxisVariable;
                    break;
                case EXYCodeGenPosition.AxisMin:
                    axisPos = EAxControlPosition.Min;
                    break;
                case EXYCodeGenPosition.AxisMax:
                    axisPos = EAxControlPosition.Max;
                    break;
            }

            // DCA is used on Axis and Curve
            if ((position == EXYCodeGenPosition.AxisMin) ||
                (position == EXYCodeGenPosition.AxisMax))
            {
                // For axis minimum and maximum the curve controller is first asked for the types
                // of the curve index minimum. Because curvePos stays None, the axisPos branch
                // below then also runs with the same types list, and its return value replaces
                // blRet.
                CurveUserController curveController =
                    new CurveUserController(null, this, _iProjectHandle, _gdApplication, _gdVisualization);
                blRet = curveController.GetVariableTypes(ECvControlPosition.DataIxMinValue, types);
            }

            if (curvePos != ECvControlPosition.None)
            {
                // The controllers are created with a null view; they are used here only to answer
                // the type query, not to show a page.
                CurveUserController controller = new CurveUserController(
                                                                    null,
                                                                    this,
                                                                    _iProjectHandle,
                                                                    _gdApplication,
                                                                    _gdVisualization);
                blRet = controller.GetVariableTypes(curvePos, types);
            }
            else if (backPos != EBgControlPosition.None)
            {
                BackgroundUserController controller = new BackgroundUserController(
                                                                    null,
                                                                    this,
                                                                    _iProjectHandle,
                                                                    _gdApplication,
                                                                    _gdVisualization);
                blRet = controller.GetVariableTypes(backPos, types);
            }
            else if (axisPos != EAxControlPosition.None)
            {
                AxisUserController controller = new AxisUserController(
                                                                    null,
                                                                    this,
                                                                    _iProjectHandle,
                                                                    _gdApplication,
                                                                    _gdVisualization);
                blRet = controller.GetVariableTypes(axisPos, types);
            }
            // Holds the result of the last controller query made, or false when the position
            // matched nothing.
            return blRet;
        }
        #endregion
    
        #region SetDefaultPackageValues
        /// <summary>
        /// Resets the packet to a standard configuration: one X axis named AxisX, one left Y axis
        /// named AxisY1 and one curve named Curve1 bound to that Y axis, plus background, cursor
        /// and grid styles.
        /// </summary>
        public void SetDefaultPackageValues(IXYChartPropertiesPacket packet, IVisualizationStyle visualizationStyle)
        {            
            // Existing curves and axes are removed first so the packet ends with exactly the
            // default items, whatever it held before.
            packet.RemoveCurveAll();
            packet.RemoveAxisAll();

            packet.UpdateType = EXYUpdateType.Standard;

            packet.BackgroundType = EXYBackgroundType.DrawBackground;
            // Each color is looked up in the visualization style by its key; the numeric argument
            // is the value passed for use when the style supplies none, and the result is cast to
            // INamedStyleColor.
            packet.BackgroundStyleColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Background-FirstColor", uint.MaxValue);
            packet.BackgroundStyleSecondColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Background-SecondColor", 4293322470u);

            packet.MainCursorType = ECursorTypes.Vertical;
            packet.MainCursorLine = EPenStyle.Solid;
            packet.MainCursorStyleColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Main-CursorColor", 4278252543u);
            packet.SecondCursorStyleColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Secondary-CursorColor", 4278221311u);

            packet.GridType = EGridTypes.Large;
            packet.GridLine = EPenStyle.Dotted;
            packet.GridStyleColor = (INamedStyleColor)Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-Control-Color", 4291611852u);


            IXYChartPropertiesAxis axisX = XYChartPropertiesAxis.CreateInstance();
            // The instance is cast to the concrete XYChartPropertiesAxis because
            // SetDefaultAxisPackageValues takes that type; a different implementation from
            // CreateInstance would throw InvalidCastException.
            SetDefaultAxisPackageValues(visualizationStyle, (XYChartPropertiesAxis)axisX);
            axisX.AxisName = "AxisX";
            axisX.AxisPosition = EXYAxisPosition.Axis_X;
            packet.AddAxis(axisX);

            IXYChartPropertiesAxis axisY = XYChartPropertiesAxis.CreateInstance();
            SetDefaultAxisPackageValues(visualizationStyle, (XYChartPropertiesAxis)axisY);
            // String.Format with "{0}1" and "AxisY" yields "AxisY1"; the same pattern gives
            // "Curve1" for the curve below.
            axisY.AxisName = String.Format("{0}1", "AxisY");
            axisY.AxisPosition = EXYAxisPosition.Axis_Left;
            packet.AddAxis(axisY);

            IXYChartPropertiesCurve curve = XYChartPropertiesCurve.CreateInstance();
            curve.CurveName = String.Format("{0}1", "Curve");
            // The curve refers to its axis by name, so this must follow the assignment of
            // axisY.AxisName; renaming the axis afterwards would leave the curve pointing at the
            // old name.
            curve.AxisToUse = axisY.AxisName;

            //For bar charts
            curve.ChartLineLineWidth = 1;

            curve.ChartUseLineColor = true;

            // GetNewColorCurve takes colorIndex by reference, so the second call below receives
            // the next entry and the alternating bar color differs from the main color.
            int colorIndex = 0;
		    NamedStyleColor nsc;
            Color c;

            //Line
            c = Common.GetNewColorCurve( ref colorIndex );
            // If the style has no color under the curve color's name, the method returns
            // Color.Empty and the raw color is kept; otherwise the style's value is used, with the
            // original name in both cases.
            Color colorFromStyle = Common.GetColorFromStyle(_visualizationStyle, c.Name);
            if (colorFromStyle == Color.Empty)
            {
                nsc = new NamedStyleColor(c, c.Name);
            }
            else
            {
                nsc = new NamedStyleColor(colorFromStyle, c.Name);
            }
            // The same NamedStyleColor instance is assigned to the line, bar main and bar border
            // colors.
            curve.ChartLineStyleColor = nsc;

            //Bar charts
            curve.ChartBarStyleColorMain = nsc;
            curve.ChartBarStyleColorBorder = nsc;

            c = Common.GetNewColorCurve(ref colorIndex);
            colorFromStyle = Common.GetColorFromStyle(_visualizationStyle, c.Name);
            if (colorFromStyle == Color.Empty)
            {
                nsc = new NamedStyleColor(c, c.Name);
            }
            else
            {
                nsc = new NamedStyleColor(colorFromStyle, c.Name);
            }
            // The second generated color becomes the alternating bar color.
            curve.ChartBarStyleColorAlt = nsc;

            packet.AddCurve(curve);
        }

        /// <summary>
        /// Applies style defaults to one axis: autoscaling, axis, background and label colors, and
        /// the standard font for the axis label and for every level line label.
        /// </summary>
        private void SetDefaultAxisPackageValues(
            IVisualizationStyle visualizationStyle,
            XYChartPropertiesAxis packetAxis)
        {
            packetAxis.Autoscale = true;
            packetAxis.AxisColor = (INamedStyleColor)
                Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Axis-Label-Color", 4284703587u);
            packetAxis.BackgroundStyleColor = (INamedStyleColor)
                Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Axis-Background-Color", 4293322470u);
            packetAxis.LabelColor = (INamedStyleColor)
                Common.GetDefColorFromStyleDefinition(visualizationStyle, "Element-XYChart-Axis-Label-Color", 4284703587u);
            // The standard font is read once; each target below gets its own new
            // NamedFontDescription built from it, so the axis and level lines do not share one
            // font object.
            NamedFontDescription fDescription = Common.GetFontFromStyle(visualizationStyle, "Font-Standard");
            packetAxis.LabelFont = new NamedFontDescription(fDescription);

            // The level line array is edited in place and then assigned back, so the axis receives
            // the edited lines whether or not the getter hands out a copy.
            IXYChartPropertiesLevelLine[] levelLines = packetAxis.LevelLines;

            foreach (IXYChartPropertiesLevelLine lvlLine in levelLines)
            {
                lvlLine.LabelFont = new NamedFontDescription(fDescription);
            }
            packetAxis.LevelLines = levelLines;
        }
        #endregion

        #region GetFontUsed
        /// <summary>
        /// Returns one font entry per non-null label font on each axis and each of its level lines;
        /// identical fonts are not merged, so two axes with the same font yield two entries.
        /// </summary>
        public ICollection<IGenericObject> GetFontUsed(IXYChartPropertiesPacket packet)
        {
            List<IGenericObject> fonts = new List<IGenericObject>();
            IXYChartPropertiesAxis[] axes = packet.Axes;

            foreach (IXYChartPropertiesAxis axis in axes)
            {
                if (axis.LabelFont != null)
                {
                    // The info object from AddFontUsed is cast to IGenericObject; this requires
                    // the object created by the environment to implement that interface.
                    fonts.Add((IGenericObject)AddFontUsed(axis.LabelFont));
                }
                IXYChartPropertiesLevelLine[] lvlL = axis.LevelLines;
                foreach (IXYChartPropertiesLevelLine lvl in lvlL)
                {
                    if (lvl.LabelFont != null)
                    {
                        fonts.Add((IGenericObject)AddFontUsed(lvl.LabelFont));
                    }
                }
            }
            return fonts;
        }


        /// <summary>
        /// Copies only name, size and style of the font into a new font info object created by the
        /// environment.
        /// </summary>
        private ISingleFontAndRangeInfo AddFontUsed(IXYNamedFontDescription font)
        {
            ISingleFontAndRangeInfo details = APEnvironment.CreateSingleFontAndRangeInfo();
            details.Fontname = font.Name;
            details.Fontsize = font.Size;
            details.Style = font.Style;

            return details;
        }
        #endregion

        #region function GetConstValue
        /// <summary>
        /// Gets the value of a variable if this is a const
        /// </summary>
        /// <param name="variableName">Name of the Variable</param>
        /// <param name="guidApplication">Application</param>
        /// <param name="guidVisualization">Visualisation</param>
        /// <param name="value">Value of the Variable</param>
        /// <returns>False if Variable not found</returns>		
        public bool GetConstValue(string variableName, Guid guidApplication, Guid guidVisualization, out int value)
        {
            // Forwards to the shared helper; value is only meaningful when the method returns
            // true.
            return Common.GetConstValue(variableName, guidApplication, guidVisualization, out value);
        }
        #endregion
        #endregion

        #region IXYChartConfigDialog implementation
        #region implementation ShowDialogAndStorePosition
        /// <summary>
        /// Show the config dialog
        /// </summary>
        /// <returns></returns>
        public DialogResult ShowDialogAndStorePosition()
        {
            // Shows the dialog without an owner window.
            return ShowDialogAndStorePosition(null);
        }

        /// <summary>
        /// Show the config dialog
        /// </summary>
        /// <returns></returns>
        public DialogResult ShowDialogAndStorePosition(IWin32Window owner)
        {
            DialogResult result = DialogResult.Cancel;

            // The designer size is captured before the stored state is restored, and only the
            // restored X and Y are kept, so the dialog reopens at the last position but always
            // with its design size.
            Size size = Size;

            // Fixed key under which the dialog position is stored and restored.
            Guid typeGuid = new Guid("{B0387E1A-25FB-4101-946C-11A859B80BA4}");
            DialogHelper.RestoreStateWithPosition(this, typeGuid);
            Bounds = new Rectangle(Bounds.X, Bounds.Y, size.Width, size.Height);

            result = ShowDialog(owner);

            // The position is stored only after OK; after Cancel the previously stored position
            // stays in effect.
            if (DialogResult.OK == result)
            {
                // stores the current bounds at last position
                DialogHelper.StoreState(this, typeGuid);
            }
            return result;
        }
        #endregion

        #region ModifiedPacket
        /// <summary>
        /// Returns the modified packet.
        /// </summary>
        public IXYChartPropertiesPacket ModifiedPacket
        {
            get
            {
                // Null until Initialize has created the controller, as with the parameterless
                // constructor.
                if (_configDialogViewListener != null)
                {
                    return _configDialogViewListener.GetModifiedPackage(); 
                }
                else
                {
                    return null;
                }
            }
        }
        #endregion

        #region Initialize()
        /// <summary>
        /// Initialize config parameter
        /// </summary>
        public void Initialize(int iProjectHandle, Guid gdApplication, Guid gdVisualization, IXYChartPropertiesPacket packet)
        {
            // The designer controls must exist before the controller is created, because the
            // controller calls back into SetTableModel and SelecNode, which use the tree view and
            // the settings panel.
            InitializeComponent();
            this._toolStrip1.Renderer = new ProfessionalToolStripRenderer();
            this._toolStrip2.Renderer = new ProfessionalToolStripRenderer();

            // The dialog controller is created and initialized before the three user controls
            // exist; during that phase SelecNode finds no user control and simply clears the
            // settings panel.
            _configDialogViewListener = new XYChartConfigDialogController(this, packet, iProjectHandle, gdApplication, gdVisualization);
            ((XYChartConfigDialogController)_configDialogViewListener).Initialize();
            // Keeps a reference to the controller's working packet; OnTableViewSelectionChanged
            // reads its NewPacket flag to choose the first selected node.
            _packetWorkingCopy = ((XYChartConfigDialogController)_configDialogViewListener).GetModifiedPackage();

            // Create user controller
            _backgroundUserControl = new BackgroundUserControl(iProjectHandle, gdApplication, gdVisualization);
            // Each user control is DPI-adapted before its controller is initialized, so the
            // controller sees the final layout.
            APEnvironment.DpiAdapter.AdaptControl(_backgroundUserControl);
            IBackgroundControlViewListener backgroundControlViewListener
                = new BackgroundUserController(_backgroundUserControl, this, iProjectHandle, gdApplication, gdVisualization);
            // The controller is assigned to the control's Controller property before Initialize is
            // called through it, so the control can reach its controller during initialization.
            _backgroundUserControl.Controller = backgroundControlViewListener;
            _backgroundUserControl.Controller.Initialize();
            

            _axisUserControl = new AxisUserControl(iProjectHandle, gdApplication, gdVisualization);
            APEnvironment.DpiAdapter.AdaptControl(_axisUserControl);
            IAxisControlViewListener axisControlViewListener
                = new AxisUserController(_axisUserControl, this, iProjectHandle, gdApplication, gdVisualization);
            _axisUserControl.Controller = axisControlViewListener;
            _axisUserControl.Controller.Initialize();

            _curveUserControl = new CurveUserControl(iProjectHandle, gdApplication, gdVisualization);
            APEnvironment.DpiAdapter.AdaptControl(_curveUserControl);
            ICurveControlViewListener curveControlViewListener
                = new CurveUserController(_curveUserControl, this, iProjectHandle, gdApplication, gdVisualization);
            _curveUserControl.Controller = curveControlViewListener;
            _curveUserControl.Controller.Initialize();
            

            // Called once all three pages exist; it forwards the axis position change to the
            // dialog controller so its state matches the initial axes.
            AxisPositionChanged();
            
            // The three user controls are not all children of the form at once, since the settings
            // panel holds only one, so OnDisposed disposes them explicitly when the form is
            // disposed.
            this.Disposed += new EventHandler(OnDisposed);
        }
        #endregion

        #region GetNodeSelected()
        /// <summary>
        /// Get selected node of the tree
        /// </summary>
        /// <returns></returns>
        private AbstractTreeTableNode GetNodeSelected()
        { 
            // With multi-selection enabled only the first selected node is used; null when nothing
            // is selected or the model node is not an AbstractTreeTableNode.
            if (_treeTableView.SelectedNodes.Count == 0)
            {
                return null;
            }
            TreeTableViewNode currNode = _treeTableView.SelectedNodes[0];
            return _treeTableView.GetModelNode(currNode) as AbstractTreeTableNode;
            
        }
        /// <summary>
        /// Get node at index i
        /// </summary>
        /// <returns></returns>
        private AbstractTreeTableNode GetNodeAtIndex(int index)
        {
            // Only the empty-tree case is checked; the only caller here passes index 0.
            if (_treeTableView.Nodes.Count == 0)
            {
                return null;
            }

            TreeTableViewNode currNode = _treeTableView.Nodes[index];
            return _treeTableView.GetModelNode(currNode) as AbstractTreeTableNode;
            
        }
        #endregion

        #region SetTableModel(ITableModel tableModel)
        public void SetTableModel(AbstractTreeTableModel tableModel)
        {
           // BeginUpdate is paired with EndUpdate in the finally block, so the view resumes
           // drawing even if setting the model or selecting the node throws.
           _treeTableView.BeginUpdate();
            try
            {
                _treeTableView.Model = tableModel;
                // Expanded before selecting, so the nodes are visible when the first node is
                // selected.
                _treeTableView.ExpandAll();

                // The first top-level node is handed to the controller, which selects it and calls
                // back into SelecNode to show its page.
                AbstractTreeTableNode selNode = GetNodeAtIndex(0);

                if (selNode != null)
                {
                    _configDialogViewListener.NodeSelected(selNode);
                }
            }
            finally
            {
                 _treeTableView.EndUpdate();
            }
        }
        #endregion

        #region void SelecNode(AbstractTreeTableNode currNode)
        /// <summary>
        /// Select node 
        /// </summary>
        /// <param name="selectedNode">Node to select</param>
        public void SelecNode(AbstractTreeTableNode selectedNode)
		{
			// While set, OnTableViewSelectionChanged ignores the SelectionChanged raised by the
			// selection below, so the controller is not called again for a change it started; the
			// finally block clears it even on exceptions.
			_fromController = true;
			try
			{
				bool multiSelect = _treeTableView.MultiSelect;
				// Multi-selection is switched off so that selecting this node replaces the current
				// selection instead of adding to it; the previous setting is restored in the
				// finally block.
				_treeTableView.MultiSelect = false;
				try
				{
					TreeTableViewNode ttvNode = _treeTableView.GetViewNode(selectedNode);
            
					// No view node exists for a model node that is not in the displayed tree; the
					// page is still switched below.
					if (ttvNode != null)
					{
						ttvNode.Selected = true;//Shows the node in the configuration window
					}
				}
				finally
				{
					_treeTableView.MultiSelect = multiSelect;
				}
            

				// Layout is suspended while the page is swapped and resumed in the finally block.
				_panelSettings.SuspendLayout();
				try
				{                
					UserControl userControl = null;
					// Reset first, so a node of an unknown type leaves no stale controller for
					// UpdateSelectionPage.
					_currController = null;
					if (selectedNode is RootNodeXY)
					{
						// When the pending error lies in the background's auto update enable or
						// element variable, the variables section is expanded so the faulty field
						// is visible.
						if (_editorPositionError == EXYCodeGenPosition.BG_AutUpdEnaVar||
							_editorPositionError == EXYCodeGenPosition.BG_Element)
						{ 
							_backgroundUserControl.expandableVar.Collapsed = false;
						}
						userControl = _backgroundUserControl;
						// The user controls are null after OnDisposed and before Initialize has
						// created them; the null check skips controller wiring, and the panel is
						// then cleared below.
						if (_backgroundUserControl != null)
						{
							_backgroundUserControl.Controller.TreeNode = selectedNode;
							_currController = _backgroundUserControl.Controller as AbstractXYController;
                        }

                    }
					else if (selectedNode is CurveNode)
					{ 
						// Only the curve variable error expands the curve page's variables
						// section; other curve errors leave it as it is.
						if (_editorPositionError == EXYCodeGenPosition.CurveVariable)
						{ 
							_curveUserControl.expandableVar.Collapsed = false;
						}

						userControl = _curveUserControl;
						if (_curveUserControl != null)
						{
							_curveUserControl.Controller.TreeNode = selectedNode;
							_currController = _curveUserControl.Controller as AbstractXYController;
						}            
					}
					else if (selectedNode is AxisNode)
					{ 
						if (_editorPositionError == EXYCodeGenPosition.AxisVariable)
						{	 
							_axisUserControl.expandableVar.Collapsed = false;
						}

						userControl = _axisUserControl;
						if (_axisUserControl != null)
						{
							_axisUserControl.Controller.TreeNode = selectedNode;
							_currController = _axisUserControl.Controller as AbstractXYController;
						}
					}
                    
					// Loads the selected node's data into the page through its controller before
					// the page is shown.
					if (_currController != null)
					{
						_currController.UpdateData();
					}
                    
					if (userControl != null)
					{
						// The page is replaced only when it is not already in the panel, so moving
						// between two curve nodes keeps the same control and just reloads its
						// data.
						if (_panelSettings.Controls.IndexOf(userControl) == -1)
						{
							// Controls.Clear removes the previous page without disposing it; the
							// page is reused later and disposed in OnDisposed.
							_panelSettings.Controls.Clear(); 
                            userControl.Dock = DockStyle.Fill;
							_panelSettings.Controls.Add(userControl);
						}
						userControl.Focus();
						// _currControl and _currNode change only when a page was found; for an
						// unknown node type they keep their previous values while the panel is
						// cleared.
						_currControl = userControl;
						_currNode = selectedNode;
					}
					else
					{ 
						_panelSettings.Controls.Clear();
					}
				}
				finally			
				{
					_panelSettings.ResumeLayout();
				}
			}
			finally
			{
				_fromController = false;
			}
        }
        #endregion

        #region SetActivity(EnumActivities control, bool status)
        /// <summary>
        /// Set Activity.
        /// </summary>
        /// <param name="control">control</param>
        /// <param name="status">status</param>
        public void SetActivity(EnumActivities control, bool status)
        {
            // Each activity enables or disables the toolbar button and the context menu item
            // together; activities not listed are ignored.
            switch (control)
            {
                case EnumActivities.AddNode:
                    _btAdd.Enabled = status;
                    _contextMenuAdd.Enabled = status;
                    break;

                case EnumActivities.DeleteNode:
                    _btDelete.Enabled = status;
                    _contextMenuDelete.Enabled = status;
                    break;

                case EnumActivities.DuplicateNode:
                    _btDuplicate.Enabled = status;
                    _contextMenuDuplicate.Enabled = status;
                    break;

                case EnumActivities.MoveUpNode:
                    _btMoveUp.Enabled = status;
                    _contextMenuMoveUp.Enabled = status;
                    break;

                case EnumActivities.MoveDwNode:
                    _btMoveDw.Enabled = status;
                    _contextMenuMoveDw.Enabled = status;
                    break;

                case EnumActivities.CutNode:
                    _contextMenuCut.Enabled = status;
                    break;

                case EnumActivities.CopyNode:
                    _contextMenuCopy.Enabled = status;
                    break;

                case EnumActivities.PasteNode:
                    _contextMenuPaste.Enabled = status;
                    break;
            }
        }
        #endregion

        #region UpdateSelectionPage()
        /// <summary>
        /// Refreshes the data of the currently shown settings page.
        /// </summary>
        public void UpdateSelectionPage()
        {
            // Reloads the page shown last; does nothing when no page is active.
            if (_currController != null)
            {
                _currController.UpdateData();
            }
        }
        #endregion
        #region AxisPositionChanged()
        /// <summary>
        /// Notifies the controller that an axis position changed.
        /// </summary>
        public void AxisPositionChanged()
        {
            // Does nothing before Initialize has created the controller; the same null guard
            // applies to every forwarding method below.
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.AxisPositionChanged();
            }
        }
        #endregion
        #region AxisColorChanged()
        /// <summary>
        /// Notifies the controller that an axis color changed.
        /// </summary>
        public void AxisColorChanged()
        {
            // Lets a settings page notify the controller so other nodes that depend on axis colors
            // can be updated.
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.AxisColorChanged();
            }
        }
        #endregion

        #region CurveColorChanged()
        /// <summary>
        /// Notifies the controller that a curve color changed.
        /// </summary>
        public void CurveColorChanged()
        {
            // Lets a settings page notify the controller so other nodes that depend on curve
            // colors can be updated.
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.CurveColorChanged();
            }
        }
        #endregion

        #region AxisOptNoAxesOverlapOnOrigin
        /// <summary>
        /// Passes the option for axes overlapping on the origin to the controller.
        /// </summary>
        public void AxisOptNoAxesOverlapOnOrigin(bool status)
        {
            if (_configDialogViewListener != null)
            {
                // Passes the overlap option straight through to the controller, which holds the
                // setting.
                _configDialogViewListener.AxisOptNoAxesOverlapOnOrigin(status);
            }
        }
        #endregion

        #region _ErrorHasBeenShown()
        /// <summary>
        /// Notifies the controller that an error has been shown.
        /// </summary>
        public void ErrorHasBeenShown()
        {
            if (_configDialogViewListener != null)
            {
                // Tells the controller that a validation error has been displayed.
                _configDialogViewListener.ErrorHasBeenShown();
            }
        }
        #endregion

        #region GetAxesAvailable()
        /// <summary>
        /// Get axes available
        /// </summary>
        /// <returns></returns>
        public ICollection<IAxisAvailable> GetAxesAvailable()
        {
            if (_configDialogViewListener != null)
            {
                return _configDialogViewListener.GetAxesAvailable();
            }
            // Callers receive null, not an empty collection, when no controller exists.
            return null;
        }
        #endregion
        
        #region GetCurvesAvailable()
        /// <summary>
        /// Get curves available
        /// </summary>
        /// <returns></returns>
        public ICollection<ICurveAvailable> GetCurvesAvailable()
        {
            if (_configDialogViewListener != null)
            {
                // Same as for axes: null when no controller exists.
                return _configDialogViewListener.GetCurvesAvailable();
            }
            return null;
        }
        #endregion

        #region IsCursPresent()
        /// <summary>
        /// Verifies if there is a cursor in a chart configurator
        /// </summary>
        /// <returns></returns>
        public bool IsCursPresent()
        {
            if (_configDialogViewListener != null)
            {
                return _configDialogViewListener.IsCursPresent();
            }
            // Without a controller the method reports a cursor as present.
            return true;
        }
        #endregion
        #endregion
        
        #region Create

        /// <summary>
        /// Does not call InitializeComponent; all designer fields and pages stay null until
        /// Initialize is called.
        /// </summary>
        public XYChartConfigDialog()
        {
            
        }
        #endregion
        
        #region Events of basic components
        /// <summary>
        /// Called after click on _btAdd Button
        /// </summary>
        private void OnCLickAddNode(object sender, System.EventArgs e)
        {			
            // All toolbar and context menu handlers only forward to the dialog controller, which
            // changes the model and calls back to update the view.
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.AddNode();
            }
        }
        /// <summary>
        /// Called after click on _btDelete Button
        /// </summary>
        private void OnClickDeleteNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.DeleteNode();
            }
        }
        /// <summary>
        /// Called after click on Duplicate Button
        /// </summary>
        private void OnClickDuplicateNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.DuplicateNode();
            }
        }

        /// <summary>
        /// Called after change of option in TreeView
        /// </summary>
        private void OnTableViewSelectionChanged(object sender, EventArgs e)
        {
            // Ignored while the controller itself changes the selection or while a node label is
            // being edited, so neither path reaches NodeSelected a second time.
            if (!_fromController && !_treeViewinEdit)
            {
                bool errorsAsWarnings = false;

                AbstractTreeTableNode selectedNode = null;

                // Reset Editor Error
                _editorPositionError = EXYCodeGenPosition.NOT_POSITION_ERROR;

                // Taken for an existing packet, and for a new packet after its first selection has
                // been handled.
                if (_packetWorkingCopy.NewPacket == false ||
                    (_packetWorkingCopy.NewPacket && _newPacketAlreadyDone))
                {
                    // A pending code-generation error position decides the node once; it is reset
                    // to ushort.MaxValue right away so later selections follow the user.
                    if (_positionError != ushort.MaxValue)
                    {
                        int auxIndex = -1;
                        _editorPositionError = EditorPositionCalculator.DetermineEditorPosition(_positionError,
                                                                            out auxIndex);
                        _positionError = ushort.MaxValue;
                        switch (_editorPositionError)
                        {
                            // Background errors and positions without an error use the node that
                            // is currently selected.
                            case EXYCodeGenPosition.NOT_POSITION_ERROR:
                            case EXYCodeGenPosition.BG_Update:
                            case EXYCodeGenPosition.BG_AutUpdEnaVar:
                            case EXYCodeGenPosition.BG_Element:
                            case EXYCodeGenPosition.BG_CursorVariable:
                                selectedNode = GetNodeSelected();
                                break;
                            case EXYCodeGenPosition.AxisVariable:
                            case EXYCodeGenPosition.AxisMin:
                            case EXYCodeGenPosition.AxisMax:
                                // auxIndex is 1-based while the controller lookup is 0-based.
                                // Example: an error on axis 2 gives auxIndex 2 and
                                // GetAxisNodeByIndex(1); an auxIndex of 0 selects nothing here and
                                // falls back below.
                                if ((auxIndex > 0) && (_configDialogViewListener != null))
                                {
                                    selectedNode = _configDialogViewListener.GetAxisNodeByIndex(auxIndex - 1);
                                }
                                break;
                            case EXYCodeGenPosition.CurveVariable:
                            case EXYCodeGenPosition.ValueVariable:
                            case EXYCodeGenPosition.DataXVariable:
                            case EXYCodeGenPosition.DataYVariable:
                            case EXYCodeGenPosition.DataXVariableElement:
                            case EXYCodeGenPosition.DataYVariableElement:
                            case EXYCodeGenPosition.DataIxMinValue:
                            case EXYCodeGenPosition.DataIxMaxValue:
                                if ((auxIndex > 0) && (_configDialogViewListener != null))
                                {
                                    selectedNode = _configDialogViewListener.GetCurveNodeByIndex(auxIndex - 1);
                                }
                                break;
                        }
                    }
                    // Falls back to the user's selection when no error node was found.
                    if (selectedNode == null)
                    {
                        selectedNode = GetNodeSelected();
                    }
                    errorsAsWarnings = false;
                }
                else
                {
                    // The first selection of a new packet goes to the first curve, and errors are
                    // reported as warnings for it; _newPacketAlreadyDone makes this happen only
                    // once per dialog.
                    if (_configDialogViewListener != null)
                    {
                        selectedNode = _configDialogViewListener.GetCurveNodeByIndex(0);
                    }
                    _newPacketAlreadyDone = true;
                    errorsAsWarnings = true;
                }

                if (_configDialogViewListener != null && selectedNode != null)
                {
                    // The curve page and the controller both receive the warnings setting before
                    // the node is selected, so validation of the new node already uses it.
                    _curveUserControl.TreatErrorsAsWarnings(errorsAsWarnings);
                    _configDialogViewListener.TreatErrorsAsWarnings(errorsAsWarnings);
                    _configDialogViewListener.NodeSelected(selectedNode);
                }
            }
        }

        /// <summary>
        /// Called after click on _btMoveUp Button
        /// </summary>		
        private void OnCLickMoveUpNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.MoveUpNode();
            }		
        }
        /// <summary>
        /// Called after click on _btMoveDw Button
        /// </summary>		
        private void OnCLickMoveDwNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.MoveDwNode();
            }		
        }
        /// <summary>
        /// Called after click on the copy menu item
        /// </summary>		
        private void OnClickCopyNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.CopyNode();
            }		
        }
        /// <summary>
        /// Called after click on the paste menu item
        /// </summary>		
        private void OnClickPasteNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.PasteNode();
            }		
        }

        /// <summary>
        /// Called after click on the cut menu item
        /// </summary>		
        private void OnClickCutNode(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                _configDialogViewListener.CutNode();
            }		
        }

        private void TreeViewBeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			// Marks a label edit in progress; OnTableViewSelectionChanged ignores selection
			// changes until AfterEdit clears the flag.
			_treeViewinEdit = true;
		}

		private void TreeViewAfterEdit(object sender, TreeTableViewEditEventArgs e)
		{
			_treeViewinEdit = false;
		}

        #endregion

        private void OnClickOk(object sender, System.EventArgs e)
        {
            if (_configDialogViewListener != null)
            {
                // The OK button has DialogResult OK, so the form starts closing after this click;
                // FormIsClosing then cancels the close when OkBtn returned false.
                _closeDialogOk = _configDialogViewListener.OkBtn();
            }
        }

        private void OnDisposed(object sender, EventArgs e)
        {
			// Disposes all three pages, including those not currently in the settings panel, and
			// nulls the fields so later calls in SelecNode see no page.
			if (_backgroundUserControl != null)
			{ 
				_backgroundUserControl.Dispose();
				_backgroundUserControl = null;
			}

			if (_curveUserControl != null)
			{ 
				_curveUserControl.Dispose();
				_curveUserControl = null;
			}

			if (_axisUserControl != null)
			{ 
				_axisUserControl.Dispose();
				_axisUserControl = null;
			}
        }

        #region UI actions

        private void FormIsClosing(object sender, FormClosingEventArgs e)
        {
            // A refused OK cancels this close only; the flag is reset at once so a following
            // Cancel or close box click proceeds.
            e.Cancel = !_closeDialogOk;
            _closeDialogOk = true;
        } 
        #endregion

        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the components container is disposed here; the child controls are disposed by
            // the base Form, and the pages by OnDisposed.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XYChartConfigDialog));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._panelSettings = new System.Windows.Forms.Panel();
			this._divider = new System.Windows.Forms.Label();
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._contextMenuAdd = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuDelete = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuDuplicate = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuMoveUp = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuMoveDw = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._contextMenuCut = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this._contextMenuPaste = new System.Windows.Forms.ToolStripMenuItem();
			this._panelTreeView = new System.Windows.Forms.Panel();
			this._toolStrip2 = new System.Windows.Forms.ToolStrip();
			this._btMoveUp = new System.Windows.Forms.ToolStripButton();
			this._btMoveDw = new System.Windows.Forms.ToolStripButton();
			this._toolStrip1 = new System.Windows.Forms.ToolStrip();
			this._btAdd = new System.Windows.Forms.ToolStripButton();
			this._btDelete = new System.Windows.Forms.ToolStripButton();
			this._btDuplicate = new System.Windows.Forms.ToolStripButton();
			this._tt = new System.Windows.Forms.ToolTip(this.components);
			this._contextMenu.SuspendLayout();
			this._panelTreeView.SuspendLayout();
			this._toolStrip2.SuspendLayout();
			this._toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btOk
			// 
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.Name = "_btOk";
			this._btOk.Click += new System.EventHandler(this.OnClickOk);
			// 
			// _btCancel
			// 
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.Name = "_btCancel";
			// 
			// _panelSettings
			// 
			resources.ApplyResources(this._panelSettings, "_panelSettings");
			this._panelSettings.Name = "_panelSettings";
			// 
			// _divider
			// 
			resources.ApplyResources(this._divider, "_divider");
			this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._divider.Name = "_divider";
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.ContextMenuStrip = this._contextMenu;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = true;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = false;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = true;
			this._treeTableView.ShowPlusMinus = true;
			this._treeTableView.ShowRootLines = true;
			this._treeTableView.ToggleOnDblClk = false;
			this._treeTableView.BeforeEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.TreeViewBeforeEdit);
			this._treeTableView.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.TreeViewAfterEdit);
			this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTableViewSelectionChanged);
			// 
			// _contextMenu
			// 
			this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._contextMenuAdd,
            this._contextMenuDelete,
            this._contextMenuDuplicate,
            this._contextMenuMoveUp,
            this._contextMenuMoveDw,
            this.toolStripSeparator1,
            this._contextMenuCut,
            this._contextMenuCopy,
            this._contextMenuPaste});
			this._contextMenu.Name = "_contextMenu";
			resources.ApplyResources(this._contextMenu, "_contextMenu");
			// 
			// _contextMenuAdd
			// 
			resources.ApplyResources(this._contextMenuAdd, "_contextMenuAdd");
			this._contextMenuAdd.Image = global::PELTELOR.ElreVia.VisualElem.Properties.Resources.Add;
			this._contextMenuAdd.Name = "_contextMenuAdd";
			this._contextMenuAdd.Click += new System.EventHandler(this.OnCLickAddNode);
			// 
			// _contextMenuDelete
			// 
			resources.ApplyResources(this._contextMenuDelete, "_contextMenuDelete");
			this._contextMenuDelete.Image = global::PELTELOR.ElreVia.VisualElem.Properties.Resources.Delete;
			this._contextMenuDelete.Name = "_contextMenuDelete";
			this._contextMenuDelete.Click += new System.EventHandler(this.OnClickDeleteNode);
			// 
			// _contextMenuDuplicate
			// 
			resources.ApplyResources(this._contextMenuDuplicate, "_contextMenuDuplicate");
			this._contextMenuDuplicate.Name = "_contextMenuDuplicate";
			this._contextMenuDuplicate.Click += new System.EventHandler(this.OnClickDuplicateNode);
			// 
			// _contextMenuMoveUp
			// 
			resources.ApplyResources(this._contextMenuMoveUp, "_contextMenuMoveUp");
			this._contextMenuMoveUp.Image = global::PELTELOR.ElreVia.VisualElem.Properties.Resources.MoveUp;
			this._contextMenuMoveUp.Name = "_contextMenuMoveUp";
			this._contextMenuMoveUp.Click += new System.EventHandler(this.OnCLickMoveUpNode);
			// 
			// _contextMenuMoveDw
			// 
			resources.ApplyResources(this._contextMenuMoveDw, "_contextMenuMoveDw");
			this._contextMenuMoveDw.Image = global::PELTELOR.ElreVia.VisualElem.Properties.Resources.MoveDown;
			this._contextMenuMoveDw.Name = "_contextMenuMoveDw";
			this._contextMenuMoveDw.Click += new System.EventHandler(this.OnCLickMoveDwNode);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _contextMenuCut
			// 
			resources.ApplyResources(this._contextMenuCut, "_contextMenuCut");
			this._contextMenuCut.Name = "_contextMenuCut";
			this._contextMenuCut.Click += new System.EventHandler(this.OnClickCutNode);
			// 
			// _contextMenuCopy
			// 
			resources.ApplyResources(this._contextMenuCopy, "_contextMenuCopy");
			this._contextMenuCopy.Name = "_contextMenuCopy";
			this._contextMenuCopy.Click += new System.EventHandler(this.OnClickCopyNode);
			// 
			// _contextMenuPaste
			// 
			resources.ApplyResources(this._contextMenuPaste, "_contextMenuPaste");
			this._contextMenuPaste.Name = "_contextMenuPaste";
			this._contextMenuPaste.Click += new System.EventHandler(this.OnClickPasteNode);
			// 
			// _panelTreeView
			// 
			resources.ApplyResources(this._panelTreeView, "_panelTreeView");
			this._panelTreeView.Controls.Add(this._toolStrip2);
			this._panelTreeView.Controls.Add(this._toolStrip1);
			this._panelTreeView.Controls.Add(this._treeTableView);
			this._panelTreeView.Name = "_panelTreeView";
			// 
			// _toolStrip2
			// 
			resources.ApplyResources(this._toolStrip2, "_toolStrip2");
			this._toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btMoveUp,
            this._btMoveDw});
			this._toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this._toolStrip2.Name = "_toolStrip2";
			this._toolStrip2.TabStop = true;
			// 
			// _btMoveUp
			// 
			this._btMoveUp.Name = "_btMoveUp";
			resources.ApplyResources(this._btMoveUp, "_btMoveUp");
			this._btMoveUp.Click += new System.EventHandler(this.OnCLickMoveUpNode);
			// 
			// _btMoveDw
			// 
			this._btMoveDw.Name = "_btMoveDw";
			resources.ApplyResources(this._btMoveDw, "_btMoveDw");
			this._btMoveDw.Click += new System.EventHandler(this.OnCLickMoveDwNode);
			// 
			// _toolStrip1
			// 
			resources.ApplyResources(this._toolStrip1, "_toolStrip1");
			this._toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAdd,
            this._btDelete,
            this._btDuplicate});
			this._toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this._toolStrip1.Name = "_toolStrip1";
			this._toolStrip1.TabStop = true;
			// 
			// _btAdd
			// 
			this._btAdd.Name = "_btAdd";
			resources.ApplyResources(this._btAdd, "_btAdd");
			this._btAdd.Click += new System.EventHandler(this.OnCLickAddNode);
			// 
			// _btDelete
			// 
			this._btDelete.Name = "_btDelete";
			resources.ApplyResources(this._btDelete, "_btDelete");
			this._btDelete.Click += new System.EventHandler(this.OnClickDeleteNode);
			// 
			// _btDuplicate
			// 
			this._btDuplicate.Name = "_btDuplicate";
			resources.ApplyResources(this._btDuplicate, "_btDuplicate");
			this._btDuplicate.Click += new System.EventHandler(this.OnClickDuplicateNode);
			// 
			// XYChartConfigDialog
			// 
			this.AcceptButton = this._btOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this._panelTreeView);
			this.Controls.Add(this._divider);
			this.Controls.Add(this._panelSettings);
			this.Controls.Add(this._btOk);
			this.Controls.Add(this._btCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "XYChartConfigDialog";
			this.ShowInTaskbar = false;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormIsClosing);
			this._contextMenu.ResumeLayout(false);
			this._panelTreeView.ResumeLayout(false);
			this._toolStrip2.ResumeLayout(false);
			this._toolStrip2.PerformLayout();
			this._toolStrip1.ResumeLayout(false);
			this._toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }	
        #endregion

    }
	#endregion
}
