using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.Banner
{
    /// <summary>
    /// The banner shows the fixed artwork of the shell and holds no state of its own.
    /// </summary>
    public class BannerViewModel : BindableBase
    {
    }
}
