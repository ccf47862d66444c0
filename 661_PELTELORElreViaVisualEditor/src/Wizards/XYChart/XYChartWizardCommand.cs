/*
 * Adds zoom and pan control panels beside the XY chart selected in the visual editor and wires
 * them to boolean variables. ExecuteBatch saves the editor and reads the chart's position. Inside
 * one compound undo action it calls CreateZoomGroup, which fills the shared actions list, and then
 * replays that list through the editor. CreateZoomGroup keeps each control variable already
 * assigned to the chart or builds a default name from a prefix and the chart's element id, and
 * queues an interface change plus member assignments for them. It then removes panels left by an
 * earlier run and builds two group boxes of checkbox, lamp and buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.XYChart
{

    [Core.Components.TypeGuid("{1EAE6B5D-DF41-48C2-A1F7-AC1528947C01}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_elem_xy_chart.htm")]
    public class XYChartWizardCommand : AbstractWizardCommand, IStandardCommand
    {
        #region Constants

        /// <summary>
        /// Member paths inside the chart element that hold its zoom and pan control variable names;
        /// they are read to reuse existing names and handed to AddActionIfNeeded with the chosen
        /// ones.
        /// </summary>
        private const string ZOOM_ENABLE_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomEnable..pVariable";
        private const string ZOOM_HOME_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomHome..pVariable";
        private const string ZOOM_UNDO_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pZoomUndo..pVariable";
        private const string ZOOM_ZOOMED_VARIABLE = "m_ControlVariables.m_ControlVariablesZoom.m_pIsZoomed..pVariable";
        private const string PAN_ENABLE_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pPanEnable..pVariable";
        private const string PAN_HOME_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pPanHome..pVariable";
        private const string PAN_PANNED_VARIABLE = "m_ControlVariables.m_ControlVariablesPan.m_pIsPanned..pVariable";

        /// <summary>
        /// Layout values for the two group boxes; the pan box reuses the zoom box width so both
        /// panels form one column.
        /// </summary>
        private const short ZOOM_BOX_HEIGHT = 134;
        private const short ZOOM_BOX_WIDTH = 140;
        private const short ZOOM_LEFT_SPACE = 10;
        private const short ZOOM_TOP_SPACE = 20;
        private const short PAN_BOX_HEIGHT = 98;
        private const short PAN_BOX_WIDTH = ZOOM_BOX_WIDTH;

        /// <summary>
        /// Child sizes and the vertical step between rows; with a 30-high element and a 36 step,
        /// rows are 6 units apart.
        /// </summary>
        private const short ELEMENT_DEFAULT_HEIGHT = 30;
        private const short CHECKBOX_DEFAULT_WIDTH = 100;
        private const short BUTTON_DEFAULT_WIDTH = 90;
        private const short LAMP_DEFAULT_SIZE = 24;
        private const short SPACING_DEFAULT_SIZE = 36;

        #endregion

        #region IStandardCommand Members

        public string Name
        {
            get
            {
                return Strings.XYChartWizard_Name;
            }
        }

        /// <summary>
        /// Description and ToolTipText both resolve to Name, and LargeIcon returns the small icon.
        /// </summary>
        public string Description
        {
            get
            {
                return ToolTipText;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.XYChartWizardSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        #endregion

        #region ICommand Members

        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "xychartwizard" };

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Visible only while a visual editor is open within the compound element list and an XY
        /// chart is selected; the element id is not used.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null)
            {
                return false;
            }
            int idSelectedElement;
            return editor.GetCurrentlySelectedXYChart(out idSelectedElement) != null;
        }

        #region Actions

        /// <summary>
        /// Undo actions for the current run. ExecuteBatch assigns a new list before calling
        /// CreateZoomGroup, which appends to it; if the list is null, CreateZoomGroup skips the
        /// interface change.
        /// </summary>
        private List<IUndoableAction> actions;

        #endregion

        /// <summary>
        /// Returns early when no editor is open. Otherwise it saves first and saves again at the
        /// end with bModified, which is true whenever a chart was selected; only then is the editor
        /// refreshed.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null)
            {
                return;
            }

            editor.Save(true);
            IMetaObject currentObject = editor.GetObjectToModify();
            bool bModified = false;

            int idSelectedElement;
            IVisualElem8 selectedElement = editor?.GetCurrentlySelectedXYChart(out idSelectedElement);

            if (selectedElement != null)
            {
                // The chart's static position and size, read as shorts, decide where the new
                // panels are placed.
                short elementPositionX = GetVisualElemMemberShortValue(selectedElement, "m_StaticPosition.iX");
                short elementPositionY = GetVisualElemMemberShortValue(selectedElement, "m_StaticPosition.iY");
                short elementPositionHeight = GetVisualElemMemberShortValue(selectedElement, "m_StaticPosition.iHeight");
                short elementPositionWidth = GetVisualElemMemberShortValue(selectedElement, "m_StaticPosition.iWidth");
                Rectangle selectedElementPosition = new Rectangle(elementPositionX, elementPositionY, elementPositionWidth, elementPositionHeight);

                IUndoManager undoManager = editor.UndoManager;
                // All changes are grouped under one compound action named XYChartWizard.
                // EndCompoundAction runs in finally, so the compound is closed even if building
                // the panels throws.
                try
                {
                    if (undoManager != null)
                    {
                        undoManager.BeginCompoundAction("XYChartWizard");
                    }

                    this.actions = new List<IUndoableAction>();

                    editor.SetUseNonCompactElementId();

                    CreateZoomGroup(editor, selectedElementPosition, selectedElement, currentObject);
                    // The queued interface and member actions are applied only after
                    // CreateZoomGroup has finished, in the order they were added.
                    editor.PerformUndoActions(this.actions, true);
                }
                finally
                {
                    if (undoManager != null)
                    {
                        undoManager.EndCompoundAction();
                    }
                }
                bModified = true;
            }

            editor.Save(bModified);
            if (bModified)
            {
                editor.UpdateAndInvalidate();
            }
        }

        #region XYChart Group

        /// <summary>
        /// Builds the zoom and pan panels for the chart. The group boxes and their children are
        /// wired up directly here, while the interface and member assignments go through the
        /// actions list.
        /// </summary>
        private void CreateZoomGroup(VisualEditor editor, Rectangle elementPosition, IVisualElem8 selectedElement, IMetaObject moVisu)
        {
            int xyChartId = editor.FindElementId(selectedElement);

            string stZoomEnable = GetVisualElemMemberStringValue(selectedElement, ZOOM_ENABLE_VARIABLE);
            string stZoomHome = GetVisualElemMemberStringValue(selectedElement, ZOOM_HOME_VARIABLE);
            string stZoomUndo = GetVisualElemMemberStringValue(selectedElement, ZOOM_UNDO_VARIABLE);
            string stZoomZoomed = GetVisualElemMemberStringValue(selectedElement, ZOOM_ZOOMED_VARIABLE);

            string stPanEnable = GetVisualElemMemberStringValue(selectedElement, PAN_ENABLE_VARIABLE);
            string stPanHome = GetVisualElemMemberStringValue(selectedElement, PAN_HOME_VARIABLE);
            string stPanned = GetVisualElemMemberStringValue(selectedElement, PAN_PANNED_VARIABLE);

            // An empty member gets a default name made of a prefix and the chart id; for chart id
            // 7 the zoom enable variable becomes bZmEnableXY7. Names already set on the chart are
            // kept.
            if (string.IsNullOrEmpty(stZoomEnable))
            {
                stZoomEnable = string.Format("{0}{1}", "bZmEnableXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stZoomHome))
            {
                stZoomHome = string.Format("{0}{1}", "bZmHomeXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stZoomUndo))
            {
                stZoomUndo = string.Format("{0}{1}", "bZmUndoXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stZoomZoomed))
            {
                stZoomZoomed = string.Format("{0}{1}", "bIsZoomedXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stPanEnable))
            {
                stPanEnable = string.Format("{0}{1}", "bPanEnableXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stPanHome))
            {
                stPanHome = string.Format("{0}{1}", "bPanHomeXY", xyChartId);
            }

            if (string.IsNullOrEmpty(stPanned))
            {
                stPanned = string.Format("{0}{1}", "bIsPannedXY", xyChartId);
            }

            // add missing variables to visual interface
            if (moVisu != null && actions != null)
            {
                // The action records the current interface text and the modifier's new interface,
                // so the declarations become part of the undo step. Only zoom and pan names are
                // set on the modifier.
                IVisualObject visualObject = (IVisualObject)moVisu.Object;

                XYChartVisualInterfaceModifier modifier = new XYChartVisualInterfaceModifier(visualObject);
                modifier.SetZoomVariables(stZoomEnable, stZoomHome, stZoomUndo, stZoomZoomed);
                modifier.SetPanVariables(stPanEnable, stPanHome, stPanned);

                actions.Add(new VisualInterfaceModificationAction(editor, visualObject.Interface.Text, modifier.Interface));
            }

            // Each of the seven member paths is passed with its chosen name to AddActionIfNeeded,
            // using the same action list.
            AddActionIfNeeded(editor, actions, xyChartId, ZOOM_ENABLE_VARIABLE, stZoomEnable);
            AddActionIfNeeded(editor, actions, xyChartId, ZOOM_HOME_VARIABLE, stZoomHome);
            AddActionIfNeeded(editor, actions, xyChartId, ZOOM_UNDO_VARIABLE, stZoomUndo);
            AddActionIfNeeded(editor, actions, xyChartId, ZOOM_ZOOMED_VARIABLE, stZoomZoomed);
            AddActionIfNeeded(editor, actions, xyChartId, PAN_ENABLE_VARIABLE, stPanEnable);
            AddActionIfNeeded(editor, actions, xyChartId, PAN_HOME_VARIABLE, stPanHome);
            AddActionIfNeeded(editor, actions, xyChartId, PAN_PANNED_VARIABLE, stPanned);


            // find existing visualization element zoom panel
            string stZoomInstanceName = string.Format("{0}_Zoom1", selectedElement.InstanceName);
            // Panels from an earlier run are looked up by names derived from the chart's instance
            // name, such as Chart1_Zoom1 and Chart1_Pan1, and removed straight from the current
            // element list. Running the wizard again therefore replaces them instead of adding
            // another pair.
            int createdElementIndex;
            IVisualElem elem = FindVisualElem(editor.CurrentVisualElemList, stZoomInstanceName, out createdElementIndex);
            if (elem != null)
            {
                editor.CurrentVisualElemList.Remove(elem);
            }

            // find existing visualization element pan panel
            string stPanInstanceName = string.Format("{0}_Pan1", selectedElement.InstanceName);
            elem = FindVisualElem(editor.CurrentVisualElemList, stPanInstanceName, out createdElementIndex);
            if (elem != null)
            {
                editor.CurrentVisualElemList.Remove(elem);
            }

            // determine offset
            short xyChartXPosition = (short)(elementPosition.X + elementPosition.Width + ZOOM_LEFT_SPACE);
            short xyChartYPosition = (short)elementPosition.Y;
            short iOffsetX;
            short iOffsetY;
            // Start point is ZOOM_LEFT_SPACE to the right of the chart, at its top edge: a chart
            // at X 100, Y 50 with width 300 gives (410, 50), shifted by the offsets returned here.
            GetFirstElementOffset(editor, xyChartXPosition, xyChartYPosition, 0, 0, out iOffsetX, out iOffsetY);
            Point position = new Point(xyChartXPosition + iOffsetX, xyChartYPosition + iOffsetY);

            // zoom
            Size elementSize = new Size(ZOOM_BOX_WIDTH, ZOOM_BOX_HEIGHT);
            // BGN (0004225): Fix for CmpGroupBox string length restriction of 30 characters. Otherwise this causes a compilation error
            string stInstanceName = string.Format(" {0} ", Strings.ZmZooming);
            // END (0004225)
            IVisualElem5 group = CreateGroupBoxVisualElement(stInstanceName, elementSize, position, editor) as IVisualElem5;
            // The padded string is passed when the group box is created, and InstanceName is then
            // set to the name used for later lookup. If the created element is not an
            // IVisualElem5, the cast gives null and the zoom panel is skipped, but the pan panel
            // is still attempted.
            if (group != null)
            {
                group.InstanceName = stZoomInstanceName;
                List<IVisualElem> listOfElements = new List<IVisualElem>();

                // zoom enable
                Point childPosition = new Point(ZOOM_LEFT_SPACE, ZOOM_TOP_SPACE);
                // Child positions are relative to the group; the enable checkbox sits at (10, 20)
                // with size 100 by 30.
                elementSize = new Size(CHECKBOX_DEFAULT_WIDTH, ELEMENT_DEFAULT_HEIGHT);
                IVisualElem checkBox = CreateCheckboxVisualElement(Strings.ZmEnable, stZoomEnable, elementSize, childPosition, editor);
                if (checkBox != null)
                {
                    listOfElements.Add(checkBox);
                    // Children take numbered suffixes after the group's own _Zoom1, giving _Zoom2
                    // to _Zoom5 in creation order.
                    checkBox.InstanceName = string.Format("{0}_Zoom2", selectedElement.InstanceName);
                }

                // zoomed
                childPosition.X += CHECKBOX_DEFAULT_WIDTH;
                // The lamp sits right of the checkbox at (110, 23), 24 by 24; the extra 3 units
                // centre it in the checkbox row, with both centres at Y 35.
                childPosition.Y += 3;
                elementSize.Height = elementSize.Width = LAMP_DEFAULT_SIZE;
                IVisualElem lamp = CreateLampVisualElement(stZoomZoomed, elementSize, childPosition, editor);
                if (lamp != null)
                {
                    listOfElements.Add(lamp);
                    lamp.InstanceName = string.Format("{0}_Zoom3", selectedElement.InstanceName);
                }

                // zoom undo
                childPosition.X = ZOOM_LEFT_SPACE;
                // The undo button returns to the left, one step down at (10, 56), 90 by 30; the
                // home button follows at (10, 92) and ends at 122, inside the 134-high box.
                childPosition.Y = ZOOM_TOP_SPACE;
                childPosition.Y += SPACING_DEFAULT_SIZE;
                elementSize.Width = BUTTON_DEFAULT_WIDTH;
                elementSize.Height = ELEMENT_DEFAULT_HEIGHT;
                IVisualElem button = CreateButtonVisualElement(Strings.ZmUndo, stZoomUndo, elementSize, childPosition, editor);
                if (button != null)
                {
                    listOfElements.Add(button);
                    button.InstanceName = string.Format("{0}_Zoom4", selectedElement.InstanceName);
                }

                // zoom home
                childPosition.Y += SPACING_DEFAULT_SIZE;
                button = CreateButtonVisualElement(Strings.ZmHome, stZoomHome, elementSize, childPosition, editor);
                if (button != null)
                {
                    listOfElements.Add(button);
                    button.InstanceName = string.Format("{0}_Zoom5", selectedElement.InstanceName);
                }

                // Each child that implements IVisualElem13 gets a fresh editor id and the group as
                // parent. Children that don't implement it are still placed in NestedElements,
                // just without these settings.
                foreach (IVisualElem elem2 in listOfElements)
                {
                    IVisualElem13 childElement = elem2 as IVisualElem13;
                    if (childElement != null)
                    {
                        childElement.Id = editor.UniqueId;
                        childElement.NestedElementParent = group;
                    }
                }
                group.NestedElements = listOfElements.ToArray();
            }

            //pan
            position.Y += ZOOM_BOX_HEIGHT + ZOOM_LEFT_SPACE;
            // The pan box goes below the zoom box with a 10-unit gap, so from Y 50 it starts at 50
            // + 134 + 10 = 194. This position is used even when the zoom group was not created.
            elementSize = new Size(PAN_BOX_WIDTH, PAN_BOX_HEIGHT);
            // BGN (0004225): Fix for CmpGroupBox string length restriction of 30 characters. Otherwise this causes a compilation error
            stInstanceName = string.Format(" {0} ", Strings.ZmPanning);
            // END (0004225)
            group = CreateGroupBoxVisualElement(stInstanceName, elementSize, position, editor) as IVisualElem5;
            if (group != null)
            {
                group.InstanceName = stPanInstanceName;
                List<IVisualElem> listOfElements = new List<IVisualElem>();

                // pan enable
                Point childPosition = new Point(ZOOM_LEFT_SPACE, ZOOM_TOP_SPACE);
                // Same layout as the zoom panel without the undo button: checkbox at (10, 20),
                // lamp at (110, 23), home button at (10, 56), ending at 86 inside the 98-high box.
                // The checkbox reuses the zoom enable label text.
                elementSize = new Size(CHECKBOX_DEFAULT_WIDTH, ELEMENT_DEFAULT_HEIGHT);
                IVisualElem checkBox = CreateCheckboxVisualElement(Strings.ZmEnable, stPanEnable, elementSize, childPosition, editor);
                if (checkBox != null)
                {
                    listOfElements.Add(checkBox);
                    checkBox.InstanceName = string.Format("{0}_Pan2", selectedElement.InstanceName);
                }

                // panned
                childPosition.X += CHECKBOX_DEFAULT_WIDTH;
                childPosition.Y += 3;
                elementSize.Height = elementSize.Width = LAMP_DEFAULT_SIZE;
                IVisualElem lamp = CreateLampVisualElement(stPanned, elementSize, childPosition, editor);
                if (lamp != null)
                {
                    listOfElements.Add(lamp);
                    lamp.InstanceName = string.Format("{0}_Pan3", selectedElement.InstanceName);
                }

                // pan home
                childPosition.X = ZOOM_LEFT_SPACE;
                childPosition.Y = ZOOM_TOP_SPACE;
                childPosition.Y += SPACING_DEFAULT_SIZE;
                elementSize.Width = BUTTON_DEFAULT_WIDTH;
                elementSize.Height = ELEMENT_DEFAULT_HEIGHT;
                IVisualElem button = CreateButtonVisualElement(Strings.ZmHome, stPanHome, elementSize, childPosition, editor);
                if (button != null)
                {
                    listOfElements.Add(button);
                    button.InstanceName = string.Format("{0}_Pan4", selectedElement.InstanceName);
                }

                foreach (IVisualElem elem2 in listOfElements)
                {
                    IVisualElem13 childElement = elem2 as IVisualElem13;
                    if (childElement != null)
                    {
                        childElement.Id = editor.UniqueId;
                        childElement.NestedElementParent = group;
                    }
                }
                group.NestedElements = listOfElements.ToArray();
            }
        }

        #endregion
        #endregion
    }
} //namespace PELTELOR.ElreVia.VisualEditor.Wizards.XYChart
