using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Lanrovel.Engineering.WpfInfrastructure
{
    /// <summary>
    /// Makes a WinForms window the owner of a WPF window, so a dialog stays in front of the form
    /// that opened it.
    /// </summary>
    public static class WindowInteropProvider
    {
        /// <summary>
        /// The main form of the program: the first form it opened; null while none is open.
        /// </summary>
        public static Form MainForm => System.Windows.Forms.Application.OpenForms.Count > 0 ? System.Windows.Forms.Application.OpenForms[0] : null;

        /// <summary>
        /// Sets <paramref name="owner"/> as the owner of <paramref name="window"/>; without an owner the window keeps none.
        /// </summary>
        public static void SetOwner(Window window, System.Windows.Forms.IWin32Window owner)
        {
            if (owner != null)
            {
                new WindowInteropHelper(window).Owner = owner.Handle;
            }
        }

        /// <summary>
        /// Sets the <see cref="MainForm"/> as the owner of <paramref name="window"/>.
        /// </summary>
        public static void SetOwnerFromMainForm(Window window)
        {
            SetOwner(window, MainForm);
        }
    }
}
