/*
 * Draws a property cell holding an application reference as a status icon followed by the value's
 * text, truncated with an ellipsis to fit. The constructor resolves the application that owns the
 * edited object once and keeps its full name, and an empty value is then drawn as that owning
 * application. The problem icon replaces the default one when the value is not a NameGuidObject.
 * It is also used when the value carries an empty guid that the owning-application fallback does
 * not cover. GetStringRepresentation turns an empty-guid reference with text into an error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.PropertyView;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
  internal sealed class ApplicationRenderer : IPropertyViewRenderer
  {
    #region fields
    private Icon _iconDefault;
    private Icon _iconProblem;
    private string _stMyFullyQualifiedApplication;

    #endregion

    #region constructor

    internal ApplicationRenderer(int nProjectHandle, Guid owningObjectGuid)
    {
      IMetaObjectStub owningApplication = null;
      // An unknown object guid is swallowed. The fallback name then stays null, and values with
      // empty text draw nothing.
      try
      {
        owningApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, owningObjectGuid, typeof(IApplicationObject));
      }
      catch (InvalidObjectGuidException)
      {
      }
      if (null != owningApplication)
      {
        _stMyFullyQualifiedApplication = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(owningApplication);
      }

      // Initialize icons
      _iconDefault = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ApplicationSmall.ico");
      _iconProblem = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.Problem.ico");

    }

    #endregion

    #region IPropertyViewRenderer Members

    public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
    {
      if (nodeDescription.Value != null)
      {
        string stVal = nodeDescription.Value.ToString();
        bool bIsMyApplication = false;
        // Example: a NameGuidObject with empty text and an empty guid, inside an application named
        // Dev.App, draws Dev.App with the default icon. With no owning application, stVal stays
        // empty and the cell is left blank.
        if(string.IsNullOrEmpty(stVal))
        {
          stVal = _stMyFullyQualifiedApplication;
          bIsMyApplication = !string.IsNullOrEmpty(_stMyFullyQualifiedApplication);
        }
        if (!string.IsNullOrEmpty(stVal))
        {
          Rectangle rc = nodeDescription.Bounds;

          // Draw status-icon
          Icon iconApplication = _iconDefault;
          // Check validity of the application
          NameGuidObject cxApp = nodeDescription.Value as NameGuidObject;
          if (null == cxApp)
          {
            iconApplication = _iconProblem;
          }
          else
          {
            Guid emptyGuid = new Guid();
            if (emptyGuid.Equals(cxApp.Guid) && !bIsMyApplication)
            {
              iconApplication = _iconProblem;
            }
          }

          // Output the status icon
          if (null != iconApplication)
          {
            Rectangle rcIcon = nodeDescription.Bounds;
            // The icon sits one pixel inside the cell at its native size.
            rcIcon.X += 1; rcIcon.Y += 1; rcIcon.Width = iconApplication.Width; rcIcon.Height = iconApplication.Height;
            g.DrawIcon(iconApplication, rcIcon);
            // The text rectangle starts two pixels past the icon and two pixels down. With bounds
            // X=10, Width=100 and a 16-pixel icon, the text runs from X=28 with Width 82. Without
            // an icon, the text keeps the whole cell.
            rc.X += iconApplication.Width + 2; rc.Y += 2; rc.Width -= iconApplication.Width + 2;
          }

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

      NameGuidObject cxApp = nodeDescription.Value as NameGuidObject;
      if (null != cxApp)
      {
        Guid emptyGuid = new Guid();
        // Unlike DrawCell, there is no owning-application fallback here. An empty guid with
        // non-empty text becomes the formatted error message, while empty text is returned as it
        // is.
        if (emptyGuid.Equals(cxApp.Guid) && !string.IsNullOrEmpty(stText))
        {
          // only the string is interesting, thus return early here.
          return string.Format(Strings.NoValidApplication_Error, stText);
        }
      }

      return stText;
    }
    #endregion
    /// <summary>
    /// Trims characters from the end until the text plus a trailing ellipsis fits the column,
    /// re-measuring after each removal. For a too-wide ABCDEF it tries ABCDE..., then ABCD..., and
    /// so on. Once every character is gone only ... remains, even if that is still wider. Text that
    /// already fits is returned unchanged and without an ellipsis.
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
