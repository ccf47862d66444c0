// Written for the build: the diagnosis pages' extension dialogs (no part holds them), from the control makers of the
// 8400 and 9400 add-ins (005, 006) that create them: a maker gives the page of a device for one diagnosis option, the
// fieldbus makers one tab per fieldbus of the device in a container, and the form shows the page as a dialog.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DiagnosisControl
{
    /// <summary>A diagnosis page that shows the values of one device.</summary>
    public interface IDiagnosisMonitorControl
    {
        void Initialize(IDevice device);
    }

    /// <summary>A fieldbus diagnosis page: its title and the parameter offset of the slot its module sits in (0 for the device's own).</summary>
    public interface IFieldbusDiagnosisMonitorControl
    {
        void Init(string title, int offset);
    }

    /// <summary>Gives the diagnosis page of a device for one diagnosis option, or null where the device has none.</summary>
    public interface IControlMaker
    {
        IDiagnosisMonitorControl GetControl(object context);

        string Title { get; }
    }

    /// <summary>The page type and title a fieldbus control maker gives a module.</summary>
    public class DiagnosisValueType
    {
        public Type DiagnosisControlType { get; set; }

        public string DiagnosisTitle { get; set; }
    }

    /// <summary>Shows several diagnosis pages, one tab each, under the text of each page.</summary>
    public class DiagnosisExtensionContainerControl : UserControl, IDiagnosisMonitorControl
    {
        private readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        private IEnumerable<IDiagnosisMonitorControl> controls = new IDiagnosisMonitorControl[0];

        public DiagnosisExtensionContainerControl()
        {
            this.Controls.Add(this.tabControl);
        }

        public IEnumerable<IDiagnosisMonitorControl> MonitorControls => this.controls;

        public void InitializeContainer(IEnumerable<IDiagnosisMonitorControl> monitorControls)
        {
            this.controls = monitorControls;
            this.tabControl.TabPages.Clear();
            foreach (Control control in monitorControls)
            {
                var page = new TabPage(control.Text);
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                this.tabControl.TabPages.Add(page);
            }
        }

        public void Initialize(IDevice device)
        {
            foreach (IDiagnosisMonitorControl control in this.controls)
            {
                control.Initialize(device);
            }
        }
    }

    /// <summary>The dialog that shows a diagnosis page under the maker's title.</summary>
    public class DiagnosisExtensionForm : Form
    {
        public DiagnosisExtensionForm(IDiagnosisMonitorControl diagnosisControl, string title, FormBorderStyle formBorderStyle)
        {
            this.DiagnosisControl = diagnosisControl;
            this.Text = title;
            this.FormBorderStyle = formBorderStyle;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Size = new System.Drawing.Size(800, 600);
            var control = (Control)diagnosisControl;
            control.Dock = DockStyle.Fill;
            this.Controls.Add(control);
        }

        public IDiagnosisMonitorControl DiagnosisControl { get; }
    }
}
