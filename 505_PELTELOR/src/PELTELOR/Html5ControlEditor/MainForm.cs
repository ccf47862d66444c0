/*
 * Main window of the editor. It sets the window icon and vetoes closing while the current control
 * cannot be closed. It routes F1 to context help and errors to the message service, and reads the
 * command line at start. A path given through an open argument is opened directly; otherwise the
 * first option that maps to a batch command is executed with that option's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using _3S.Html5ControlEditor.Properties;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.Html5ControlEditor.Commands;

namespace PELTELOR.Html5ControlEditor
{
   public class MainForm : MainFormBase
   {
      public MainForm()
      {
         var hIcon = Resources.Html5Controls.GetHicon();
         Icon = System.Drawing.Icon.FromHandle(hIcon);
         CommandControlSpecialHandling = false;
      }

      protected override void OnClosing(CancelEventArgs e)
      {
         base.OnClosing(e);

         // Runs after the base handler; a false result from closing the current control cancels
         // the form's closing.
         if(!FileCommandHelper.CloseCurrentHtml5Control(this))
         {
            e.Cancel = true;
         }
      }

      protected override bool HandleF1()
      {
         var res = false;
         try
         {
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            res = ElreVia.VisualTools.VisualToolsUtilities.ContextSensitiveOnlineHelp();
         }
         finally
         {
            // Restored in finally so an exception from the help call does not leave the wait
            // cursor showing.
            Cursor = System.Windows.Forms.Cursors.Default;
         }
         return res;
      }

      protected override void Error(string message)
      {
         Engine.MessageService.Error(message);
      }

      /// <summary>
      /// Versucht, die übergebenen Command-Line-Argumente auszuwerten und im positiven Fall
      /// den gefundenen Dateinamen auf stOpenPath zurückzugeben.
      /// </summary>
      /// <returns>
      /// true: Gültigen Dateinamen gefunden
      /// </returns>
      protected bool FindOpenArgument(CommandLine cmd, out string stOpenPath)
      {
         stOpenPath = string.Empty;

         // Two forms are accepted. One is exactly one switch equal to open (ordinal,
         // case-sensitive) together with exactly one subject. The other is an option named open
         // whose value is the path. Any other shape, such as two subjects, returns false with an
         // empty path.
         if(cmd.Switches.Length == 1 && cmd.Switches[0].Equals("open") && cmd.Subjects.Length == 1)
         {
            stOpenPath = cmd.Subjects[0];
            return true;
         }
         else if(cmd.Options.Length > 0 && cmd.Options.ToLList().Contains("open"))
         {
            stOpenPath = cmd.GetOptionValue("open");
            return true;
         }
         return false;
      }

      protected override void EvaluateCommandLine()
      {
         try
         {
            var cmd = new CommandLine();
            string stPath;
            if(FindOpenArgument(cmd, out stPath))
            {
               // An open request wins and the remaining options are not looked at.
               FileCommandHelper.OpenFile(this, stPath, false);
               return;
            }

            // look for additional commands
            foreach(var stOption in cmd.Options)
            {
               ICommandBatchCallable command = FindCommandByOption(stOption);
               if(command != null)
               {
                  ((ICommandWithArgs)command).Execute(this, cmd.GetOptionValue(stOption));
                  break;
               }
            }
         }
         catch(Exception exc)
         {
            // Any failure, including one from opening the file, is shown as an error message and
            // not rethrown.
            Engine.MessageService.Error(exc.Message);
         }
      }
      
      protected override bool AllowFormClosing()
      {
         return true;
      }

      protected override IEnumerable<ICommandBase> GetAdditionalCommands()
      {
         return new List<ICommandBase>();
      }

      public override string AppName
      {
         get { return Resources.Html5ControlEditor; }
      }
   }
}
