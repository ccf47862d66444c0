/*
 * Paints cell backgrounds in the styles and localization tree tables. Entries inherited from a
 * base style get a translucent yellow, and, for some renderers, category rows get light gray. The
 * static helpers choose a brush from the model node behind a view node and fill the cell bounds
 * with it. Each renderer class extends one base renderer: its DrawCell paints this background
 * first and then lets the base renderer draw the content on top. The fallback brush is passed as a
 * delegate, so the base renderer's own brush is requested only when no special case applies.
 */
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
    using System;
    using System.Drawing;

    /// <summary>
    /// Help methods for renderers of the general localization control and visual styles localization control.
    /// </summary>
    internal static class RendererHelp
    {
        /// <summary>
        /// Return Brush for the my tree localization control back or styles Indicator
        /// </summary>
        internal static Brush GetBackColorBrushStyles(TreeTableViewNode node, int nColumnIndex, Boolean evaluateCategories, DefaultBrushDelegate defaultBrushDlg)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.View == null)
            {
                throw new ArgumentNullException("node is not associated with a view");
            }

            // The view maps its display node to the model node, and the model node's type decides
            // the colour.
            ITreeTableNode modelNode = node.View.GetModelNode(node);

            // The category check comes first and applies only when evaluateCategories is set. The
            // font, colour and icon renderers pass false, so their category rows fall through to
            // the default brush.
            if (evaluateCategories && modelNode is StyleControlStylesCategoryNode)
            {
                return new SolidBrush(Color.LightGray);
            }

            // Only style nodes whose entry is flagged FromBaseStyle get the base-entry brush. A
            // style node without an entry falls through to the default.
            if (modelNode is StyleControlStylesNode &&
                ((StyleControlStylesNode)modelNode).StyleEntry != null
                && ((StyleControlStylesNode)modelNode).StyleEntry.FromBaseStyle)
            {
                return CreateBaseEntryBrush();
            }

            return defaultBrushDlg();
        }

        /// <summary>
        /// Return Brush for the my tree styles editor back or localization editor Indicator
        /// </summary>
        internal static Brush GetBackColorBrushLocalization(TreeTableViewNode node, int nColumnIndex, DefaultBrushDelegate defaultBrushDlg)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.View == null)
            {
                throw new ArgumentNullException("node is not associated with a view");
            }

            // The as cast gives null for other node kinds, and those nodes get the default brush.
            LocalizationControlNode modelNode = node.View.GetModelNode(node) as LocalizationControlNode;

            // IsBaseOnly is asked per column, so cells in one row can be marked differently.
            if (modelNode != null && modelNode.IsBaseOnly(nColumnIndex))
            {
                return CreateBaseEntryBrush();
            }

            return defaultBrushDlg();
        }

        /// <summary>
        /// Supplies the renderer's normal brush on demand. The renderers pass a lambda that calls
        /// the base class GetBackColorBrush, which bypasses their own overrides.
        /// </summary>
        internal delegate Brush DefaultBrushDelegate();

        /// <summary>
        /// Helper function for the special rendering that draws the given brush behind the content of the cell specified
        /// by node and column index.
        /// </summary>
        /// <param name="node">The node to render. Must not be null. If the node is null, an ArgumentNullException is thrown.</param>
        /// <param name="nColumnIndex">The column index of the cell to render.</param>
        /// <param name="g">The graphics to render to. Must not be null. If the node is null, an ArgumentNullException is thrown.</param>
        /// <param name="backgroundBrush">The background brush.</param>
        internal static void DrawCellBackground(TreeTableViewNode node, int nColumnIndex, Graphics g, Brush backgroundBrush)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (g == null)
            {
                throw new ArgumentNullException("g");
            }

            if (node.View == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Fills only the cell's aligned bounds as returned by GetBounds, not the whole row.
            Rectangle rc = node.GetBounds(nColumnIndex, CellBoundsPortion.RectWithAlignment);

            g.FillRectangle(backgroundBrush, rc);
        }

        /// <summary>
        /// Color (255, 255, 200) has ARGB 0xFFFFFFC8. The mask 0x00ffffff clears the alpha to give
        /// 0x00FFFFC8, and OR with 0xA0000000 sets the alpha to 160 of 255, giving 0xA0FFFFC8.
        /// &amp; binds tighter than |, so the mask applies before the alpha is set. unchecked is
        /// needed because 0xA0000000 exceeds Int32.MaxValue.
        /// </summary>
        private static Brush CreateBaseEntryBrush()
        {
            // create solid light yellow brush with partial transparency
            return new SolidBrush(Color.FromArgb(Color.FromArgb(255, 255, 200).ToArgb() & 0x00ffffff | unchecked((int)0xA0000000)));
        }
    }

    /// <summary>
    /// Fixed-choice renderer whose cells get category and base-style backgrounds.
    /// </summary>
    internal class CategoryAwareFixedChoiceRenderer : FixedChoiceTreeTableViewRenderer
    {
        internal CategoryAwareFixedChoiceRenderer(System.Collections.ICollection collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Returns transparent, so any use of GetBackColorBrush other than DrawCell's paints
        /// nothing. DrawCell gets the real brush through its lambda, which calls the base
        /// implementation directly.
        /// </summary>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return new SolidBrush(Color.Transparent);
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // evaluateCategories is true, so category rows are filled light gray. The using block
            // disposes the brush once the cell is filled.
            using (Brush backgroundBrush = RendererHelp.GetBackColorBrushStyles(node, nColumnIndex, true, () => base.GetBackColorBrush(node, nColumnIndex)))
            {
                RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
            }
            // Content is drawn after the background so it stays on top of the fill.
            base.DrawCell(node, nColumnIndex, g);
        }
    }

    internal class CategoryAwareLabelRenderer : MultilineTextTreeTableViewRenderer
    {
        /// <summary>
        /// One shared instance that callers can reuse instead of creating their own.
        /// </summary>
        internal static readonly CategoryAwareLabelRenderer Singleton = new CategoryAwareLabelRenderer();

        internal CategoryAwareLabelRenderer()
        {
        }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Unlike the fixed-choice renderer, this override returns the styled brush itself, so
            // any caller of GetBackColorBrush receives it, not only DrawCell.
            return RendererHelp.GetBackColorBrushStyles(node, nColumnIndex, true, () => base.GetBackColorBrush(node, nColumnIndex));
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush backgroundBrush = GetBackColorBrush(node, nColumnIndex))
            {
                RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
            }
            base.DrawCell(node, nColumnIndex, g);
        }
    }

    internal class BaseStyleAwareFontRenderer : ColoredFontViewRenderer
    {
        internal BaseStyleAwareFontRenderer() : base(false, false) {}

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // evaluateCategories is false: category rows keep the default background, and only
            // base-style entries are highlighted.
            return RendererHelp.GetBackColorBrushStyles(node, nColumnIndex, false, () => base.GetBackColorBrush(node, nColumnIndex));
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush backgroundBrush = GetBackColorBrush(node, nColumnIndex))
            {
                RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
            }
            base.DrawCell(node, nColumnIndex, g);
        }
    }

    internal class BaseStyleAwareColorRenderer : ColorWithAlphaLabelTreeTableViewRenderer
    {
        internal BaseStyleAwareColorRenderer() : base(false) { }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Same choice as the font renderer: only base-style entries change colour.
            return RendererHelp.GetBackColorBrushStyles(node, nColumnIndex, false, () => base.GetBackColorBrush(node, nColumnIndex));
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush backgroundBrush = GetBackColorBrush(node, nColumnIndex))
            {
                RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
            }
            base.DrawCell(node, nColumnIndex, g);
        }
    }

    internal class BaseStyleAwareIconLabelRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// True only while DrawCell paints the background. At all other times GetBackColorBrush
        /// returns transparent, so the styled brush is painted once per cell, from DrawCell.
        /// </summary>
        Boolean _realBackground;

        internal BaseStyleAwareIconLabelRenderer() : base(true) {}

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if( _realBackground == false )
            {
                return new SolidBrush( Color.Transparent );
            }

            return RendererHelp.GetBackColorBrushStyles(node, nColumnIndex, false, () => base.GetBackColorBrush(node, nColumnIndex));
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            try
            {
                _realBackground = true;

                using (Brush backgroundBrush = GetBackColorBrush(node, nColumnIndex))
                {
                    RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
                }
            }
            finally
            {
                // The finally block resets the flag even if painting throws, so later calls cannot
                // see a stale true.
                _realBackground = false;
            }

            // Runs after the reset, so any background brush requested during content drawing is
            // transparent.
            base.DrawCell(node, nColumnIndex, g);
        }
    }

    internal class BaseStyleAwareLocalizationRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Same flag pattern as the icon renderer, used with the localization brush choice.
        /// </summary>
        Boolean _realBackground;

        internal BaseStyleAwareLocalizationRenderer() : base(true) { }

        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (_realBackground == false)
            {
                return new SolidBrush(Color.Transparent);
            }

            // Column-dependent: only cells whose localization node reports IsBaseOnly for this
            // column are tinted.
            return RendererHelp.GetBackColorBrushLocalization(node, nColumnIndex, () => base.GetBackColorBrush(node, nColumnIndex));
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            try
            {
                _realBackground = true;

                using (Brush backgroundBrush = GetBackColorBrush(node, nColumnIndex))
                {
                    RendererHelp.DrawCellBackground(node, nColumnIndex, g, backgroundBrush);
                }
            }
            finally
            {
                // The reset keeps the tint from reaching GetBackColorBrush calls made outside this
                // background step.
                _realBackground = false;
            }

            base.DrawCell(node, nColumnIndex, g);
        }
    }
}
