/*
 * Implements the editor command that, when an alarm banner is selected in an open visual editor,
 * shows a dialog for the banner's previous/next switching variables and its multiple-alarms-active
 * variable, then applies the result. ExecuteBatch reads the current variable paths from the banner
 * and passes them to the dialog. On OK it queues an interface change and member changes as undo
 * actions inside one compound undo action, and creates two toggling elements to the right of the
 * banner, labelled by GetElementText. The object obtained for modification is handed back in the
 * outer finally, together with a flag telling whether the work got far enough to count as
 * successful.
 */
using System.Drawing;
using System.Collections.Generic;

using Forms = System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
    #region Class AlarmBannerWizardCommand

    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_insert_elements_for_scrolling_alarms.htm")]
    [TypeGuid("{C4AD8F39-D56B-401C-A801-6AF1B2293254}")]
    public class AlarmBannerWizardCommand : AbstractWizardCommand, IStandardCommand
    {
        /// <summary>
        /// Member paths on the banner element. The same constant is used to read the current
        /// variable before the dialog and to write the chosen one afterwards, so both directions
        /// stay in step.
        /// </summary>
        private const string ALARMBANNER_SWITCH_NEXT_VARIABLE = "m_SwitchConfiguration.pVarSwitchNext..pVariable";
        private const string ALARMBANNER_SWITCH_PREV_VARIABLE = "m_SwitchConfiguration.pVarSwitchPrev..pVariable";
        private const string ALARMBANNER_MULTIPLE_ALARMS_ACTIVE_VARIABLE = "m_SwitchConfiguration.pVarMultipleAlarmsActive..pVariable";

        #region ICommand Members

        #region Properties
        /// <summary>
        /// Gets the help text of the command.
        /// </summary>
        public string ToolTipText
        {
            // The tooltip, and through it Description, is the same localized text that Name
            // returns.
            get { return Name; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Determines whether this instance is visible.
        /// </summary>
        /// <param name="bContextMenu">If set to <c>true</c> this method is called to determine the visibility of a context menu entry.
        /// If set to <c>false</c> this method is called to determine the visibility of a menu, toolbar or shortcut entry.</param>
        /// <returns>
        /// 	<c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The command is shown only when an editor is open and has a selected alarm banner.
            // bContextMenu does not change the answer, so menus, toolbars and context menus behave
            // alike.
            VisualEditor visuEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (null == visuEditor)
            {
                return false;
            }

            IVisualElem8 aBanner = visuEditor.CurrentlySelectedAlarmBanner;
            if (null == aBanner)
            {
                return false;
            }

            return true;
        }
        #endregion
        #endregion

        #region IStandardCommand Members

        #region Properties
        /// <summary>
        /// Gets the large image.
        /// </summary>
        public Icon LargeIcon
        {
            // Reuses the small icon, so both sizes come from the same resource.
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        public string Description
        {
            get { return this.ToolTipText; }
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.AlarmBannerWizard_Name; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Executes the batch command.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            // Same precondition as IsVisible; without an open editor the batch call does nothing
            // and the finally blocks below are never entered.
            VisualEditor visuEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (null == visuEditor)
            {
                return;
            }
            visuEditor.Save(true);
            IMetaObject moVisu = null;
            bool bSetMetaObjectSucceeded = false;

            try
            {
                // Obtained inside the try so that the outer finally can return it through
                // SetObject on every path, including cancel and exceptions.
                moVisu = visuEditor.GetObjectToModify();
                IVisualElem8 aBanner = visuEditor.CurrentlySelectedAlarmBanner;
                if (visuEditor != null && aBanner != null)
                {
                    // Stays null unless an interface object exists and a multiple-alarms variable
                    // was chosen; the same value is then passed to both new elements.
                    string stMultipleAlarmsActive = null;

                    string stSwitchNextVariable = GetVisualElemMemberStringValue(
                        aBanner, ALARMBANNER_SWITCH_NEXT_VARIABLE);
                    string stSwitchPrevVariable = GetVisualElemMemberStringValue(
                        aBanner, ALARMBANNER_SWITCH_PREV_VARIABLE);
                    string stMultipleAlarmsActiveVariable = GetVisualElemMemberStringValue(
                        aBanner, ALARMBANNER_MULTIPLE_ALARMS_ACTIVE_VARIABLE);
                    // The dialog starts from the banner's current values; its controller
                    // substitutes defaults for empty ones.
                    AlarmBannerWizardView dlg = new AlarmBannerWizardView(
                        stSwitchNextVariable, stSwitchPrevVariable, stMultipleAlarmsActiveVariable);

                    Forms.DialogResult dlgResult = dlg.ShowDialog(visuEditor);

                    // All results are copied out before Dispose so they stay usable whatever the
                    // dialog result; on cancel they are simply not used.
                    string stVisuElementTypeName = dlg.VisuElementTypeName;
                    stSwitchNextVariable = dlg.SwitchNextVariable;
                    stSwitchPrevVariable = dlg.SwitchPrevVariable;
                    stMultipleAlarmsActiveVariable = dlg.MultipleAlarmsActiveVariable;

                    dlg.Dispose();

                    if (Forms.DialogResult.OK == dlgResult)
                    {
                        IUndoManager undoMgr = visuEditor.UndoManager;
                        try
                        {
                            if (null != undoMgr)
                            {
                                // Matched by EndCompoundAction in the inner finally, so the
                                // compound action is closed even if a later step throws.
                                undoMgr.BeginCompoundAction("AlarmBannerWizard");
                            }

                            // The collected actions are applied together by PerformUndoActions at
                            // the end, after both new elements have been created.
                            List<IUndoableAction> undoActions = new List<IUndoableAction>();

                            if (null != moVisu)
                            {
                                IVisualObject vo = (IVisualObject)moVisu.Object;
                                VisualInterfaceModifier vim = new VisualInterfaceModifier(
                                    vo, stSwitchNextVariable, stSwitchPrevVariable, stMultipleAlarmsActiveVariable);
                                if (!string.IsNullOrEmpty(stMultipleAlarmsActiveVariable))
                                {
                                    // Builds a negated expression, so xMultipleAlarmsActive
                                    // becomes "NOT xMultipleAlarmsActive".
                                    stMultipleAlarmsActive = string.Format("NOT {0}", stMultipleAlarmsActiveVariable);
                                }

                                // The action carries the interface text as it was and the text
                                // produced by the modifier, which adds declarations for the chosen
                                // variables.
                                undoActions.Add(new VisualInterfaceModificationAction(
                                    visuEditor, vo.Interface.Text, vim.Interface));
                            }

                            // The banner is addressed by its element id when its three member
                            // paths are set to the dialog's values.
                            int iElementId = visuEditor.FindElementId(aBanner);
                            AddActionIfNeeded(visuEditor, undoActions, iElementId,
                                ALARMBANNER_SWITCH_NEXT_VARIABLE, stSwitchNextVariable);
                            AddActionIfNeeded(visuEditor, undoActions, iElementId,
                                ALARMBANNER_SWITCH_PREV_VARIABLE, stSwitchPrevVariable);
                            AddActionIfNeeded(visuEditor, undoActions, iElementId,
                                ALARMBANNER_MULTIPLE_ALARMS_ACTIVE_VARIABLE, stMultipleAlarmsActiveVariable);

                            //Arrange the new elements just behind the banner.
                            short siX = GetVisualElemMemberShortValue(aBanner, "m_StaticPosition.iX");
                            short siY = GetVisualElemMemberShortValue(aBanner, "m_StaticPosition.iY");
                            short siHeight = GetVisualElemMemberShortValue(aBanner, "m_StaticPosition.iHeight");
                            short siWidth = GetVisualElemMemberShortValue(aBanner, "m_StaticPosition.iWidth");
                            // Starts the first new element at the banner's right edge. With X 100
                            // and width 200 it is placed at X 300, at the banner's Y and with its
                            // height.
                            siX += siWidth;

                            // Each call returns the X used for the next element, so the "next"
                            // element is placed after the "previous" one; the order of these two
                            // calls fixes their left-to-right order.
                            siX = CreateBoolTogglingVisualElement(
                                stVisuElementTypeName,
                                GetElementText(AlarmBannerAction.SwitchPrevious),
                                stSwitchPrevVariable,
                                new ElementRectangle(
                                    15,
                                    siHeight,
                                    siX,
                                    siY),
                                0,
                                stMultipleAlarmsActive,
                                visuEditor);
                            siX = CreateBoolTogglingVisualElement(
                                stVisuElementTypeName,
                                GetElementText(AlarmBannerAction.SwitchNext),
                                stSwitchNextVariable,
                                new ElementRectangle(
                                    15,
                                    siHeight,
                                    siX,
                                    siY),
                                0,
                                stMultipleAlarmsActive,
                                visuEditor);
                            // Set only after both elements are created, so a failure before this
                            // point leaves the flag false for SetObject and skips the redraw.
                            bSetMetaObjectSucceeded = true;

                            visuEditor.PerformUndoActions(undoActions, true);
                        }
                        finally
                        {
                            if (null != undoMgr)
                            {
                                undoMgr.EndCompoundAction();
                            }
                        }
                    }
                }
            }
            finally
            {
                if (null != moVisu)
                {
                    // Passes the success flag along with the object taken by GetObjectToModify;
                    // this runs on OK, on cancel and on exceptions alike.
                    APEnvironment.ObjectMgr.SetObject(moVisu, bSetMetaObjectSucceeded, null);
                }
                if (bSetMetaObjectSucceeded)
                {
                    visuEditor.UpdateAndInvalidate();
                }
            }
        }

        /// <summary>
        /// Maps the action to the caption of its element: "&lt;" for previous, "&gt;" for next and
        /// "???" for any other value.
        /// </summary>
        private string GetElementText(AlarmBannerAction action)
        {
            string stText = null;

            switch (action)
            {
                case AlarmBannerAction.SwitchNext:
                    stText = ">";
                    break;
                case AlarmBannerAction.SwitchPrevious:
                    stText = "<";
                    break;
                default:
                    stText = "???";
                    break;
            }

            return stText;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the icon of the menu entry.
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                // The icon is fetched from the resource manager on every access rather than kept
                // in a field.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlarmTableWizardSmall.ico");
            }
        }

        /// <summary>
        /// The batch command for this external command
        /// </summary>
        /// <example>new string[] {"visual", "alarmbannerwizard"};</example>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// The two tokens under which the command is invoked in batch mode, as given in the example
        /// above.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alarmbannerwizard" };
        #endregion
        #endregion
    }
    #endregion
}
