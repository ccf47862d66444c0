// The motion editor's export points control, which the debug window (548) hosts and no part holds:
// written from that window's calls.
namespace Lanrovel.Motion.Gui.OtherControls
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The number of points to export and the curves (displacement, velocity, acceleration, jerk)
    /// to export them of; the Export button raises ExpotPoint with that choice.
    /// </summary>
    public class ExportpointEventArgs : EventArgs
    {
        public int NoOfPoints { get; set; }

        public bool Displacement { get; set; }

        public bool Velocity { get; set; }

        public bool Acceleration { get; set; }

        public bool Jerk { get; set; }
    }

    /// <summary>
    /// Chooses the points the debug window exports.
    /// </summary>
    public class DebugControl : UserControl
    {
        private readonly NumericUpDown points = new NumericUpDown { Maximum = 100000, Dock = DockStyle.Top };
        private readonly CheckBox displacement = new CheckBox { Text = "Displacement", Checked = true, Dock = DockStyle.Top };
        private readonly CheckBox velocity = new CheckBox { Text = "Velocity", Dock = DockStyle.Top };
        private readonly CheckBox acceleration = new CheckBox { Text = "Acceleration", Dock = DockStyle.Top };
        private readonly CheckBox jerk = new CheckBox { Text = "Jerk", Dock = DockStyle.Top };
        private readonly Button export = new Button { Text = "Export", Dock = DockStyle.Bottom };

        public DebugControl()
        {
            this.Controls.AddRange(new Control[] { this.jerk, this.acceleration, this.velocity, this.displacement, this.points, this.export });
            this.export.Click += (sender, e) => this.ExpotPoint?.Invoke(this, new ExportpointEventArgs
            {
                NoOfPoints = this.NoOfPoints,
                Displacement = this.displacement.Checked,
                Velocity = this.velocity.Checked,
                Acceleration = this.acceleration.Checked,
                Jerk = this.jerk.Checked,
            });
        }

        /// <summary>
        /// Raised when the points are to be exported.
        /// </summary>
        public event EventHandler<ExportpointEventArgs> ExpotPoint;

        /// <summary>
        /// The number of points to export.
        /// </summary>
        public int NoOfPoints
        {
            get { return (int)this.points.Value; }
            set { this.points.Value = value; }
        }

        /// <summary>
        /// The window is shown: the number of points takes the input.
        /// </summary>
        public void OnShown()
        {
            this.points.Select();
        }
    }
}
