/*
 * Paints one connection line of the NWL editor as a cell the user cannot move, resize or select.
 * The line runs along the top edge from the left to a vertical offset, down that offset, then
 * along the bottom edge to the right. A string Tag instead draws one centred vertical line. The
 * colour comes from selection, the boolean online value, flow-control state and the wired-or
 * value. Page-break labels, a peg marker and corner interconnection squares are drawn on top.
 * Layout code sets the properties below before each paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  internal class NWLConnectionCell : AbstractNWLCell , IHasOnlineValue
  {
    /// <summary>
    /// X offset from the cell's left edge where the vertical segment runs.
    /// </summary>
    private int _iVerticalPos = 0;
    bool _bNonMovable = false;
    /// <summary>
    /// Offset from the cell origin of a 3x3 black marker; Point.Empty means no marker.
    /// </summary>
    Point _pPeg = Point.Empty;
    bool _bInterconnectionPointStart = false;
    bool _bInterconnectionPointEnd = false;
    /// <summary>
    /// Each label is drawn on every paint at its absolute x position.
    /// </summary>
    LList<PageBreakLabel> _pageBreakLabels = new LList<PageBreakLabel>();
    /// <summary>
    /// Null leaves the line in its selection or foreground colour.
    /// </summary>
    private INWLOnlineValue _online = null;

    public NWLConnectionCell(long  nItemId)
      : base(nItemId)
    {

    }

    public NWLConnectionCell()
    {

    }

    #region IGraphicElement Members

    public override Rectangle DisplayRectangle
    {
      get
      {
        // Local coordinates with origin 0,0, unlike AbsoluteBounds used for painting.
        Rectangle rReturn
          = new Rectangle(0, 0, this.Width, this.Height);
        return rReturn;
      }
    }

    public override Size PreferredSize
    {
      get
      {
        Size size = this.Size;
        return size;
      }
    }

    public override bool UserCanMove
    {
      get
      {
        bool bReturn = false;
        return bReturn;
      }
    }

    public override bool UserCanResize
    {
      get
      {
        bool bReturn = false;
        return bReturn;
      }
    }

    public override bool UserCanSelect
    {
      get
      {
        bool bReturn = false;
        return bReturn;
      }
    }


    #endregion

    protected override void OnPaintCellLayer(PaintEventArgs e)
    {
      base.OnPaintCellLayer(e);

      // Base colour; the online and wired-or checks below may replace it.
      Color color = this.Selected ? Color.Blue : this.ForeColor;
      Color backgroundColor = this.BackColor;

      bool bOnlineValue = false;
      int pageBreakY;
      // Flow control counts only when the parent control is an NWLEditor with it switched on.
      bool flowControlEnabled = this.Control.Parent is NWLEditor && ((NWLEditor)this.Control.Parent).FlowControlEnabled;
      // Adapter colours apply only when both the true colour and the false colour are
      // non-transparent.
      bool colorChangedByBooleanLines = Adapter.GetBooleanLinesFalseMonitoringColor() != Color.Transparent && Adapter.GetBooleanLinesTrueMonitoringColor() != Color.Transparent;

      Pen bckPen;
      
      // Online colouring needs a valid boolean value and either flow control or adapter colours.
      if (_online != null && _online.Valid && _online.Type == NWLOnlineValueType.TypeBool && (flowControlEnabled || colorChangedByBooleanLines))
      {
        uint? v = _online.Value;
        if (v.HasValue)
        {
          bOnlineValue = true;

          // Not reached is gray whatever the value is.
          if (_online.FlowState == FlowControlState.FlowNotReached)
          {
            color = Color.Gray;
          }
          else if (_online.FlowState == FlowControlState.FlowNone || _online.FlowState == FlowControlState.FlowReached)
          {
            // Flow control wins over adapter colours: false gives red, otherwise the adapter false
            // colour; true gives green or the adapter true colour.
            if (v == 0)
            {
              if (flowControlEnabled)
                color = Color.Red;
              else if (colorChangedByBooleanLines)
                color = Adapter.GetBooleanLinesFalseMonitoringColor();
            }
            else
            {
              if (flowControlEnabled)
                color = Color.Green;
              else if (colorChangedByBooleanLines)
                color = Adapter.GetBooleanLinesTrueMonitoringColor();
            }
          }
        }
        else
        {
          // A missing value draws gray and keeps the thin line, since it is not shown as online.
          bOnlineValue = false;
          color = Color.Gray;
        }
      }

      //blue if the wired-or value of the connection is true
      if(_online != null && _online.WiredOr != null && _online.WiredOr.Valid && _online.WiredOr.Type == NWLOnlineValueType.TypeBool)
      {
        uint? v = _online.WiredOr.Value;
        // Runs after the value colouring, so a non-zero wired-or overrides gray, red or green;
        // zero or missing keeps the earlier colour.
        if (v.HasValue && v != 0)
        {
          bOnlineValue = true;
          color = Color.Blue;
        }
      }

      // Background halo, drawn only when no online value is shown. Example: Left 10, Top 20,
      // offset 5 gives top halo lines from x 11 to 16 at y 19 and 21.
      if (this.BackColor != Color.Transparent && !bOnlineValue)
      {
        bckPen = PaintObjects.GetPen(this.BackColor);

        if (this.Width != 0)
        {
            e.Graphics.DrawLine(bckPen,
              this.AbsoluteBounds.Left + 1 , this.AbsoluteBounds.Top - 1,
              this.AbsoluteBounds.Left + _iVerticalPos + 1 , this.AbsoluteBounds.Top - 1);
            e.Graphics.DrawLine(bckPen,
              this.AbsoluteBounds.Left + _iVerticalPos + 1 , this.AbsoluteBounds.Bottom - 1,
              this.AbsoluteBounds.Right- 1 , this.AbsoluteBounds.Bottom - 1);

            e.Graphics.DrawLine(bckPen,
              this.AbsoluteBounds.Left + 1 , this.AbsoluteBounds.Top  + 1 ,
              this.AbsoluteBounds.Left + _iVerticalPos + 1 , this.AbsoluteBounds.Top + 1);
            e.Graphics.DrawLine(bckPen,
              this.AbsoluteBounds.Left + _iVerticalPos + 1 , this.AbsoluteBounds.Bottom + 1,
              this.AbsoluteBounds.Right- 1 , this.AbsoluteBounds.Bottom + 1);
        }
        // Lines beside the vertical segment are skipped on a white background.
        if (this.BackColor != Color.White && this.Height != 0)
        {
          e.Graphics.DrawLine(bckPen,
            this.AbsoluteBounds.Left + _iVerticalPos - 1, this.AbsoluteBounds.Top + 1,
            this.AbsoluteBounds.Left + _iVerticalPos - 1, this.AbsoluteBounds.Bottom - 1);
          e.Graphics.DrawLine(bckPen,
            this.AbsoluteBounds.Left + _iVerticalPos + 1, this.AbsoluteBounds.Top + 1,
            this.AbsoluteBounds.Left + _iVerticalPos + 1, this.AbsoluteBounds.Bottom - 1);
        }

      }
      
      Pen pen = PaintObjects.GetPen(color);
      if (this.Tag is string)
      {
        // A string Tag must be non-empty, because its first character is taken.
        string prefix = ((string)Tag).Substring(0, 1);
        // Width is 3 pixels when online, 2 when the Tag starts with "P", otherwise 1.
        int emphasize = bOnlineValue ? 3 : (prefix == "P") ? 2 : 1;
        int x = this.AbsoluteBounds.Left + this.AbsoluteBounds.Width / 2;
        // Integer division centres the strokes. Width 3 gives x-1, x and x+1; width 2 gives x-1
        // and x.
        for (int i = 0; i < emphasize; i++)
          e.Graphics.DrawLine(pen, x - emphasize / 2 + i, this.AbsoluteBounds.Top, x - emphasize / 2 + i, this.AbsoluteBounds.Bottom);
      }
      else
      {
        // An empty size draws nothing.
        if (!this.Size.IsEmpty)
        {
          int emphasize = bOnlineValue ? 3 : 1;
          int startIndex = 0;
          // Width 3 starts at -1, so strokes sit at offsets -1, 0 and 1 around the path; width 1
          // uses offset 0 only.
          if (emphasize > 2)
            startIndex = -1;
          for (int i = startIndex; i < (startIndex+emphasize) ; i++)
          {
            // Each pass draws top, vertical and bottom segments shifted by i. The top segment's
            // end moves too, so it meets the shifted vertical.
            e.Graphics.DrawLine(pen,
              this.AbsoluteBounds.Left, this.AbsoluteBounds.Top + i,
              this.AbsoluteBounds.Left + _iVerticalPos + i, this.AbsoluteBounds.Top + i);
            e.Graphics.DrawLine(pen,
              this.AbsoluteBounds.Left + _iVerticalPos + i, this.AbsoluteBounds.Top,
              this.AbsoluteBounds.Left + _iVerticalPos + i, this.AbsoluteBounds.Bottom);
            e.Graphics.DrawLine(pen,
              this.AbsoluteBounds.Left + _iVerticalPos + i, this.AbsoluteBounds.Bottom + i,
              this.AbsoluteBounds.Right, this.AbsoluteBounds.Bottom + i);
          }
        }
      }

      // The peg marker is hidden while an online value is shown.
      if (!_pPeg.IsEmpty && !bOnlineValue)
        e.Graphics.FillRectangle(Brushes.Black, new Rectangle(new Point(this.AbsoluteBounds.X + _pPeg.X, this.AbsoluteBounds.Y + _pPeg.Y), new Size(3, 3)));

      Brush foreBrush;
      Brush backBrush;
      foreBrush = Brushes.White;
      backBrush = Brushes.DarkGray;

      // Paint pagebreak label
      using (Font f = new Font("Arial", 6))
      {
        // Each label is drawn twice, as a box left of pos and a box right of pos, each with a
        // triangle pointing toward pos.
        for (int i = 0; i < _pageBreakLabels.Count; i++)
        {
          String label = _pageBreakLabels[i].LabelText;
          int pos = _pageBreakLabels[i].Position;
          // The label sits on the bottom edge when pos lies right of the vertical segment,
          // otherwise on the top edge; offset 0 always uses the top. Example: Left 100, offset 40,
          // pos 160 gives 160 > 140, so the bottom.
          if (this.VerticalLinePos != 0 && this.AbsoluteBounds.Left + this.VerticalLinePos < pos)
            pageBreakY = this.AbsoluteBounds.Bottom;
          else
            pageBreakY = this.AbsoluteBounds.Top;
          SizeF size = e.Graphics.MeasureString(label, f);
          int height = (int)size.Height;
          int width = (int)size.Width;

          // The box spans 1.5 to 0.5 label heights above pageBreakY. Height 10 at y 200 covers y
          // 185 to 195, ending one height left of pos.
          e.Graphics.FillRectangle(backBrush, pos - width - height, (int)(pageBreakY - height * 1.5), width, height);

          // Triangle with its base at pos - height and its tip at pos - height/2, vertically
          // centred on the box.
          Point[] trapez ={ 
                        new Point(pos - height, (int)(pageBreakY - height * 1.5)),
                        new Point((int)(pos - height * 0.5), (int)(pageBreakY - size.Height)),
                        new Point(pos - height, (int)(pageBreakY - height * 0.5))
                        };
          e.Graphics.FillPolygon(backBrush, trapez);

          Point p = new Point(pos - width - height, (int)(pageBreakY - height * 1.5));
          e.Graphics.DrawString(label, f, foreBrush, p);

          e.Graphics.FillRectangle(backBrush, pos + height, pageBreakY - height * 1.5f, width, height);

          // Reuses the array mirrored: base at pos + height, tip at pos + height/2.
          trapez[0].X = pos + height;
          trapez[0].Y = (int)(pageBreakY - height * 1.5);
          trapez[1].X = (int)(pos + height * 0.5);
          trapez[1].Y = (int)(pageBreakY - size.Height);
          trapez[2].X = pos + height;
          trapez[2].Y = (int)(pageBreakY - height * 0.5);
          e.Graphics.FillPolygon(backBrush, trapez);

          p.X = pos + height;
          p.Y = pageBreakY - (int)(size.Height * 1.5f);
          e.Graphics.DrawString(label, f, foreBrush, p);
        }
      }

      // 3x3 squares in the current line colour, starting one pixel up and left of the corner they
      // mark.
      if (_bInterconnectionPointStart || _bInterconnectionPointEnd)
      {
        Brush brushCon = PaintObjects.GetBrush(color);
        if (_bInterconnectionPointEnd)
        {
          e.Graphics.FillRectangle(brushCon,
            this.AbsoluteBounds.Right - 1, this.AbsoluteBounds.Bottom - 1, 3, 3);
        }
        if (_bInterconnectionPointStart)
        {
          e.Graphics.FillRectangle(brushCon,
            this.AbsoluteBounds.Left - 1, this.AbsoluteBounds.Top - 1, 3, 3);
        }
      }
      // Records the painted colour on every paint; value and type are recorded only while the
      // online value is valid.
      UpdateVisibleContent(ConnectorContentTypes.PAINTER_CONNECTOR_COLOR, color.ToString());
      if (_online != null && _online.Valid)
      {
        UpdateVisibleContent(OnlineValueContentTypes.ONLINE_VALUE, _online.Value.ToString());
        UpdateVisibleContent(OnlineValueContentTypes.ONLINE_VALUE_TYPE, _online.Type.ToString());
      }
    }

    /// <summary>
    /// Read on the next paint to place the vertical segment and to choose each page-break label's
    /// edge.
    /// </summary>
    public int VerticalLinePos
    {
      get
      {
        int iReturn = this._iVerticalPos;
        return iReturn;
      }
      set
      {
        this._iVerticalPos = value;
      }
    }

    public bool InterconnectionPointStart
    {
      get
      {
        bool bReturn = this._bInterconnectionPointStart;
        return bReturn;
      }
      set
      {
        this._bInterconnectionPointStart = value;
      }
    }

    public bool InterconnectionPointEnd
    {
      get
      {
        bool bReturn = this._bInterconnectionPointEnd;
        return bReturn;
      }
      set
      {
        this._bInterconnectionPointEnd = value;
      }
    }

    /// <summary>
    /// Labels only accumulate; this class has no way to remove them.
    /// </summary>
    public void AddPageBreakLabel(PageBreakLabel pBL)
    {
      _pageBreakLabels.Add(pBL);
    }

    public bool NonMovable
    {
      get
      {
        bool bReturn = this._bNonMovable;
        return bReturn;
      }
      set
      {
        this._bNonMovable = value;
      }
    }

    /// <summary>
    /// Assign Point.Empty to hide the marker.
    /// </summary>
    public Point Peg
    {
      get
      {
        Point pReturn = this._pPeg;
        return pReturn;
      }
      set
      {
        this._pPeg = value;
      }
    }

    /// <summary>
    /// Replacing the value takes effect on the next paint.
    /// </summary>
    public INWLOnlineValue Online
    {
      get
      {
        INWLOnlineValue iReturn = this._online;
        return iReturn;
      }
      set
      {
        this._online = value;
      }
    }

  }
}
