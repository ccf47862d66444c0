/*
 * Offers an always-enabled open-dialog filter for .projectarchive files. Open passes the chosen
 * path, as a one-element argument array, to the command identified by GUID_EXTRACTARCHIVECOMMAND.
 * It does nothing when the engine's command manager does not implement ICommandManager2.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FileCommands;

namespace PELTELOR.ElreVia.ProjectArchive
{
    [TypeGuidAttribute("{CEB8A8E0-A210-42BE-9CDA-2F17D19BF5F9}")]
    public class AdditionalFileOpenDialogFilter : IAdditionalFileOpenDialogFilter
    {
        public Boolean Enabled
        {
            get { return true; }
        }

        public String FileFilter
        {
            // Description and pattern are joined by a pipe, the form file dialog filters expect.
            get { return Properties.Resources.ProjectArchiveFileFilter + "|*.projectarchive"; }
        }

        public void Open(String fileName)
        {
            if (APEnvironment.Engine.CommandManager is ICommandManager2)
            {
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(AdditionalFileOpenDialogFilter.GUID_EXTRACTARCHIVECOMMAND, new String[] { fileName });
            }
        }

        private static readonly Guid GUID_EXTRACTARCHIVECOMMAND = new Guid("{82CFEC92-88B8-4c43-803D-839D2905E589}");
    }
}
