using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

/// <summary>
/// Renderer for the Access Right Column
/// </summary>
internal class AccessRightRenderer : ITreeTableViewRenderer
{
    /// <summary>
    /// Gets a singleton instance of this class.
    /// </summary>
    internal static readonly AccessRightRenderer Singleton = new AccessRightRenderer();

    #region ITreeTableViewRenderer Members

    /// <inheritdoc/>
    public void DrawCell(TreeTableViewNode? node, int nColumnIndex, Graphics g)
    {
        if (node == null || g == null)
        {
            return;
        }

        var accesRightText = node.CellValues[nColumnIndex] as string;
        // An empty cell draws nothing at all, not even a default icon.
        if (string.IsNullOrEmpty(accesRightText))
        {
            return;
        }

        // Get the appropriate image (read only vs. read write)
        var icon = accesRightText.ToLower() == "ro" ? ResourcesEditor.Resources_ReadSmall : ResourcesEditor.Resources_ReadWriteSmall;

        var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);

        // Sanity check
        if (icon == null)
        {
            return;
        }

        // Get the boundaries for the icon
        Rectangle rcIcon = new Rectangle(
            cellBounds.Left + ((cellBounds.Width - icon.Width) / 2),
            cellBounds.Top + ((cellBounds.Height - icon.Height) / 2),
            icon.Width,
            icon.Height);

        // Now draw the icon
        g.DrawIcon(icon, rcIcon);
    }

    /// <inheritdoc/>
    public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
        // Sanity check
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }

        return node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
    }

    /// <inheritdoc/>
    public int GetPreferredWidth(TreeTableViewNode? node, int nColumnIndex, Graphics g) => ResourcesEditor.Resources_ReadWriteSmall.Width + 4;

    /// <inheritdoc/>
    public string GetStringRepresentation(TreeTableViewNode? node, int nColumnIndex) => string.Empty;

    #endregion ITreeTableViewRenderer Members
}
