using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Renders an input-assistant item's cell as its icon and label; the text search passes the
    /// text it looks for, which a cell then shows in bold.
    /// </summary>
    internal class InputAssistantItemRenderer : IconLabelTreeTableViewRenderer
    {
        private readonly Func<string> findWhat;

        public InputAssistantItemRenderer(Func<string> findWhat)
            : base(false)
        {
            this.findWhat = findWhat;
        }

        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            string stFindWhat = findWhat?.Invoke();
            string text = node?.CellValues[nColumnIndex]?.ToString();
            return !string.IsNullOrEmpty(stFindWhat) && text != null && text.IndexOf(stFindWhat, StringComparison.OrdinalIgnoreCase) >= 0
                ? System.Drawing.FontStyle.Bold
                : System.Drawing.FontStyle.Regular;
        }
    }
}
