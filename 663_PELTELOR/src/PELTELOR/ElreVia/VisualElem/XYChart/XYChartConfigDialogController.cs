/*
 * Drives the XY chart configuration dialog by building a tree of curve and axis nodes over a
 * private working copy of the chart properties packet and keeping both in step as the user edits.
 * Initialize must be called after construction, because it creates the tree model and root node
 * that almost every other method reads. Selection changes come in through NodeSelected, which
 * stores the current node and tells the dialog listener which tree commands are active. Add,
 * duplicate, cut, copy, paste, delete and move commands all work on that stored selection.
 * Clipboard transfers use a binary archive of XYClipboardData. OkBtn writes the tree order back
 * into the packet and sorts it.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualElem.XYChart.TreeView;
using PELTELOR.ElreVia.VisualElem.XYChart.Curve;
using PELTELOR.ElreVia.VisualElem.XYChart.Axis;
using PELTELOR.ElreVia.VisualElem.XYChart.Background;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElem.Trace.Common;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;
using PELTELOR.ElreVia.VisualElem;
#endregion

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
    using Utils = PELTELOR.ElreVia.VisualElem.Trace.Common.Utils;
    /// <summary>
    /// This class acts as controller class of MVC Model for Xychart Config Dialog.
    /// It makes the connection between the Dialog visual controls and the View model
    /// implementation which is send by the dialog as constructor parameter.
    /// </summary>
    internal sealed class XYChartConfigDialogController : IXYChartConfigDialogViewListener2, IXYChartConfigDialogViewListener, IXYTreeTableListener
	{
		#region Constructor & Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dialogModelListener">Instance of the XYView dialog model object</param>
        /// <param name="packetOriginal">Data structure for state known by other classes-objects </param>
        /// <param name="iProjectHandle">Handle of the project.</param>
        /// <param name="gdApplication">Unique Id of application.</param>
        /// <param name="gdVisualization">Unique Id of visualization.</param>
        internal XYChartConfigDialogController( IXYChartConfigDialogModelListener dialogModelListener,
            IXYChartPropertiesPacket packetOriginal, int iProjectHandle, Guid gdApplication, Guid gdVisualization )
		{
			// The original packet is read only in this constructor, as the source for the working
			// copy; every later edit goes to _packetWorkingCopy, which GetModifiedPackage returns.
			_configDialogModelListener		= dialogModelListener;
            _packetOriginal = packetOriginal;

            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;
            // Any exception from the style lookup is swallowed and leaves _visualizationStyle
            // null. The colour helpers below then receive that null style as it is. The
            // identification string returned by the lookup is not used.
            try
            {
                string strIdentification;
                _visualizationStyle = Utils.GetVisualizationStyle(_iProjectHandle, _gdVisualization, out strIdentification);
            }
            catch
            {
                _visualizationStyle = null;
            }

            // The tree nodes built in CreateTreeTableModel wrap this copy's curve and axis
            // objects, so editing a node changes the working copy directly.
            _packetWorkingCopy = new XYChartPropertiesPacket();
            XYChartPropertiesPacket.CopyTo( _packetOriginal, _packetWorkingCopy, false );
        }

		/// <summary>
		/// Initializes the tree view with the nodes.
		/// </summary>
		public void Initialize()
		{
			// Create the tree nodes.
			CreateTreeTableModel();
		}

		#endregion

        /// <summary>
        /// Stores the node as the current selection, then works out the enabled state of each tree
        /// command from the node's type. Only the root nodes and the curve and axis child nodes are
        /// recognised. The resulting states are pushed to the dialog listener, the listener is told
        /// which node is selected, and a change event is raised on the tree model. Many edit
        /// methods in this class call back into it after changing the tree so that the button
        /// states are recomputed.
        /// </summary>
        public void NodeSelected( AbstractTreeTableNode node )
		{
			if( _configDialogModelListener != null )
			{
				_currSelection = node;

				// Every flag starts off. An unrecognised node type therefore leaves every command
				// disabled except paste, which depends only on the clipboard.
				bool			bAddNodeActive			= false;
				bool			bDeleteNodeActive		= false;
				bool			bDuplicateNodeActive	= false;
				bool			bMoveDwNodeActive       = false;	
				bool			bMoveUpNodeActive       = false;	
				bool			bCutNodeActive			= false;
				bool			bCopyNodeActive			= false;
				bool			bPasteNodeActive		= false;

				// Is RootNode XY
				if( _currSelection is RootNodeXY )
				{
					// The chart root can only be copied. Pasting that copy later overwrites the
					// whole working packet, as handled in AddNodePriv.
					bCopyNodeActive			= true;
				}
				// Is Root Node Axis or Root Node Curve
				else if( _currSelection is RootNodeAxes || _currSelection is RootNodeCurves )
				{
					bAddNodeActive			= true;
					bCopyNodeActive			= true;
				}
				// Is Child Node
				else if( _currSelection is CurveNode || _currSelection is AxisNode )
				{
					bAddNodeActive			= true;
					bDeleteNodeActive		= true;
					bDuplicateNodeActive	= true;
					// Both move commands need only a sibling. The limits at the first and last
					// position are checked in MoveUpNode and MoveDwNode, which do nothing at those
					// ends.
					bMoveUpNodeActive		= _currSelection.HasSiblings();
					bMoveDwNodeActive		= _currSelection.HasSiblings();
					bCutNodeActive			= true;
					bCopyNodeActive			= true;
				}

				// Check paste clipboard data
				if( Clipboard.ContainsData( XYClipboardData.DataFormat ) )
				{
					// Paste is enabled whenever the clipboard holds data in this dialog's format,
					// whatever node is selected.
					bPasteNodeActive		= true;
				}

				// Inform the controller about buttons status
				_configDialogModelListener.SetActivity( EnumActivities.AddNode,			bAddNodeActive );
				_configDialogModelListener.SetActivity( EnumActivities.DeleteNode,		bDeleteNodeActive );
				_configDialogModelListener.SetActivity( EnumActivities.DuplicateNode,	bDuplicateNodeActive );
				_configDialogModelListener.SetActivity( EnumActivities.MoveDwNode,		bMoveDwNodeActive );
				_configDialogModelListener.SetActivity( EnumActivities.MoveUpNode,		bMoveUpNodeActive );
				_configDialogModelListener.SetActivity( EnumActivities.CutNode,			bCutNodeActive );
                _configDialogModelListener.SetActivity(EnumActivities.CopyNode, bCopyNodeActive);
				_configDialogModelListener.SetActivity( EnumActivities.PasteNode,		bPasteNodeActive );

				// Let know the controller which node is selected
				_configDialogModelListener.SelecNode( _currSelection );
				// Raises a change event for the selected node on the tree table model.
				_treeTableModel.RaiseChanged( new Controls.Controls.TreeTableModelEventArgs( _currSelection,0,_currSelection));
			}
		}

        #region Add New Node
        /// <summary>
        /// A null source node tells AddNodePriv to create a default curve or axis, chosen by the
        /// type of the current selection. The index of -1 is replaced inside AddNodePriv.
        /// </summary>
        public void AddNode()
        {
            AddNodePriv( null, -1 );
        }
        #endregion Add New Node

        #region Delete Node
        /// <summary>
        /// Deletion runs only on an explicit YES answer. NO is the default choice of the prompt.
        /// </summary>
        public void DeleteNode()
        {
            // Confirm delete current node
            if( APEnvironment.MessageService.Prompt( Resources.AreYouSure, PromptChoice.YESNO, PromptResult.NO, "DeleteNode" ) == PromptResult.YES )
            {
                // Process delete data and node
                DeleteNodePriv();
            }
        }

        #endregion Delete Node

        #region Duplicate Node
        /// <summary>
        /// The selected node itself is passed as the source. AddNodePriv clones its properties
        /// under a new name and inserts the clone at the original's current index.
        /// </summary>
        public void DuplicateNode()
        {
            if( _currSelection is CurveNode || _currSelection is AxisNode )
            {
                int indexToUse = _currSelection.Parent.GetIndex( _currSelection );
                AddNodePriv( _currSelection, indexToUse );
            }
        }
        #endregion Duplicate Node

        #region Copy Node
        /// <summary>
        /// Serialises clones of nodes to the clipboard. The tree and the working packet are not
        /// changed. Selecting a root curve or root axis node copies clones of all of its children;
        /// any other selection, including the chart root, copies a clone of the node alone.
        /// </summary>
        public void CopyNode()
        {
            // Check which node is been selected
            if( _currSelection != null )
            {
                int ii;
                XYClipboardData data = new XYClipboardData();
                AbstractTreeTableNode lNode;

                if( _currSelection is RootNodeCurves || _currSelection is RootNodeAxes )
                {
                    for( ii = 0; ii < _currSelection.ChildCount; ++ii )
                    {
                        lNode = _currSelection.GetChild( ii ) as AbstractTreeTableNode;

                        // Clones are stored, not the live children, so later edits in the tree do
                        // not affect what is on the clipboard.
                        lNode = lNode.Clone() as AbstractTreeTableNode;
                        data.AddNode( lNode );
                    }
                }
                else
                {
                    lNode = _currSelection.Clone() as AbstractTreeTableNode;
                    data.AddNode( lNode );
                }

                CopyToClipboard( data, XYClipboardData.DataFormat );
            }
        }
        #endregion Copy Node

        #region Cut Node
        /// <summary>
        /// Only curve and axis child nodes can be cut. The clone is placed on the clipboard before
        /// DeleteNodePriv removes the node from both the tree and the packet.
        /// </summary>
        public void CutNode()
        {
            if( _currSelection is CurveNode || _currSelection is AxisNode  )
            {
                // Confirm cut node
                if( APEnvironment.MessageService.Prompt( Resources.AreYouSure2, PromptChoice.YESNO, PromptResult.NO, "CutNode" ) == PromptResult.YES )
                {
                    XYClipboardData data = new XYClipboardData();
                    AbstractTreeTableNode lNode = _currSelection.Clone() as AbstractTreeTableNode;

                    data.AddNode( lNode );
                    CopyToClipboard( data, XYClipboardData.DataFormat );

                    // Process delete node
                    DeleteNodePriv();
                }
            }
        }
        #endregion Cut Node

        #region Paste Node
        /// <summary>
        /// Reads the byte array stored under this dialog's clipboard format, deserialises it with a
        /// binary archive reader and adds each node it holds through AddNodePriv. If there is no
        /// data object, no data in the format, or the archive does not load as XYClipboardData,
        /// nothing happens.
        /// </summary>
        public void PasteNode()
        {
            IDataObject iDataObject = Clipboard.GetDataObject();

            if( iDataObject != null )
            {
                XYClipboardData clipboardData = null;
                byte[] data = iDataObject.GetData( XYClipboardData.DataFormat ) as byte[];

                // Check for data
                if( data != null )
                {
                    MemoryStream memStream = new MemoryStream( data );
                    Core.Objects.IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                    reader.Initialize( memStream );

                    clipboardData = reader.Load() as XYClipboardData;

                    if( clipboardData != null )
                    {
                        // Add data node from clipboard
                        AbstractTreeTableNode lNode;
                        for( int ii = 0; ii < clipboardData.Count; ++ii )
                        {
                            lNode = clipboardData.GetNode( ii );
                            // clear temporary things
                            lNode.Model = this._treeTableModel;
                            lNode.Parent = null;
                            AddNodePriv( lNode, -1 );
                        }
                    }
                }
            }
        }

        #endregion Paste Node

        #region Move Up Node
        /// <summary>
        /// Swaps the selected curve or axis with the sibling above it, but only if it is not
        /// already first. Only the tree order changes here; the packet follows the tree order only
        /// when OkBtn writes NodeIndex and sorts.
        /// </summary>
        public void MoveUpNode()
        {
            AbstractTreeTableNode parentNode = null;

            if( _currSelection is CurveNode || _currSelection is AxisNode )
            {
                parentNode = _currSelection.Parent as AbstractTreeTableNode;

                if( parentNode != null )
                {
                    int currentIndex = parentNode.GetIndex( _currSelection );
                    if( currentIndex > 0 )
                    {
                        parentNode.SwapChild( currentIndex, currentIndex - 1 );

                        // Change next index status
                        _currSelection = ( AbstractTreeTableNode ) parentNode.GetChild( currentIndex - 1 );
                        // After the swap the moved node sits at currentIndex - 1. It is reselected
                        // from there so the command states are recomputed for its new position.
                        NodeSelected( _currSelection );
                    }
                }
            }
        }

        #endregion Move Up Node

        #region Move Down Node

        /// <summary>
        /// Mirror of MoveUpNode. The selected node is swapped with the sibling below it, unless it
        /// is already the last child, and is then reselected at its new index.
        /// </summary>
        public void MoveDwNode()
        {
            AbstractTreeTableNode parentNode = null;

            if( _currSelection is CurveNode || _currSelection is AxisNode )
            {
                parentNode = _currSelection.Parent as AbstractTreeTableNode;

                if( parentNode != null )
                {
                    int currentIndex = parentNode.GetIndex( _currSelection );
                    if( currentIndex < ( parentNode.ChildCount - 1 ) )
                    {
                        parentNode.SwapChild( currentIndex, currentIndex + 1 );

                        // Change next index status
                        _currSelection = ( AbstractTreeTableNode ) parentNode.GetChild( currentIndex + 1 );
                        NodeSelected( _currSelection );
                    }
                }
            }
        }

        #endregion Move Down Node

        #region Get Result Packet

        /// <summary>
        /// Returns the working copy itself, not a copy. The caller sees every change made through
        /// the dialog, including the order set by OkBtn.
        /// </summary>
        public IXYChartPropertiesPacket GetModifiedPackage()
        {
            return _packetWorkingCopy;
        }

        #endregion Get Result Packet

        #region Buttons

        /// <summary>
        /// Returns false only when the tree reports errors and the user declines to continue.
        /// Otherwise it stamps every curve and axis with its position in the tree, sorts the
        /// working packet's curves and axes, marks the packet as no longer new and returns true.
        /// </summary>
        public bool OkBtn()
        {
            
            if( _rootNode.IsErrorPresent())
            {
                if( APEnvironment.MessageService.Prompt( Resources.PacketError, PromptChoice.YESNO, PromptResult.NO, "PacketError" ) == PromptResult.NO )
                    return false;
            }
   

            // update curves data
            AbstractTreeTableNode lRootNode = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;
            // The cast to CurveNode assumes every child of the curve root is a curve node. The
            // index written is the child's current position in the tree, after any moves.
            if( lRootNode != null )
            {
                for( int ii = 0; ii < lRootNode.ChildCount; ++ii )
                {
                    ( lRootNode.GetChild( ii ) as CurveNode ).Properties.NodeIndex = ii;
                }
            }

            // update axes data
            lRootNode = _rootNode.GetChild( _ixPosRootNodeAxes ) as AbstractTreeTableNode;
            if( lRootNode != null )
            {
                for( int ii = 0; ii < lRootNode.ChildCount; ++ii )
                {
                    ( lRootNode.GetChild( ii ) as AxisNode ).Properties.NodeIndex = ii;
                }
            }

            //sort the packet
            _packetWorkingCopy.SortCurves( new CompareNodes( true ) );
            // Both sorts run on the working copy after the indices have been written, using
            // CompareNodes with true for curves and false for axes.
            _packetWorkingCopy.SortAxes( new CompareNodes( false ) );

            // reset new packet status - now it is a existing packet
            _packetWorkingCopy.NewPacket = false;

            return true;
        }
        #endregion Buttons

        #region Update interface information
        /// <summary>
        /// Checks that exactly one axis is positioned as X. All position error flags are cleared
        /// first. If the count of X axes is not one, a single axis is flagged. With none it is the
        /// first axis; with several it is the last X axis found. Example: axes [Y1, X1, X2] give
        /// foundPosX 2, so X2 is flagged. Axes [Y1, Y2] give 0, so Y1 is flagged. An empty axis
        /// list flags nothing.
        /// </summary>
        public void AxisPositionChanged()
        {
            IXYChartPropertiesAxis[] axesData = _packetWorkingCopy.Axes;
            XYChartPropertiesAxis lAxisFound = null;
            int axesDataCount = axesData != null ? axesData.Length : 0;

            int foundPosX = 0;
            if( axesDataCount > 0 )
            {
                lAxisFound = axesData[0] as XYChartPropertiesAxis;
            }

            for( int ii = 0; ii < axesDataCount; ++ii )
            {
                ( ( XYChartPropertiesAxis ) axesData[ii] ).SetErrorPosition( EAxControlPosition.Position, false );

                if( axesData[ii].AxisPosition == EXYAxisPosition.Axis_X )
                {
                    // The first X axis is skipped, so lAxisFound keeps pointing at axis 0 until a
                    // second X axis appears.
                    if( foundPosX != 0 )
                    {
                        lAxisFound = axesData[ii] as XYChartPropertiesAxis;
                    }
                    ++foundPosX;
                }
            }

            if( ( lAxisFound != null ) && ( foundPosX != 1 ) )
            {
                lAxisFound.SetErrorPosition( EAxControlPosition.Position, true );
            }

            //update modified status
            _rootNode.InvalidateChildren();
        }

        /// <summary>
        /// Curve node colours can come from their axis colour, so the curves are recoloured after
        /// the axes.
        /// </summary>
        public void AxisColorChanged()
        {
            // Distribute Axes Color
            DistributeAxesColor();

            // Recalculate curves color
            DistributeCurvesColor();
        }

        public void CurveColorChanged()
        {
            // Recalculate curves color
            DistributeCurvesColor();
        }

        /// <summary>
        /// Sets or clears the ORIG_AXES_OVERLAP_DISABLE bit on every axis in the working copy and
        /// leaves all other option bits unchanged. The tree is not invalidated here.
        /// </summary>
        public void AxisOptNoAxesOverlapOnOrigin( bool status )
        {
            if( _packetWorkingCopy != null )
            {
                EXYAxisOption optionToChange = EXYAxisOption.ORIG_AXES_OVERLAP_DISABLE;
                IXYChartPropertiesAxis[] axesData = _packetWorkingCopy.Axes;

                int axesDataCount = axesData != null ? axesData.Length : 0;
                for( int ii = 0; ii < axesDataCount; ++ii )
                {
                    // Example: with Options 0b0101 and a flag bit of 0b0010, enabling gives
                    // 0b0111. Disabling then clears only that bit and restores 0b0101.
                    if( status )
                    {
                        // activate flag
                        axesData[ii].Options |= ( int ) optionToChange;
                    }
                    else
                    {
                        // deactivate flag
                        axesData[ii].Options &= ~( int ) optionToChange;
                    }
                }
            }
        }

        public void ErrorHasBeenShown()
        {
            _rootNode.InvalidateChildren();
        }

        /// <summary>
        /// Lists the names of every axis that is not in the X position, in packet order, each as a
        /// copied string. Returns null rather than an empty collection when there is no such axis
        /// or no working packet.
        /// </summary>
        public ICollection<IAxisAvailable> GetAxesAvailable()
        {
            ICollection<IAxisAvailable> axesAvailable = null;

            if( _packetWorkingCopy != null )
            {
                IXYChartPropertiesAxis[] axesData = _packetWorkingCopy.Axes;
                List<IAxisAvailable> lList = new List<IAxisAvailable>();

                for( int ii = 0; ii < axesData.Length; ++ii )
                {
                    if( axesData[ii].AxisPosition != EXYAxisPosition.Axis_X )
                    {
                        AxisAvailable lAxis = new AxisAvailable();
                        lAxis.AxisName = string.Copy( axesData[ii].AxisName );
                        lList.Add( lAxis );
                    }
                }

                axesAvailable = lList.Count > 0 ? lList : null;
            }

            return axesAvailable;
        }

        /// <summary>
        /// Lists the names of all curves in the working packet, in packet order. Returns null when
        /// there are none.
        /// </summary>
        public ICollection<ICurveAvailable> GetCurvesAvailable()
        {
            ICollection<ICurveAvailable> curvesAvailable = null;

            if( _packetWorkingCopy != null )
            {
                IXYChartPropertiesCurve[] curveData = _packetWorkingCopy.Curves;
                List<ICurveAvailable> lList = new List<ICurveAvailable>();

                for( int ii = 0; ii < curveData.Length; ++ii )
                {
                    CurveAvailable lCurve = new CurveAvailable();
                    lCurve.CurveName = string.Copy( curveData[ii].CurveName );
                    lList.Add( lCurve );
                }

                curvesAvailable = lList.Count > 0 ? lList : null;
            }

            return curvesAvailable;
        }

        /// <summary>
        /// Looks up a curve node by its position under the curve root. Like GetAxisNodeByIndex, it
        /// depends on Initialize having set _rootNode and the root child positions.
        /// </summary>
        public AbstractTreeTableNode GetCurveNodeByIndex( int index )
        {
            AbstractTreeTableNode result = null;
            AbstractTreeTableNode rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;

            if( rootNodeOriginal != null )
            {
                result = rootNodeOriginal.GetChild( index ) as AbstractTreeTableNode;
            }

            return result;
        }

        public AbstractTreeTableNode GetAxisNodeByIndex( int index )
        {
            AbstractTreeTableNode result = null;
            AbstractTreeTableNode rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeAxes ) as AbstractTreeTableNode;

            if( rootNodeOriginal != null )
            {
                result = rootNodeOriginal.GetChild( index ) as AbstractTreeTableNode;
            }

            return result;
        }

        /// <summary>
        /// Also returns true when there is no working packet. Otherwise the result is true whenever
        /// the main cursor type is anything other than None.
        /// </summary>
        public bool IsCursPresent()
        {
            return _packetWorkingCopy == null
                || _packetWorkingCopy.MainCursorType != ECursorTypes.None;
        }
        
        /// <summary>
        /// Has no effect before Initialize has created the tree model.
        /// </summary>
        public void TreatErrorsAsWarnings( bool enable )
        {
            if( _treeTableModel != null )
            {
                _treeTableModel.TreatErrAsWar = enable;
            }
        }
        #endregion

        #region Tree XY Delegates
        /// <summary>
        /// Curves refer to their axis by name; DistributeCurvesColor matches AxisToUse against
        /// AxisName. Renaming either a curve or an axis therefore revalidates every curve, then
        /// invalidates the whole tree so error marks are redrawn. Other node types are ignored.
        /// </summary>
        public void NodeNameChanged( AbstractTreeTableNode node )
        {
            if( node is AxisNode || node is CurveNode )
            {
                // update curves axis relation
                AbstractTreeTableNode rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;
                if( rootNodeOriginal != null )
                {
                    int ii;
                    int curvesCount = rootNodeOriginal.ChildCount;
                    CurveNode lCurveNode;

                    // One controller with no view is reused for all curves, and its TreeNode is
                    // switched before each ValidateData call.
                    CurveUserController curveUserController = new CurveUserController( null, this._configDialogModelListener, this._iProjectHandle, this._gdApplication, this._gdVisualization );
                    for( ii = 0; ii < curvesCount; ++ii )
                    {
                        lCurveNode = rootNodeOriginal.GetChild( ii ) as CurveNode;

                        curveUserController.TreeNode = lCurveNode;
                        curveUserController.ValidateData();
                    }
                }

                _rootNode.InvalidateChildren();
            }
        }

        #endregion Tree XY Delegates

        #region Internal Utility
        /// <summary>
        /// Builds the tree in a fixed order. First the model is created and the root is bound to
        /// the working copy. Then the curve and axis root nodes are added, and their child
        /// positions are kept for later lookups. The chart background is validated, then one
        /// validated node is added per axis and per curve. Finally the model is handed to the
        /// dialog and the colours are applied. The colours must come last because they walk the
        /// nodes created here.
        /// </summary>
        private void CreateTreeTableModel()
        {
            // Create the tree table model.
            this._treeTableModel = new XYTreeTableModel( this );

            _rootNode = this._treeTableModel.RootNode;
            this._rootNode.Properties = _packetWorkingCopy;

            // AddChild returns the position of the new child. All later lookups of the curve and
            // axis roots go through these two indices instead of fixed positions.
            _ixPosRootNodeCurve = _rootNode.AddChild( new RootNodeCurves( _treeTableModel ) );
            _ixPosRootNodeAxes = _rootNode.AddChild( new RootNodeAxes( _treeTableModel ) );

            // Add XY Node
            BackgroundUserController lBkg = new BackgroundUserController( null, this._configDialogModelListener, this._iProjectHandle, this._gdApplication, this._gdVisualization );
            // The background controller validates the root node itself, which carries the
            // packet-wide settings.
            lBkg.TreeNode = _rootNode;
            lBkg.ValidateData();

            // Add axes to tree table
            int ii, count;
            AbstractTreeTableNode rootNodeOriginal, treeTableNode;
            AxisUserController lAxis = new AxisUserController( null, this._configDialogModelListener, this._iProjectHandle, this._gdApplication, this._gdVisualization );

            IXYChartPropertiesAxis[] axesData = _packetWorkingCopy.Axes;
            count = axesData.Length;
            rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeAxes ) as AbstractTreeTableNode;

            for( ii = 0; ii < count; ++ii )
            {
                // Each axis node wraps the packet's own axis object, not a copy, and is validated
                // as soon as it is added.
                treeTableNode = new AxisNode( _treeTableModel, axesData[ii] );
                rootNodeOriginal.AddChild( treeTableNode );

                lAxis.TreeNode = treeTableNode;
                lAxis.ValidateData();
            }

            // Add curves to tree table
            CurveUserController lCurve = new CurveUserController( null, this._configDialogModelListener, this._iProjectHandle, this._gdApplication, this._gdVisualization );
            IXYChartPropertiesCurve[] curveData = _packetWorkingCopy.Curves;
            count = curveData.Length;
            rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;

            for( ii = 0; ii < count; ++ii )
            {
                treeTableNode = new CurveNode( _treeTableModel, curveData[ii] );
                rootNodeOriginal.AddChild( treeTableNode );

                lCurve.TreeNode = treeTableNode;
                lCurve.ValidateData();
            }


            // The dialog receives the model only after all nodes exist, so it never sees a partly
            // built tree.
            _configDialogModelListener.SetTableModel( _treeTableModel );

            // Recalculate curves color
            DistributeCurvesColor();

            // Distribute Axes Color
            DistributeAxesColor();
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the prefix until the name is not used by a curve (isCurve
        /// true) or by an axis. Example: with Curve1 and Curve2 present, prefix "Curve" yields
        /// "Curve3". Curve names and axis names are checked separately, so a curve can share a name
        /// with an axis.
        /// </summary>
        private string GetNewName( string prefix, bool isCurve )
        {
            int indexName = 0;
            string newName = String.Empty;
            do
            {
                indexName++;
                newName = String.Format( "{0}{1}", prefix, indexName );

                if( isCurve )
                {
                    if( !_packetWorkingCopy.IsCurvePresent( newName ) )
                    {
                        break;
                    }
                }
                else
                {
                    if( !_packetWorkingCopy.IsAxisPresent( newName ) )
                    {
                        break;
                    }
                }
            }
            while( indexName <= 1000 );

            // After the last try, at index 1001, the candidate is returned even if that name is
            // already taken.
            return newName;
        }

        /// <summary>
        /// Serialises the clipboard data with the binary archive writer into memory and places the
        /// bytes on the clipboard under the given format key.
        /// </summary>
        private void CopyToClipboard( XYClipboardData clipboardData, string ClipBoardKey )
        {
            var writer              = APEnvironment.CreateBinaryArchiveWriter();
            MemoryStream memStream  = new MemoryStream();
            writer.Initialize( memStream, Encoding.Unicode );

            // Save content.
            writer.Save( clipboardData );

            memStream.Close();
            // GetBuffer returns the stream's underlying array, which can be longer than the bytes
            // actually written.
            byte[] data = memStream.GetBuffer();

            // Passing true asks Windows Forms to keep the data on the clipboard after the
            // application exits.
            Clipboard.SetDataObject(new DataObject(ClipBoardKey, data), true);
        }

        /// <summary>
        /// Creates a curve or axis, adds its properties to the working packet and inserts its node
        /// into the tree, then selects it and refreshes the axis checks and colours. A null node
        /// creates a default item chosen by the current selection. A non-null node is a source from
        /// duplicate or paste, and its properties are cloned under a new name. Nothing happens
        /// without a current selection. UpdateSelectionPage runs whenever a selection exists, even
        /// when nothing was added.
        /// </summary>
        private void AddNodePriv( AbstractTreeTableNode node, int indexToUse )
        {
            if( _currSelection != null )
            {
                AbstractTreeTableNode lNodeParent = null;
                AbstractTreeTableNode lNodeToAdd = null;
                int indexToAdd = -1;

                // Add a new child node depending on context e.g. if a node is selected
                // and the new child node can be added the new child node will be added to it
                if( node == null )
                {
                    if( _currSelection is CurveNode || _currSelection is AxisNode )
                    {
                        lNodeParent = _currSelection.Parent as AbstractTreeTableNode;
                        // With a child node selected, the new item is added under the same parent
                        // at the selected node's index. With a root curve or axis node selected,
                        // the index stays -1.
                        indexToAdd = lNodeParent.GetIndex( _currSelection );
                    }
                    else if( _currSelection is RootNodeCurves || _currSelection is RootNodeAxes )
                    {
                        lNodeParent = _currSelection;
                    }

                    // Distinct between adding a curve or an axis
                    if( _currSelection is RootNodeCurves || _currSelection is CurveNode )
                    {
                        // Get a new name here
                        string curveName = GetNewName( "Curve", true );

                        if( curveName != String.Empty )
                        {
                            // Create a curve packet
                            XYChartPropertiesCurve lCurve = new XYChartPropertiesCurve();
                            lCurve.CurveName = curveName;
                            lCurve.ChartLineStyleColor = GetNewColorCurve();
                            lCurve.ChartUseLineColor = true;

                            // Add curve in packet
                            _packetWorkingCopy.AddCurve( lCurve );
                            // Add curve to tree
                            lNodeToAdd = new CurveNode( _treeTableModel, lCurve );
                        }
                    }
                    else if( _currSelection is RootNodeAxes || _currSelection is AxisNode )
                    {
                        string axisName = GetNewName( "AxisY", false );
                        if( axisName != String.Empty )
                        {
                            // Create an axis packet
                            XYChartPropertiesAxis lAxis = new XYChartPropertiesAxis();
                            lAxis.AxisName = axisName;
                            lAxis.AxisColor = GetNewColorAxis();

                            // Add axis in packet
                            _packetWorkingCopy.AddAxis( lAxis );

                            // The first axis added directly under an empty axis root becomes the X
                            // axis. lNodeParent is set only when the axis root is selected, so
                            // adding next to a selected axis never sets X.
                            if( ( lNodeParent != null ) && ( lNodeParent.ChildCount == 0 ) )
                            {
                                lAxis.AxisPosition = EXYAxisPosition.Axis_X;
                            }
                            // Add axis to tree
                            lNodeToAdd = new AxisNode( _treeTableModel, lAxis );
                        }
                    }

                }
                else
                {
                    // Source nodes ignore the current selection for placement: curves always go
                    // under the curve root and axes under the axis root. Duplicate passes the
                    // original's index; paste passes -1.
                    indexToAdd = indexToUse;

                    if( node is CurveNode )
                    {
                        lNodeParent = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;
                        CurveNode lCurveNodeClone = node as CurveNode;

                        // Get a new name here
                        string curveName = String.Format( "{0}{1}", lCurveNodeClone.Properties.CurveName, "_" );
                        // Example: duplicating "Curve1" tries "Curve1_1", then "Curve1_2", and so
                        // on. This gives names that are not already used by a curve.
                        curveName = GetNewName( curveName, true );

                        if( curveName != String.Empty )
                        {
                            IXYChartPropertiesCurve lCurve = lCurveNodeClone.Properties.CloneInterface();
                            lCurve.CurveName = curveName;
                            _packetWorkingCopy.AddCurve( lCurve );

                            lNodeToAdd = new CurveNode( _treeTableModel, lCurve );
                        }


                    }
                    else if( node is AxisNode )
                    {
                        lNodeParent = _rootNode.GetChild( _ixPosRootNodeAxes ) as AbstractTreeTableNode;
                        AxisNode lAxisNodeClone = node as AxisNode;

                        // Get a new name here
                        string axisName = String.Format( "{0}{1}", lAxisNodeClone.Properties.AxisName, "_" );
                        axisName = GetNewName( axisName, false );

                        if( axisName != String.Empty )
                        {
                            IXYChartPropertiesAxis lAxis = lAxisNodeClone.Properties.CloneInterface();
                            lAxis.AxisName = axisName;
                            _packetWorkingCopy.AddAxis( lAxis );

                            lNodeToAdd = new AxisNode( _treeTableModel, lAxis );
                        }
                    }
                    else if( node is RootNodeXY )
                    {
                        lNodeParent = null;
                        lNodeToAdd = null;

                        // A pasted chart root adds no node. Its packet settings are copied over
                        // the working copy instead, and the tree is not rebuilt here.
                        XYChartPropertiesPacket.CopyTo( ( node as RootNodeXY ).Properties, _packetWorkingCopy, true );
                    }
                }

                // Check for data available
                if( lNodeParent != null && lNodeToAdd != null )
                {
                    // Automatically add a child as first or last in the
                    // list of children under the current selected node.
                    indexToAdd = lNodeParent.InsertChild( lNodeToAdd, indexToAdd );

                    // Mark as current selection + update interface
                    NodeSelected( lNodeToAdd );

                    // Update axes connectivity status
                    AxisPositionChanged();
                    // The refresh runs only after a node was actually inserted. The axis position
                    // check comes first, because a new or pasted axis can change how many axes sit
                    // in the X position.
                    DistributeCurvesColor();
                    DistributeAxesColor();
                }

                // Update pages
                _configDialogModelListener.UpdateSelectionPage();
            }
        }

        /// <summary>
        /// Removes the selected curve or axis from the working packet and then from the tree. A new
        /// selection is picked before the removal: the next sibling if there is one, otherwise the
        /// previous one, otherwise the parent root node. Example: with three curves, deleting index
        /// 2 selects index 1; deleting the only curve selects the curve root. Any other selection
        /// does nothing.
        /// </summary>
        private void DeleteNodePriv()
        {
            AbstractTreeTableNode lNodeParent = null;
            AbstractTreeTableNode lNodeToSelect = null;

            if( _currSelection is CurveNode )
            {
                CurveNode lCurveNode = _currSelection as CurveNode;
                // The packet entry is removed before the node, while the node still holds the
                // properties object that identifies it.
                _packetWorkingCopy.RemoveCurve( lCurveNode.Properties );
                lNodeToSelect = _currSelection;
            }
            else if( _currSelection is AxisNode )
            {
                AxisNode lAxisNode = _currSelection as AxisNode;
                _packetWorkingCopy.RemoveAxis( lAxisNode.Properties );

                lNodeToSelect = _currSelection;
            }

            if( lNodeToSelect != null )
            {
                AbstractTreeTableNode lNodeCandidate = null;
                lNodeParent = lNodeToSelect.Parent as AbstractTreeTableNode;
                if( lNodeParent != null )
                {
                    int dlSelIndex = lNodeParent.GetIndex( lNodeToSelect );
                    int dlTotalChildInParent = lNodeParent.ChildCount;
                    // The neighbour is read while the node to delete is still in the parent, so
                    // dlSelIndex + 1 is still the next sibling.
                    if( dlSelIndex < ( dlTotalChildInParent - 1 ) )
                    {
                        lNodeCandidate = lNodeParent.GetChild( dlSelIndex + 1 ) as AbstractTreeTableNode;
                    }
                    else if( dlSelIndex > 0 )
                    {
                        lNodeCandidate = lNodeParent.GetChild( dlSelIndex - 1 ) as AbstractTreeTableNode;
                    }
                    else
                    {
                        lNodeCandidate = lNodeParent as AbstractTreeTableNode;
                    }

                    // Remove node
                    lNodeParent.RemoveChild( lNodeToSelect );

                    // Mark as current selection + update interface
                    NodeSelected( lNodeCandidate );

                    // Update axes connectivity status
                    this.AxisPositionChanged();

                    // Update pages
                    _configDialogModelListener.UpdateSelectionPage();
                }
            }
        }

        /// <summary>
        /// Sets each curve node's display colour from its properties, resolved through the
        /// visualization style. Bar curves use their main bar colour. Line curves use their line
        /// colour when ChartUseLineColor is set. Other chart types with that flag set stay black.
        /// Without the flag, the colour of the axis whose name equals AxisToUse is used, the last
        /// match winning, and black if no axis matches.
        /// </summary>
        private void DistributeCurvesColor()
        {
            int ii, count;
            AbstractTreeTableNode rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeCurve ) as AbstractTreeTableNode;
            if( rootNodeOriginal != null )
            {
                count = rootNodeOriginal.ChildCount;
                for( ii = 0; ii < count; ++ii )
                {
                    CurveNode lCurveNode = rootNodeOriginal.GetChild( ii ) as CurveNode;
                    if( lCurveNode != null )
                    {
                        IXYChartPropertiesCurve lCurve = lCurveNode.Properties;

                        Color lColor = Color.Black;
                        if( lCurve.ChartType == EXYCurveChartType.XY_CURVE_CHART_TYPE_BAR )
                        {
                            lColor = Common.GetColorFromStyle( _visualizationStyle, lCurve.ChartBarStyleColorMain );
                        }
                        else
                        {
                            if( lCurve.ChartUseLineColor == true )
                            {
                                if( lCurve.ChartType == EXYCurveChartType.XY_CURVE_CHART_TYPE_LINE )
                                {
                                    lColor = Common.GetColorFromStyle( _visualizationStyle, lCurve.ChartLineStyleColor );
                                }
                            }
                            else
                            {
                                foreach( IXYChartPropertiesAxis lAxis in this._packetWorkingCopy.Axes )
                                {
                                    if( lCurve.AxisToUse == lAxis.AxisName )
                                    {
                                        lColor = Common.GetColorFromStyle( _visualizationStyle, lAxis.AxisColor );
                                    }
                                }
                            }
                        }

                        lCurveNode.NodeColor = lColor;
                        lCurveNode.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Sets each axis node's display colour from its axis colour, resolved through the
        /// visualization style, and invalidates the node so it is redrawn.
        /// </summary>
        private void DistributeAxesColor()
        {
            int ii, count;
            AbstractTreeTableNode rootNodeOriginal = _rootNode.GetChild( _ixPosRootNodeAxes ) as AbstractTreeTableNode;
            if( rootNodeOriginal != null )
            {
                count = rootNodeOriginal.ChildCount;
                for( ii = 0; ii < count; ++ii )
                {
                    AxisNode lAxisNode = rootNodeOriginal.GetChild( ii ) as AxisNode;
                    if( lAxisNode != null )
                    {
                        IXYChartPropertiesAxis lAxis = lAxisNode.Properties;

                        lAxisNode.NodeColor = Common.GetColorFromStyle( _visualizationStyle, lAxis.AxisColor );
                        lAxisNode.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Picks a colour for a new axis from the axis palette, starting at the shared
        /// _ixColorAxes, which the palette call can advance and which persists between calls. Each
        /// candidate is resolved through the style and compared by ARGB value with the resolved
        /// colour of every existing axis. Returns the style colour when the style knows the name,
        /// otherwise the plain palette colour, always under the palette colour's name.
        /// </summary>
        private NamedStyleColor GetNewColorAxis()
        {
            NamedStyleColor newStyleColor;
            Color lColor;
            Color newStandardColor = Color.Black;
            bool bColorUsed;
            IXYChartPropertiesAxis[] axesData = _packetWorkingCopy.Axes;

            // Keeps the index as it was on entry. It is used below to spot when the palette index
            // is back at its starting value.
            int ixDeterminedNewColor = _ixColorAxes;

            do
            {
                newStandardColor = Common.GetNewColorAxis( ref _ixColorAxes );

                int argbNewStandardColor = newStandardColor.ToArgb();
                lColor = Common.GetColorFromStyle( _visualizationStyle, newStandardColor.Name );
                // Color.Empty marks a name the style does not resolve; in that case the raw
                // palette ARGB value is used for the comparison.
                if( lColor != Color.Empty )
                {
                    // Calculate color index with new color
                    argbNewStandardColor = lColor.ToArgb();
                }

                bColorUsed = false;
                foreach( IXYChartPropertiesAxis lAxis in axesData )
                {
                    lColor = Common.GetColorFromStyle( _visualizationStyle, lAxis.AxisColor );

                    if( argbNewStandardColor == lColor.ToArgb() )
                    {
                        // Already used color
                        bColorUsed = true;
                        break;
                    }
                }

                // color already used
                if( bColorUsed )
                {
                    // If a used colour leaves the index equal to its value on entry, the index is
                    // reset to 0 and the next palette colour is taken without checking whether it
                    // is in use. Otherwise the loop tries the next candidate.
                    if( ixDeterminedNewColor == _ixColorAxes )
                    {
                        _ixColorAxes = 0;

                        // reset
                        newStandardColor = Common.GetNewColorAxis( ref _ixColorAxes );
                    }
                    else
                    {
                        continue;
                    }
                }

                break;
            } while( true );

            //  Check standard font color & evaluate index
            lColor = Common.GetColorFromStyle( _visualizationStyle, newStandardColor.Name );
            if( lColor == Color.Empty )
            {
                newStyleColor = new NamedStyleColor( newStandardColor, newStandardColor.Name );
            }
            else
            {
                newStyleColor = new NamedStyleColor( lColor, newStandardColor.Name );
            }

            return newStyleColor;
        }

        /// <summary>
        /// Same selection as GetNewColorAxis, but it uses the curve palette and the shared
        /// _ixColorCurves index, and it compares candidates with the existing curves' colours.
        /// </summary>
        private NamedStyleColor GetNewColorCurve()
        {
            NamedStyleColor newStyleColor;
            Color lColor;
            Color newStandardColor = Color.Black;
            bool bColorUsed;
            IXYChartPropertiesCurve[] curveData = _packetWorkingCopy.Curves;

            int ixDeterminedNewColor = _ixColorCurves;

            do
            {
                newStandardColor = Common.GetNewColorCurve( ref _ixColorCurves );

                int argbNewStandardColor = newStandardColor.ToArgb();
                lColor = Common.GetColorFromStyle( _visualizationStyle, newStandardColor.Name );
                if( lColor != Color.Empty )
                {
                    // Calculate color index with new color
                    argbNewStandardColor = lColor.ToArgb();
                }

                bColorUsed = false;
                foreach( IXYChartPropertiesCurve lCurve in curveData )
                {
                    // Only each curve's line colour is compared. Bar colours and colours taken
                    // from an axis are not considered.
                    lColor = Common.GetColorFromStyle( _visualizationStyle, lCurve.ChartLineStyleColor );
        
                    if( argbNewStandardColor == lColor.ToArgb() )
                    {
                        // Already used color
                        bColorUsed = true;
                        break;
                    }
                }

                // color already used
                if( bColorUsed )
                {
                    if( ixDeterminedNewColor == _ixColorCurves )
                    {
                        _ixColorCurves = 0;

                        // reset
                        newStandardColor = Common.GetNewColorCurve( ref _ixColorCurves );
                    }
                    else
                    {
                        continue;
                    }
                }

                break;
            } while( true );

            //  Check standard font color & evaluate index
            lColor = Common.GetColorFromStyle( _visualizationStyle, newStandardColor.Name );
            if( lColor == Color.Empty )
            {
                newStyleColor = new NamedStyleColor( newStandardColor , newStandardColor.Name );
            }
            else
            {
                newStyleColor = new NamedStyleColor( lColor , newStandardColor.Name );
            }

            return newStyleColor;
        }

        #endregion Internal Utility

        #region Attributes

        // Tree Table Model
        private XYTreeTableModel _treeTableModel;

        /// <summary>
        /// Set by NodeSelected and read by every tree command. It is null until the first
        /// selection, and while it is null AddNodePriv does nothing.
        /// </summary>
        private AbstractTreeTableNode		_currSelection;

        /// <summary>
        /// Positions of the curve and axis root nodes under _rootNode. They stay -1 until
        /// Initialize runs CreateTreeTableModel.
        /// </summary>
        private int _ixPosRootNodeCurve = -1;
        private int _ixPosRootNodeAxes = -1;

        private IXYChartPropertiesPacket _packetOriginal;
        /// <summary>
        /// Holds every edit made in the dialog. The tree nodes wrap its curve and axis objects, and
        /// GetModifiedPackage returns it.
        /// </summary>
        private XYChartPropertiesPacket _packetWorkingCopy;

        private RootNodeXY _rootNode;

        private IXYChartConfigDialogModelListener _configDialogModelListener;

        /// <summary>
        /// Palette positions for the next new curve and axis colours. They are kept across calls so
        /// that successive additions move on through the palette.
        /// </summary>
        private int _ixColorCurves = 1;
        private int _ixColorAxes = 1;

        // Project Related Data
        private Int32 _iProjectHandle;
        private Guid _gdApplication;
        private Guid _gdVisualization;
        private IVisualizationStyle _visualizationStyle;
        #endregion Attributes

    }
}
