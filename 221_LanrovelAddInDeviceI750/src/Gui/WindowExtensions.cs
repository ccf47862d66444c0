using System.Windows;
using Lanrovel.Engineering.WpfInfrastructure;

namespace Lanrovel.Engineering.Gui.Common
{
    /// <summary>
    /// Written for the build: the namespace and extension the i750 diagnosis page calls to open its WPF logbook window
    /// over the main form, which no part holds; it hands on to the WPF infrastructure's WindowInteropProvider (350).
    /// </summary>
    public static class WindowExtensions
    {
        public static void SetOwnerFromMainForm(this Window window)
        {
            WindowInteropProvider.SetOwnerFromMainForm(window);
        }
    }
}
