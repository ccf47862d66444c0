/*
 * Shows a fixed-height, list-only combo box whose entries are ImageComboItem objects, each drawn
 * as an optional picture followed by its label. The constructor switches the box to owner drawing,
 * so the framework calls OnDrawItem for each entry it paints, and the override draws background,
 * focus mark, image and text itself. ImageComboItem keeps its own bitmap copy of the image it is
 * given, a label for display, and a separate value string that the drawing code never reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.Motion.Gui.OtherControls
{
    class ImageComboBox : ComboBox
    {
        #region Constructor

        public ImageComboBox()
        {
            // Owner drawing is what routes painting through OnDrawItem; DropDownList blocks
            // typing, so only listed items can be chosen.
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        #endregion

        #region Overridden Methods

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);

            // Index is -1 when there is no item to paint, for example in an empty list. Any item
            // that is not an ImageComboItem makes the cast below throw.
            if (e.Index < 0 || e.Index >= this.Items.Count) return;

            var item = (ImageComboItem)this.Items[e.Index];
            e.DrawBackground();
            if (this.Focused) e.DrawFocusRectangle();

            int imgWidth = item.Image == null ? 0 : item.Image.Width + 2;
            int imgHeight = item.Image == null ? 0 : item.Image.Height;

            // Example: a 20-pixel row with a 16x16 image gives imgWidth 18 and imgTop 2, so the
            // image sits at Left+1 and the text at Left+20, Top+1. With no image the text starts
            // at Left+2. An image taller than the row clamps imgTop to 0.
            int imgTop = item.Image == null ? 2 : Math.Max((e.Bounds.Height - imgHeight) / 2, 0);
            if (item.Image != null)
                e.Graphics.DrawImage(item.Image, e.Bounds.Left + 1, e.Bounds.Top + imgTop, item.Image.Width, item.Image.Height);

            e.Graphics.DrawString(item.Label, e.Font, new SolidBrush(e.ForeColor), e.Bounds.Left + imgWidth + 2, e.Bounds.Top + imgTop - 1);
        }

        #endregion
    }

    internal sealed class ImageComboItem
    {
        #region Members

        private Image image;
        private string label;
        private string valueText;

        #endregion

        #region Properties

        public string Label
        {
            get
            {
                return this.label;
            }
            set
            {
                this.label = value;
            }
        }

        public string Value
        {
            get
            {
                return this.valueText;
            }
            set
            {
                this.valueText = value;
            }
        }
        

        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        #endregion

        #region Constructor

        public ImageComboItem()
            : this("", "", null)
        {
        }

        public ImageComboItem(string value, string label, Image image)
        {
            this.Value = value;
            this.Label = label;
            // The item keeps a new Bitmap of the same size, so later drawing uses this copy and
            // not the caller's Image.
            this.Image = image == null ? null : new Bitmap(image, image.Width, image.Height);

            if (this.Image != null)
            {
                using (Graphics g = Graphics.FromImage(this.Image))
                {
                    using (TextureBrush tb = new TextureBrush(this.image))
                    {
                        g.DrawRectangle(Pens.Transparent, 0, 0, this.image.Width, this.image.Height);
                        g.FillRectangle(tb, 0, 0, this.image.Width, this.image.Height);
                    }
                }
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// ComboBox uses ToString as an item's text when no DisplayMember is set, so text-based
        /// lookups also see the label.
        /// </summary>
        public override string ToString()
        {
            return Label;
        }

        #endregion
    }
}
