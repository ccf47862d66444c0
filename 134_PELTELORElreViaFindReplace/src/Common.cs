/*
 * Holds helpers shared by the find and replace controls. It recognises two standard command GUIDs
 * and sends them to whichever of the two control types receives them. It also handles delete-key
 * editing inside a combo box and keeps the single project-wide search filter.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.FindReplace
{
    internal static class Common
    { 
        public const string CmdSwitch_Project = "Project";

        #region STANDARD_COMMANDS
        internal static readonly Guid COMMAND_SELECT_ALL   = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
        internal static readonly Guid COMMAND_DELETE       = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        /// <summary>
        /// Returns true only for select-all and delete, the two commands that
        /// ExecuteStandardCommand can route.
        /// </summary>
        internal static bool CanExecuteStandardCommand(Guid command)
        {
			return 
				command == COMMAND_SELECT_ALL || 
				command == COMMAND_DELETE;
        }

        /// <summary>
        /// Tries FindControl first and then ReplaceControl; for any other control or any other
        /// command, the call does nothing.
        /// </summary>
        internal static void ExecuteStandardCommand(Guid command, Control control)
        {
            if (command == COMMAND_SELECT_ALL)
            {
                FindControl find = control as FindControl;
                if (find != null)
                {
                    find.HandleSelectAll();
                    return;
                }

                ReplaceControl replace = control as ReplaceControl;
                if (replace != null)
                {
                    replace.HandleSelectAll();
                    return;
                }
            }

            else if (command == COMMAND_DELETE)
            {
                FindControl find = control as FindControl;
                if (find != null)
                {
                    find.HandleDelete();
                    return;
                }

                ReplaceControl replacecmd = control as ReplaceControl;
                if (replacecmd != null)
                {
                    replacecmd.HandleDelete();
                    return;
                }
            }
        }

        #endregion

        #region Filters

        /// <summary>
        /// A single shared instance, created with the class and reused by every caller.
        /// </summary>
        public static readonly ISearchFilter Filter_Project   = new EntireProjectSearchFilter();

        #endregion

        #region Common

        /// <summary>
        /// Mimics the Delete key. With text selected, it clears the selection. Otherwise it removes
        /// the one character to the right of the caret: "abc" with the caret at 1 becomes "ac", and
        /// the caret stays at 1. With the caret at the end of the text, nothing changes. Any
        /// exception is caught and ignored.
        /// </summary>
        internal static void HandleDeleteForComboBox(ComboBox comboBox)
        {
            try
            {
                if (comboBox.SelectionLength > 0)
                    comboBox.SelectedText = "";
                else if (comboBox.SelectionStart < comboBox.Text.Length)
                {
                    int selectionStart = comboBox.SelectionStart;
                    comboBox.Text = comboBox.Text.Remove(comboBox.SelectionStart, 1);
                    // Assigning Text can reset the caret, so the saved position is put back.
                    comboBox.SelectionStart = selectionStart;
                }
            }
            catch { }

        }

        #endregion
    }
}
