/*
 * Starts the application loader by first registering the customization read from
 * Customization\Customization.xml beside the executable, and stops with an error box if that
 * fails. A first argument of BATCH or ETHERNET runs the BatchHandler and ends the process with its
 * return code, so no window is shown. Otherwise the main window opens and receives the full
 * argument array only when the first argument is a key:value pair with a recognised key; in every
 * other case it receives null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.ApplicationLoader
{
    internal static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                SystemManager.RegisterInstance<ICustomization>(new Customization(GetCustomizationFile()));
            }
            catch (Exception)
            {
                MessageBox.Show(Resources.Texts.InstallationDamaged, Resources.Texts.Error);
                return;
            }

            List<string> cmds = new List<string>() { "BATCH", "ETHERNET"};
            string[] comLine = null;
            string[] args = Environment.GetCommandLineArgs();

            // args[0] is the executable path, so args[1] is the first real argument; "/batch",
            // "-Batch" and "BATCH" all become BATCH after trimming and upper-casing.
            if (args.Length > 1 && !string.IsNullOrEmpty(args[1]))
            {
                string Command = args[1];
                Command = Command.TrimStart(new []{'/', '-' });

                Command = Command.ToUpperInvariant();

                if (cmds.Contains(Command))
                {
                    BatchHandler bh = new BatchHandler();
                    Environment.Exit(bh.Run(args));
                }
                else
                {
                    var keys= Command.Split(':');

                    // keys[0] is already upper-case here, so it is matched against InputKeys in
                    // that form; an argument without ':' never passes the arguments to the window.
                    if (keys.Length > 1)
                    {
                        if (GuiCmdLine.InputKeys.Contains(keys[0]))
                        {
                            comLine = args;
                        }
                    }
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main(comLine));
        }

        private static FileInfo GetCustomizationFile()
        {
            string exePath = Path.GetDirectoryName(typeof(Program).Assembly.CodeBase.Replace("file:///", ""));
            if (exePath == null)
            {
                throw new CustomizationException("Directory of executable cannot be evaluated");
            }

            return new FileInfo(Path.Combine(exePath, @"Customization\Customization.xml"));
        }
    }
}
