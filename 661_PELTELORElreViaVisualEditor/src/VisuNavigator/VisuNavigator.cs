using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    /// <summary>
    /// This class is used as value in the cells of a <see cref="TreeTableView"/> node and has corresponding rendering and editing
    /// logic installed together with it.
    /// </summary>
    internal class VisuNodeData
    {
        //! The UI text.
        private readonly string _text;
        //! The UI icon.
        private readonly Image _icon;
        //! The optional Annotation (displayed in brackets after the text).
        private readonly string _optAnnotation;
        //! The text color.
        private readonly System.Drawing.Color _textColor;
        //! The font style, for example italic.
        private readonly FontStyle _fontStyle;
        
        //! Constructor.
        /*!
          This creates an instance with black text and no icon.
          \param text The UI text.
         */
        internal VisuNodeData(string text)
            : this(text, null) {}

        //! Constructor.
        /*!
          This creates an instance.
          \param text The text
          \param optAnnotation The optional annotation
          \param textColor The color of ths text
          \param fontStyle The font style
          \param icon The icon.
        */
        internal VisuNodeData(string text, string optAnnotation, Color textColor, FontStyle fontStyle, Image icon)
        {
            // text is required; annotation and icon may be null.
            if (text == null)
                throw new ArgumentNullException("text");

            _text = text;
            _optAnnotation = optAnnotation;
            _icon = icon;
            _textColor = textColor;
            _fontStyle = fontStyle;
        }

        //! Constructor.
        /*!
          This creates an instance with black text.
          \param text The UI text.
          \param icon The icon.
         */
        internal VisuNodeData(string text, Image icon)
            : this(text, null, Color.Black, FontStyle.Regular, icon) { }
        
        //! The UI icon to display.
        internal Image Icon { get { return _icon; } }
        //! The UI text to display.
        internal string Text { get { return _text; } }
        //! The Annotation to display (in brackets after the text)
        internal string Annotation { get { return _optAnnotation; }}
        //! The text color.
        internal Color TextColor { get { return _textColor; } }
        //! The font style.
        internal FontStyle TextFontStyle { get { return _fontStyle; }}
    }

    /// <summary>
    /// This class is used to display visualization nodes in the tree of the navigator view. It implements the render logic for the cells
    /// containing visualization nodes.
    /// </summary>
    internal class VisuNodeRenderer : ITreeTableViewRenderer
    {
        private readonly Func<string> _optHighlightSubstringDelegate;
        
        //! The StringFormat used by this class to format strings rendered by this renderer.
        private static readonly StringFormat STRING_FORMAT;
        
        /// <summary>
        /// Single line, near-aligned, vertically centred text that is cut with an ellipsis and has
        /// no hotkey prefix handling.
        /// </summary>
        static VisuNodeRenderer()
        {
            STRING_FORMAT = new StringFormat(StringFormat.GenericDefault);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;
        }
        
        internal VisuNodeRenderer()
            : this(null)
        { }

        /// <summary>
        /// The delegate is called on every DrawCell to get the current search text; null disables
        /// highlighting.
        /// </summary>
        internal VisuNodeRenderer(Func<string> highlightSubstringDelegate)
        {
            _optHighlightSubstringDelegate = highlightSubstringDelegate;
        }
        
        /// <summary>
        /// Returns the width, in pixels, to use when the column containing the specified node is automatically sized. This method is called during
        /// the sizing of the specified column
        /// </summary>
        /// <param name="node">The node for which preferred column width should be returned.</param>
        /// <param name="nColumnIndex">The column index for which the preferred width should be returned.</param>
        /// <param name="g">The Graphics object to use for calculating the string width.</param>
        /// <returns>The width of the column, needed to display the specified NodeLabel indicted as number of pixels.</returns>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Width is the icon plus a 4 px gap, the text in its own style, and the italic
            // annotation if there is one.
            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            
            int minimumWidth = data.Icon != null ? data.Icon.Width + 4 : 0;

            using (Font font = new Font(view.Font, data.TextFontStyle))
            {
                minimumWidth += TextRenderer.MeasureText(data.Text, font).Width;
            }
            
            if (data.Annotation != null)
            {
                using (Font font = new Font(view.Font, FontStyle.Italic))
                {
                    minimumWidth += TextRenderer.MeasureText(AnnotationText(data), font).Width;
                }
            }

            return minimumWidth;
        }

        /// <summary>
        /// Returns the rectangle that indicates the bounds of the editbox, in coordinates that are
        /// relative to the upper left corner of the node's tree table view.
        /// </summary>
        /// <param name="node">The node that the inplace editing box shows for.</param>
        /// <param name="nColumnIndex">The cell index for which the preferred width should be returned.</param>
        /// <param name="g">The Graphics to use for measurement.</param>
        /// <returns>The bounds of the inplace editbox.</returns>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            
            // The edit box starts after the icon and its 4 px gap so that only the text is
            // covered.
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
            if (data.Icon != null)
            {
                bounds.X += data.Icon.Width + 4;
                bounds.Width -= data.Icon.Width + 4;
            }
            return bounds;
        }

        /// <summary>
        /// This method is called by the edited view to draw a cell of a node.
        /// </summary>
        /// <param name="node">The node that owns the cell.</param>
        /// <param name="nColumnIndex">The column index of the cell.</param>
        /// <param name="g">The Graphics object to draw to.</param>
        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");


            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
            if (data != null)
            {
                // draw icon and text
                if (data.Icon != null)
                {
                    Rectangle iconRect = new Rectangle(r.Left, r.Top + (r.Height - data.Icon.Height) / 2, data.Icon.Width, data.Icon.Height);
                    g.DrawImage(data.Icon, iconRect);
                    // Drawing uses a 6 px gap after the icon, unlike the 4 px used when measuring and
                    // placing the edit box.
                    r.X += data.Icon.Width + 6;
                    r.Width -= data.Icon.Width + 6;
                }

                const TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

                string optHighlightSubstring = _optHighlightSubstringDelegate != null ? _optHighlightSubstringDelegate() : null;
                // Matching ignores case and uses only the first match.
                int nHighlightSubstringPos = !String.IsNullOrEmpty(optHighlightSubstring) ? data.Text.IndexOf(optHighlightSubstring, StringComparison.OrdinalIgnoreCase) : -1;
                
                int textWidth;
                using (Font font = new Font(view.Font, data.TextFontStyle))
                {
                    if (nHighlightSubstringPos >= 0)
                    {
                        string pre = data.Text.Substring(0, nHighlightSubstringPos);
                        string highlighted = data.Text.Substring(nHighlightSubstringPos, optHighlightSubstring.Length);

                        // Measuring inside "<" and ">" and subtracting the width of "<>" keeps the
                        // padding TextRenderer adds from being counted and counts leading and
                        // trailing blanks, e.g. 58 - 12 = 46 px.
                        int nStartPixel = TextRenderer.MeasureText("<" + pre + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
                        int nWidthPixel = TextRenderer.MeasureText("<" + highlighted + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;

                        g.FillRectangle(Brushes.Yellow, new Rectangle(r.X + nStartPixel, r.Y, nWidthPixel, r.Height));
                    }

                    TextRenderer.DrawText(g, data.Text, font, r, data.TextColor, flags);

                    // The drawn width after trimming sets where the annotation starts, so it
                    // follows any ellipsis.
                    textWidth = TextRenderer.MeasureText(g, data.Text, font, r.Size, flags).Width;
                }

                // render Annotation (e.g. "link to")...
                if (data.Annotation != null)
                {
                    r.X += textWidth;
                    r.Width -= textWidth;

                    using (Font font = new Font(view.Font, FontStyle.Italic))
                    {
                        // The annotation is drawn in italics in a lighter shade of the text color.
                        TextRenderer.DrawText(g, AnnotationText(data), font, r, ControlPaint.LightLight(data.TextColor), flags);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the text displayed in the sub item.
        /// </summary>
        /// <param name="node">The node for which the string representation should be retrieved</param>
        /// <param name="nColumnIndex">The column index (SubItemIndex) for which the string representation should be retrieved.</param>
        /// <returns>The text for the sub-item at the given column and node.</returns>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if(node == null)
                throw new ArgumentNullException("node");

            VisuNodeData data = node.CellValues[nColumnIndex] as VisuNodeData;
            string stResult = data != null ? data.Text : string.Empty;
            if (data != null && data.Annotation != null)
            {
                // Unlike the drawn annotation, this text has no spaces before or inside the
                // brackets.
                stResult += "(" + data.Annotation + ")";
            }
            return stResult;
        }
        
        private string AnnotationText(VisuNodeData data)
        {
            Debug.Assert(data != null, "data != null");
            Debug.Assert(data.Annotation != null, "data.Annotation != null");

            return "    ( " + data.Annotation + " )";
        }
    }
    
    /// <summary>
    /// Tree settings for the navigator: screens only, hierarchical, scoped and filtered by the
    /// navigator.
    /// </summary>
    class VisuNavigatorTreeBuilderConfig : IVisuNodeTreeBuilderConfig
    {
        private readonly IVisuNavigator _navigator;

        internal VisuNavigatorTreeBuilderConfig(IVisuNavigator navigator)
        {
            Debug.Assert(navigator != null, "navigator != null");

            _navigator = navigator;
        }
        
        public bool IncludeVisus
        {
            get { return true; }
        }

        public bool IncludeImagePools
        {
            get { return false; }
        }

        public bool Hierarchical
        {
            get { return true; }
        }

        public int ProjectHandle
        {
            get { return _navigator.ProjectHandle; }
        }

        public Guid ApplicationGuid
        {
            get { return _navigator.ApplicationGuid; }
        }

        public bool DisplayNode(IVisuNavigatorNode node)
        {
            // With no filter callback every node is shown.
            return _navigator.FilterCallback == null || _navigator.FilterCallback(_navigator, node);
        }
    }

    /// <summary>
    /// Flat toolbox tree that lists either image pools or screens, never both at once.
    /// </summary>
    class VisuToolboxTreeBuilderConfig : IVisuNodeTreeBuilderConfig
    {
        private readonly bool _forImagePools;
        private readonly int _projectHandle;
        private readonly Guid _appGuid;

        internal VisuToolboxTreeBuilderConfig(bool forImagePools, int projectHandle, Guid appGuid)
        {
            _forImagePools = forImagePools;
            _projectHandle = projectHandle;
            _appGuid = appGuid;
        }
        
        public bool IncludeVisus
        {
            get { return !_forImagePools; }
        }

        public bool IncludeImagePools
        {
            get { return _forImagePools; }
        }

        public bool Hierarchical
        {
            get { return false; }
        }

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        public Guid ApplicationGuid
        {
            get { return _appGuid; }
        }

        public bool DisplayNode(IVisuNavigatorNode node)
        {
            return true;
        }
    }
}
