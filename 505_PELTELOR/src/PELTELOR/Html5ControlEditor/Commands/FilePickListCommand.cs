/*
 * Recent-files command: lists the pick-list paths as numbered submenu entries and, when one is
 * picked, closes the current control and opens that path.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.Html5ControlEditor.Editor;

namespace PELTELOR.Html5ControlEditor.Commands
{
    [TypeGuid("{F0A8A9DD-F991-4650-AAA6-57E169059DA4}")]
    public class FilePickListCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FilePickListCommand
    {
        #region Protected Overriden Properties

        public override IEnumerable<string> SubCommands
        {
            get
            {
                List<string> list = new List<string>();
                int i = 1;
                foreach (String item in OptionsHelper.Instance.PickListItems)
                {
                    // Entries are numbered from 1 with two spaces before the path, e.g. "2
                    // x.html5control.xml"; Execute strips this prefix again.
                    list.Add(String.Format("{0}  {1}", i++, item));
                }
                return list;
            }
        }

        #endregion

        #region Public Overriden Methods

        /// <summary>
        /// Executes the command independent from a concrete ICommandOwner as the target.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="args">not used, could be null</param>
        public override void Execute(MainFormBase form, Object args)
        {
            string filePath = (string)args;

            // args is expected to be one of the SubCommands strings; Substring keeps everything
            // from the first space and TrimStart drops the leading spaces, so "12  my file.xml"
            // becomes "my file.xml", spaces inside the path intact.
            filePath = filePath.Substring(filePath.IndexOf(' ')).TrimStart();

            if (!FileCommandHelper.CloseCurrentHtml5Control(form as MainForm))
            {
                return; // user canceled => do not open the file
            }

            FileCommandHelper.OpenFile(form, filePath);
        }

        public override Boolean Enabled(MainFormBase form)
        {
            // The command is disabled while the pick list is empty.
            return Fun.Count(OptionsHelper.Instance.PickListItems) > 0;
        }

        #endregion
    }
}
