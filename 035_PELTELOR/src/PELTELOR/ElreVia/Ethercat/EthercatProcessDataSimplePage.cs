/*
 * Shows an EtherCAT slave connector's process data objects in two owner-drawn check lists. Receive
 * PDOs (RX) go in the outputs list and transmit PDOs (TX) in the inputs list, each as one header
 * row followed by one row per declared entry; every handler that maps a row index back to a PDO
 * walks that same layout. Reload sorts the device's sync managers into output and input positions,
 * loads the PDO items, fills both lists and the predefined-mapping combo box. Checking a header
 * row gives the PDO its expected sync manager and unchecking sets iSm to -1, after which excluded
 * and mandatory rows are recomputed. Save writes the items back only when committed and changed,
 * and _bReloadActive keeps the change handlers quiet while Reload runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ControlsContrib.Common;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
  [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_process_data.htm")]
  [AssociatedOnlineHelpTopic("core_EtherCAT_Configuration_Editor.chm::/Process_Data.htm")]
  [AssociatedOnlineHelpTopic("ELREVIA.chm::/Expert_Process_Data.htm")]
  [AssociatedOnlineHelpTopic("core.DeviceEditorEtherCat.Editor.chm::/Process_Data.htm")]  
  public class EthercatProcessDataSimplePage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
    /// <summary>
    /// ListView whose rows are painted by PaintTopItem. Rows with a single subitem (PDO headers)
    /// get a checkbox and bold text, and rows with more subitems are drawn as plain columns. A set
    /// of disabled row indices blocks check changes and lightens text, and ReadOnly blocks
    /// checking, double clicks and context menu items.
    /// </summary>
    public class MultiCheckedListView : ListView
      {
      /// <summary>
      /// Sequential layout lets the managed class be marshalled as the Win32 SCROLLINFO structure
      /// for GetScrollInfo, which reads cbSize to know the structure size.
      /// </summary>
      [StructLayout(LayoutKind.Sequential)]
      public class SCROLLINFO
        {
        public int cbSize = Marshal.SizeOf(typeof(SCROLLINFO));
        public int fMask;
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;
        }
      private const int SB_HORZ = 0x0;
      private const int SB_VERT = 0x1;
      /// <summary>
      /// Asks GetScrollInfo to fill only nPos.
      /// </summary>
      private const int SIF_POS = 0x0004;
    
      [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
      private static extern bool GetScrollInfo(IntPtr hWnd, int fnBar, SCROLLINFO scrollInfo);

      /// <summary>
      /// Returns the current position of the horizontal or vertical bar, or -1 when GetScrollInfo
      /// fails; OnPaint negates the value, so a failed call starts the separator lines at x = 1.
      /// </summary>
      public static int GetScrollPosition(ListView lv, bool horizontalBar)
        {
        int SB = horizontalBar ? SB_HORZ : SB_VERT;

        SCROLLINFO info = new SCROLLINFO();
        info.fMask = SIF_POS;
        if (GetScrollInfo(lv.Handle, SB, info))
          return info.nPos;
        
        return -1;
        }
    
      /// <summary>
      /// InitializeComponent later sets OwnerDraw to true on both page instances; DrawColumnHeader
      /// then leaves headers to the system via DrawDefault. With UserPaint set, rows come from
      /// OnPaint instead of the native control, and double buffering keeps the full repaints from
      /// showing partial frames.
      /// </summary>
      public MultiCheckedListView()
        {
        OwnerDraw = false;
        DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this_DrawColumnHeader);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        SetStyle(ControlStyles.DoubleBuffer, true);
        SetStyle(ControlStyles.UserPaint, true);
        }

      private void this_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
        e.DrawDefault = true;
        }

      /// <summary>
      /// Row indices with lightened text whose check state cannot change; holds boxed ints without
      /// duplicates because SetIndexDisabledState checks before adding.
      /// </summary>
      private readonly ArrayList _disabledIndices = new ArrayList();
      /// <summary>
      /// Enabled state of each context menu item saved when ReadOnly turns on, restored and removed
      /// when it turns off.
      /// </summary>
      private readonly LDictionary<MenuItem, bool> _dictEnable = new LDictionary<MenuItem, bool>();

      protected override void OnKeyDown(KeyEventArgs e)
        {
        if (e.KeyValue == (int)Keys.Enter)
          {
          // Enter becomes a synthetic left click; OnMouseClick ignores the coordinates and acts on
          // the first selected row, so the keyboard can toggle a header row.
          MouseEventArgs mea = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
          OnMouseClick(mea);
          }
        // Up forces a full repaint so the rows drawn by PaintTopItem follow the moved selection.
        if (e.KeyValue == (int)Keys.Up)
          {
          Invalidate(ClientRectangle);
          }
        base.OnKeyDown(e);
        }
    
      /// <summary>
      /// ToArray(typeof(int)) works because SetIndexDisabledState only ever adds ints.
      /// </summary>
      public int[] GetDisabledIndices()
        {
        return (int[]) _disabledIndices.ToArray(typeof(int));
        }
    
      public bool GetIndexDisabledState(int index)
        {
        return _disabledIndices.Contains(index);
        }
    
      /// <summary>
      /// Adding an index twice keeps one entry, and removing an absent one leaves the list
      /// unchanged; every call repaints the whole client area.
      /// </summary>
      public void SetIndexDisabledState(int index, bool isDisabled)
        {
        if (isDisabled)
          {
          if (!_disabledIndices.Contains(index))
            _disabledIndices.Add(index);
          }
        else
          {
          _disabledIndices.Remove(index);
          }

        Invalidate(ClientRectangle);
        }
    
      /// <summary>
      /// When true, one left click toggles the selected header row; when false, only a click on the
      /// row that was already selected does.
      /// </summary>
      public bool CheckOnClick
        {
        get;
        set;
        }

      /// <summary>
      /// Base processing runs first, so the scroll position and TopItem are already updated when
      /// the whole area is invalidated and redrawn.
      /// </summary>
      protected override void WndProc(ref Message m)
        {
        base.WndProc(ref m);
        // redraw on scrolling
        if (m.Msg == 277) //Vertical scroll
          Invalidate(ClientRectangle);
        if (m.Msg == 276) //Horizontal scroll
          Invalidate(ClientRectangle);
        if (m.Msg == 522) //Mouse Wheel
          Invalidate(ClientRectangle);
        }
    
      /// <summary>
      /// PaintTopItem fills the clip area and draws the visible rows before base painting. Column
      /// separator lines follow only when GridLines is on.
      /// </summary>
      protected override void OnPaint(PaintEventArgs e)
        {
        PaintTopItem(e);

        base.OnPaint(e);
        if (GridLines!=false && Columns.Count > 0)
          {
          // Lines start at minus the horizontal scroll offset and sit 2 pixels before each
          // column's right edge, e.g. widths 100 and 80 with no scroll give lines at x = 98 and x
          // = 178.
          int x = -GetScrollPosition(this, true);
          for (int i = 0; i < Columns.Count; i++)
            {
            int w = Columns[i].Width;
            Rectangle r = new Rectangle(x, e.ClipRectangle.Y, w-2, e.ClipRectangle.Height);
            Pen pen = new Pen(SystemBrushes.Control);
            e.Graphics.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
            x += w;
            }
          }
        }


      /// <summary>
      /// Draws only the rows that can fall inside the clip rectangle and returns at once when the
      /// list has no items.
      /// </summary>
      private void PaintTopItem(PaintEventArgs e)
        {
        // skip empty items list
        if (TopItem == null)
          return;

        using (Brush brush = new SolidBrush(SystemColors.Window))
          e.Graphics.FillRectangle(brush, e.ClipRectangle);

        // First row is clip Y over row height plus TopItem index, minus two rows of margin,
        // clamped to 0, e.g. row height 17, clip Y 34 and TopItem index 10 give start 10.
        int start = (TopItem.Bounds.Height != 0) ? (e.ClipRectangle.Y / TopItem.Bounds.Height + TopItem.Index - 2) : 0;
        if (start < 0)
          start = 0;

        // Row count is clip height over row height plus one, and the loop runs max + 1 times, e.g.
        // clip height 51 at height 17 gives max 4 and rows 10 to 14; a zero row height falls back
        // to start 0 and max 1.
        int max = (TopItem.Bounds.Height != 0) ? (e.ClipRectangle.Height / TopItem.Bounds.Height + 1) : 1;
        for (int i = 0; i <= max && start + i < Items.Count; i++)
          {
          ListViewItem item = Items[start + i];
          // Only Selected and Checked are set here, so DrawFocusRectangle draws nothing on this
          // path.
          ListViewItemStates state = 0;
          if (item.Selected)
            state |= ListViewItemStates.Selected;
          if (item.Checked)
            state |= ListViewItemStates.Checked;
          DrawListViewItemEventArgs dea = new DrawListViewItemEventArgs(e.Graphics, item, item.Bounds, item.Index, state);
          RedrawItem(item, dea);
          }
        }

      /// <summary>
      /// Paints one row: banded background, selection frame, column text, and a checkbox for header
      /// rows.
      /// </summary>
      private void RedrawItem(object sender, DrawListViewItemEventArgs e)
        {
        ListViewItem item = e.Item;
        bool dark = false;
        Rectangle textRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);
        bool oldValue = false;
        // With several columns, the shade flips once for each header row at or before this one, so
        // a PDO's entry rows share their header's shade and consecutive PDOs alternate. For
        // example, headers at rows 0 and 3 give rows 0 to 2 the Window brush and row 3 the Control
        // brush. This scan runs from row 0 for every painted row.
        if (Columns.Count > 1)
          {
          for (int i = 0; i <= item.Index; i++)
            {
            if (Items[i].SubItems.Count == 1)
              {
              oldValue = true;
              dark = !dark;
              }
            }
          }

        // Without any header row, or with one column, banding falls back to index parity.
        if (!oldValue)
          dark = ((item.Index % 2) == 0);

        if (dark == false)
          e.Graphics.FillRectangle(SystemBrushes.Control, textRect);
        else
          e.Graphics.FillRectangle(SystemBrushes.Window, textRect);
        
        // The 15 by 15 box inflated by -1 becomes a 13 by 13 checkbox at one pixel in from the row
        // corner; text starts at its right edge, 14 pixels in, and runs to the row's right end.
        Rectangle boxRect = new Rectangle(e.Bounds.Left, e.Bounds.Top, 15, 15);
        boxRect.Inflate(-1,-1);

        Rectangle newTextRect = new Rectangle(boxRect.Right, e.Bounds.Top, e.Bounds.Width - boxRect.Width - 1, e.Bounds.Height);


        Color colorText = SystemColors.ControlText;

        // Disabled rows get lightened text, and ReadOnly lightens it a second step.
        if (_disabledIndices.Contains(e.Item.Index))
          colorText = ControlPaint.LightLight(SystemColors.ControlText);

        Brush textBrush = _bReadOnly ? new SolidBrush(ControlPaint.LightLight(colorText)) : new SolidBrush(colorText);

        if ((e.State & ListViewItemStates.Selected) != 0)
          {
          Brush b = new SolidBrush(ColorHelper.GetVSNetSelectionColor());
          e.Graphics.FillRectangle(b, newTextRect);
          Pen pen = new Pen(SystemColors.Highlight);
          e.Graphics.DrawRectangle(pen, newTextRect.X, newTextRect.Y, newTextRect.Width - 1, newTextRect.Height - 1);
          }
        DrawSubItems(e, item, newTextRect, textBrush);



        ButtonState flags = ButtonState.Flat;
        if (item.Checked)
          flags |= ButtonState.Checked;
        if (_bReadOnly)
          flags |= ButtonState.Inactive;
        // Entry rows have three subitems, so only PDO header rows get a checkbox; in ReadOnly it
        // is drawn inactive.
        if (item.SubItems.Count == 1)
          ControlPaint.DrawCheckBox(e.Graphics, boxRect, flags);

        DrawFocusRectangle(e, newTextRect);
        }

      private static void DrawFocusRectangle(DrawListViewItemEventArgs e, Rectangle textRect)
        {
        // draw focus rectangle
        if ((e.State & ListViewItemStates.Focused) != 0)
          ControlPaint.DrawFocusRectangle(e.Graphics, textRect);
        }

      /// <summary>
      /// Lays subitems left to right at column widths, with the first column 16 pixels narrower to
      /// account for the checkbox. For example, widths 200 and 100 with textRect.X = 14 draw column
      /// 0 at x = 15, 183 wide, and column 1 at x = 199, 99 wide. Each text box is one font height
      /// tall.
      /// </summary>
      private void DrawSubItems(DrawListViewItemEventArgs e, ListViewItem item, Rectangle textRect, Brush brush)
        {
        //items
        int iTextX = textRect.X;
        int iTextY = textRect.Y;

        //subitems
        for (int i = 0; i < item.SubItems.Count && i < Columns.Count; i++)
          {
          Font fontNormal;
          // Header rows in a multi-column list are drawn bold.
          if (item.SubItems.Count == 1 && Columns.Count > 1)
            fontNormal = new Font(Font.FontFamily, Font.Size, FontStyle.Bold);
          else
            fontNormal = Font;

          StringAlignment align = StringAlignment.Near;

          int iWitdh;
          try
            {
            ColumnHeader header = Columns[i];

            switch (header.TextAlign)
              {
              case HorizontalAlignment.Left:
                align = StringAlignment.Near;
                break;
              case HorizontalAlignment.Center:
                align = StringAlignment.Center;
                break;
              case HorizontalAlignment.Right:
                align = StringAlignment.Far;
                break;
              default:
                break;
              }
            iWitdh = header.Width;
            if (i == 0)
              {
              iWitdh = iWitdh - 16;
              }
            }
          catch
            {
            // Any failure reading the column falls back to a width of 100.
            iWitdh = 100;
            }

          Rectangle rectText = new Rectangle(iTextX + 1, iTextY, iWitdh - 1, Font.Height);
          string text = item.SubItems[i].Text;
          
          if (align != StringAlignment.Near)
            {
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = align;
            e.Graphics.DrawString(text, fontNormal, brush, rectText, stringFormat);
            }
          else
            {
            e.Graphics.DrawString(text, fontNormal, brush, rectText);
            }

          iTextX = iTextX + iWitdh;
          }
        }

        private bool _bReadOnly;

        /// <summary>
        /// Turning ReadOnly on saves each menu item's Enabled state once and disables it, and a
        /// second true keeps the first saved value. Turning it off restores only the items with a
        /// saved state and leaves the others as they are.
        /// </summary>
        public bool ReadOnly
          {
          get {return _bReadOnly;}
          set
            {
            if (ContextMenu != null && ContextMenu.MenuItems != null)
              {
              foreach (MenuItem mi in ContextMenu.MenuItems)
                {
                if (value == true)
                  {
                  if (_dictEnable.ContainsKey(mi) == false)
                    {
                    _dictEnable.Add(mi, mi.Enabled);
                    mi.Enabled = false;
                    }
                  }
                else
                  {
                  bool enabled;
                  if (_dictEnable.TryGetValue(mi, out enabled))
                    {
                    _dictEnable.Remove(mi);
                    mi.Enabled = enabled;
                    }
                  }
                }
              }
            _bReadOnly = value;
            }
          }

      /// <summary>
      /// For a disabled row, NewValue is forced back to CurrentValue and base.OnItemCheck is
      /// skipped, so the ItemCheck event is not raised and the caller writes back the unchanged
      /// state.
      /// </summary>
      protected override void OnItemCheck(ItemCheckEventArgs ice)
        {
        if (_disabledIndices.Contains(ice.Index))
          ice.NewValue = ice.CurrentValue;
        else
          base.OnItemCheck(ice);
      
        Invalidate(ClientRectangle);
        }

      /// <summary>
      /// Row selected at the previous left click, compared with the current one when CheckOnClick
      /// is off.
      /// </summary>
      int _prevSelectedIndex = -1;
      /// <summary>
      /// Toggles the first selected row rather than the row under the pointer; base.OnMouseClick is
      /// never called, so MouseClick subscribers are not notified.
      /// </summary>
      protected override void OnMouseClick(MouseEventArgs e)
        {
        if (e.Button != MouseButtons.Left)
          return;

        if (SelectedIndices.Count == 0)
          return;

        int index = SelectedIndices[0];
        if (CheckOnClick || _prevSelectedIndex == index)
          {
          if (!_bReadOnly)
            {
              // Only rows with at most one subitem, the PDO headers, toggle.
              if (Items[index].SubItems.Count <= 1)
              {
              CheckState state = (CheckState)(Items[index].Checked ? CheckState.Checked : CheckState.Unchecked);
              CheckState oldState = state;
              state = (CheckState)((state == CheckState.Checked) ? CheckState.Unchecked : CheckState.Checked);
              // Routing through OnItemCheck lets disabled rows veto the change and lets the page's
              // ItemCheck handlers update the PDO before Checked is written from the possibly
              // reverted NewValue.
              ItemCheckEventArgs args = new ItemCheckEventArgs(index, state, oldState);
              OnItemCheck(args);
              Items[index].Checked = args.NewValue == CheckState.Checked;
              }
            }
          }

        _prevSelectedIndex = index;
        }

        /// <summary>
        /// In ReadOnly the base handlers are skipped, so double-click events are not raised.
        /// </summary>
        protected override void OnDoubleClick(System.EventArgs e)
        {
        if (!_bReadOnly)
          base.OnDoubleClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
        if (!_bReadOnly)
          base.OnMouseDoubleClick(e);
        }
      }
    #region Construction
    /// <summary>
    /// Positions in the device's sync manager list typed Out or OutFixed, and In or InFixed; a PDO
    /// counts as assigned when its iSm is in the list for its direction.
    /// </summary>
    readonly ArrayList _iOutputSync = new ArrayList();
    readonly ArrayList _iInputSync = new ArrayList();
    /// <summary>
    /// Builds only the controls; both lists stay empty until Reload, which needs Editor and
    /// ConnectorEditorFrame to be set.
    /// </summary>
    public EthercatProcessDataSimplePage()
      {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      }

    #endregion

    #region IEditorPage Members

    public Control Control
      {
      get {return this;}
      }

    public Icon Icon
      {
      get {return null;}
      }

    public string PageName
      {
      get {return Strings.EtherCATProcessDataPageName;}
      }

    IConnectorEditorFrame _ParentFrame;
    public IConnectorEditorFrame ConnectorEditorFrame
      {
      get {return _ParentFrame;}
      // Assigning null removes the ParameterChanged handler and returns early, so _ParentFrame
      // still holds the old frame; assigning a frame stores it and subscribes.
      set
        {
        if (value == null && _ParentFrame != null)
          {
          _ParentFrame.ParameterChanged -= _ehParameterChanged;
          return;
          }
        _ParentFrame = value;
        if (value != null)
          {
          _ParentFrame.ParameterChanged += _ehParameterChanged;
          }
        }
      }

    /// <summary>
    /// Identifies the connector passed to GetConnector by Reload, Save and the change handlers.
    /// </summary>
    public int ConnectorId { get; set; }
    #endregion

    #region Component Designer generated code
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
      {
      if( disposing )
        {
        if (components != null)
          components.Dispose();
        }
      base.Dispose( disposing );
      }


    System.Windows.Forms.SplitContainer splitContainer1;
    MultiCheckedListView _lvOutputs;
    System.Windows.Forms.ColumnHeader columnHeader1;
    System.Windows.Forms.ColumnHeader columnHeader2;
    System.Windows.Forms.ColumnHeader columnHeader3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    MultiCheckedListView _lvInputs;
    System.Windows.Forms.ColumnHeader columnHeader4;
    System.Windows.Forms.ColumnHeader columnHeader5;
    System.Windows.Forms.ColumnHeader columnHeader6;
    ComboBox cbPredefinedPdos;
    readonly System.ComponentModel.Container components;

    #endregion

    #region Members
    /// <summary>
    /// PDO items rebuilt by every Reload; their order fixes the row layout of both lists and the
    /// offsets used by the ItemCheck handlers.
    /// </summary>
    ArrayList _PDOItems;
    /// <summary>
    /// Created in Reload and reused by Save, so Save needs a prior Reload.
    /// </summary>
    LoadSavePDOData _loadsave;

    #endregion

    #region Initalisation

    /// <summary>
    /// Both lists are set to OwnerDraw, full-row select, grid lines and CheckOnClick with three
    /// columns each; texts and layout come from the resource file.
    /// </summary>
    private void InitializeComponent()
      {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatProcessDataSimplePage));
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this._lvOutputs = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this._lvInputs = new PELTELOR.ElreVia.Ethercat.EthercatProcessDataSimplePage.MultiCheckedListView();
      this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
      this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
      this.cbPredefinedPdos = new System.Windows.Forms.ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer1
      // 
      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this._lvOutputs);
      this.splitContainer1.Panel1.Controls.Add(this.label2);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.label1);
      this.splitContainer1.Panel2.Controls.Add(this._lvInputs);
      // 
      // _lvOutputs
      // 
      resources.ApplyResources(this._lvOutputs, "_lvOutputs");
      this._lvOutputs.CheckOnClick = true;
      this._lvOutputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
      this._lvOutputs.ForeColor = System.Drawing.SystemColors.WindowText;
      this._lvOutputs.FullRowSelect = true;
      this._lvOutputs.GridLines = true;
      this._lvOutputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._lvOutputs.HideSelection = false;
      this._lvOutputs.Name = "_lvOutputs";
      this._lvOutputs.OwnerDraw = true;
      this._lvOutputs.ReadOnly = false;
      this._lvOutputs.UseCompatibleStateImageBehavior = false;
      this._lvOutputs.View = System.Windows.Forms.View.Details;
      this._lvOutputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvOutputs_ItemCheck);
      // 
      // columnHeader1
      // 
      resources.ApplyResources(this.columnHeader1, "columnHeader1");
      // 
      // columnHeader2
      // 
      resources.ApplyResources(this.columnHeader2, "columnHeader2");
      // 
      // columnHeader3
      // 
      resources.ApplyResources(this.columnHeader3, "columnHeader3");
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _lvInputs
      // 
      resources.ApplyResources(this._lvInputs, "_lvInputs");
      this._lvInputs.CheckOnClick = true;
      this._lvInputs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
      this._lvInputs.FullRowSelect = true;
      this._lvInputs.GridLines = true;
      this._lvInputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._lvInputs.HideSelection = false;
      this._lvInputs.Name = "_lvInputs";
      this._lvInputs.OwnerDraw = true;
      this._lvInputs.ReadOnly = false;
      this._lvInputs.UseCompatibleStateImageBehavior = false;
      this._lvInputs.View = System.Windows.Forms.View.Details;
      this._lvInputs.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._lvInputs_ItemCheck);
      // 
      // columnHeader4
      // 
      resources.ApplyResources(this.columnHeader4, "columnHeader4");
      // 
      // columnHeader5
      // 
      resources.ApplyResources(this.columnHeader5, "columnHeader5");
      // 
      // columnHeader6
      // 
      resources.ApplyResources(this.columnHeader6, "columnHeader6");
      // 
      // cbPredefinedPdos
      // 
      resources.ApplyResources(this.cbPredefinedPdos, "cbPredefinedPdos");
      this.cbPredefinedPdos.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbPredefinedPdos.FormattingEnabled = true;
      this.cbPredefinedPdos.Name = "cbPredefinedPdos";
      this.cbPredefinedPdos.SelectedIndexChanged += new System.EventHandler(this.CbPredefinedPdos_SelectedIndexChanged);
      // 
      // EthercatProcessDataSimplePage
      // 
      this.Controls.Add(this.cbPredefinedPdos);
      this.Controls.Add(this.splitContainer1);
      resources.ApplyResources(this, "$this");
      this.Name = "EthercatProcessDataSimplePage";
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);

      }


    /// <summary>
    /// Only marks the page stale; the reload runs when IsHidden next becomes false.
    /// </summary>
    void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
      {
      _bReload = true;
      }

    /// <summary>
    /// Its XmlHelper is used without a null check in Reload, the combo handler and
    /// LoadAlternativeSmMappings, so it must be set before any of them runs.
    /// </summary>
    internal EthercatSlaveConnectorEditor Editor { get; set; }

    #endregion
    /// <summary>
    /// Rebuilds all page state from the connector while _bReloadActive keeps the ItemCheck and
    /// combo handlers from treating the refill as user edits.
    /// </summary>
    public void Reload()
      {
      _loadsave = new LoadSavePDOData(Editor.XmlHelper);

      _bReloadActive = true;
      _PDOItems = new ArrayList();
      var connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

      var syncData = SyncManager.GetSyncManagersFromDevice(connector);

      // i is the sync manager's position in syncData, e.g. types Out, In, Out give output
      // positions 0 and 2 and input position 1.
      int i = 0;
      _iOutputSync.Clear();
      _iInputSync.Clear();
      foreach (var s in syncData)
        {
        if (s.byType == (byte)EthercatSyncType.Out || s.byType == (byte)EthercatSyncType.OutFixed)
          {
          _iOutputSync.Add(i);
          }
        if (s.byType == (byte)EthercatSyncType.In || s.byType == (byte)EthercatSyncType.InFixed)
          {
          _iInputSync.Add(i);
          }
        ++i;
        }

      _loadsave.LoadDataFromConfig(_PDOItems, connector);

      // When CheckSaveAllPdoItems is false for the connector, the loaded items are merged with the
      // PDO list built from the device description XML.
      if (!LoadSavePDOData.CheckSaveAllPdoItems(connector))
        _PDOItems = Editor.XmlHelper.MergePdoList(Editor.XmlHelper.CreatePdoListFromXML(), _PDOItems);
      
      // RX PDOs are matched with output sync managers and TX PDOs with input ones, setting the
      // iExpectedSm that a later check assigns.
      _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.RX, _iOutputSync);
      _loadsave.SetExcpectedSyncMan(_PDOItems, PDOTYPE.TX, _iInputSync);

      ShowInputs();
      ShowOutputs();

      // Runs after the lists are filled because it matches mappings against each PDO's current
      // iSm, and while _bReloadActive is still true so the combo items are rebuilt.
      LoadAlternativeSmMappings();

      _bReloadActive = false;
      }

    /// <summary>
    /// Writes only when committed and after an edit; _bChange is cleared before the connector is
    /// fetched, so a null connector also drops the pending change.
    /// </summary>
    public void Save(bool bCommit)
      {
      if(bCommit==false)
        return;

      if (_bChange == false)
        return;

      _bChange = false;
      var connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
      if (connector == null)
        return;

      bool allPdoChanged = false;
      // In all-items mode each PDO is saved through SaveMappingToConfig; otherwise the whole list
      // goes through one SaveAllPdos call after the loop.
      bool isAllPdos = LoadSavePDOData.CheckSaveAllPdoItems(connector);
      foreach (PDOITEM item in _PDOItems)
        {
        if (isAllPdos)
          _loadsave.SaveMappingToConfig(_PDOItems, item, connector);

        if (item.bOverwrittenByModule == true)
          allPdoChanged = true;
        }
      if (isAllPdos == false)
        _loadsave.SaveAllPdos(connector, _PDOItems);

      // When any item is marked bOverwrittenByModule, the modular device data is updated inside
      // one compound undo action. Exceptions from that block are discarded, and finally closes the
      // action only if it was opened.
      if (allPdoChanged)
        {
        IUndoManager undoMgr = null;

        try
          {
          IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
          int projectHandle = dev.MetaObject.ProjectHandle;
          // The cast yields null when the manager is not IUndoManager2, and the update then runs
          // without a compound action.
          undoMgr = APEnvironment.ObjectMgr.GetUndoManager(projectHandle) as IUndoManager2;
          if (undoMgr != null)
            undoMgr.BeginCompoundAction("StoreMappingsInModule");
          ETCNotification.UpdateModularDeviceData(dev, false, true, true, false, false);
          }
        catch { }
        finally
          {
          if (undoMgr != null)
            {
            undoMgr.EndCompoundAction();
            }
          }
        }
      }

    #region Private methods

    /// <summary>
    /// Reports whether any assigned PDO lists ActPdo's index in its Exclude set, and returns the
    /// first such PDO's index in list order. For example, if assigned PDO 5 excludes 7, asking for
    /// 7 gives true and 5. Without a match the result is false and 0.
    /// </summary>
    private bool PDODisableState(PDOITEM ActPdo, out uint uiExcluded)
      {
      foreach (PDOITEM pdo in _PDOItems)
        {
        // A PDO counts only when it is RX on an output sync manager or TX on an input sync
        // manager.
        if ((_iOutputSync.Contains(pdo.iSm) && (int)pdo.Type == (int)PDOTYPE.RX) || (_iInputSync.Contains(pdo.iSm) && pdo.Type == PDOTYPE.TX))
          foreach (uint uid in pdo.Exclude)
            {
            if (ActPdo.uiIndex == uid)
              {
              uiExcluded = pdo.uiIndex;
              return true;
              }
            }
        }
      uiExcluded = 0;
      return false;
      }

    /// <summary>
    /// Builds the three column texts name, data type and address for an entry row; it never returns
    /// null.
    /// </summary>
    private string[] CreateStringFromEntry(ElreVia.Core.LanguageModel.IConverterToIEC conv, PDOITEMENTRY entry, bool bSercos)
      {
      string[] list;
      if (entry.uiIndex != 0)
        {
        if (bSercos)
          {
          IDN idn = new IDN();
          // For Sercos devices the index is truncated to 16 bits and shown as an IDN.
          idn.Bin = (ushort)entry.uiIndex;
          list = new string[] {entry.sName, entry.sDataType,idn.ToString()};
          }
        else
          {
          string index = conv.GetInteger(entry.uiIndex, ElreVia.Core.LanguageModel.TypeClass.UInt);
          string subindex = conv.GetInteger(entry.SubIndex, ElreVia.Core.LanguageModel.TypeClass.USInt);
          // The subindex text is padded to at least two characters before joining index and
          // subindex with a colon.
          subindex = subindex.PadLeft(2, '0');
          index = index+":" + subindex;
          list = new string[] { entry.sName, entry.sDataType, index };
          }
        }
      else
        {
        // An entry with index 0 shows a placeholder row.
        list = new string[] {"---","",""};
        }
      return list;
      }

    #endregion
    /// <summary>
    /// Rebuilds the outputs list from RX PDOs, re-enabling every row it adds so that
    /// ActualizeOutputs can reapply exclusions afterwards. For example, RX PDOs with 2 and 3
    /// entries occupy header rows 0 and 3 with entry rows 1 to 2 and 4 to 6.
    /// </summary>
    private void ShowOutputs()
      {
      int icount=0;
      bool bSercos = false;
      if(Editor !=null)
        bSercos = Editor.XmlHelper.HasSercos();

      SuspendLayout();
      _lvOutputs.BeginUpdate();
      _lvOutputs.Items.Clear();
      foreach (PDOITEM pdo in _PDOItems)
        {
        if ((int)pdo.Type == (int)PDOTYPE.RX)
          {
          var conv = (ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true,true,ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
          string pdoName = SectionHelper.CreatePDONameFolder(pdo, bSercos);
          
          _lvOutputs.Items.Add(new ListViewItem(pdoName));
          int pdoEntryCount = 0;
          // Declared entries beyond pdo.Entry's size get a placeholder row, so each PDO still
          // takes iPdoEntryCount + 1 rows.
          for (int piCounter = 0; piCounter < pdo.iPdoEntryCount; piCounter++)
            {
            if (piCounter < pdo.Entry.Count)
              {
              PDOITEMENTRY PdoEntry = (PDOITEMENTRY)pdo.Entry[piCounter];
              string[] strs = CreateStringFromEntry(conv,PdoEntry,bSercos);
              if (strs != null)
                {
                _lvOutputs.Items.Add(new ListViewItem(strs));
                _lvOutputs.SetIndexDisabledState(icount + piCounter + 1, false);
                ++pdoEntryCount;
                }
              }
            else
              {
              _lvOutputs.Items.Add(new ListViewItem(new string[] {"---","",""}));
              _lvOutputs.SetIndexDisabledState(icount + piCounter + 1, false);
              ++pdoEntryCount;
              }
            }
          _lvOutputs.SetIndexDisabledState(icount, false);
          // A header is checked only when the PDO's iSm is one of the output sync manager
          // positions.
          _lvOutputs.Items[icount].Checked = _iOutputSync.Contains(pdo.iSm);
          // Advances by the rows actually added. Declared entries missing from pdo.Entry get a
          // placeholder row, so this matches the iPdoEntryCount + 1 used by ActualizeOutputs and
          // the ItemCheck handlers.
          icount += pdoEntryCount + 1;
          }
        }
      // Runs inside the same BeginUpdate so the excluded and mandatory states appear with the
      // first paint.
      ActualizeOutputs();
      _lvOutputs.EndUpdate();
      //reanable layout
      ResumeLayout();
      }

    /// <summary>
    /// Reapplies display state to every RX PDO without an output sync manager. Its header text
    /// becomes index and name, with an excluded note when an assigned PDO excludes it, and its rows
    /// are disabled when excluded and enabled otherwise. Mandatory PDOs get all rows disabled
    /// whether assigned or not.
    /// </summary>
    private void ActualizeOutputs()
      {
      SuspendLayout();
      _lvOutputs.BeginUpdate();

      int icount = 0;
      foreach (PDOITEM pdo in _PDOItems)
        {
        if ((int)pdo.Type == (int)PDOTYPE.RX)
          {
          if (!_iOutputSync.Contains(pdo.iSm))
            {
            var conv = (ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
            bool bExcluded;
            uint uiExcluded;
            bExcluded = PDODisableState(pdo, out uiExcluded);
            try
              {
              string pdoName = conv.GetInteger(pdo.uiIndex, ElreVia.Core.LanguageModel.TypeClass.Int);
              pdoName = pdoName + " " + pdo.sName;
              if (bExcluded)
                {
                string excluded = conv.GetInteger(uiExcluded, ElreVia.Core.LanguageModel.TypeClass.Int);
                pdoName = pdoName + " (" + Strings.ProcessDataExcluded + " " + excluded + ")";
                }
              // Replacing the header item resets its Checked state, matching the unassigned PDO; a
              // formatting exception is discarded and leaves the row as it was.
              _lvOutputs.Items[icount] = new ListViewItem(pdoName);
              DisableOutputs(pdo, icount, bExcluded);
              }
            catch
              {
              
              }
            }

          if (pdo.bMandatory == true)
            {
            DisableOutputs(pdo, icount, true);
            }
          // Advances by iPdoEntryCount + 1, the same row count ShowOutputs adds per PDO.
          icount += pdo.iPdoEntryCount + 1;
          }
        }
      _lvOutputs.EndUpdate();
      ResumeLayout();
      }

    /// <summary>
    /// Sets the state of the header row and all entry rows, e.g. iCounter 3 with 3 entries covers
    /// rows 3 to 6.
    /// </summary>
    private void DisableOutputs(PDOITEM pdo, int iCounter, bool bState)
      {
      for (int i = 0; i <= pdo.iPdoEntryCount; i++)
            _lvOutputs.SetIndexDisabledState(iCounter + i, bState);
      }

    /// <summary>
    /// Ignored during Reload and when the value does not change; otherwise the edit is marked for
    /// Save.
    /// </summary>
    private void _lvOutputs_ItemCheck(object sender, ItemCheckEventArgs e)
      {
      if (_bReloadActive == false)
        {
        if (e.NewValue != e.CurrentValue)
          {
          ConnectorEditorFrame.GetConnector(ConnectorId, true);
          _bChange = true;
          int iCounter = 0;
          foreach (PDOITEM pdo in _PDOItems)
            {
            if ((int)pdo.Type == (int)PDOTYPE.RX)
              {
              // Walks header offsets to find the RX PDO whose header is row e.Index; an entry-row
              // index matches no PDO.
              if (e.Index == iCounter)
                {
                if (e.NewValue == CheckState.Checked)
                  {
                  pdo.iSm = pdo.iExpectedSm;
                  }
                else
                  {
                  pdo.iSm = -1;
                  }
                }
              iCounter += pdo.iPdoEntryCount + 1;
              }
            }
          // Exclusions and the combo selection are recomputed before OnMouseClick writes the row's
          // Checked value.
          ActualizeOutputs();
          LoadAlternativeSmMappings();
          }
        }
      }

    /// <summary>
    /// Mirrors ShowOutputs for TX PDOs and input sync managers.
    /// </summary>
    private void ShowInputs()
      {
      int icount = 0;
      bool bSercos = false;
      if (Editor != null)
        {
        bSercos = Editor.XmlHelper.HasSercos();
        }

      SuspendLayout();
      _lvInputs.BeginUpdate();
      _lvInputs.Items.Clear();

      foreach (PDOITEM pdo in _PDOItems)
        {
        if (pdo.Type == PDOTYPE.TX)
          {
          var conv = (ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
          string pdoName = SectionHelper.CreatePDONameFolder(pdo, bSercos);
          _lvInputs.Items.Add(new ListViewItem(pdoName));
          int pdoEntryCount = 0;
          for (int piCounter = 0; piCounter < pdo.iPdoEntryCount; piCounter++)
            {
            if (piCounter < pdo.Entry.Count)
              {
              PDOITEMENTRY PdoEntry = (PDOITEMENTRY)pdo.Entry[piCounter];
              string[] strs = CreateStringFromEntry(conv, PdoEntry, bSercos);
              if (strs != null)
                {
                _lvInputs.Items.Add(new ListViewItem(strs));
                _lvInputs.SetIndexDisabledState(icount + piCounter + 1, false);
                ++pdoEntryCount;
                }
              }
            else
              {
              _lvInputs.Items.Add(new ListViewItem(new string[] {"---","",""}));
              _lvInputs.SetIndexDisabledState(icount + piCounter + 1, false);
              ++pdoEntryCount;
              }
            }

          _lvInputs.SetIndexDisabledState(icount, false);
          _lvInputs.Items[icount].Checked = _iInputSync.Contains(pdo.iSm);
          icount += pdoEntryCount + 1;
          }
        }
      ActualizeInputs();
      _lvInputs.EndUpdate();
      ResumeLayout();
      }
    
    /// <summary>
    /// Mirrors ActualizeOutputs for TX PDOs; EnableInputs with true marks rows disabled.
    /// </summary>
    private void ActualizeInputs()
      {
      SuspendLayout();
      _lvInputs.BeginUpdate();

      int icount = 0;
      foreach (PDOITEM pdo in _PDOItems)
        {
        if (pdo.Type == PDOTYPE.TX)
          {
          if (!_iInputSync.Contains(pdo.iSm))
            {
            var conv = (ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);
            bool bExcluded;
            uint uiExcluded;
            bExcluded = PDODisableState(pdo, out uiExcluded);

            try
              {
              string pdoName = conv.GetInteger(pdo.uiIndex, ElreVia.Core.LanguageModel.TypeClass.Int);
              pdoName = pdoName + " " + pdo.sName;
              if (bExcluded)
                {
                string excluded = conv.GetInteger(uiExcluded, ElreVia.Core.LanguageModel.TypeClass.Int);
                pdoName = pdoName + " (" + Strings.ProcessDataExcluded + " " + excluded + ")";
                }
              _lvInputs.Items[icount] = new ListViewItem(pdoName);
              EnableInputs(pdo, icount, bExcluded);
              }
            catch
              {
              
              }
            }
          if (pdo.bMandatory == true)
            {
            EnableInputs(pdo, icount, true);
            }
          icount += pdo.iPdoEntryCount + 1;
          }
        }
      _lvInputs.EndUpdate();
      ResumeLayout();
      }

    /// <summary>
    /// Sets the disabled state of the header row and its iPdoEntryCount entry rows.
    /// </summary>
    private void EnableInputs(PDOITEM pdo, int iCounter, bool bState)
      {
      for(int i = 0;i<=pdo.iPdoEntryCount;i++)
            _lvInputs.SetIndexDisabledState(iCounter + i , bState);
      }

    /// <summary>
    /// Mirrors _lvOutputs_ItemCheck for TX PDOs in the inputs list.
    /// </summary>
    private void _lvInputs_ItemCheck(object sender, ItemCheckEventArgs e)
      {
      if (_bReloadActive == false)
        {
        if (e.NewValue != e.CurrentValue)
          {
          int iCounter = 0;
          ConnectorEditorFrame.GetConnector(ConnectorId, true);
          _bChange = true;
          foreach (PDOITEM pdo in _PDOItems)
            {
            if (pdo.Type == PDOTYPE.TX)
              {

              if (e.Index == iCounter)
                {
                if (e.NewValue == CheckState.Checked)
                  {
                  pdo.iSm = pdo.iExpectedSm;
                  }
                else
                  {
                  pdo.iSm = -1;
                  }
                }
              iCounter += pdo.iPdoEntryCount + 1;
              }
            }
          ActualizeInputs();
          LoadAlternativeSmMappings();
          }
        }
      }

    public string PageIdentifier
      {
      get { return "EthercatProcessDataSimpleEditorPage"; }
      }

    public IList<Control> OnlineModeExcludeList
      {
      get {return new List<Control> { _lvInputs, _lvOutputs };}
      }

    protected bool _bIsOnline = false;
    /// <summary>
    /// Switching modes sets ReadOnly on both lists, which lightens their text, disables their
    /// context menu items and blocks checking and double clicks.
    /// </summary>
    public bool IsOnline
      {
      get
        {
        return _bIsOnline;
        }
      set
        {
        if (_bIsOnline != value)
          {
          _lvInputs.ReadOnly = value;
          _lvOutputs.ReadOnly = value;
          _bIsOnline = value;
          }
        }
      }

    public bool HasOnlineMode
      {
      get { return false; }
      }
   
    private bool isHidden = false;
    /// <summary>
    /// Becoming visible runs the reload deferred by _ehParameterChanged, clearing the flag first so
    /// Reload runs once.
    /// </summary>
    public bool IsHidden
      {
      get { return isHidden; }
      set 
        {
        isHidden = value;
        if (isHidden == false && _bReload == true)
          {
          _bReload = false;
          Reload();
          }
        }
      }
    /// <summary>
    /// _bReload marks stale data, _bReloadActive is true during Reload, and _bChange marks edits
    /// not yet saved.
    /// </summary>
    bool _bReload;
    bool _bReloadActive;
    bool _bChange;
    /// <summary>
    /// Applies a predefined mapping: every PDO is unassigned, then each PDO listed in a mapping
    /// sync manager gets that sync manager's Number as iSm.
    /// </summary>
    private void CbPredefinedPdos_SelectedIndexChanged(object sender, EventArgs e)
      {
      if (_bReloadActive || cbPredefinedPdos.SelectedItem == null)
        return;

      LList<AlternativeSmMapping> mappings = Editor.XmlHelper.AlternativeSmMappings;
      AlternativeSmMapping sel = null;
      // Matching is by substring of the combo text, so when several mapping names are contained in
      // it, the last one in list order wins.
      foreach (AlternativeSmMapping mapping in mappings.Where(mapping => cbPredefinedPdos.SelectedItem.ToString().Contains(mapping.Name)))
        {
        sel = mapping;
        }

      if (sel == null)
        return;

      ConnectorEditorFrame.GetConnector(ConnectorId, true);
      _bChange = true;
      // Resetting every PDO first means PDOs absent from the mapping end up unassigned.
      foreach (PDOITEM pdo in _PDOItems)
        {
        pdo.iSm = -1;
        }

      foreach (AlternativeSmMappingSm mapping in sel.SmList)
        {
        // Pairs every listed index with every PDO item and keeps PDOs with that index; a PDO
        // listed under two sync managers keeps the later Number.
        foreach (PDOITEM pdo in mapping.Pdos.Cast<uint>().SelectMany(uiIndex => _PDOItems.Cast<PDOITEM>(), (uiIndex, pdo) => new { uiIndex, pdo }).Where(b => b.pdo.uiIndex == b.uiIndex).Select(b => b.pdo))
          pdo.iSm = (int)mapping.Number;
        }

      // A header shows checked only when the assigned Number is among the matching direction's
      // sync manager positions.
      ShowInputs();
      ShowOutputs();
      }

    /// <summary>
    /// Returns when no mappings exist. The combo items are rebuilt only during Reload, and at other
    /// times only the selection is recomputed.
    /// </summary>
    private void LoadAlternativeSmMappings()
      {
      LList<AlternativeSmMapping> mappings = Editor.XmlHelper.AlternativeSmMappings;
      if (mappings == null)
        return;

      if (_bReloadActive)
        cbPredefinedPdos.Items.Clear();

      // first i set no selection, then i set the real selected item in foreach
      cbPredefinedPdos.SelectedItem = null;
      // Each matching mapping overwrites the selection, so the last match stays selected. Outside
      // Reload, selecting an item raises SelectedIndexChanged, whose handler reapplies that
      // mapping and rebuilds both lists.
      foreach (AlternativeSmMapping mapping in mappings)
        {
        string stItem = Strings.PrefixAlternativeSmMapping + " '" + mapping.Name + "'";
        if (_bReloadActive)
          cbPredefinedPdos.Items.Add(stItem);
        SelectAlternativeMappingsItem(mapping, stItem);
        }
      // The combo box is enabled only when at least one mapping exists.
      cbPredefinedPdos.Enabled = mappings.Count > 0;
      }

    /// <summary>
    /// Selects stItem only when the PDOs with iSm of 0 or more are exactly the ones the mapping
    /// lists; sync manager numbers are not compared. For example, assigned 1, 2 and 3 match a
    /// mapping listing 1, 2 and 3, but not one listing 1 and 2 or one listing 1 to 4.
    /// </summary>
    private void SelectAlternativeMappingsItem(AlternativeSmMapping mapping, string stItem)
      {
      LList<uint> pdoIndexes = new LList<uint>();

      foreach (PDOITEM pdo in _PDOItems)
        {
        if (pdo.iSm >= 0)
          pdoIndexes.Add(pdo.uiIndex);
        }

      // check mapping is selected
      foreach (AlternativeSmMappingSm smMapping in mapping.SmList)
        {
        foreach (uint pdoIndex in smMapping.Pdos)
          {
          // A listed PDO that is not assigned ends the check at once.
          if (!pdoIndexes.Contains(pdoIndex))
            return;
          pdoIndexes.Remove(pdoIndex);
          }
        }
      // Leftover assigned PDOs mean the mapping covers only part of the current assignment.
      if (pdoIndexes.Count == 0)
        cbPredefinedPdos.SelectedItem = stItem;
      }
    }
  }
