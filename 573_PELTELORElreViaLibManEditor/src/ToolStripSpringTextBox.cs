using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Implements spring-textboxes in the InputsOutputsViewToolStrip.
    /// </summary>
    internal class ToolStripSpringTextBox : ToolStripTextBox
    {
        /// <summary>
        /// The text, which is displayed as BannerText in the spring textbox.
        /// </summary>
        private string _cueBannerText;

        #region WindowsAPI

        /// <summary>
        /// Const for WindowsAPI
        /// </summary>
        private const uint ECM_FIRST = 0x1500;

        /// <summary>
        /// Const for WindowsAPI
        /// </summary>
        private const uint EM_SETCUEBANNER = ECM_FIRST + 1;

        /// <summary>
        /// This window message sets the text that is displayed as the background/banner of an edit control.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam,
            [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        #endregion

        /// <summary>
        /// Overridden method
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // Use default size if the item is on the overflow menu
            // or on a vertical ToolStrip.
            if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
            {
                // The stretch calculation only makes sense along a horizontal strip; elsewhere the
                // fixed default size is used.
                return DefaultSize;
            }

            // Declare a variable to store the total available width as 
            // it is calculated, starting with the display width of the 
            // owning ToolStrip.
            int iWidth = Owner.DisplayRectangle.Width;

            // Subtract the width of the overflow button if it is displayed. 
            if (Owner.OverflowButton.Visible)
            {
                // Example: a 500 pixel strip with a 20 pixel overflow button and 4 pixels of
                // horizontal margin leaves 476 pixels for items.
                iWidth = iWidth - Owner.OverflowButton.Width -
                    Owner.OverflowButton.Margin.Horizontal;
            }

            int iSpringCount = 0;
            // Subtract the width of the other items.
            foreach (ToolStripItem item in Owner.Items)
            {
                // Items already moved to the overflow menu take no space on the strip and must not
                // reduce the width.
                if (item.IsOnOverflow)
                {
                    continue;
                }

                if (item is ToolStripSpringTextBox)
                {
                    // For spring items, just count the number of
                    // spring items and the width required for margins.
                    iSpringCount++;
                    // Spring items contribute only their margins, since their own width is what is
                    // being computed; subtracting their current width would shrink the result on
                    // every layout pass.
                    iWidth -= item.Margin.Horizontal;
                }
                else
                {
                    // For non-spring items, subtract the full width.
                    iWidth -= item.Width + item.Margin.Horizontal;
                }
            }

            // Each spring box computes the same share, so two springs with 300 pixels left get 150
            // each; with one spring the whole remainder is used and a zero count leaves it
            // unchanged.
            if (iSpringCount > 1)
            {
                // If there are multiple spring items, divide the available
                // space between them.
                iWidth /= iSpringCount;
            }

            // A negative remainder, from items wider than the strip, also lands here and is raised
            // to the default width.
            if (iWidth < DefaultSize.Width)
            {
                // If the available width is less than the default width, use the
                // default width, forcing one or more items onto the overflow menu.
                iWidth = DefaultSize.Width;
            }

            //Take base implementation of the Size (to derive the correct Height by the Font)
            //but set width to calculated width
            Size actSize = base.GetPreferredSize(constrainingSize);
            // Only the width is replaced; the height still comes from the base size so it follows
            // the font.
            actSize.Width = iWidth;

            return actSize;
        }

        /// <summary>
        /// Text, which is displayed as BannerText in the spring textbox.
        /// </summary>
        public string CueBannerText
        {
            get
            {
                return _cueBannerText;
            }
            set
            {
                // The stored text only changes together with a message to the control, so the two
                // stay in step.
                if (value != _cueBannerText)
                {
                    _cueBannerText = value;
                    // Reading the Handle creates the native edit control if it does not exist yet,
                    // so the banner is sent at once. Setting the same text again sends no message.
                    SendMessage(this.TextBox.Handle, EM_SETCUEBANNER, 0, _cueBannerText);
                }
            }
        }

    }
}
