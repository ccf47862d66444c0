using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    // Declared by no part; written from the find results model, which renders the match column with it and hands
    // it the text searched for.

    /// <summary>
    /// Renders a find result's text; a row whose text holds the text searched for (ignoring case) is drawn bold.
    /// </summary>
    internal class FindResultsNodeRenderer : LabelTreeTableViewRenderer
    {
        private readonly Func<string> _findWhat;

        internal FindResultsNodeRenderer(Func<string> findWhat)
            : base(false)
        {
            _findWhat = findWhat;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            string stFindWhat = _findWhat?.Invoke();
            string stText = Convert.ToString(node.CellValues[nColumnIndex]);
            if (!string.IsNullOrEmpty(stFindWhat) && stText != null && stText.IndexOf(stFindWhat, StringComparison.OrdinalIgnoreCase) >= 0)
                return FontStyle.Bold;
            return FontStyle.Regular;
        }
    }
}
