/*
 * Starts the Windows Forms test application on an STA thread: it enables visual styles, then runs
 * the main form with the command-line arguments until it closes, printing any type-initialization
 * failure to the console.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;

namespace EcSlaveTestApplication
{
    static class Program
    {
        private static void UnhandledExceptionHandlerDelegate(object sender, UnhandledExceptionEventArgs e)
        {
            Exception err = (Exception) e.ExceptionObject;
            Console.WriteLine("Crash");
            Console.WriteLine(err.ToString());
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // This must come before any window is created, so it stays ahead of Application.Run.
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new EcSlaveTestApplication(args));
            }
            catch (System.TypeInitializationException ex)
            {
                // Adds the inner exception's message, which holds the failing initializer's own
                // error, or nothing when there is none.
                Console.WriteLine("Exception : " + ex.ToString() + (ex.InnerException != null ? ex.InnerException.Message : string.Empty));
            }
        }
    }
}
