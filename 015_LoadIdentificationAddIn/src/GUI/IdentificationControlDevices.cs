using System;
using System.Windows.Forms;
using LoadIdentificationAddIn.Properties;
using LoadIdentificationAddIn.Tools;

namespace LoadIdentificationAddIn.GUI
{
    /// <summary>
    /// Settings panel of the 9400 HighLine: the page's own settings are all it uses.
    /// </summary>
    public class IdentificationControl9400 : UserControl
    {
    }

    /// <summary>
    /// Settings panel of the 8400 TopLine: the page's own settings are all it uses.
    /// </summary>
    public class IdentificationControl8400 : UserControl
    {
    }

    /// <summary>
    /// Settings panel of the i-series: the PRBS amplitudes of the speed and position loop
    /// measurements, in percent (0 to 100), handed on as a fraction like the page's own amplitude.
    /// </summary>
    public abstract class IdentificationControlPrbsLoops : UserControl
    {
        private readonly TextBox txtPrbsAmplitudeDrz = new TextBox { Width = 60 };
        private readonly TextBox txtPrbsAmplitudePos = new TextBox { Width = 60 };

        protected IdentificationControlPrbsLoops()
        {
            var table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
            table.Controls.Add(new Label { Text = Resources.PrbsAmplitudeDrz, AutoSize = true });
            table.Controls.Add(txtPrbsAmplitudeDrz);
            table.Controls.Add(new Label { Text = Resources.PrbsAmplitudePos, AutoSize = true });
            table.Controls.Add(txtPrbsAmplitudePos);
            Controls.Add(table);
            txtPrbsAmplitudeDrz.TextChanged += (s, e) => ValueParser.UpdateValueBox(s, 0, 100);
            txtPrbsAmplitudePos.TextChanged += (s, e) => ValueParser.UpdateValueBox(s, 0, 100);
            SetDefaultSettings();
        }

        public void SetDefaultSettings()
        {
            txtPrbsAmplitudeDrz.Text = "20";
            txtPrbsAmplitudePos.Text = "20";
        }

        public float GetPrbsAmplitudeDrz()
        {
            return Convert.ToSingle(txtPrbsAmplitudeDrz.Text) / 100;
        }

        public float GetPrbsAmplitudePos()
        {
            return Convert.ToSingle(txtPrbsAmplitudePos.Text) / 100;
        }
    }

    public class IdentificationControli700 : IdentificationControlPrbsLoops
    {
    }

    public class IdentificationControli900 : IdentificationControlPrbsLoops
    {
    }

    public class IdentificationControli750 : IdentificationControlPrbsLoops
    {
    }
}
