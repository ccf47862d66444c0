/*
 * Registers the customization read from Customization\Customization.xml beside the executable, and
 * only when that works starts the main window on the STA thread.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.OSLoader.Properties;

namespace Lanrovel.OSLoader
{
    internal static class Program
    {
        /// <summary>
        /// The program's start: the customization beside the program (its check stays in force),
        /// then the main form.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            try
            {
                SystemManager.RegisterInstance<ICustomization>(new Customization(new FileInfo(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath) ?? string.Empty, "Customization", "Customization.xml"))));
            }
            catch (Exception)
            {
                // Any exception from building or registering the customization stops the program
                // here, so visual styles, the main form and its services are never set up.
                MessageBox.Show(Resources.InstallationDamaged, Resources.Main_Title);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
