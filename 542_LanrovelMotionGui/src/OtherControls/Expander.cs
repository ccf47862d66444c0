// Written from its callers in this part: the motion GUI's collapsible section, declared by no part.
namespace Lanrovel.Motion.Gui.OtherControls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A section of the property list: a header that opens and closes it, and its content
    /// below the header.
    /// </summary>
    public class Expander : UserControl
    {
        private Control header;
        private Control content;
        private bool expanded = true;

        /// <summary>
        /// Occurs when the section is opened or closed.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// The header, docked at the top.
        /// </summary>
        public Control Header
        {
            get { return header; }
            set { ReplaceChild(ref header, value); }
        }

        /// <summary>
        /// The content, shown below the header while the section is open.
        /// </summary>
        public Control Content
        {
            get { return content; }
            set
            {
                ReplaceChild(ref content, value);
                if (content != null)
                    content.Visible = expanded;
            }
        }

        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded == value)
                    return;
                expanded = value;
                if (content != null)
                    content.Visible = value;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ReplaceChild(ref Control field, Control value)
        {
            if (field != null)
                Controls.Remove(field);
            field = value;
            if (value != null)
            {
                value.Dock = DockStyle.Top;
                Controls.Add(value);
                // The header is added last so that it docks above the content.
                if (header != null)
                    header.SendToBack();
            }
        }
    }

    /// <summary>
    /// Builds the headers of the expanders.
    /// </summary>
    public static class ExpanderHelper
    {
        /// <summary>
        /// Gives the expander a label header with the text and the image of its state; a click
        /// on the header opens or closes the section. The expander takes the text as its name.
        /// </summary>
        public static Label CreateLabelHeader(Expander expander, string text, Image collapseImage, Image expandImage)
        {
            var label = new Label
            {
                Text = text,
                Height = 20,
                ImageAlign = ContentAlignment.MiddleRight,
                TextAlign = ContentAlignment.MiddleLeft,
                Image = expander.Expanded ? collapseImage : expandImage,
                BackColor = SystemColors.ControlLight,
            };
            label.Click += (sender, e) => expander.Expanded = !expander.Expanded;
            expander.StateChanged += (sender, e) => label.Image = expander.Expanded ? collapseImage : expandImage;
            expander.Name = text;
            expander.Header = label;
            return label;
        }
    }
}
