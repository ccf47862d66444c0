/*
 * Provides the visual editor's commands for grouping and ungrouping elements, toggling keyboard
 * usage, resetting and moving tab order, removing properties the target visu light does not
 * support, and opening a visualization that a frame references. Each command answers its Enabled
 * and IsVisible queries by reading the open editor and its element selection through
 * VisualCommandHelper or the engine frame. ExecuteBatch then acts on an editor found by a similar
 * lookup. All the batch keyword pairs start with "visual", and all the commands report
 * VisualEditorCommandCategory.Guid as their category. Only the tab-order move and the
 * referenced-visu navigation pass data from CreateBatchArguments into ExecuteBatch: a dialog
 * result in the first case and a chosen list index in the second.
 */
namespace PELTELOR.ElreVia.VisualEditor
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.TextDocument;
    using PELTELOR.ElreVia.Core.UndoManager;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.VisualEditor.VisualElemList;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;

    #endregion


    #region Group/UngroupCommand

    /// <summary>
    /// Groups the selected elements. Enabled and ExecuteBatch both use
    /// CurrentOpenVisualEditorWithinCompoundElementList, so the enabled state and the executed
    /// action refer to the same editor.
    /// </summary>
    [TypeGuid("{42BEA518-F57D-4e91-9D13-60E3F161CD70}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_group.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/Group.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Group.htm")]
    public class GroupVisualElementsCommand : IStandardCommand
    {
        #region IStandardCommand Members

        /// <summary>
        /// Grouping needs no parameters, and ExecuteBatch never reads its arguments array.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        public string Name
        {
            get {
                return Strings.GroupVisualElements_Name;
            }
        }


        public string Description
        {
            get {
                return Strings.GroupVisualElements_Description;
            }
        }


        public string ToolTipText
        {
            get {
                return Name;
            }
        }


        public Icon SmallIcon
        {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.GroupElementsSmall.ico");
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        public bool Enabled
        {
            get {
                VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                // SelectionCount > 1 requires at least two selected elements; with zero or one the
                // command stays disabled.
                if (editor != null && editor.SelectionCount > 1)
                {
                    // A count above one is not enough: the editor's HasSameNestedElementParent
                    // check must also return true for the command to become enabled.
                    if (editor.HasSameNestedElementParent())
                        return true;
                }
                return false;
            }
        }


        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        /// <summary>
        /// Keyword pair that addresses this command from batch input.
        /// </summary>
        static readonly string[] _batchCommand = new string[] { "visual", "groupelements" };


        public void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // The null check lets the command do nothing when no visual editor is open inside a
            // compound element list.
            if (editor != null)
            {
                editor.GroupSelectedElements();
            }
        }


        #endregion
    }


    /// <summary>
    /// Dissolves selected groups. Enabled reads the selection through SelectionHelper, while
    /// ExecuteBatch calls the editor's UngroupSelectedGroups.
    /// </summary>
    [TypeGuid("{CDB9D5F2-91F6-4e67-B031-A27F5D6ABC7E}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_ungroup.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/ungroup.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/ungroup.htm")]
    public class UngroupVisualElementsCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        public string Name
        {
            get {
                return Strings.UngroupVisualElements_Name;
            }
        }


        public string Description
        {
            get {
                return Strings.UngroupVisualElements_Description;
            }
        }


        public string ToolTipText
        {
            get {
                return Name;
            }
        }


        public Icon SmallIcon
        {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.UngroupElementsSmall.ico");
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        public bool Enabled
        {
            get {
                IVisualElem[] selected = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
                // A null or empty selection disables ungrouping at once, before the loop runs.
                if (selected == null || selected.Length == 0)
                    return false;
                // One group element anywhere in the selection is enough; for example, three
                // selected elements of which only the second is a group enable the command.
                foreach (IVisualElem elem in selected)
                {
                    if (Utilities.IsGroupElement(elem, true))
                        return true;
                }
                return false;
            }
        }


        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "ungroupelements" };


        public void ExecuteBatch(string[] arguments)
        {
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Without an editor within the compound element list, the batch call ends here and
            // nothing is changed.
            if (editor != null)
            {
                editor.UngroupSelectedGroups();
            }
        }


        #endregion
    }


    #endregion

    /// <summary>
    /// Toggle command whose check mark mirrors the KeyboardUsageActive flag of the visual editor
    /// inside the active compound editor.
    /// </summary>
    [TypeGuid("{E4C98A2E-D47A-4e78-9FC5-3E63ABFAC7FF}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_activate_keyboard_usage.htm")]
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/activate_keyboard_usage.htm")]
    [AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/activate_keyboard_usage.htm")]
    public class ActivateKeyboardUsageCommand : IToggleCommand
    {
        #region IToggleCommand Members

        /// <summary>
        /// Not drawn as a radio item, so the check mark toggles on its own, independent of other
        /// commands.
        /// </summary>
        public bool RadioCheck
        {
            get {
                return false;
            }
        }

        public bool Checked
        {
            get {
                // When no suitable editor exists, the command shows as unchecked rather than
                // reading a flag.
                return EditorIf != null && EditorIf.KeyboardUsageActive;
            }
        }

        #endregion


        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        public string Name
        {
            get {
                return Strings.ActivateKeyboardUsageCommand_Name;
            }
        }


        public string Description
        {
            get {
                return Strings.ActivateKeyboardUsageCommand_Description;
            }
        }


        public string ToolTipText
        {
            get {
                return Strings.ActivateKeyboardUsageCommand_Tooltip;
            }
        }


        public Icon SmallIcon
        {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.KeyboardUsageSmall.ico");
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        public bool Enabled
        {
            get {
                // Enabled depends only on a compound visual editor being active; ExecuteBatch
                // still guards against EditorIf being null.
                return VisualCommandHelper.CompoundVisualEditorActive;
            }
        }


        public bool IsVisible(bool bContextMenu)
        {
            // The !bContextMenu test makes the command invisible in any context menu; elsewhere
            // the shared visibility rule applies.
            return !bContextMenu && VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "activatekeyboardusage" };


        public void ExecuteBatch(string[] arguments)
        {
            // Flips the flag: false becomes true and true becomes false. Running the command twice
            // restores the state, and its arguments are ignored.
            if (EditorIf != null)
                EditorIf.KeyboardUsageActive = !EditorIf.KeyboardUsageActive;
        }


        /// <summary>
        /// Returns null in three cases: no compound editor is active, that editor has no inner
        /// editor, or the inner editor is not a VisualEditor (the as cast then yields null).
        /// </summary>
        VisualEditor EditorIf
        {
            get {
                if ((VisualCommandHelper.CurrentOpenCompoundVisualEditorActive != null) && (VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.VisualEditor != null))
                    return VisualCommandHelper.CurrentOpenCompoundVisualEditorActive.VisualEditor as VisualEditor;
                return null;
            }
        }

        #endregion
    }


    #region TabOrderCommands

    /// <summary>
    /// Resets the tab order of the selected elements to the default. It is offered only in the
    /// context menu of the focused element list.
    /// </summary>
    [TypeGuid("{DD306B9B-15C6-4F44-8B86-57063C94EC04}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_reset_to_default_tab_order.htm")]
    public class TabOrderResetToDefault : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }


        public string Description
        {
            get {
                return Strings.TabOrderResetToDefault_Description;
            }
        }


        public string Name
        {
            get {
                return Strings.TabOrderResetToDefault_Name;
            }
        }


        /// <summary>
        /// Always enabled. IsVisible alone limits where the command appears.
        /// </summary>
        public bool Enabled
        {
            get {
                return true;
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        /// <summary>
        /// No icon, and LargeIcon returns the same null.
        /// </summary>
        public Icon SmallIcon
        {
            get {
                return null;
            }
        }


        public string ToolTipText
        {
            get {
                return Description;
            }
        }


        public void ExecuteBatch(string[] arguments)
        {
            // A null arguments array is rejected explicitly, even though the reset reads no
            // arguments.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            IVisualElem[] selectedElements = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // Without an editor or with an empty selection, the command returns and changes
            // nothing.
            if (editor == null || !selectedElements.Any())
            {
                return;
            }
            // The property view is refreshed after the reset so that it shows the new tab values.
            editor.TabOrderManager.SetElementsToDefault(selectedElements);
            editor.UpdatePropertyView();
            
        }


        public bool IsVisible(bool bContextMenu)
        {
            // Hidden outside context menus. Inside one, it is visible only while the element list
            // editor of the active compound editor has keyboard focus.
            if (!bContextMenu)
            {
                return false;
            }
            var editorOfElements = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive;
            return editorOfElements != null && editorOfElements.ElementListEditor.ContainsFocus;
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "resettaborder" };

        #endregion


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        /// <summary>
        /// Reads this class's own TypeGuid attribute by reflection; index 0 exists because the
        /// class carries exactly that attribute.
        /// </summary>
        public static Guid TypeGuid
        {
            get {
                object[] objArray = typeof(TabOrderResetToDefault).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return ((TypeGuidAttribute)objArray[0]).Guid;
            }
        }
    }


    /// <summary>
    /// Moves the selected elements to a tab position that the user enters. CreateBatchArguments
    /// collects the number, and ExecuteBatch applies it.
    /// </summary>
    [TypeGuid("{83F433CF-0E9D-4AA5-84CB-28FD5885C5B9}")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_move_to_tab_order.htm")]
    public class TabOrderMoveToTabOrder : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            // Shows a modal dialog owned by the element list editor. OK yields one argument
            // holding UserInput as text, and any other result yields an empty array, which
            // ExecuteBatch treats as no change.
            VisualElemListEditor parentVisualElemListEditor = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive?.ElementListEditor;
            // The assertion only fires in debug builds; in release builds the dialog is shown with
            // whatever owner was found.
            Debug.Assert(parentVisualElemListEditor != null, "parent != null");
            TabOrderMoveToDialog dlg = new TabOrderMoveToDialog();
            if (dlg.ShowDialog(parentVisualElemListEditor) == DialogResult.OK)
            {
                return new string[] { dlg.UserInput.ToString() };
            }
            return new string[] { };
        }


        public string Description
        {
            get {
                return Strings.TabOrderMoveToPosition_Description;
            }
        }


        public string Name
        {
            get {
                return Strings.TabOrderMoveToPosition_Name;
            }
        }


        public bool Enabled
        {
            get {
                VisualEditor selectedEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
                if (selectedEditor != null)
                {
                    IVisualElem[] selectedElements = selectedEditor.CurrentVisualElemList.SelectedElements;
                    bool noElementWithinGroup;
                    // Enabled only when HasSameNestedElementParent returns true for the current
                    // list's selected elements.
                    if (selectedEditor.HasSameNestedElementParent(selectedElements, out noElementWithinGroup))
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        public Icon SmallIcon
        {
            get {
                return null;
            }
        }


        public string ToolTipText
        {
            get {
                return Description;
            }
        }


        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // An empty array, such as after a cancelled dialog, or an argument of "-1" ends the
            // command without changes.
            if (!arguments.Any() || arguments.First() == "-1")
            {
                return;
            }
            IVisualElem22[] elements = VisualCommandHelper.SelectionHelper.SelectedElementsIf.Cast<IVisualElem22>().ToArray();
            // The elements are put into their current tab order first, so MoveToTabOrder receives
            // them in that sequence.
            elements = SortElementsByTabOrder(elements);
            VisualEditor editor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            if (editor == null || !elements.Any())
            {
                return;
            }
            // The argument text is parsed with Int32.Parse, so for example "3" passes 3 to
            // MoveToTabOrder; non-numeric text throws a FormatException here.
            editor.TabOrderManager.GetTabOrder(elements).MoveToTabOrder(elements, Int32.Parse(arguments.First()));
            // The property view is refreshed so that it shows the moved tab positions.
            editor.UpdatePropertyView();

        }


        /// <summary>
        /// Sorts elements by their existing tab index. For ids 5, 7 and 9 with tab indices 2, none
        /// and 0, the sort keys become 0, 2 and 32767, giving ids 9, 5, 7. The elements are then
        /// ordered by their position in that id list.
        /// </summary>
        private IVisualElem22[] SortElementsByTabOrder(IVisualElem22[] elements)
        {
        
            // An empty array is returned as is, so GetTabOrder is never called without elements.
            if (!elements.Any())
                return elements;
            // Only elements whose Selected flag is set go into the index list. Item1 is later
            // matched against element Id, and Item2 holds the tab index, which may be null.
            List<Tuple<int, int?>> tabOrderIndexList = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList.TabOrderManager.GetTabOrder(elements).
               GetExistingIdIndexList(elements.Where(e => e.Selected).ToArray(), true);
            // A missing tab index becomes 32767, which places such elements after all elements
            // with a lower index.
            List<int> indicesOrderedByTabIndex = tabOrderIndexList.OrderBy(s => s.Item2 ?? 32767).Select(s => s.Item1).ToList();
            // An element whose Id is not in the list gets IndexOf -1 and sorts first; OrderBy is
            // stable, so elements with equal keys keep their input order.
            elements = elements.OrderBy(e => indicesOrderedByTabIndex.IndexOf(e.Id)).ToArray();
            return elements;
        }


        public bool IsVisible(bool bContextMenu)
        {
            // Same visibility rule as the reset command: context menu only, and only while the
            // element list editor has focus.
            if (!bContextMenu)
            {
                return false;
            }

            var editorOfElements = VisualCommandHelper.CurrentOpenCompoundVisualEditorActive;
            return editorOfElements != null && editorOfElements.ElementListEditor.ContainsFocus;
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "movetotaborder" };

        #endregion


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        /// <summary>
        /// Reflection lookup of this class's TypeGuid attribute; the attribute on the class
        /// guarantees that element 0 exists.
        /// </summary>
        public static Guid TypeGuid
        {
            get {
                object[] objArray = typeof(TabOrderMoveToTabOrder).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                return ((TypeGuidAttribute)objArray[0]).Guid;
            }
        }
    }


    #endregion


    #region RemoveNotSupportedTargetVisuLightPropertiesCommand

    /// <summary>
    /// Removes properties that the target visu light does not support from the edited
    /// visualization. The command is shown and enabled only when the target visu light check
    /// succeeds for that object.
    /// </summary>
    [TypeGuid("{9B42B33D-28DC-4634-B160-ED979D93AD43}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_development_system_introduction.htm")]
    public class RemoveNotSupportedTargetVisuLightPropertiesCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public void AddedToUI()
        {
        }


        public void RemovedFromUI()
        {
        }


        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        public string Name
        {
            get {
                return Strings.RemoveNotSupportedTargetVisuLightProperties_Name;
            }
        }


        public string Description
        {
            get {
                return Strings.RemoveNotSupportedTargetVisuLightProperties_Description;
            }
        }


        public string ToolTipText
        {
            get {
                return Name;
            }
        }


        public Icon SmallIcon
        {
            get {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.Delete.ico");
            }
        }


        public Icon LargeIcon
        {
            get {
                return SmallIcon;
            }
        }


        public bool Enabled
        {
            get {
                // Enabled first applies the non-context-menu visibility rule, so a hidden command
                // is never enabled.
                if (!VisualCommandHelper.IsVisualEditorCommandVisible(false))
                    return false;
                VisualEditor editor = EditorIf;
                if (editor != null)
                {
                    // A new target visu light helper is created and initialized on each query,
                    // here with the project handle and object guid of the editor's
                    // CurrentVisualMetaObject.
                    ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
                    targetVisuLight.Initialize(editor.CurrentVisualMetaObject.ProjectHandle, editor.CurrentVisualMetaObject.ObjectGuid);
                    if (targetVisuLight.IsTargetVisuLight())
                        return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Takes the front editor view either directly as a VisualEditor or, when it is a
        /// CompoundVisualEditor, through its inner editor; any other view yields null.
        /// </summary>
        VisualEditor EditorIf
        {
            get {
                VisualEditor ed = null;
                if (APEnvironment.Engine.Frame.EditorViewInFront is VisualEditor)
                    ed = APEnvironment.Engine.Frame.EditorViewInFront as VisualEditor;
                if (APEnvironment.Engine.Frame.EditorViewInFront is CompoundVisualEditor)
                    ed = (APEnvironment.Engine.Frame.EditorViewInFront as CompoundVisualEditor).VisualEditor as VisualEditor;
                return ed;
            }
        }


        public bool IsVisible(bool bContextMenu)
        {
            if (!VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu))
                return false;
            VisualEditor editor = EditorIf;
            if (editor != null)
            {
                // The same check as in Enabled, but initialized with the editor's own
                // ProjectHandle and ObjectGuid.
                ITargetVisuLight targetVisuLight = APEnvironment.CreateTargetVisuLight();
                targetVisuLight.Initialize(editor.ProjectHandle, editor.ObjectGuid);
                if (targetVisuLight.IsTargetVisuLight())
                    return true;
            }
            return false;
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "removenotsupportedtargetvisulightproperties" };


        public void ExecuteBatch(string[] arguments)
        {
            // Only the null check is made here; the target visu light test is done by Enabled and
            // IsVisible.
            VisualEditor editor = EditorIf;
            if (editor != null)
                editor.RemoveNotSupportedTargetVisuLightProperties();
        }


        #endregion
    }

    #endregion


    #region GoToReferencedVisuCommand

    /// <summary>
    /// List command for frame elements. Subcommands lists the visualizations contained in the
    /// selected frame, and the chosen index becomes the batch argument. ExecuteBatch looks up that
    /// name, searches for the visualization and opens its editor.
    /// </summary>
    [TypeGuid("{FD8C7961-B799-47F5-84AE-23B396BA8B97}")]
    public class GoToReferencedVisuCommand : IListCommand
    {
        public Guid Category
        {
            get {
                return VisualEditorCommandCategory.Guid;
            }
        }


        public string Name
        {
            get {
                return Strings.GoToReferencedVisu_Name;
            }
        }


        public string Description
        {
            get {
                return Strings.GoToReferencedVisu_Desc;
            }
        }

        public string ToolTipText
        {
            get {
                return Description;
            }
        }

        public Icon SmallIcon
        {
            get {
                return null;
            }
        }


        public Icon LargeIcon
        {
            get {
                return null;
            }
        }


        public bool Enabled
        {
            get {
                // Enabled reuses the context-menu visibility test, so the command is enabled
                // exactly when a single frame is selected in the resolved selection.
                return IsVisible(true);
            }
        }


        public string[] BatchCommand
        {
            get {
                return _batchCommand;
            }
        }

        static readonly string[] _batchCommand = new string[] { "visual", "gotoreferencedvisu" };


        public string[] Subcommands
        {
            get {
                IVisualElem[] selectedElems = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
                // Entries appear only when exactly one selected element is a frame; for no
                // selection, several elements or a non-frame element, the list is empty.
                if (selectedElems != null && selectedElems.Length == 1 && selectedElems[0].IsFrame)
                    return selectedElems[0].FrameInformation.ContainedVisualizations;
                else
                    return new string[0];
            }
        }


        public void AddedToUI()
        {
        }


        public string[] CreateBatchArguments(int nIndex)
        {
            // The chosen subcommand index is passed as decimal text and parsed back with int.Parse
            // in ExecuteBatch.
            return new string[] { nIndex.ToString() };
        }


        public void ExecuteBatch(string[] arguments)
        {
            IVisualElem[] selectedElems = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
            // When SelectionHelper gives no selection, the selection of the visual object in the
            // front compound editor is used instead.
            if (selectedElems == null)
            {
                VisualEditor editor = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront?.VisualEditor as VisualEditor;
                if (editor != null && editor.CurrentVisualObject != null)
                {
                    selectedElems = editor.CurrentVisualObject.VisualElemList.SelectedElements;
                }
            }
            Debug.Assert(selectedElems != null && selectedElems[0].IsFrame, "Selected element is not a frame");
            Guard.NotNull(selectedElems, "selectedElems");
            // The index picks a name from the frame's ContainedVisualizations; with the list
            // ["VisuA", "VisuB"], "1" selects "VisuB", and an index past the end throws
            // IndexOutOfRangeException.
            int frameIndex = int.Parse(arguments[0]);
            string visuName = selectedElems[0].FrameInformation.ContainedVisualizations[frameIndex];
            // The object read from the front editor supplies the project handle and parent
            // application that bound the search.
            IMetaObject visuClassMo = APEnvironment.Engine.Frame.EditorViewInFront.Editor.GetObjectToRead();
            // An empty name or a missing object ends the command silently, without an error
            // message.
            if (!String.IsNullOrEmpty(visuName) && visuClassMo != null)
            {
                int projectHandle;
                Guid parentGuid;
                // On success, FindVisualization returns the project handle and guid of the match,
                // which are used to fetch its stub; on failure, an error naming the visualization
                // is shown.
                if (((IVisualObjectSearchAlgorithms2)APEnvironment.CreateVisualizationAlgorithmHelper()).FindVisualization(
                    visuName, visuClassMo.ProjectHandle, Utilities.GetParentApp(visuClassMo), out projectHandle, out parentGuid))
                {
                    var mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentGuid);
                    // A null stub is skipped, so no editor is opened for it.
                    if (mo != null)
                        OpenEditorOfVisu(mo);
                }
                else
                    APEnvironment.MessageService.Error( String.Format(Strings.Err_ReferencedVisuNotFound, visuName), "VisualEditor_ReferencedVisuNotFound_Error");
            }
        }

        void OpenEditorOfVisu(IMetaObjectStub mosVisu)
        {
            // Opens the editor view for the stub, passing Guid.Empty and the object's name.
            APEnvironment.Engine.Frame.OpenEditorView(mosVisu, Guid.Empty, mosVisu.Name);
        }


        #region ICommand Members

        /// <summary>
        /// When the command is visible by the shared rule and a compound editor is active, the
        /// helper's selection is used. Otherwise the selection of the front compound editor's
        /// visual object is used, and it may stay null.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            IVisualElem[] selectedElems = null;
            if (VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu)
                && VisualCommandHelper.CompoundVisualEditorActive)
            { 
                selectedElems = VisualCommandHelper.SelectionHelper.SelectedElementsIf;
            }
            else
            {
                VisualEditor editor = VisualCommandHelper.CurrentlyOpenCompoundVisualEditorInFront?.VisualEditor as VisualEditor;
                if (editor != null)
                {
                    if (editor.CurrentVisualObject != null)
                    {
                        selectedElems = editor.CurrentVisualObject.VisualElemList.SelectedElements;
                    }
                }
            }
            // Visible only for a selection of exactly one element that is a frame.
            return selectedElems != null && selectedElems.Length == 1 && selectedElems[0].IsFrame;
        }

        public void RemovedFromUI()
        {
        }

        #endregion
    }
    #endregion
}
