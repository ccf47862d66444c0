// In no part; written from the package import dialog and the progress form, its callers.
namespace Lanrovel.GuiToolbox
{
    using System.Windows.Forms;

    /// <summary>
    /// A status-strip progress bar with a text beside it. Start runs it as a marquee while the
    /// length of the work is unknown; Stop ends that and empties it.
    /// </summary>
    public class ToolStripLabelledProgressBar : ToolStripProgressBar
    {
        private ProgressBarStyle style = ProgressBarStyle.Blocks;

        public new ProgressBarStyle Style
        {
            get { return this.style; }
            set
            {
                this.style = value;
                base.Style = value;
            }
        }

        public bool Running { get; private set; }

        /// <summary>The text, shown as the bar's tool tip and status text.</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                this.ToolTipText = value;
            }
        }

        public void Start()
        {
            this.Running = true;
            base.Style = ProgressBarStyle.Marquee;
        }

        public void Stop()
        {
            this.Running = false;
            base.Style = this.style;
            this.Value = this.Minimum;
        }
    }
}
