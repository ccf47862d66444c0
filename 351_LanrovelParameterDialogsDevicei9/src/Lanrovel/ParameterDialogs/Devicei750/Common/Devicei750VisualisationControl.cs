using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei750.Common
{
    /// <summary>
    /// Written for the build: the device picture in the head of the i750 pages, which no part holds.
    /// A plain control, as the i900 one; the pages hand it their device and tell it when they are shown and hidden.
    /// </summary>
    public class Devicei750VisualisationControl : UserControl
    {
        public IDevice Device { get; private set; }

        public bool Shown { get; private set; }

        public void Initialize(IDevice device)
        {
            this.Device = device;
        }

        public void OnShow()
        {
            this.Shown = true;
        }

        public void OnHide()
        {
            this.Shown = false;
        }
    }
}
