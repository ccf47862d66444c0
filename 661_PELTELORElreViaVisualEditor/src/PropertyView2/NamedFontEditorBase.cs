/*
 * Edits and draws font-valued cells of a tree-table property view. DoBeginEdit builds a panel with
 * a FontPicker and a "..." button, and DoAcceptEdit reads the picker's named selection back,
 * falling back to its explicit selection. The button closes the in-place edit, then opens either
 * the standard Windows font dialog or a TargetFontDialog, depending on whether target fonts were
 * supplied, and writes any confirmed result through SetValue. NamedFontEditor maps the abstract
 * hooks onto a node and column pair. NamedFontRenderer draws a description as text in that font: a
 * named font's localized name, or a name, a point size and a style suffix.
 */
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.PropertyView;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    #region NamedFontEditorBase

    /// <summary>
    /// An <see cref="ITreeTableViewEditor"/> that handles named fonts.
    /// </summary>
    public abstract class NamedFontEditorBase
    {
        /// <summary>
        /// Handed to the FontPicker when not null; with null the picker is built with its
        /// parameterless constructor.
        /// </summary>
        protected readonly IEnumerable<INamedFontDescription> _namedFonts;
        /// <summary>
        /// Only the three-argument constructor sets this. While it is null the "..." button opens
        /// the Windows FontDialog, otherwise a TargetFontDialog built from it and _colors.
        /// </summary>
        protected readonly IVisualTargetFonts                 _fonts;
        protected readonly Color[]                            _colors;

        /// <summary>
        /// Leaves _fonts and _colors null, so the "..." button of editors made this way always uses
        /// the Windows font dialog.
        /// </summary>
        protected NamedFontEditorBase(IEnumerable<INamedFontDescription> namedFonts)
        {
            _namedFonts = namedFonts;
        }

        protected NamedFontEditorBase(IEnumerable<INamedFontDescription> namedFonts, IVisualTargetFonts fonts, Color[] colors)
        {
            _namedFonts = namedFonts;
            _fonts      = fonts;
            _colors     = colors;
        }

        /// <summary>
        /// Expects the panel from DoBeginEdit, where the picker is the first child because it is
        /// added before the button. Returns the named selection when there is one, else the
        /// explicit selection, which may itself be null. Returns null when the control has no
        /// children or its first child is not a FontPicker.
        /// </summary>
        protected object DoAcceptEdit(Control control)
        {
            if (control.Controls.Count > 0)
            {
                FontPicker fontPicker = control.Controls[0] as FontPicker;
                if (fontPicker != null)
                {
                    INamedFontDescription namedFont = fontPicker.NamedFontSelection;
                    if (namedFont != null)
                        return namedFont;

                    IFontDescription explicitFont = fontPicker.ExplicitFontSelection;
                    return explicitFont;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the in-place editor from the hooks below, so it works for any subclass that can
        /// map its cell data to a value, bounds and view font. The button click is the only path to
        /// the dialogs.
        /// </summary>
        protected Control DoBeginEdit(object nodeCellData)
        {
            IFontDescription   fontDescription = GetFont(nodeCellData);

            Rectangle          bounds          = GetBounds(nodeCellData);
            Font               font            = GetViewFont(nodeCellData);

            Panel              panel           = new Panel();

            FontPicker         selector        = (_namedFonts != null) ? new FontPicker(_namedFonts) : new FontPicker();
            Button             button          = new Button();

            panel.Bounds       = bounds;

            const string       text            = "...";
            // The button width scales with the view font, for example 9 pt gives 27 px. The button
            // sits at the right edge of the panel and the picker fills the rest, so a 200 px cell
            // leaves 173 px for the picker.
            int                buttonWidth     = (int)(font.SizeInPoints * 3);

            button.FlatStyle   = FlatStyle.Standard;
            button.Text        = text;
            button.Size        = new Size(buttonWidth, bounds.Height);
            button.Location    = new Point(bounds.Width - buttonWidth, 0);
            button.Font        = font;

            // The click handler is shared by every button this editor creates, so the cell data
            // travels on the Tag rather than in a field.
            button.Tag         = nodeCellData;
            button.Click       += OnFontButtonClick;

            selector.Location  = Point.Empty;
            selector.Size      = new Size(bounds.Width - button.Width, bounds.Height);
            // A named description preselects an entry in the picker's named list. Anything else,
            // null included, is set as the explicit selection.
            INamedFontDescription namedFontDescription = fontDescription as INamedFontDescription;
            if (namedFontDescription != null)
            {
                selector.NamedFontSelection = namedFontDescription;
            }
            else
            {
                selector.ExplicitFontSelection = fontDescription;
            }

            // The order of these two calls keeps the picker at Controls[0], which DoAcceptEdit
            // relies on.
            panel.Controls.Add(selector);
            panel.Controls.Add(button);

            return panel;
        }

        /// <summary>
        /// The hooks let the base class work on an opaque cell-data object. NamedFontEditor
        /// implements them for NodeIndexCellData.
        /// </summary>
        protected abstract IFontDescription GetFont(object nodeCellData);
        protected abstract Rectangle        GetBounds(object nodeCellData);
        protected abstract Font             GetViewFont(object nodeCellData);
        protected abstract void             EndEdit(object nodeCellData);
        protected abstract void             SetValue(object nodeCellData, IFontDescription fontDescription);
        protected abstract IWin32Window     GetViewAsWindow(object nodeCellData);

        /// <summary>
        /// Any exception from either dialog path, such as a failed Font construction for a font
        /// that is not installed, is reported through the message service together with the
        /// FontNotChanged text, and the cell value stays unchanged.
        /// </summary>
        private void OnFontButtonClick(object sender, EventArgs e)
        {
            object nodeCellData = (sender as Button).Tag;

            try
            {
                IFontDescription fontDescription = GetFont(nodeCellData);
                // The choice depends only on whether target fonts were passed to the constructor,
                // not on the current value.
                if (_fonts == null)
                    ShowWindowsFontDialog(nodeCellData, fontDescription);
                else
                    ShowNamedFontDialog(nodeCellData, fontDescription);
            }
            catch (Exception exception)
            {
                APEnvironment.MessageService.Error(exception.Message + " " + Strings.FontNotChanged, "PropertyView_NoTrueTypeFont");
            }
        }

        /// <summary>
        /// Fills the dialog with the current colour, additional style, script identification and
        /// font, closes the in-place edit, and on OK stores a new ExplicitFontDescription built
        /// from the dialog's pixel-based result.
        /// </summary>
        private void ShowNamedFontDialog(object data, IFontDescription font)
        {
            TargetFontDialog dialog = new TargetFontDialog(_fonts, _colors);

            Color color;
            // A named style colour has no concrete Color, so the dialog shows black and hides its
            // colour choice. Otherwise Color is cast directly to Color.
            if (font.Color is INamedStyleColor)
            {
                color              = Color.Black;
                dialog.HideFontColor = true;
            }
            else
            {
                color = (Color)font.Color;
            }

            IAdditionalFontStyle fontWeight = font as IAdditionalFontStyle;
            if (fontWeight != null)
            {
                dialog.AdditionalFontStyle = fontWeight.AdditionalFontStyle;
            }

            IScriptIdentification scriptIdentification = font as IScriptIdentification;
            if (scriptIdentification != null)
            {
                dialog.ScriptIdentification = scriptIdentification.ScriptIdentification;
            }

            // The size is DoubleFontSize when the description offers one above 0.1, otherwise
            // Size, and it is interpreted in pixels. For example, DoubleFontSize 13.5 gives 13.5
            // px, while DoubleFontSize 0 falls back to Size.
            ColorFontView colorFontView = new PropertyView.ColorFontView(color, new Font(font.Name, font is IFontDescription3 && ((IFontDescription3)font).DoubleFontSize > 0.1f ? (float)((IFontDescription3)font).DoubleFontSize : font.Size, font.Style, GraphicsUnit.Pixel));
            colorFontView.FontName = font.Name;
            dialog.ColorFontView = colorFontView;

            // Ends the cell edit before the modal dialog opens. The dialog works from data and
            // font, which were captured beforehand.
            EndEdit(data);

            if (dialog.ShowDialog(GetViewAsWindow(data)) == DialogResult.OK)
            {
                ColorFontView newColorFontView = dialog.ColorFontViewInPixels;
                // The constructor receives the point size. The next line then stores the pixel
                // size from the same font in DoubleFontSize.
                ExplicitFontDescription newFont = new ExplicitFontDescription(newColorFontView.FontName, newColorFontView.Font.Style,
                    newColorFontView.Font.SizeInPoints, newColorFontView.Color, dialog.AdditionalFontStyle, dialog.ScriptIdentification);
                newFont.DoubleFontSize = newColorFontView.Font.Size;  //may overwrite the size if already set
                SetValue(data, newFont);
            }
        }

        /// <summary>
        /// The Windows dialog has no separate Medium or Light weight. A " Medium" or " Light"
        /// suffix is cut from the family name on the way in, and on the way out such a suffix in
        /// the returned family becomes a FontStyleFlags value.
        /// </summary>
        private void ShowWindowsFontDialog(object data, IFontDescription font)
        {
            FontDialog fontDialog = new FontDialog();
            fontDialog.ShowEffects = true;

            EndEdit(data);
            string fontName = font.Name;
            // Cuts the name at the first occurrence of the suffix, for example "Sans Medium"
            // becomes "Sans".
            if (font.Name.EndsWith(" Medium"))   //Hack
            {
                fontName = fontName.Remove(font.Name.IndexOf(" Medium"));
            }
            else if (font.Name.EndsWith(" Light"))
            {
                fontName = fontName.Remove(font.Name.IndexOf(" Light"));
            }
            // Size is passed in pixels here, the same unit the renderer converts from.
            fontDialog.Font        = new Font(fontName, (float)font.Size, font.Style, GraphicsUnit.Pixel);

            if (fontDialog.ShowDialog(GetViewAsWindow(data)) == DialogResult.OK)
            {
                Font newFont = fontDialog.Font;
                // Reads the family name for language id 0x409, so the suffix checks below run
                // against that name rather than a localized one.
                string name = fontDialog.Font.FontFamily.GetName(0x409);
                FontStyleFlags newAdditionalFontStyle = 0;
                FontStyle fontStyle = newFont.Style;
                // When the weight comes from a Medium or Light family, a plain Bold style is reset
                // to Regular. Combined styles such as Bold|Italic are left as they are.
                if (name.EndsWith(" Medium"))      //Hack
                {
                    newAdditionalFontStyle = FontStyleFlags.Medium;
                    if (fontStyle == FontStyle.Bold)
                        fontStyle = FontStyle.Regular;
                }
                else if (name.EndsWith(" Light"))
                {
                    newAdditionalFontStyle = FontStyleFlags.Light;
                    if (fontStyle == FontStyle.Bold)
                        fontStyle = FontStyle.Regular;
                }
                // Rebuilds the font with the family name and the possibly adjusted style, keeping
                // the dialog's size and unit.
                if (name != null)
                    newFont = new Font(name, newFont.Size, fontStyle, newFont.Unit);
                // The final argument passes 0 as the script identification. Unlike the named
                // dialog path, no DoubleFontSize is set here.
                IFontDescription newFontDescription = new ExplicitFontDescription(newFont, fontDialog.Color, newAdditionalFontStyle, 0);
                SetValue(data, newFontDescription);
            }
        }
    }
    #endregion NamedFontEditorBase


    #region NamedFontEditor

    /// <summary>
    /// An <see cref="ITreeTableViewEditor"/> that handles named fonts.
    /// </summary>
    public class NamedFontEditor : NamedFontEditorBase, ITreeTableViewEditor
    {
        /// <summary>
        /// With this constructor the button opens the Windows font dialog.
        /// </summary>
        public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts)
            : base (namedFonts)
        {
        }

        public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts, IVisualTargetFonts fonts, Color[] colors) 
            : base(namedFonts, fonts, colors)
        {
        }

        /// <summary>
        /// Only validates node and view. cImmediate and bEditComplete are not used.
        /// </summary>
        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Every override below casts back to NodeIndexCellData, and returns null or
            // Rectangle.Empty, or does nothing, for any other object.
            return DoBeginEdit(new NodeIndexCellData(node, nColumnIndex));
        }

        public object AcceptEdit(ITreeTableViewNode node, Control control)
        {
            return DoAcceptEdit(control);
        }

        /// <summary>
        /// False means the cell does not start editing on a single click.
        /// </summary>
        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #region implementation

        protected override IFontDescription GetFont(object nodeCellData)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                return (IFontDescription)nodeIndexCellData.Node.CellValues[nodeIndexCellData.ColumnIndex];
            return null;
        }

        protected override Rectangle GetBounds(object nodeCellData)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                return nodeIndexCellData.Node.GetBounds(nodeIndexCellData.ColumnIndex, CellBoundsPortion.Entry);            
            return Rectangle.Empty;
        }

        protected override Font GetViewFont(object nodeCellData)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                return nodeIndexCellData.Node.View.Font;
            return null;
        }

        protected override void EndEdit(object nodeCellData)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                nodeIndexCellData.Node.EndEdit(nodeIndexCellData.ColumnIndex, true);
        }

        protected override void SetValue(object nodeCellData, IFontDescription fontDescription)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                nodeIndexCellData.Node.View.GetModelNode(nodeIndexCellData.Node).SetValue(nodeIndexCellData.ColumnIndex, fontDescription);
        }

        protected override IWin32Window GetViewAsWindow(object nodeCellData)
        {
            NodeIndexCellData nodeIndexCellData = nodeCellData as NodeIndexCellData;
            if (nodeIndexCellData != null)
                return nodeIndexCellData.Node.View;
            return null;
        }
        #endregion implementation
    }
    #endregion NamedFontEditor
    
    #region NamedFontRenderer
    /// <summary>
    /// Draws a font description in the font it describes, shrunk to fit the cell's text bounds. A
    /// single shared instance is exposed through Singleton.
    /// </summary>
    public class NamedFontRenderer : LabelTreeTableViewRenderer
    {
        #region SingletonMgmt

        public NamedFontRenderer() : base (false)
        {
        }

        /// <summary>
        /// Created once when the type is initialized. The constructor is public, so other instances
        /// are still possible.
        /// </summary>
        private static NamedFontRenderer s_Singleton = new NamedFontRenderer();

        /// <summary>
        /// The one and only <see cref="NamedFontRenderer"/> instance.
        /// </summary>
        public static ITreeTableViewRenderer Singleton
        {
            get
            {
                return s_Singleton;
            }
        }
        #endregion SingletonMgmt

        public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            ITreeTableView view = TestForArgs(node, g);

            // Casts the cell value, which throws if that value is not an IFontDescription. A null
            // value fails later at value.Name.
            IFontDescription value = (IFontDescription)node.CellValues[nColumnIndex];
            StringFormat    format = _leftFormat;

            Rectangle bounds      = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            string AdditionalFontStyle = String.Empty;

            if (value is IAdditionalFontStyle)
            {
                FontStyleFlags flags = ((IAdditionalFontStyle)value).AdditionalFontStyle;
                AdditionalFontStyle  = GetFontStyle(flags);    
            }
            // A non-empty DisplayName from IFontDescription4 replaces Name, both for the font used
            // to draw and for the text shown.
            string fontName = value.Name;
            if (value is IFontDescription4)
            {
                string stDisplayName = ((IFontDescription4)value).DisplayName;
                if (!string.IsNullOrEmpty(stDisplayName))
                    fontName = stDisplayName;
            }

            using (Brush brush = new SolidBrush(view.ForeColor))
            {
                // Size is held in pixels and converted to points for drawing. Both this font and
                // the limited font are disposed after the call.
                using (Font font = new Font(fontName, Utilities.FontSizePx2Pt(value.Size), value.Style, GraphicsUnit.Point))
                {
                    string stDrawString = GetStringToDisplay(value, font, fontName, AdditionalFontStyle);
                    // Indents the text by 2 px and shrinks the width to match, so the right edge
                    // stays put.
                    bounds.X += 2;
                    bounds.Width -= 2;

                    using (Font limitedFont = Utilities.LimitFontHeightToRectangle(fontName, font, g, bounds))
                    {
                        g.DrawString(stDrawString, limitedFont, brush, bounds, format); 
                    }                    

                }
            }
        }

        #region implementation

        private ITreeTableView TestForArgs(ITreeTableViewNode node, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            ITreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            return view;
        }

        /// <summary>
        /// For named fonts the text is the localized name. Otherwise it is the name and the size
        /// rounded to whole points, for example "Sans; 12". A non-empty style text is then
        /// appended, for example "Sans; 12; " followed by the light label.
        /// </summary>
        private string GetStringToDisplay(IFontDescription fontDesc, Font font, string fontName, string stFontStyle)
        {
            INamedFontDescription namedFontDescription = fontDesc as INamedFontDescription;

            string stDrawString;

            if (namedFontDescription != null)
            {
                stDrawString = namedFontDescription.LocalizedName;
            }
            else
            {
                if (!String.IsNullOrEmpty(fontName))
                {
                    // Uses the same DoubleFontSize-over-Size rule as the named dialog, so a
                    // fractional pixel size shows its rounded point equivalent.
                    float doubleFontSize = fontDesc  is IFontDescription3 && ((IFontDescription3)fontDesc).DoubleFontSize > 0.1f ? (float)((IFontDescription3)fontDesc).DoubleFontSize : fontDesc.Size;
                    stDrawString = fontName + "; " + Math.Round(Utilities.FontSizePx2Pt(doubleFontSize), 0);
                }
                else
                {
                    // With no name, the text comes from the inherited ConvertToString of the built
                    // Font, passed through Utilities.AdaptFontSize.
                    stDrawString = Utilities.AdaptFontSize(ConvertToString(font));
                }
            }
            if (!String.IsNullOrEmpty(stFontStyle))
            {
                stDrawString = stDrawString + "; " + stFontStyle;
                
            }
    
            return stDrawString;
        }

        /// <summary>
        /// Checks the weights in the order Light, Medium, Bold, Black, and the first match wins,
        /// each paired with Italic when that flag is set. Light|Bold therefore yields only the
        /// light text. Italic alone, or no flags at all, yields an empty string.
        /// </summary>
        private string GetFontStyle(FontStyleFlags additionalFontStyle)
        {
            string AdditionalFontStyle = string.Empty;

            if ((additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light &&
                (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            {
                AdditionalFontStyle += Strings.font_light_italic;

            }
            else if ((additionalFontStyle & FontStyleFlags.Light) == FontStyleFlags.Light)
            {
                AdditionalFontStyle += Strings.font_light;
            }
            else if ((additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium &&
                (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            {
                AdditionalFontStyle += Strings.font_medium_italic;

            }
            else if ((additionalFontStyle & FontStyleFlags.Medium) == FontStyleFlags.Medium)
            {
                AdditionalFontStyle += Strings.font_medium;
            }
            else if ((additionalFontStyle & FontStyleFlags.Bold) == FontStyleFlags.Bold &&
                (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            {
                AdditionalFontStyle += Strings.font_bold_italic;

            }
            else if ((additionalFontStyle & FontStyleFlags.Bold) == FontStyleFlags.Bold)
            {
                AdditionalFontStyle += Strings.font_bold;
            }
            else if ((additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black &&
                (additionalFontStyle & FontStyleFlags.Italic) == FontStyleFlags.Italic)
            {
                AdditionalFontStyle += Strings.font_black_italic;

            }
            else if ((additionalFontStyle & FontStyleFlags.Black) == FontStyleFlags.Black)
            {
                AdditionalFontStyle += Strings.font_black;
            }

            return AdditionalFontStyle;
        }
        #endregion implementation
    }
    #endregion NamedFontRenderer
}
