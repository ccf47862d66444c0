using System.Windows.Forms;

namespace Lanrovel.ParameterDialogs.Devicec500.Common
{
    /// <summary>
    /// Written for the build: the device picture in the head of the c5xx pages, which no part holds.
    /// A plain control; the pages tell it when they are shown and hidden.
    /// </summary>
    public class DeviceVisualizationControl : UserControl
    {
        public bool Shown { get; private set; }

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
