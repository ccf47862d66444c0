using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox
{
    /// <summary>
    /// Draws the device's hexadecimal rotary switch at the position its parameter reports
    /// (0 to F, the pointer turned a sixteenth per step); without a value the pointer is hidden.
    /// </summary>
    public class RotarySwitchControl : Control, IParameterMonitorClient
    {
        private IParameterMonitor parameterMonitor;
        private int? position;

        public RotarySwitchControl()
        {
            this.Size = new Size(40, 40);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public string ParameterId { get; set; }

        public IParameterMonitor ParameterMonitor
        {
            get { return this.parameterMonitor; }
            set
            {
                if (this.parameterMonitor == value)
                {
                    return;
                }

                this.parameterMonitor?.Unregister(this);
                this.parameterMonitor = value;
                this.parameterMonitor?.Register(this);
            }
        }

        /// <summary>The switch position shown, 0 to 15; null while the parameter gives none.</summary>
        public int? Position
        {
            get { return this.position; }
            private set
            {
                this.position = value;
                this.Text = value.HasValue ? value.Value.ToString("X", CultureInfo.InvariantCulture) : string.Empty;
                this.Invalidate();
            }
        }

        public void Initialize(IParameter parameter)
        {
            this.Position = null;
        }

        public void Release(IParameter parameter)
        {
            this.Position = null;
        }

        public void NotifyParameterNotFound()
        {
            this.Position = null;
        }

        public void Notify(IParameterResult parameterResult)
        {
            object value = parameterResult.HasError ? null : parameterResult.ParameterValue?.Value;
            this.Position = value == null ? (int?)null : (int)(Convert.ToInt64(value, CultureInfo.InvariantCulture) & 0xF);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int size = Math.Min(this.Width, this.Height) - 1;
            e.Graphics.DrawEllipse(SystemPens.ControlText, 0, 0, size, size);
            if (this.position.HasValue)
            {
                double angle = (this.position.Value * 2 * Math.PI / 16) - (Math.PI / 2);
                float centre = size / 2f;
                e.Graphics.DrawLine(SystemPens.ControlText, centre, centre,
                    centre + (float)(Math.Cos(angle) * centre * 0.8), centre + (float)(Math.Sin(angle) * centre * 0.8));
                TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Point(size + 2, 0), this.ForeColor);
            }
        }
    }
}
