/*
 * Draws a flat button labelled "..." in cells whose value is a PeTypeNodeVar or
 * PeTypeNodeBaseIndexOffset, and draws nothing for any other value. The file also holds
 * CellVariableData, a read-only bundle of icon, name, colour and bold flag whose ToString gives
 * the name, and CellVariableNode, a childless node carrying the same data. That node's parent is
 * the model's sentinel, and it reports edits to the model as value-change events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.PeType;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor;

/// <summary>
/// Renderer for the button column
/// </summary>
internal class ButtonRenderer : LabelTreeTableViewRenderer
{
    internal static readonly ButtonRenderer Singleton = new ButtonRenderer();

    private ButtonRenderer() : base(false)
    {
    }

    /// <summary>
    /// The width is a fixed 23 pixels whatever the cell holds.
    /// </summary>
    public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 23;

    public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
    {
        if (node == null || g == null)
        {
            return;
        }

        try
        {
            var curObject = node.CellValues[nColumnIndex];
            if (curObject is PeTypeNodeVar or PeTypeNodeBaseIndexOffset)
            {
                // The Column portion gives the whole column area. Each side is then pulled in by
                // one pixel, so a 23-pixel-wide cell at x becomes a 21-pixel button at x+1.
                var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Column);

                // Shift slightly to accomodate borders
                cellBounds.X += 1;
                cellBounds.Y += 1;
                cellBounds.Width -= 2;
                cellBounds.Height -= 2;

                ControlPaint.DrawButton(g, cellBounds, ButtonState.Flat);

                // The centring format comes from the LabelTreeTableViewRenderer base class, so the
                // dots sit in the middle of the button.
                g.DrawString("...", node.View.Font, Brushes.Black, cellBounds, _centerFormat);
            }
        }
        catch
        {
        }
    }
}

internal class CellVariableData
{
    internal CellVariableData(Icon icon, string name, Color color, bool bold)
    {
        Name = name;
        Icon = icon;
        Color = color;
        Bold = bold;
    }

    internal Icon Icon { get; }

    internal string Name { get; }

    internal Color Color { get; }

    internal bool Bold { get; }

    public override string ToString() => Name;
}

internal class CellVariableNode : ITreeTableNode
{
    private readonly PeTypeModel model;

    public CellVariableNode(PeTypeModel model, Icon icon, string name, Color color, bool bold)
    {
        this.model = model;

        Name = name;
        Icon = icon;
        Color = color;
        Bold = bold;
    }

    #region ITreeTableNode Members

    public ITreeTableNode GetChild(int nIndex) => throw new NotImplementedException();

    public int GetIndex(ITreeTableNode node) => throw new NotImplementedException();

    public bool IsEditable(int nColumnIndex) => true;

    public object GetValue(int nColumnIndex) => "none";

    public void SetValue(int nColumnIndex, object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }

        // Apart from the null check, the value is not stored. The node only raises a change event
        // carrying its position among the sentinel's children.
        this.model.RaiseValueChanged(new TreeTableModelEventArgs(null, this.Index, this));
    }

    public void SwapChildren(int nIndex1, int nIndex2)
    {
    }

    public bool HasChildren => false;

    public int ChildCount => 0;

    public ITreeTableNode Parent => this.model.Sentinel;

    #endregion ITreeTableNode Members

    #region Properties

    internal Icon Icon { get; private set; }

    internal string Name { get; private set; }

    internal Color Color { get; private set; }

    internal bool Bold { get; private set; }

    #endregion Properties

    #region Helper functions

    /// <summary>
    /// The position is looked up from the sentinel on each access rather than stored.
    /// </summary>
    private int Index => this.model.Sentinel.GetIndex(this);

    #endregion Helper functions
}
