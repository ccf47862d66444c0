using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.GuiToolbox
{
    /// <summary>
    /// A framed panel that groups controls on a parameter dialog page. Unless
    /// <see cref="UseDefaultBackColor"/> is set, it keeps the back color the page gives it.
    /// </summary>
    public class PanelBoxControl : Panel
    {
        private bool useDefaultBackColor = true;

        public PanelBoxControl()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        [DefaultValue(true)]
        public bool UseDefaultBackColor
        {
            get => this.useDefaultBackColor;
            set
            {
                this.useDefaultBackColor = value;
                if (value)
                {
                    this.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>Gets or sets whether the panel is drawn flat, without its frame.</summary>
        [DefaultValue(false)]
        public bool FlatStyle
        {
            get => this.BorderStyle == BorderStyle.None;
            set => this.BorderStyle = value ? BorderStyle.None : BorderStyle.FixedSingle;
        }
    }
}
