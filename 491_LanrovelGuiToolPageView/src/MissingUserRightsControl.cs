using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.ToolPageView
{
    /// <summary>
    /// Shown in place of an add-in's control when the user lacks the right the page requires for
    /// the selected device.
    /// </summary>
    public class MissingUserRightsControl : UserControl, IAddInControl
    {
        public MissingUserRightsControl(IDevice device, IAddInControlDescription addInControlDescription)
            : this(addInControlDescription, string.Format(CultureInfo.CurrentCulture, Resources.MissingUserRightsDevice,
                addInControlDescription.RequiredUserRight, device.SystemName))
        {
        }

        protected MissingUserRightsControl(IAddInControlDescription addInControlDescription, string text)
        {
            AddInControlDescription = addInControlDescription;
            Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
        }

        public Control AddInControl
        {
            get { return this; }
        }

        public IAddInControlDescription AddInControlDescription { get; private set; }

        public void OnShowAddInControl()
        {
        }

        public void OnHideAddInControl()
        {
        }
    }

    /// <summary>
    /// Shown in place of an add-in's control when the user lacks the required right on one of the
    /// selected devices.
    /// </summary>
    public class MissingUserRightsControlDevices : MissingUserRightsControl
    {
        public MissingUserRightsControlDevices(IAddInControlDescription addInControlDescription)
            : base(addInControlDescription, string.Format(CultureInfo.CurrentCulture, Resources.MissingUserRightsDevices,
                addInControlDescription.RequiredUserRight))
        {
        }
    }
}
