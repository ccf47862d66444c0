/*
 * Entry point for a Windows Forms tool: depending on the first argument it dumps transponder data
 * to a file, runs a script and returns its exit code, or loads the customization file and opens
 * the main form. Before any of these, the implementations library is loaded so later instance
 * creation through SystemManager works. In GUI mode, thread and domain exception handlers send
 * every unhandled exception through one path that writes a text report and shows it in a dialog.
 * The static customization field, set during startup, also decides the folder where reports are
 * written.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Adapters.Communication.Rfid.Contracts;
using Lanrovel.Adapters.Communication.Rfid.Elatec;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.SmartMotor.Model;
using Lanrovel.SmartMotor.ScriptEngine;

namespace Lanrovel.SmartMotor
{
    internal static class Program
    {        
        /// <summary>
        /// Object that HandleUnhandledException locks on, so that UI-thread and other-thread
        /// exceptions are reported one at a time.
        /// </summary>
        private static string UnhandledExceptionLock = "UnhandledExceptionLock";
        /// <summary>
        /// Stays null until the customization loads; WriteUnhandledException then falls back to the
        /// user's application data folder.
        /// </summary>
        private static ICustomization customization;

        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Load snap in implementations library to be able to call SystemManager.CreateInstance()
            Lanrovel.Engineering.SystemManager.LoadImplementations(
                new string[] { "Engineering.GuiSupport.Implementations.dll" }, null);            

            // With no arguments, args[0] throws here; the outer catch prints the message and
            // startup goes on to the GUI path. "-Dump" is matched case-sensitively, while
            // "-script" is matched case-insensitively.
            try
            {
                // Dump (for debug purposes only)
                if (args[0] == "-Dump")
                {
                    Dump(args[1]);
                    return 0;
                }

                // execute script
                if (String.Compare(args[0], "-script", StringComparison.InvariantCultureIgnoreCase) == 0)
                {                 
                    try
                    {
                        var script = new Script(args[1]);
                        // The script's return value becomes the process exit code, and any failure
                        // while loading or running it gives -1.
                        return script.Execute();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


            try
            {
                // The customization must be registered before MainForm is built, because the form
                // may look up ICustomization through SystemManager.
                customization = new global::Lanrovel.Engineering.Customization.Customization(GetCustomizationFile());
                Lanrovel.Engineering.SystemManager.RegisterInstance<ICustomization>(customization);
            }
            catch (Engineering.Customization.Contracts.Services.CustomizationException ex)
            {
                // The report goes to the application data folder here, because the customization
                // field is still null.
                ShowUnhandledException(ex);
                return -1;
            }

            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // WinForms requires SetUnhandledExceptionMode to be called before any window is
            // created, so this call and EnableVisualStyles must come before Application.Run. With
            // CatchException, UI-thread exceptions raise ThreadException instead of ending the
            // process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(customization, args));

            return 0;
        }                

        

        #region unhandled exception

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            HandleUnhandledException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, and then null is passed on.
            HandleUnhandledException(e.ExceptionObject as Exception);
        }

        private static void HandleUnhandledException(Exception exception)
        {
            // Any failure inside the report path is swallowed, so a second failure during
            // reporting cannot raise another unhandled-exception event.
            lock (UnhandledExceptionLock)
            {
                try
                {
                    ShowUnhandledException(exception);
                }
                catch (Exception)
                {
                }
            }
        }

        private static string WriteUnhandledException(Exception exception)
        {
            // do not serialize thread abortion exception
            if (exception is System.Threading.ThreadAbortException) return null;

            // first we need to make sure we know where to write the file to
            string customizedPath = customization?.CustomizedFolder?.ApplicationDirectory?.FullName;
            // The null-conditional chain yields null if the customization or any folder along it
            // is missing, and the report then goes to the application data folder.
            if (customizedPath == null) customizedPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // Now build a valid filename
            DateTime now = DateTime.Now;
            // The parts are not zero-padded, so a time of 9:05:03 ends the name in "_9-5-3.txt".
            // Two reports in the same second get the same name, and the later one replaces the
            // earlier.
            string filename =
                String.Format(CultureInfo.InvariantCulture, "UnhandledException_{0}-{1}-{2}_{3}-{4}-{5}.txt",
                              now.Year, now.Month, now.Day,
                              now.Hour, now.Minute, now.Second);

            string path = Path.Combine(customizedPath, filename);

            // next we write all the exceptions details to the file
            StreamWriter stream = new StreamWriter(path);
            try
            {
                WriteExceptionInfo(stream, exception);
            }
            finally
            {
                // finally close the stream in any case
                stream.Close();
            }

            // Returns null only for ThreadAbortException; otherwise it returns the full path of
            // the written report.
            return path;
        }
        
        /// <summary>
        /// Writes all provided exception information to the given TextWriter
        /// </summary>
        /// <param name="writer">A textwriter where the infos are being written to (stream, console, ...)</param>
        /// <param name="exception">The exception to log</param>
        private static void WriteExceptionInfo(TextWriter writer, Exception exception)
        {
            writer.WriteLine("Type of Exception:");
            writer.WriteLine(exception.GetType().FullName);
            writer.WriteLine();

            writer.WriteLine("-----------------------------------------");
            writer.WriteLine("Message:");
            writer.WriteLine(exception.Message);
            writer.WriteLine();

            writer.WriteLine("-----------------------------------------");
            writer.WriteLine("Source:");
            writer.WriteLine(exception.Source);
            writer.WriteLine();

            writer.WriteLine("-----------------------------------------");
            writer.WriteLine("Method:");
            writer.WriteLine(exception.TargetSite);
            writer.WriteLine();

            writer.WriteLine("-----------------------------------------");
            writer.WriteLine("StackTrace:");
            writer.WriteLine(exception.StackTrace);
            writer.WriteLine();

            // Recurses down the InnerException chain, so each nested exception gets its own
            // complete block under an "InnerException:" heading.
            Exception inEx = exception.InnerException;
            if (inEx != null)
            {
                writer.WriteLine("-----------------------------------------");
                writer.WriteLine("InnerException:");
                writer.WriteLine();
                WriteExceptionInfo(writer, inEx);
            }
        }

        private static void ShowUnhandledException(Exception exception)
        {
            // do not serialize thread abortion exception
            if (exception is System.Threading.ThreadAbortException) return;

            // The report file is written before the dialog is built, so the dialog can show the
            // report's path.
            string filename = WriteUnhandledException(exception);
            UnhandledExceptionForm unhandledForm = new UnhandledExceptionForm();
            unhandledForm.Initialize(exception, filename);

            // now that the logfile is written and the form is build we show it to the user            
            unhandledForm.ShowDialog();
        }        
        #endregion unhandled exception

        #region support tools

        /// <summary>
        /// Busy-waits until FindTransponder returns a non-empty ID; there is no timeout. It then
        /// sets the password and reads four chunks with i at 0, 32, 64 and 96, each call asking for
        /// 31 blocks from i. A null result prints LastError and stops the loop, so earlier chunks
        /// stay in the file.
        /// </summary>
        private static void Dump(string filename)
        {
            var fs = File.OpenWrite(filename);
            RfidCommunication rfid = new RfidCommunication();
            rfid.Connect();
            string sid = null;
            while (String.IsNullOrEmpty(sid))
            {
                sid = rfid.FindTransponder();
            }
            rfid.SetPassword(1, 0x554C46);
            for (ushort i = 0; i <= 96; i += 32)
            {
                byte[] bytes = rfid.ReadMultipleBlocks(i, 31);
                if (bytes == null)
                {
                    Console.WriteLine("Error {0}", rfid.LastError);
                    break;
                }
                // The buffer goes through ParameterSetManager.TransformData before its bytes are
                // written out.
                ParameterSetManager.TransformData(bytes);
                fs.Write(bytes,0, bytes.Length);
                Console.WriteLine("{0} Bytes read.", bytes.Length);
            }
            rfid.Disconnect();
            fs.Close();
        }
        
        
        #endregion support tools

        private static FileInfo GetCustomizationFile()
        {
            // Determine the used application directory
            string dir = Path.GetDirectoryName(typeof(Program).Assembly.CodeBase.Replace("file:///", ""));

            if (dir == null)
            {
                throw new Engineering.Customization.Contracts.Services.CustomizationException(
                    "Directory of executable cannot be evaluated");
            }

            // Always resolves to the Customization.xml file inside a Customization subfolder next
            // to the executable.
            return new FileInfo(Path.Combine(dir, "Customization\\Customization.xml"));
        }
    }
}
