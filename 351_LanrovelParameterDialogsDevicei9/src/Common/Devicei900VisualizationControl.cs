using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    /// <summary>
    /// Written for the build: the device picture in the head of the i900 pages, which no part holds.
    /// A plain control; the pages hand it their device and tell it when they are shown and hidden.
    /// </summary>
    public class Devicei900VisualizationControl : UserControl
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
