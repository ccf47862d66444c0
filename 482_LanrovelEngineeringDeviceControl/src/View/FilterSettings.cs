/*
 * Pairs a Layer with a component name; LogbookWindow hands it to LogbookViewModel.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.View
{
    public class FilterSettings
    {
        public Layer Layer { get; set; }
        public string ComponentName { get; set; }
    }
}
