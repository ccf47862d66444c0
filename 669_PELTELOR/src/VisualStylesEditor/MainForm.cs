/*
 * Main editor window for a single style document. The caption shows the current style's file name
 * with modified and read-only markers. At startup the command line either opens one file or runs
 * the first option that maps to a command. Errors and prompts go through the engine's message
 * service. Closing the window depends on the file command helper closing the current style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.VisualStylesEditor.Commands;
using PELTELOR.VisualStylesEditor.Properties;

namespace PELTELOR.VisualStylesEditor
{
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_editor_style.htm")]
    public class MainForm
        : MainFormBase
    {
        public MainForm()
        {
            // The application icon comes from a resource bitmap that is converted to a native icon
            // handle.
            var hIcon = Resources.VisualizationStyles.GetHicon();
            Icon = Icon.FromHandle(hIcon);
        }

        public static string AppNameStatic
        {
            get { return Resources.VisualStylesEditor; }
        }

        public override string AppName
        {
            get { return AppNameStatic; }
        }

        public override void UpdateCaption()
        {
            StyleControlAndModel controlAndModel = ControlAndModel as StyleControlAndModel;
            if (controlAndModel != null)
            {
                // Only the file name appears in the caption, not its folder.
                string nonPathPart = Path.GetFileName(controlAndModel.Path);

                string readonlyStatus = controlAndModel.Readonly ?
                                            string.Format(" [{0}]", Resources.ReadOnly) :
                                            string.Empty;

                // When the style is modified, the read-only marker is left out. The result looks
                // like "Blue.visustyle.xml* - " followed by the application name.
                if (controlAndModel.Modified)
                {
                    Text = string.Format("{0}* - {1}", nonPathPart, AppName);
                }
                else
                {
                    Text = string.Format("{0}{1} - {2}", nonPathPart, readonlyStatus, AppName);
                }
            }
            else
            {
                base.UpdateCaption();
            }
        }

        protected override void EvaluateCommandLine()
        {
            try
            {
                CommandLine commandLine = new CommandLine();
                // Exactly one subject is treated as a file to open. With zero or several subjects,
                // the options are checked instead.
                if (commandLine.Subjects.Length == 1)
                {
                    // File specified => open file
                    FileCommandHelper.OpenFile(this, commandLine.Subjects[0], false);
                }
                else
                {
                    foreach (string option in commandLine.Options)
                    {
                        // Options are checked in command-line order, and only the first one that
                        // maps to a command is executed; the break stops the loop there. If that
                        // command is not an ICommandWithArgs, the cast throws and the catch below
                        // reports it.
                        ICommandBatchCallable command = FindCommandByOption(option);
                        if (command != null)
                        {
                            ((ICommandWithArgs)command).Execute(this, commandLine.GetOptionValue(option));
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during startup handling is shown as an error dialog instead of
                // propagating out of form startup.
                SystemInstances.Engine.MessageService.Error(ex.Message);
            }
        }

        protected override IEnumerable<ICommandBase> GetAdditionalCommands()
        {
            // No additional commands => return empty collection
            return new List<ICommandBase>();
        }

        protected override bool HandleF1()
        {
            bool result = false;
            try
            {
                // The finally block restores the normal cursor even if the help lookup throws.
                Cursor = Cursors.WaitCursor;
                result = VisualToolsUtilities.ContextSensitiveOnlineHelp();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            return result;
        }

        protected override void Error(string message)
        {
            SystemInstances.Engine.MessageService.Error(message);
        }

        protected override bool AllowFormClosing()
        {
            // The helper's result is returned as the decision on whether closing may go ahead.
            return FileCommandHelper.CloseCurrentStyle(this);
        }
    }
}
