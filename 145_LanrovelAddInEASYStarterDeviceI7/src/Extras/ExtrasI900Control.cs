using System.Windows.Controls;

namespace Lanrovel.AddIn.EASYStarter.DeviceI900.Extras
{
    /// <summary>
    /// The extras view of an i900 device, written from its callers: a plain WPF control shown with
    /// an <see cref="ExtrasI900ViewModel"/> as its data context.
    /// </summary>
    public class ExtrasI900Control : UserControl
    {
    }
}
