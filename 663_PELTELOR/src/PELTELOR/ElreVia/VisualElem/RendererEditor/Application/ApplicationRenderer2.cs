/*
 * Draws an application property cell as the default application icon followed by the value's plain
 * text, truncated with an ellipsis to the remaining width. Unlike ApplicationRenderer, it does no
 * validity check and has no owning-application fallback. A null value, or one whose text is empty,
 * draws nothing.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.PropertyView;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationRenderer2 : IPropertyViewRenderer
  {
    #region fields

    private Icon _icon;

    #endregion 

    internal ApplicationRenderer2()
    {
      // Initialize default icon
      _icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
    }

    #region IPropertyViewRenderer Members

    public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      if (nodeDescription.Value != null)
      {
        string stVal = GetStringRepresentation(nodeDescription, nColumnIndex);
        if (!string.IsNullOrEmpty(stVal))
        {
          Rectangle rc = nodeDescription.Bounds;
          Rectangle rcIcon = nodeDescription.Bounds;
          // The icon sits one pixel inside the cell at its native size.
          rcIcon.X += 1; rcIcon.Y += 1; rcIcon.Width = _icon.Width; rcIcon.Height = _icon.Height;
          g.DrawIcon(this._icon, rcIcon);
          // The text starts the icon's width plus two pixels to the right and two pixels down, so
          // a 100-pixel cell with a 16-pixel icon leaves 82 pixels for text.
          rc.X += _icon.Width + 2; rc.Y += 2; rc.Width -= _icon.Width + 2;

          stVal = GetTruncatedText(stVal, rc.Width, nodeDescription.Font);

          g.DrawString(stVal, nodeDescription.Font, new SolidBrush(nodeDescription.ForeColor), rc);
        }
      }
    }

    public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      return nodeDescription.Bounds;
    }

    public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      return nodeDescription.Bounds.Width;
    }

    public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
    {
      if (nodeDescription.Value == null)
        return string.Empty;

      string stText = nodeDescription.Value.ToString();

      return stText;
    }

    #endregion

    /// <summary>
    /// Same trimming as ApplicationRenderer.GetTruncatedText. Characters are removed from the end
    /// while a trailing ellipsis is kept, re-measuring after each removal, until the text fits or
    /// no characters are left.
    /// </summary>
    internal string GetTruncatedText(string stText, int iColWidth, System.Drawing.Font font)
    {
      int iWidth = TextRenderer.MeasureText(stText, font).Width;
      if (iWidth > iColWidth)
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(stText).Append("...");
        for (int i = stText.Length - 1; iWidth > iColWidth && i >= 0; i--)
        {
          sb.Remove(i, 1); stText = sb.ToString();
          iWidth = TextRenderer.MeasureText(stText, font).Width;
        }
      }
      return stText;
    }
  }
}
