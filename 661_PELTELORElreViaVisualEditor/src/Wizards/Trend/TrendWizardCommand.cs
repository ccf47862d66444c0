/*
 * Runs the trend wizard for the trend element selected in the open visual editor. The wizard
 * attaches control elements to that trend: a date range selector, a time selector, a legend
 * displayer and a zoom/pan group. ExecuteBatch reads which control elements are already linked to
 * the trend and the trend's rectangle, shows TrendWizardView, and on OK passes the chosen
 * generation infos to ExecuteBatchHandleDialogResultOK. That method creates or replaces each
 * element inside one compound undo action. Trend member updates and interface edits collect in the
 * shared actions list and are applied together at the end.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	[TypeGuid("{543524B5-7950-4C6F-9589-E5913AE3D403}")]
	[AssociatedOnlineHelpTopicAttribute("core_visualization.chm::/_visu_cmd_trend_insert_elements_for_controlling.htm")]
	public class TrendWizardCommand : AbstractWizardCommand, IStandardCommand
	{
		#region Variable Names

		/// <summary>
		/// Paths of trend element members that hold the instance names of attached control
		/// elements. They are read when the dialog opens and written back when an element is
		/// generated.
		/// </summary>
		private const string TREND_DATERANGESELECTOR_INSTANCE_NAME = "m_AttachedElementInstances.m_sDateRangeSelectorInstanceName";
		private const string TREND_TIMESELECTOR_INSTANCE_NAME = "m_AttachedElementInstances.m_sTimeSelectorInstanceName";
		private const string TREND_LEGENDDISPLAYER_INSTANCE_NAME = "m_AttachedElementInstances.m_sLegendDisplayerInstanceName";
		/// <summary>
		/// Paths of trend members holding the zoom, pan and Y-enable variable names.
		/// CreateZoomGroup reads them, falls back to generated names when they are empty, and
		/// writes the final names back.
		/// </summary>
		private const string TREND_ZOOM_ENABLE_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomEnable..pVariable";
		private const string TREND_ZOOM_HOME_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomHome..pVariable";
		private const string TREND_ZOOM_UNDO_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomUndo..pVariable";
		private const string TREND_ZOOM_ZOOMED_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pIsZoomed..pVariable";
		private const string TREND_PAN_ENABLE_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pPanEnable..pVariable";
		private const string TREND_PAN_HOME_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pPanHome..pVariable";
		private const string TREND_PAN_PANNED_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pIsPanned..pVariable";
		private const string TREND_ZOOM_ENABLE_Y_VARIABLE = "m_ControlVariables.m_pZmPanYEnable..pVariable";

		#endregion

		#region defaults

		/// <summary>
		/// Layout sizes, in the units of the element rectangles, used to place generated elements
		/// around the trend and inside the zoom and pan group boxes.
		/// </summary>
		private const short DATERANGESELECTOR_DEFAULT_HEIGHT = 45;
		private const short TIMESELECTOR_DEFAULT_HEIGHT = 30;
		private const short TIMESELECTOR_DEFAULT_WIDTH = 40;
		private const short LEGENDDISPLAYER_DEFAULT_HEIGHT = 20;
		/// <summary>
		/// The zoom box must hold its four nested rows. The last button ends at 20 + 36 + 36 + 30 =
		/// 122, which is below 134. The pan box's last row ends at 86, which is below 98.
		/// </summary>
		private const short ZOOM_BOX_HEIGHT = 134;
		private const short ZOOM_BOX_WIDTH = 140;
		private const short ZOOM_LEFT_SPACE = 10;
		private const short ZOOM_TOP_SPACE = 20;
		private const short PAN_BOX_HEIGHT = 98;
		private const short PAN_BOX_WIDTH = 140;
		private const short ELEMENT_DEFAULT_HEIGHT = 30;
		private const short CHECKBOX_DEFAULT_WIDTH = 100;
		private const short CHECKBOX_ENABLEY_WIDTH = 140;
		private const short BUTTON_DEFAULT_WIDTH = 90;
		private const short LAMP_DEFAULT_SIZE = 24;
		private const short SPACING_DEFAULT_SIZE = 36;

		#endregion
		#region guid HashTable

		/// <summary>
		/// Maps each control element kind to the trend member that stores its instance name. For
		/// each generated element, that member is updated with the element's new instance name;
		/// kinds without an entry skip this update.
		/// </summary>
		private static readonly Dictionary<TrendControlElement, string> s_htControlElement2VisualElemMember = InitHashTable();

		private static Dictionary<TrendControlElement, string> InitHashTable()
		{
			return new Dictionary<TrendControlElement, string>()
			{
                {TrendControlElement.DateRangeSelector, TREND_DATERANGESELECTOR_INSTANCE_NAME},
                {TrendControlElement.TimeSelector, TREND_TIMESELECTOR_INSTANCE_NAME},
                {TrendControlElement.LegendDisplayer, TREND_LEGENDDISPLAYER_INSTANCE_NAME},
                {TrendControlElement.ZoomGroup, ""}
			};
		}
		#endregion

        #region IStandardCommand Members

        /// <summary>
        /// The tooltip, Description and Name all resolve to the same localized wizard name.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// The command is offered only when a visual editor is open, the project does not use
        /// integrated visualization, and a trend element is currently selected.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null)
            {
                return false;
            }
            // Project handle and application guid of the edited visual object decide whether
            // integrated visualization is in use, and if so the command stays hidden.
            if (Utilities.UsesIntegratedVisualization(editor.CurrentVisualObject.MetaObject.ProjectHandle, editor.CurrentVisualObject.ApplicationGuid))
                return false;
            int trendIdx;
            // Only whether a trend is selected matters here; the trend index is discarded.
            IVisualElem8 selectedTrendElement = editor.GetCurrentlySelectedTrend(out trendIdx);
            return (selectedTrendElement != null);
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return ToolTipText; }
        }

        public string Name
        {
            get { return Strings.TrendWizard_Name; }
        }

        /// <summary>
        /// The editor is saved with true before the dialog and again at the end with bWriteBack.
        /// The editor is updated and invalidated only when the wizard actually ran its generation
        /// step.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            editor.Save(true);
            IMetaObject moVisu = editor.GetObjectToModify();
            bool bWriteBack = false;
            int trendIdx;
            // Nothing is generated when no trend is selected. Then bWriteBack stays false for the
            // final Save.
            IVisualElem8 selectedTrendElement = editor.GetCurrentlySelectedTrend(out trendIdx);
            if (selectedTrendElement != null)
            {
                // The existing instance names let the dialog show which control elements are
                // already linked. Their type names (GetFbName) are null for empty or unknown
                // names.
                TrendControlElements trendControlElements = default(TrendControlElements);
                trendControlElements.m_stDateRangeSelectorInstanceName = GetVisualElemMemberStringValue(selectedTrendElement, TREND_DATERANGESELECTOR_INSTANCE_NAME);
                trendControlElements.m_stTimeSelectorInstanceName = GetVisualElemMemberStringValue(selectedTrendElement, TREND_TIMESELECTOR_INSTANCE_NAME);
                trendControlElements.m_stLegendDisplayerInstanceName = GetVisualElemMemberStringValue(selectedTrendElement, TREND_LEGENDDISPLAYER_INSTANCE_NAME);
                trendControlElements.m_stDateRangeSelectorFbName = GetFbName(trendControlElements.m_stDateRangeSelectorInstanceName, editor);
                trendControlElements.m_stTimeSelectorFbName = GetFbName(trendControlElements.m_stTimeSelectorInstanceName, editor);
                trendControlElements.m_stLegendDisplayerFbName = GetFbName(trendControlElements.m_stLegendDisplayerInstanceName, editor);
                // The zoom group has no instance member on the trend, so a fixed group name is
                // passed to the dialog.
                trendControlElements.m_stZmGroupName = VisualElementDescription.ZOOMGRP_NAME;

                // The trend rectangle is built from its static position members. Every generated
                // element is placed relative to it.
                short iX = GetVisualElemMemberShortValue(selectedTrendElement, "m_StaticPosition.iX");
                short iY = GetVisualElemMemberShortValue(selectedTrendElement, "m_StaticPosition.iY");
                short iHeight = GetVisualElemMemberShortValue(selectedTrendElement, "m_StaticPosition.iHeight");
                short iWidth = GetVisualElemMemberShortValue(selectedTrendElement, "m_StaticPosition.iWidth");
                var selectedTrendElementPosition = new System.Drawing.Rectangle(iX, iY, iWidth, iHeight);

                // The dialog receives the trend index, the editor's current element list and the
                // creator factory, so it can inspect existing elements.
                TrendWizardView trendWizardView = new TrendWizardView(trendControlElements, trendIdx, editor.CurrentVisualElemList, VisualElemCreatorFactory,selectedTrendElementPosition);
                DialogResult result = trendWizardView.ShowDialog(editor);
                // The generation infos are captured before Dispose, so the result is in hand
                // before the view is released.
                ICollection<TrendControlElementGenerationInfo> generationInfo = trendWizardView.GenerationInfo;
                // owner window expects the wizard (dialog) to configure itself to be disposed
                // and raises run time exptions if not, so we have to dipose it here - explicit call to Dispose !
                trendWizardView.Dispose();
                // Cancelling leaves bWriteBack false, so no generation happens and no update
                // follows.
                if (System.Windows.Forms.DialogResult.OK == result)
                {
                    bWriteBack = ExecuteBatchHandleDialogResultOK(editor, moVisu, selectedTrendElement, trendControlElements, selectedTrendElementPosition, generationInfo);
                }
            }
            // bWriteBack is true exactly when the OK branch ran, because the handler returns true
            // whenever it completes.
            editor.Save(bWriteBack);
            if (bWriteBack)
                editor.UpdateAndInvalidate();
        }

        /// <summary>
        /// Applies the dialog result. A first pass over generationInfo notes whether a time
        /// selector and a legend displayer are both requested, because each then takes half the
        /// trend width. A second pass queues the trend-member update for each element and creates
        /// it. Everything runs inside one compound undo action that is closed even when creation
        /// throws.
        /// </summary>
        private bool ExecuteBatchHandleDialogResultOK(VisualEditor editor, IMetaObject moVisu, IVisualElem8 selectedTrendElement, TrendControlElements trendControlElements, System.Drawing.Rectangle trendPosition, ICollection<TrendControlElementGenerationInfo> generationInfo)
        {
            // The number of trace variables sizes the legend rows. It is computed once here,
            // before any element is created.
            int iTraceVariablesCount = ExecuteBatchHandleDialogResultOKVariableCount(selectedTrendElement);
            bool bInsertLegendDisplayer = false;
            bool bInsertTimeSelector = false;
            // Presence in generationInfo sets a flag whether or not m_bInsert is set, so an
            // element that replaces an existing one also halves the neighbour's width.
            foreach (TrendControlElementGenerationInfo tcegi in generationInfo)
            {
                switch (tcegi.m_ControlElement)
                {
                    case TrendControlElement.TimeSelector:
                        bInsertTimeSelector = true;
                        break;
                    case TrendControlElement.LegendDisplayer:
                        bInsertLegendDisplayer = true;
                        break;
                    default:
                        break;
                } // switch
            } // foreach
            // The compound action groups all following editor changes under one undo step. Without
            // an undo manager, changes are made without grouping.
            var undoManager = editor.UndoManager;
            try
            {
                if (undoManager != null)
                    undoManager.BeginCompoundAction("TrendWizard");

                // The field is recreated on every run. CreateZoomGroup appends interface and
                // member updates to it, and all of them are performed together after the loop.
                actions = new List<IUndoableAction>();
                foreach (TrendControlElementGenerationInfo tcegi in generationInfo)
                {
                    string visuElementMemberName;
                    // The trend member that references this element is set to the element's new
                    // instance name. Kinds without a map entry skip this step.
                    if (s_htControlElement2VisualElemMember.TryGetValue(tcegi.m_ControlElement, out visuElementMemberName))
                    {
                        AddActionIfNeeded(editor, actions, editor.FindElementId(selectedTrendElement), visuElementMemberName, tcegi.m_stInstanceName);
                    }
                    // Each kind gets its own creator. Kinds not listed here only receive the
                    // member update above.
                    switch (tcegi.m_ControlElement)
                    {
                        case TrendControlElement.DateRangeSelector:
                            CreateDateRangeSelector(tcegi, editor, trendPosition, selectedTrendElement.InstanceName,
                                trendControlElements.m_stDateRangeSelectorInstanceName);
                            break;
                        // The legend flag tells the time selector whether it shares the trend's
                        // width above or below.
                        case TrendControlElement.TimeSelector:
                            CreateTimeSelector(tcegi, editor, trendPosition, selectedTrendElement.InstanceName,
                                bInsertLegendDisplayer, trendControlElements.m_stTimeSelectorInstanceName);
                            break;
                        // The time selector flag is passed the same way, so the two halves line up
                        // side by side.
                        case TrendControlElement.LegendDisplayer:
                            CreateLegendDisplayer(tcegi, editor, trendPosition, selectedTrendElement.InstanceName,
                                iTraceVariablesCount, bInsertTimeSelector, trendControlElements.m_stLegendDisplayerInstanceName);
                            break;
                        case TrendControlElement.ZoomGroup:
                            // we need this here, so we'll have new class ids
                            editor.SetUseNonCompactElementId();
                            CreateZoomGroup(tcegi, editor, trendPosition, selectedTrendElement, moVisu);
                            break;
                    } // switch
                } // foreach
                // The actions queued during the loop, including those queued by CreateZoomGroup,
                // are performed here in one call, still inside the compound action.
                editor.PerformUndoActions(actions, true);
            }
            finally
            {
                // Ending the compound action in finally keeps the undo manager balanced even if an
                // element creator throws.
                if (undoManager != null)
                    undoManager.EndCompoundAction();
            }
            return true;
        }

        /// <summary>
        /// Returns how many variables the trend's trace packet holds. It falls back to 2 when the
        /// Trace member is missing, its value is not a trace packet container, or the variable
        /// array is null or empty. For example, five variables give 5 and an empty array gives 2.
        /// </summary>
        private static int ExecuteBatchHandleDialogResultOKVariableCount(IVisualElem8 selectedTrendElement)
        {
            int iTraceVariablesCount = 2;
            IVisualElemMember trace = selectedTrendElement.GetVisualElemMember("Trace");
            ITraceMgrPacketContainer tm = null;
            if (trace != null && trace.Value != null) { 
                tm = trace.Value as ITraceMgrPacketContainer;
            }
            if (tm != null)
            {
                ITraceMgrVariable[] traceMgrVariables = tm.Packet.Variables;
                if ((traceMgrVariables != null) && (traceMgrVariables.Length > 0))
                {
                    iTraceVariablesCount = traceMgrVariables.Length;
                }
            }
            return iTraceVariablesCount;
        }

        #endregion
        #region IBatchCommand Members

        /// <summary>
        /// Loaded from the embedded icon resource of this assembly. LargeIcon returns the same
        /// icon.
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.TrendWizardSmall.ico");
            }
        }

        /// <summary>
        /// The command words by which this command is invoked as a batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

		#endregion

		#region private members

		private static readonly string[] BATCH_COMMAND = { "visual", "trendwizard" };

		/// <summary>
		/// Per-run list of undoable actions shared between ExecuteBatchHandleDialogResultOK and
		/// CreateZoomGroup. CreateZoomGroup only queues interface changes while it is non-null.
		/// </summary>
		private List<IUndoableAction> actions;

		#endregion

		#region private methods
		/// <summary>
		/// determines the position of the new element in relation to the trend element
		/// </summary>
		/// <param name="tcegi">determines how the element is placed in relation to the trend</param>
		/// <param name="iElementWidth">base width of the new element</param>
		/// <param name="trendPosition">position of the trend</param>
		/// <returns>position of the new element</returns>
		private System.Drawing.Rectangle CalculateElementPosition(TrendControlElementGenerationInfo tcegi, int iElementWidth, System.Drawing.Rectangle trendPosition)
		{
			System.Drawing.Rectangle elementPosition = System.Drawing.Rectangle.Empty;
			// Only Left and Right are handled, and the element spans the full trend height. Other
			// locations return Rectangle.Empty. For example, trend (100,200,400,300) with width 40
			// on the Left gives (60,200,40,300), and on the Right gives (500,200,40,300).
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.Left:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X - iElementWidth, trendPosition.Y, iElementWidth, trendPosition.Height);
					break;
				case AttachedElementLocation.Right:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X + trendPosition.Width, trendPosition.Y, iElementWidth, trendPosition.Height);
					break;
			}
			return elementPosition;
		}

		/// <summary>
		/// determines the position of the new element in relation to the trend element
		/// </summary>
		/// <param name="tcegi">determines how the element is placed in relation to the trend</param>
		/// <param name="iElementHeight">base height of the new element</param>
		/// <param name="trendPosition">position of the trend</param>
		/// <param name="iElementWidth">width of the new element</param>
		/// <returns>position of the new element</returns>
		private System.Drawing.Rectangle CalculateElementPosition(TrendControlElementGenerationInfo tcegi, int iElementHeight, System.Drawing.Rectangle trendPosition, bool bInsertOtherElement, out int iElementWidth)
		{
			System.Drawing.Rectangle elementPosition = System.Drawing.Rectangle.Empty;
			// The width defaults to the full trend width and is halved when another element shares
			// the same side. It is returned through the out parameter even when the location
			// matches no case.
			iElementWidth = trendPosition.Width;
			if (bInsertOtherElement)
			{
				iElementWidth = iElementWidth / 2;
			}
			// Right-aligned cases shift X so the element ends at the trend's right edge. For
			// example, trend (100,200,400,300), shared width 200 and height 30 BelowRightAligned
			// give (300,500,200,30). Unmatched locations return Rectangle.Empty.
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.AboveLeftAligned:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X, trendPosition.Y - iElementHeight, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.AboveRightAligned:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X + trendPosition.Width - iElementWidth, trendPosition.Y - iElementHeight, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.BelowLeftAligned:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X, trendPosition.Y + trendPosition.Height, iElementWidth, iElementHeight);
					break;
				case AttachedElementLocation.BelowRightAligned:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X + trendPosition.Width - iElementWidth, trendPosition.Y + trendPosition.Height, iElementWidth, iElementHeight);
					break;
			}
			return elementPosition;
		}
        /// <summary>
        /// gets the VisualElemCreator for a specific element.
        /// if the control should be inserted the VisualElemCreator is created
        /// if not it is searched for in allVisualElemsOfVisu with the given instance name
        /// </summary>
        /// <param name="allVisualElemsOfVisu">all visualization elements in the visualization</param>
        /// <param name="stAlreadyExistingInstanceName">search this instance name if the element should not be inserted</param>
        /// <returns>the visual element creator for the given element</returns>
        private IVisualElemCreator GetVisualElemCreator(TrendControlElementGenerationInfo tcegi, IVisualElemList allVisualElemsOfVisu, string stAlreadyExistingInstanceName)
        {
            IVisualElemCreatorFactory visualElemCreatorFactory = VisualElemCreatorFactory;
            IVisualElemCreator visualElemCreator = null;
            // Inserting builds a fresh creator from the IEC type name of the chosen element.
            // Otherwise a creator for the existing element with the given instance name is
            // obtained, so its settings can be reapplied.
            if (tcegi.m_bInsert)
            {
                visualElemCreator = visualElemCreatorFactory.CreateInstance(tcegi.m_visuElement.IECTypeName);
            }
            else // not insert
            {
                visualElemCreator = TrendWizardController.GetVisualElemCreator(allVisualElemsOfVisu, visualElemCreatorFactory, stAlreadyExistingInstanceName);
            }
            return visualElemCreator;
        }

        private void CreateVisualElement(IVisualElemCreator visualElemCreator, TrendControlElementGenerationInfo tcegi, VisualEditor editor, string stAlreadyExistingInstanceName)
        {
            // Callers configure the creator's position and properties before calling this. The
            // editor context is passed on only to creators that accept it.
            var creator3 = visualElemCreator as IVisualElemCreator3;
            if (creator3 != null)
            {
                creator3.EditorContext = editor.EditorContext;
            }
            // The element is created under the instance name chosen in the dialog, which may
            // differ from the name of the element it replaces.
            IVisualElem visualElem = visualElemCreator.CreateVisualElement(tcegi.m_stInstanceName);
            if (tcegi.m_bInsert)
            {
                editor.AddVisualElement(null, visualElem, false, tcegi.m_stInstanceName, false);
            }
            else // not insert
            {
                IVisualElem toBeReplaced;
                int index;
                toBeReplaced = FindVisualElem(editor.CurrentVisualElemList, stAlreadyExistingInstanceName, out index);
                // The replacement takes over the old element's Id, so the id stays the same for
                // the slot it occupies.
                if (toBeReplaced is IVisualElem6 && visualElem is IVisualElem6)
                {
                    ((IVisualElem6)visualElem).Id = ((IVisualElem6)toBeReplaced).Id;
                }
                // The new element takes the old one's index in the list, so its order among the
                // other elements is preserved.
                editor.CurrentVisualElemList[index] = visualElem;
            }
        }

		private void CreateDateRangeSelector(TrendControlElementGenerationInfo tcegi, VisualEditor editor, System.Drawing.Rectangle trendPosition, string stTrendInstanceName, string stAlreadyExistingInstanceName)
		{
            // The creator must implement IDateRangeSelectorCreator; the direct cast throws
            // otherwise.
            IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);

			IDateRangeSelectorCreator dateRangeSelctorCreator = (IDateRangeSelectorCreator)visualElemCreator;
			// Set position
			System.Drawing.Rectangle elementPosition = System.Drawing.Rectangle.Empty;
			// Above and Below leave a 1 unit gap to the trend and use the full trend width. For
			// example, trend Y=200, height 300 gives Y=154 above or Y=501 below, each 45 high.
			// Other locations leave the position empty.
			switch (tcegi.m_location)
			{
				case AttachedElementLocation.Above:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X,
											trendPosition.Y - DATERANGESELECTOR_DEFAULT_HEIGHT - 1,
											trendPosition.Width,
											DATERANGESELECTOR_DEFAULT_HEIGHT);
					break;
				case AttachedElementLocation.Below:
					elementPosition = new System.Drawing.Rectangle(trendPosition.X,
											trendPosition.Y + trendPosition.Height + 1,
											trendPosition.Width,
											DATERANGESELECTOR_DEFAULT_HEIGHT);
					break;
			}
			dateRangeSelctorCreator.Position = elementPosition;
			// Set Timeresolution to seconds
			dateRangeSelctorCreator.Resolution = VisuEnumResolution.MICROSECONDS; // the unit of the zoom times (1 s to 30 min)

			// Set the instance names
			dateRangeSelctorCreator.AttachedElementInstanceName = stTrendInstanceName;
            CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

        private void CreateTimeSelector(TrendControlElementGenerationInfo tcegi, VisualEditor editor, System.Drawing.Rectangle trendPosition, string stTrendInstanceName, bool bInsertLegendDisplayer, string stAlreadyExistingInstanceName)
		{
            // The time selector placement depends on whether it sits beside the trend or above or
            // below it.
            IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);

			ITimeSelectorCreator timeSelctorCreator = (ITimeSelectorCreator)visualElemCreator;
            // Vertical orientation can be set only on creators that implement
            // ITimeSelectorCreator2. Older creators keep their default.
            ITimeSelectorCreator2 timeSelctorCreator2 = timeSelctorCreator as ITimeSelectorCreator2;
			// Set position
			System.Drawing.Rectangle elementPosition = System.Drawing.Rectangle.Empty;
			// Beside the trend the selector is 40 wide and as tall as the trend. Above or below it
			// is 30 high and spans the trend width, or half of it when a legend displayer is also
			// generated.
			if (AttachedElementLocation.Left == tcegi.m_location || AttachedElementLocation.Right == tcegi.m_location)
			{
				elementPosition = CalculateElementPosition(tcegi, TIMESELECTOR_DEFAULT_WIDTH, trendPosition);
                if (timeSelctorCreator2 != null)
                {
                    timeSelctorCreator2.Orientation = EElementOrientation.Vertical;
                }
			}
			else
			{
				// The computed width is not needed here, because the rectangle already carries it.
				int iDummy = 0;
				elementPosition = CalculateElementPosition(tcegi, TIMESELECTOR_DEFAULT_HEIGHT, trendPosition, bInsertLegendDisplayer, out iDummy);
			}
			timeSelctorCreator.Position = elementPosition;
			// Set Caption
			timeSelctorCreator.Text = "Zoom:";
			// Set Timeresolution to seconds
			timeSelctorCreator.Resolution = VisuEnumResolution.MICROSECONDS; // the unit of the zoom times (1 s to 30 min)
            // Set the times
			timeSelctorCreator.Times = new long[] { 1000000L, 10000000L, 30000000L, 60000000L, 600000000L, 1800000000L };
			// Set the instance names
			timeSelctorCreator.AttachedElementInstanceName = stTrendInstanceName;
            // Create the element now
            CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

        private void CreateLegendDisplayer(TrendControlElementGenerationInfo tcegi, VisualEditor editor, System.Drawing.Rectangle trendPosition, string stTrendInstanceName, int iCountVariables, bool bInsertTimeSelector, string stAlreadyExistingInstanceName)
		{
            // The legend displayer is sized from the trace variable count so that every variable
            // gets a cell.
            IVisualElemCreator visualElemCreator = GetVisualElemCreator(tcegi, editor.CurrentVisualElemList, stAlreadyExistingInstanceName);

			ILegendDisplayerCreator legendDisplayerCreator = (ILegendDisplayerCreator)visualElemCreator;
			// Set position
			System.Drawing.Rectangle elementPosition = System.Drawing.Rectangle.Empty;
			int iMaximumCols = 0;
			int iMaximumRows = 0;
			// Beside the trend the legend is one column, 125 wide. Its rows fill the trend height
			// at 20 per row; for example, height 300 gives 15 rows.
			if (AttachedElementLocation.Left == tcegi.m_location || AttachedElementLocation.Right == tcegi.m_location)
			{
				elementPosition = CalculateElementPosition(tcegi, 125, trendPosition);
				iMaximumCols = 1;
				iMaximumRows = trendPosition.Height / LEGENDDISPLAYER_DEFAULT_HEIGHT;
			}
			else
			{
				int iLegendDisplayWidth = 0;
				// This first call only obtains the available width; its rectangle is discarded
				// because the height is not known yet.
				CalculateElementPosition(tcegi, 0, trendPosition, bInsertTimeSelector, out iLegendDisplayWidth);
				// One column per 125 units of width, with at least one. For example, width 400
				// gives 3 columns, and width 200 (halved for a time selector) gives 1.
				iMaximumCols = Math.Max(1, (iLegendDisplayWidth / 125));
                // Rounds up so all variables fit. For example, 5 variables in 3 columns give 2
                // rows, and in 1 column give 5 rows.
                iMaximumRows = (int)Math.Ceiling((double)iCountVariables / iMaximumCols);
				// The second call places the legend with its final height. For example, 2 rows
				// make it 40 high.
				elementPosition = CalculateElementPosition(tcegi, iMaximumRows * LEGENDDISPLAYER_DEFAULT_HEIGHT, trendPosition, bInsertTimeSelector, out iLegendDisplayWidth);
			}

			legendDisplayerCreator.Position = elementPosition;
			// Column and row counts are narrowed to ushort for the creator.
			legendDisplayerCreator.MaxNumberOfColumns = (ushort)iMaximumCols;
			legendDisplayerCreator.MaxNumberOfRows = (ushort)iMaximumRows;

			// Only creators that support attached elements are told which trend the legend belongs
			// to.
			IAttachedElementSupportingElementCreator attachedCreator = legendDisplayerCreator as IAttachedElementSupportingElementCreator;
			if (attachedCreator != null)
			{
				attachedCreator.AttachedElementInstanceName = stTrendInstanceName;
			}

            // Create the element now
            CreateVisualElement(visualElemCreator, tcegi, editor, stAlreadyExistingInstanceName);
		}

		private void CreateZoomGroup(TrendControlElementGenerationInfo tcegi, VisualEditor editor, System.Drawing.Rectangle trendPosition, IVisualElem8 selectedTrendElement, IMetaObject moVisu)
		{
			// These stay 0 unless the group goes to the right of the trend, so other locations
			// place the group from the editor origin plus the offsets below.
			short spaceLeft = 0;
			short spaceTop = 0;

			// The trend's element id makes the fallback variable names unique per trend.
			int idTrend = editor.FindElementId(selectedTrendElement);
			string stZmEnableVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_ZOOM_ENABLE_VARIABLE);
			string stZmHomeVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_ZOOM_HOME_VARIABLE);
			string stZmUndoVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_ZOOM_UNDO_VARIABLE);
			string stZoomedVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_ZOOM_ZOOMED_VARIABLE);
			string stPanEnableVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_PAN_ENABLE_VARIABLE);
			string stPanHomeVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_PAN_HOME_VARIABLE);
			string stPannedVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_PAN_PANNED_VARIABLE);
			string stZmEnableYVar = GetVisualElemMemberStringValue(selectedTrendElement, TREND_ZOOM_ENABLE_Y_VARIABLE);
			// Each empty or missing variable name falls back to a prefix plus the trend id. For
			// example, trend id 7 gives "bZmEnable7".
			if (string.IsNullOrEmpty(stZmEnableVar))
			{
				stZmEnableVar = String.Format("{0}{1}", "bZmEnable", idTrend);
			}
			if (string.IsNullOrEmpty(stZmHomeVar))
			{
				stZmHomeVar = String.Format("{0}{1}", "bZmHome", idTrend);
			}
			if (string.IsNullOrEmpty(stZmUndoVar))
			{
				stZmUndoVar = String.Format("{0}{1}", "bZmUndo", idTrend);
			}
			if (string.IsNullOrEmpty(stZoomedVar))
			{
				stZoomedVar = String.Format("{0}{1}", "bIsZoomed", idTrend);
			}
			if (string.IsNullOrEmpty(stPanEnableVar))
			{
				stPanEnableVar = String.Format("{0}{1}", "bPanEnable", idTrend);
			}
			if (string.IsNullOrEmpty(stPanHomeVar))
			{
				stPanHomeVar = String.Format("{0}{1}", "bPanHome", idTrend);
			}
			if (string.IsNullOrEmpty(stPannedVar))
			{
				stPannedVar = String.Format("{0}{1}", "bIsPanned", idTrend);
			}
			if (string.IsNullOrEmpty(stZmEnableYVar))
			{
				stZmEnableYVar = String.Format("{0}{1}", "bEnableOnY", idTrend);
			}
			// write zoom and pan variables into iec code
			if (moVisu != null && actions != null)
			{
				// The visual object's interface is rewritten to declare the zoom, pan and Y-enable
				// variables. The change is queued as an undoable action holding the old interface
				// text and the new interface.
				IVisualObject visuObj = (IVisualObject)moVisu.Object;
				TrendVisualInterfaceModifier tvim = new TrendVisualInterfaceModifier(visuObj);
				tvim.SetZoomVariables(stZmEnableVar, stZmHomeVar, stZmUndoVar, stZoomedVar);
				tvim.SetPanVariables(stPanEnableVar, stPanHomeVar, stPannedVar);
				tvim.SetMiscVariables(stZmEnableYVar);
				actions.Add(new VisualInterfaceModificationAction(editor,
					visuObj.Interface.Text, tvim.Interface));
			}
			// write zoom and pan variables into ipc
			AddActionIfNeeded(editor, actions, idTrend, TREND_ZOOM_ENABLE_VARIABLE, stZmEnableVar);
			// Writes the final variable names back to the trend's control members, so a later run
			// reads them instead of generating new ones.
			AddActionIfNeeded(editor, actions, idTrend, TREND_ZOOM_HOME_VARIABLE, stZmHomeVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_ZOOM_UNDO_VARIABLE, stZmUndoVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_ZOOM_ZOOMED_VARIABLE, stZoomedVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_PAN_ENABLE_VARIABLE, stPanEnableVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_PAN_HOME_VARIABLE, stPanHomeVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_PAN_PANNED_VARIABLE, stPannedVar);
			AddActionIfNeeded(editor, actions, idTrend, TREND_ZOOM_ENABLE_Y_VARIABLE, stZmEnableYVar);

			// delete already existing zoom group + its elements, create new ones
			string zmInstanceName = string.Format("{0}_Zoom1", selectedTrendElement.InstanceName);
			IVisualElem visualElem;
			int index; // information whether the visual element was found is in visualElem
			// An earlier run's zoom box, pan box and Y-enable checkbox are found by their fixed
			// name suffixes and removed, so rerunning replaces them instead of duplicating them.
			visualElem = FindVisualElem(editor.CurrentVisualElemList, zmInstanceName, out index);
			if (visualElem != null)
			{
				editor.CurrentVisualElemList.Remove(visualElem);
			}
			// The "_Pan1" and "_Aux1" names must match the names given when the pan box and the
			// checkbox are created further down.
			string panInstanceName = string.Format("{0}_Pan1", selectedTrendElement.InstanceName);
			visualElem = FindVisualElem(editor.CurrentVisualElemList, panInstanceName, out index);
			if (visualElem != null)
			{
				editor.CurrentVisualElemList.Remove(visualElem);
			}
			string stenableYInstanceName = string.Format("{0}_Aux1", selectedTrendElement.InstanceName);
			visualElem = FindVisualElem(editor.CurrentVisualElemList, stenableYInstanceName, out index);
			if (visualElem != null)
			{
				editor.CurrentVisualElemList.Remove(visualElem);
			}
			// appearance : fixed spaces determine default distances between elements
			if (tcegi.m_location == AttachedElementLocation.Right)
			{
				// The first overload with Right returns the rectangle at the trend's right edge.
				// For example, trend (100,200,400,300) gives X=500 and Y=200.
				System.Drawing.Rectangle trendRectangle = CalculateElementPosition(tcegi, ZOOM_BOX_WIDTH, trendPosition);
				spaceLeft = (short)trendRectangle.X;
				spaceTop = (short)trendRectangle.Y;
			}

			// Adds a 10 unit gap from the trend. Continuing the example, the left edge becomes
			// 510.
			spaceLeft += ZOOM_LEFT_SPACE;

			short sWidth;
			short sHeight;
			// The width and height it returns are added to the start point to form the top-left of
			// the zoom box.
			GetFirstElementOffset(editor, spaceLeft, spaceTop, 0, 0, out sWidth, out sHeight);
			System.Drawing.Point offset = new System.Drawing.Point(spaceLeft + sWidth, spaceTop + sHeight);

			// The zoom box receives the enable checkbox, the zoomed lamp and the undo and home
			// buttons as nested elements.
			IVisualElem5 cGrpBox = CreateZoomGroup_CreateZoomGroupBox(editor, offset, zmInstanceName);
			CreateZoomGroup_ZoomGroupBox_AddCheckboxes(editor, selectedTrendElement, cGrpBox, stZmEnableVar,
				stZoomedVar, stZmUndoVar, stZmHomeVar);
			// The pan box starts 10 units below the zoom box, at 134 + 10 = 144 further down.
			offset.Y += ZOOM_BOX_HEIGHT + 10;

			CreateZoomGroup_PanningGroupBox(editor, selectedTrendElement, offset, panInstanceName, stPanEnableVar, stPannedVar,
				stPanHomeVar);
			// The Y-enable checkbox goes 98 + 10 = 108 below the pan box's top.
			offset.Y += PAN_BOX_HEIGHT + 10;
			// create checkbox for enableYChange
			System.Drawing.Size elementSize = new System.Drawing.Size(CHECKBOX_ENABLEY_WIDTH, ELEMENT_DEFAULT_HEIGHT);
			IVisualElem enableYElement = CreateCheckboxVisualElement(Strings.ZmEnaY, stZmEnableYVar, elementSize, offset, editor);
			editor.AddVisualElement(null, enableYElement, false, false);
			// The instance name is set after adding; it must be "_Aux1" so the removal step above
			// finds it on the next run.
			enableYElement.InstanceName = stenableYInstanceName;
		}

		private void CreateZoomGroup_ZoomGroupBox_AddCheckboxes(VisualEditor editor, IVisualElem8 selectedTrendElement,
																 IVisualElem5 visualElemParent, string stZmEnableVar,
																 string stZoomedVar, string stZmUndoVar, string stZmHomeVar)
		{
			// Without a group box nothing is nested, and the zoom controls are skipped.
			if (visualElemParent != null)
			{
				List<IVisualElem> nestedVisualElements = new List<IVisualElem>();
				// Offsets are relative to the group box. The first row starts 10 in and 20 down.
				System.Drawing.Point offset = new System.Drawing.Point(ZOOM_LEFT_SPACE, ZOOM_TOP_SPACE);
				System.Drawing.Size elementSize = new System.Drawing.Size(CHECKBOX_DEFAULT_WIDTH, ELEMENT_DEFAULT_HEIGHT);
				// Add zoom-enable-checkbox
				IVisualElem visualElementToAdd = CreateCheckboxVisualElement(Strings.ZmEnable, stZmEnableVar, elementSize, offset, editor);
				if (visualElementToAdd != null)
				{
					nestedVisualElements.Add(visualElementToAdd);
					visualElementToAdd.InstanceName = String.Format("{0}_Zoom2", selectedTrendElement.InstanceName);
				}
				// Add Zoomed-Lamp
				offset.X += CHECKBOX_DEFAULT_WIDTH;
				// Centers the 24 unit lamp against the 30 unit checkbox row: (30 - 24) / 2 = 3, so
				// the lamp sits at (110,23).
				offset.Y += (ELEMENT_DEFAULT_HEIGHT - LAMP_DEFAULT_SIZE) / 2;
				elementSize.Width = elementSize.Height = LAMP_DEFAULT_SIZE;
				visualElementToAdd = CreateLampVisualElement(stZoomedVar, elementSize, offset, editor);
				if (visualElementToAdd != null)
				{
					nestedVisualElements.Add(visualElementToAdd);
					visualElementToAdd.InstanceName = String.Format("{0}_Zoom3", selectedTrendElement.InstanceName);
				}
				// Add zoom-undo-button
				offset.X = ZOOM_LEFT_SPACE;
				// Buttons restart at the left margin, one 36 unit step per row. The undo button
				// lands at Y=56 and the home button at Y=92.
				offset.Y = ZOOM_TOP_SPACE;
				offset.Y += SPACING_DEFAULT_SIZE;
				elementSize.Width = BUTTON_DEFAULT_WIDTH;
				elementSize.Height = ELEMENT_DEFAULT_HEIGHT;
				visualElementToAdd = CreateButtonVisualElement(Strings.ZmUndo, stZmUndoVar, elementSize, offset, editor);
				if (visualElementToAdd != null)
				{
					nestedVisualElements.Add(visualElementToAdd);
					visualElementToAdd.InstanceName = String.Format("{0}_Zoom4", selectedTrendElement.InstanceName);
				}
				// Add zoom-home-button
				offset.Y += SPACING_DEFAULT_SIZE;
				visualElementToAdd = CreateButtonVisualElement(Strings.ZmHome, stZmHomeVar, elementSize, offset, editor);
				if (visualElementToAdd != null)
				{
					nestedVisualElements.Add(visualElementToAdd);
					visualElementToAdd.InstanceName = String.Format("{0}_Zoom5", selectedTrendElement.InstanceName);
				}
				// update parameters => assign Ids, set parent
				foreach (IVisualElem visuElem in nestedVisualElements)
				{
					// Only elements implementing IVisualElem13 get a fresh unique id and the group
					// box as parent. Other elements are still listed as nested.
					IVisualElem13 paramElement = visuElem as IVisualElem13;
					if (paramElement != null)
					{
						paramElement.Id = editor.UniqueId;
						paramElement.NestedElementParent = visualElemParent;
					}
				}
				// The nested array replaces any earlier nested elements of the group box.
				visualElemParent.NestedElements = nestedVisualElements.ToArray();
			}
		}

		private IVisualElem5 CreateZoomGroup_CreateZoomGroupBox(VisualEditor editor, System.Drawing.Point topLeft, string zmInstanceName)
		{
			System.Drawing.Size groupBoxSize = new System.Drawing.Size(ZOOM_BOX_WIDTH, ZOOM_BOX_HEIGHT);
			string zmText = String.Format(" {0} ", Strings.ZmZooming);
			// The caption is padded with one space on each side.
			IVisualElem5 elemToReturn = CreateGroupBoxVisualElement(zmText, groupBoxSize, topLeft, editor) as IVisualElem5;
			if (elemToReturn != null)
			{
				// The "_Zoom1" name is what CreateZoomGroup searches for to remove the box on a
				// later run.
				elemToReturn.InstanceName = zmInstanceName;
			}
			return elemToReturn;
		}

		private void CreateZoomGroup_PanningGroupBox(VisualEditor editor, IVisualElem8 selectedTrendElement,
													  System.Drawing.Point topLeft, string panInstanceName, string stPanEnableVar,
													  string stPannedVar, string stPanHomeVar)
		{
			System.Drawing.Size groupBoxSize = new System.Drawing.Size(PAN_BOX_WIDTH, PAN_BOX_HEIGHT);
			string stPanText = String.Format(" {0} ", Strings.ZmPanning);
			IVisualElem5 cPanBox = CreateGroupBoxVisualElement(stPanText, groupBoxSize, topLeft, editor) as IVisualElem5;
			// Without a group box, no pan controls are created.
			if (cPanBox != null)
			{
				cPanBox.InstanceName = panInstanceName;
				List<IVisualElem> shtPanNestedVisuElements = new List<IVisualElem>();

				System.Drawing.Point offset = new System.Drawing.Point(ZOOM_LEFT_SPACE, ZOOM_TOP_SPACE);
				// The variable named groupBoxSize is reused here as the size of each nested
				// control.
				groupBoxSize = new System.Drawing.Size(CHECKBOX_DEFAULT_WIDTH, ELEMENT_DEFAULT_HEIGHT);
				// Add pan-enable-checkbox
				IVisualElem cVisuElementToAdd = CreateCheckboxVisualElement(Strings.ZmEnable, stPanEnableVar, groupBoxSize, offset, editor);
				if (cVisuElementToAdd != null)
				{
					shtPanNestedVisuElements.Add(cVisuElementToAdd);
					cVisuElementToAdd.InstanceName = String.Format("{0}_Pan2", selectedTrendElement.InstanceName);
				}
				// Add Panned-Lamp
				offset.X += CHECKBOX_DEFAULT_WIDTH;
				// Same centering as in the zoom box: the lamp sits at (110,23) beside the 30 high
				// checkbox.
				offset.Y += (ELEMENT_DEFAULT_HEIGHT - LAMP_DEFAULT_SIZE) / 2;
				groupBoxSize.Width = groupBoxSize.Height = LAMP_DEFAULT_SIZE;
				cVisuElementToAdd = CreateLampVisualElement(stPannedVar, groupBoxSize, offset, editor);
				if (cVisuElementToAdd != null)
				{
					shtPanNestedVisuElements.Add(cVisuElementToAdd);
					cVisuElementToAdd.InstanceName = String.Format("{0}_Pan3", selectedTrendElement.InstanceName);
				}
				// Add pan-home-button
				offset.X = ZOOM_LEFT_SPACE;
				// The home button starts a new row at the left margin, at Y = 20 + 36 = 56, and
				// ends at 86 inside the 98 high box.
				offset.Y = ZOOM_TOP_SPACE;
				offset.Y += SPACING_DEFAULT_SIZE;
				groupBoxSize.Width = BUTTON_DEFAULT_WIDTH;
				groupBoxSize.Height = ELEMENT_DEFAULT_HEIGHT;
				cVisuElementToAdd = CreateButtonVisualElement(Strings.ZmHome, stPanHomeVar, groupBoxSize, offset, editor);
				if (cVisuElementToAdd != null)
				{
					shtPanNestedVisuElements.Add(cVisuElementToAdd);
					cVisuElementToAdd.InstanceName = String.Format("{0}_Pan4", selectedTrendElement.InstanceName);
				}
				// update parameters => assign Ids, set parent
				foreach (IVisualElem visuElem in shtPanNestedVisuElements)
				{
					// Gives each nested control a fresh unique id and makes the pan box its
					// parent, as in the zoom box.
					IVisualElem13 paramElement = visuElem as IVisualElem13;
					if (paramElement != null)
					{
						paramElement.Id = editor.UniqueId;
						paramElement.NestedElementParent = cPanBox;
					}
				}
				// The pan box's nested array holds only the controls that were created.
				cPanBox.NestedElements = shtPanNestedVisuElements.ToArray();
			} // if (cPanBox != null)
		}

		private string GetFbName(string stInstanceName, VisualEditor editor)
		{
			// Returns the type name of the element carrying the given instance name. It returns
			// null when the name is null or empty or no such element is in the current list.
			string stFbName = null;
			if (!string.IsNullOrEmpty(stInstanceName))
			{
				IVisualElem visuElem;
				int index;
				visuElem = FindVisualElem(editor.CurrentVisualElemList, stInstanceName, out index);
				if (visuElem != null)
				{
					stFbName = visuElem.TypeName;
				}
			}
			return stFbName;
		}

		#endregion
	}
}
