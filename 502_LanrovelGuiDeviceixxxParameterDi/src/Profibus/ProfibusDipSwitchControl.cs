/*
 * Shows a parameter's value as eight drawn DIP switches, each one up when its bit is set. The
 * control registers itself with whatever monitor is assigned to it and receives values through
 * Notify. Initialize, Release and a not-found notice all clear the value. Every change to the
 * stored address triggers a repaint, and painting reads only the low eight bits kept there.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus
{
    /// <summary>
    /// Draws the eight DIP switches that set the PROFIBUS station address, each up while its bit
    /// of the value the parameter reports is set; without a value all are drawn empty.
    /// </summary>
    public class ProfibusDipSwitchControl : Control, IParameterMonitorClient
    {
        private const int SwitchCount = 8;

        private IParameterMonitor parameterMonitor;
        private int? address;

        public ProfibusDipSwitchControl()
        {
            // Eight switches of 12 pixels give a default size of 96 by 30; OnPaint later splits
            // whatever width the control has evenly among the switches.
            this.Size = new Size(SwitchCount * 12, 30);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public string ParameterId { get; set; }

        public IParameterMonitor ParameterMonitor
        {
            get { return this.parameterMonitor; }
            set
            {
                // Assigning the same monitor again does nothing, so the control is not
                // unregistered and then registered once more.
                if (this.parameterMonitor == value)
                {
                    return;
                }

                // The old monitor releases the control before the new one takes it; either monitor
                // may be null.
                this.parameterMonitor?.Unregister(this);
                this.parameterMonitor = value;
                this.parameterMonitor?.Register(this);
            }
        }

        /// <summary>The address the switches show; null while the parameter gives none.</summary>
        public int? Address
        {
            get { return this.address; }
            private set
            {
                this.address = value;
                // Invalidating here makes every new value repaint the switches, including a change
                // to null.
                this.Invalidate();
            }
        }

        /// <summary>Whether switch n (0 for the lowest bit) is on.</summary>
        public bool IsSwitchOn(int switchNumber)
        {
            // Example: address 5 (binary 101) turns on switches 0 and 2 and leaves switch 1 off.
            return this.address.HasValue && ((this.address.Value >> switchNumber) & 1) != 0;
        }

        public void Initialize(IParameter parameter)
        {
            this.Address = null;
        }

        public void Release(IParameter parameter)
        {
            this.Address = null;
        }

        public void NotifyParameterNotFound()
        {
            this.Address = null;
        }

        public void Notify(IParameterResult parameterResult)
        {
            // An error result is handled like a missing value, so all switches are drawn empty.
            object value = parameterResult.HasError ? null : parameterResult.ParameterValue?.Value;
            // Only the low eight bits are kept: 300 (0x12C) becomes 44 (0x2C), and -1 becomes 255.
            this.Address = value == null ? (int?)null : (int)(Convert.ToInt64(value, CultureInfo.InvariantCulture) & 0xFF);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Math.Max keeps the switch width at least 1 when the control is narrower than eight
            // pixels.
            int width = Math.Max(1, this.Width / SwitchCount);
            for (int i = 0; i < SwitchCount; i++)
            {
                var frame = new Rectangle(i * width, 0, width - 2, this.Height - 1);
                e.Graphics.DrawRectangle(SystemPens.ControlText, frame);
                if (this.address.HasValue)
                {
                    int half = frame.Height / 2;
                    // With a height of 30, the frame is 29 pixels tall and half is 14. The
                    // 12-pixel block starts at y 2 when the switch is on and at y 14 when it is
                    // off.
                    e.Graphics.FillRectangle(SystemBrushes.ControlText, frame.X + 2, this.IsSwitchOn(i) ? frame.Y + 2 : frame.Y + half, frame.Width - 3, half - 2);
                }
            }
        }
    }
}
