/*
 * Shows the preview image of a visualization style, or an error message in red, inside a user
 * control. DisplayStyle first loads a stored preview from the repository. If none exists and
 * rendering is allowed, it renders one and loads it again; any failure is stored as an exception.
 * The Paint handler reads the two shared fields, the error and the image, and draws whichever
 * applies, with the error taking priority. The factory builds the control either on its own or in
 * place of an existing child control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles.Preview
{
    /// <summary><c>IStylePreviewControl</c> implementation that renders a visualization 
    /// style preview.</summary>
    public class StylePreviewControl : UserControl, IStylePreviewControl
    {
        /// <summary>
        /// When set, its Message is painted instead of the image, and DisplayStyle returns false.
        /// </summary>
        private Exception _styleRenderException;
        /// <summary>
        /// An independent Bitmap copy built by TryLoadImage; null means nothing to draw.
        /// </summary>
        private Image _stylePreview;
        private bool _scaleImage;
        private bool _renderStyles;
        private IContainer components;

        public StylePreviewControl()
        {
            InitializeComponent();
        }

        #region IStylePreviewControl members
        
        /// <summary>If <c>true</c>, the preview image is scaled to fit the control,
        /// otherwise it is drawn centered without scaling.</summary>
        [Browsable(true)]
        public bool ScalePreviewImage
        {
            get { return _scaleImage; }
            set { _scaleImage = value; }
        }

        /// <summary>If <c>true</c>, the preview image shall be rendered if it not yet exists,
        /// otherwise no preview image is rendered if none exists.</summary>
        [Browsable(true)]
        public bool RenderStyleIfNecessary
        {
            get { return _renderStyles; }
            set { _renderStyles = value; }
        }

        /// <summary>Initializes the <c>IStylePreviewControl</c>.</summary>
        /// <param name="renderNotAvailableStyles"><c>true</c> if not available 
        /// preview images may be rendered.</param>
        /// <param name="scaleStyleImage"><c>true</c> if scaling shall be used,
        /// otherwise the image will be clipped.</param>
        public void Initialize(bool renderNotAvailableStyles, bool scaleStyleImage)
        {
            _renderStyles = renderNotAvailableStyles;
            _scaleImage = scaleStyleImage;
        }

        /// <summary>Displays a specified visualization style.</summary>
        public bool DisplayStyle(string styleDisplayName)
        {
            // A null name clears both fields, so Paint just fills the background, and this counts
            // as success.
            if (styleDisplayName == null)
            {
                _stylePreview = null;
                _styleRenderException = null;
                Invalidate();
                return true;
            }

            try
            {
                // Reset first so an error from an earlier style is not shown for this one.
                _styleRenderException = null;
                _stylePreview = TryLoadImage(styleDisplayName);
                if (_stylePreview != null)
                {
                    Invalidate();
                    return true;
                }
                else
                {
                    if (_renderStyles)
                    {
                        // Rendering leaves _stylePreview null here; the image is loaded after the
                        // try block once no error was recorded.
                        RenderPreviewImage(styleDisplayName);
                    }
                    else
                    {
                        // With rendering disabled, a missing preview becomes an error message that
                        // Paint draws in red.
                        _styleRenderException = new Exception(Strings.PreviewCurrentlyNotAvailable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from loading or rendering are not rethrown; their message is
                // displayed and the call returns false.
                _styleRenderException = ex;
            }

            // Any problems occurred?
            if (_styleRenderException == null)
            {
                // Reached only after a successful render. If rendering produced no loadable image,
                // _stylePreview stays null and the control is just cleared, yet true is still
                // returned.
                _stylePreview = TryLoadImage(styleDisplayName);
                Invalidate();
                return true;
            }

            Invalidate();
            return false;
        }

        /// <summary>A <c>System.Windows.Forms.Control</c> the visualization style can be 
        /// rendered into.</summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        #endregion

        /// <summary>
        /// The repository image is disposed when the using block ends, so a new Bitmap is made from
        /// it before returning.
        /// </summary>
        private static Image TryLoadImage(string styleDisplayName)
        {
            using (Image img = Repository.Singleton.Preview.TryLoadPreviewImage(styleDisplayName))
            {
                if (img != null)
                {
                    return new System.Drawing.Bitmap(img);
                }
            }
            return null;
        }

        /// <summary>
        /// The renderer is created and disposed for a single render; nothing is returned, and
        /// DisplayStyle reloads the result through TryLoadImage.
        /// </summary>
        private static void RenderPreviewImage(string styleDisplayName)
        {
            using (IVisualizationStylesPreviewRenderer previewCreator = Repository.Singleton.Preview.CreatePreviewCreator())
            {
                previewCreator.RenderPreviewImage(styleDisplayName);
            }
        }

        private void StylePreviewControl_Paint(object sender, PaintEventArgs e)
        {
            if (_styleRenderException != null)
            {
                using (Brush br = new SolidBrush(Color.Red))
                {
                    // Centers the message both horizontally and vertically within the client area.
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    e.Graphics.DrawString(_styleRenderException.Message, Font, br, ClientRectangle, sf);
                }
                return;
            }

            if (_stylePreview != null)
            {
                if (_scaleImage)
                    DrawImageScaledCentered(_stylePreview, e.Graphics, ClientRectangle);
                else
                    DrawImageCentered(_stylePreview, e.Graphics, ClientRectangle);
            }
            else
            {
                // With no image and no error, the control is cleared to the system control color.
                e.Graphics.Clear(SystemColors.Control);
            }
        }

        private void DrawImageCentered(Image img, Graphics g, Rectangle r)
        {
            // Offsets go negative when the image is larger than the client area, cropping it
            // evenly. For example, client width 100 and image width 140 give x = -20.
            int x = (r.Width - img.Width) / 2;
            int y = (r.Height - img.Height) / 2;
            g.DrawImageUnscaled(img, x, y);
        }

        private void DrawImageScaledCentered(Image img, Graphics g, Rectangle r)
        {
            Rectangle r2;
            // Compares aspect ratios and fits the side that limits the image. For example, client
            // 200x100 and image 400x100 give 4 > 2, so the image is drawn at 200x50 and shifted
            // down by 25.
            if (img.Width / (float)img.Height > r.Width / (float)r.Height)
            {
                r2 = Rectangle.FromLTRB(0, 0, r.Width, r.Width * img.Height / img.Width);
                r2.Offset(0, (r.Height - r2.Height) / 2);
            }
            else
            {
                // The image is relatively taller, so its height fills the client and its width is
                // scaled and centered horizontally; the integer division truncates.
                r2 = Rectangle.FromLTRB(0, 0, r.Height * img.Width / img.Height, r.Height);
                r2.Offset((r.Width - r2.Width) / 2, 0);
            }
            g.DrawImage(img, r2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup; it also attaches the Paint handler that does all of the drawing.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(StylePreviewControl));
            this.SuspendLayout();
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Name = "StylePreviewControl";
            resources.ApplyResources(this, "$this");
            this.Paint += new PaintEventHandler(this.StylePreviewControl_Paint);
            this.ResumeLayout(false);
        }
    }

    /// <summary>A factory that creates instances of <c>StylePreviewControl</c>.</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{F09DEA87-6533-4559-BA24-992307E7A89D}")]
    public class StylePreviewControlFactory : IStylePreviewControlFactory
    {
        /// <summary>Creates a new class that implements <c>IStylePreviewControl</c>.</summary>
        /// <returns>A new instance of a <c>IStylePreviewControl</c> implementation.</returns>
        public IStylePreviewControl CreateControl()
        {
            // The new control keeps its default settings, so scaling and rendering stay off until
            // Initialize or the properties are set.
            return new StylePreviewControl();
        }

        public IStylePreviewControl CreateControlAndReplaceExisting(Control ctrl)
        {
            // A parent is required because the new control takes over the old one's place inside
            // it.
            if (ctrl == null)
                throw new ArgumentNullException("ctrl");
            if (ctrl.Parent == null)
                throw new ArgumentException("The given control must belong to a surrounding control", "ctrl");

            // Create a new IStylePreviewControl and replace the Control...
            StylePreviewControl styleControl = new StylePreviewControl();
            // Copies bounds, docking and anchoring so the replacement occupies the same layout
            // slot.
            styleControl.Bounds = ctrl.Bounds;
            styleControl.Dock = ctrl.Dock;
            styleControl.Anchor = ctrl.Anchor;

            Control parent = ctrl.Parent;
            // Add appends the new control to the end of the parent's collection, not at the
            // removed control's index.
            parent.Controls.Remove(ctrl);
            parent.Controls.Add(styleControl);

            return styleControl;
        }
    }
}
