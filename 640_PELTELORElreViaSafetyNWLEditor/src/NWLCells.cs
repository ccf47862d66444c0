// Written from their callers (no part holds them): the NWL editor's text, monitoring, pin group and page break cells.
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Safety;

    /// <summary>Called with the conversion operator the user accepted in the input assistant.</summary>
    public delegate void AcceptConversionOperatorEventHandler(string stConversionOperator);

    /// <summary>The text after an in-place edit of a text cell, and whether the edit was accepted.</summary>
    internal class AfterEditEventArgs : EventArgs
    {
        public AfterEditEventArgs(string stOldText, string stNewText, bool bAccepted)
        {
            OldText = stOldText;
            NewText = stNewText;
            Accepted = bAccepted;
        }

        public string OldText { get; private set; }

        public string NewText { get; private set; }

        public bool Accepted { get; private set; }
    }

    /// <summary>A text cell of a network: an operand, label or name, edited in place by the editor.</summary>
    internal class NWLTextCell : AbstractNWLTextCell, IHasRelatedCell, IHasRelatedMonitoringCell
    {
        private readonly List<PageBreakLabel> _pageBreakLabels = new List<PageBreakLabel>();

        public NWLTextCell()
        {
            InitFormat();
        }

        public NWLTextCell(long nItemId) : base(nItemId)
        {
            InitFormat();
        }

        /// <summary>The input assistant context of the cell (which names fit while it is edited).</summary>
        public AbstractTextCellContext Context { get; private set; }

        public void SetContext(AbstractTextCellContext context)
        {
            Context = context;
        }

        /// <summary>The main cell this one belongs to (the contact of an operand).</summary>
        public AbstractNWLCell MainRelatedCell { get; set; }

        /// <summary>The cell that shows this operand's online value.</summary>
        public NWLMonitoringTextCell MonitoringCell { get; set; }

        public bool MultiLine { get; set; }

        /// <summary>True for the text of an IL line.</summary>
        public bool IsILLine { get; set; }

        /// <summary>True for the instance name above a function block box.</summary>
        public bool IsInstanceTextCell { get; set; }

        /// <summary>True where the text was filled in by the editor, not typed.</summary>
        public bool AutoTextPrepared { get; set; }

        /// <summary>Draws the text marked (a search hit or a compare difference).</summary>
        public bool Highlight { get; set; }

        public bool IsInEditMode { get; private set; }

        /// <summary>The caret and the selected part of the text while it is edited; -1 where it is not.</summary>
        public int SelectionStart { get; set; } = -1;

        public int SelectionLength { get; set; }

        public int TextLength
        {
            get { return Text.Length; }
        }

        public void AddPageBreakLabel(PageBreakLabel label)
        {
            _pageBreakLabels.Add(label);
        }

        /// <summary>Asks the BeforeEdit handlers; an edit that none cancels starts.</summary>
        public override bool BeginEdit()
        {
            if (!Editable)
                return false;
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            OnBeforeEdit(e);
            IsInEditMode = !e.Cancel;
            return IsInEditMode;
        }

        /// <summary>Starts an edit with a part of the text selected.</summary>
        public bool BeginEdit(int nSelectionStart, int nSelectionLength)
        {
            if (!BeginEdit())
                return false;
            SelectionStart = Math.Max(0, Math.Min(nSelectionStart, TextLength));
            SelectionLength = Math.Max(0, Math.Min(nSelectionLength, TextLength - SelectionStart));
            return true;
        }

        /// <summary>Starts an edit with a typed character: it replaces the text.</summary>
        public bool BeginEdit(char chTyped)
        {
            if (!BeginEdit())
                return false;
            _stEditText = chTyped.ToString();
            SelectionStart = 1;
            SelectionLength = 0;
            return true;
        }

        private string _stEditText;

        /// <summary>The text as it is being edited.</summary>
        public string EditText
        {
            get { return IsInEditMode ? (_stEditText ?? Text) : Text; }
            set { _stEditText = value; }
        }

        /// <summary>Ends an edit: accepted, the edited text becomes the cell's; the AfterEdit handlers are told.</summary>
        public void EndEdit(bool bAccept)
        {
            if (!IsInEditMode)
                return;
            string stOld = Text;
            string stNew = EditText;
            IsInEditMode = false;
            _stEditText = null;
            SelectionStart = -1;
            SelectionLength = 0;
            if (bAccept)
                Text = stNew;
            OnAfterEdit(new AfterEditEventArgs(stOld, stNew, bAccept));
        }

        /// <summary>A text cell holds one line; its positions all fall on line 0 with no indent.</summary>
        public override void GetLineByPosition(long nPosition, out int nLine, out int nLineStartOffset)
        {
            nLine = 0;
            nLineStartOffset = -1;
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            Rectangle rect = AbsoluteBounds;
            Color back = Selected ? SystemColors.Highlight : Highlight ? Color.Yellow : BackColor;
            if (back.A != 0)
                e.Graphics.FillRectangle(PaintObjects.GetBrush(back), rect);
            e.Graphics.DrawString(Text, Font, PaintObjects.GetBrush(Selected ? SystemColors.HighlightText : ForeColor), rect, Format);
            foreach (PageBreakLabel label in _pageBreakLabels)
                Common.DrawPageBreakLabel(e.Graphics, label.LabelText, new Point(label.Position, rect.Top + rect.Height / 2), label.LeftToRight);
            DrawMessageIndication(e.Graphics);
        }
    }

    /// <summary>The text cell of an IL line: it is edited as soon as it is clicked.</summary>
    internal class NWLILTextCell : NWLTextCell
    {
        public NWLILTextCell()
        {
            IsILLine = true;
        }
    }

    /// <summary>A text cell the user cannot select: the names of a box's pins.</summary>
    internal class NWLUnselectableTextCell : NWLTextCell
    {
        /// <summary>True for an input of an extensible box (more inputs may be added after it).</summary>
        public bool Extensible { get; set; }

        public override bool UserCanSelect
        {
            get { return false; }
        }
    }

    /// <summary>A text cell that shows the online value of an operand.</summary>
    internal class NWLMonitoringTextCell : NWLTextCell, IHasOnlineValue
    {
        public NWLMonitoringTextCell(INWLOnlineValue online)
        {
            Online = online;
            Editable = false;
        }

        public INWLOnlineValue Online { get; set; }

        /// <summary>A second cell of the value (the address of a forced or a prepared value).</summary>
        public NWLMonitoringTextCell AuxMonitoringCell { get; set; }

        /// <summary>The size the text needs, before the cell was widened to its column.</summary>
        public Size SizeOriginal { get; set; }

        /// <summary>The modifier of the contact or coil the value belongs to ('S', 'R', 'P', 'N'), or '\0'.</summary>
        public char ContactModifier { get; set; }

        public bool Forced { get; set; }

        /// <summary>The value prepared for writing or forcing, null where none is.</summary>
        public object Prepared { get; set; }

        /// <summary>True for the value of a constant: it never changes, so it is not monitored.</summary>
        public bool Constant { get; set; }

        /// <summary>True for the value of the IL accumulator.</summary>
        public bool ILAccu { get; set; }

        /// <summary>False hides the cell in its own place (its value is still monitored).</summary>
        public bool LocalVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        /// <summary>Has the monitoring helper update the cell when its variable's value changes.</summary>
        public void Register(MonitoringHelper monitor)
        {
            NWLVarRefOnlineValue value = Online as NWLVarRefOnlineValue;
            if (monitor != null && value != null && value.OnlineVarRef != null && !Constant)
                monitor.AddMonitorVariable(value.OnlineVarRef, this);
        }

        /// <summary>The contact whose value the cell shows, where it shows one.</summary>
        public NWLContactCell RelatedContact { get; set; }

        /// <summary>True where the value's text was cut to fit the cell.</summary>
        public bool Shortened { get; set; }

        /// <summary>True where the cell only tells whether the flow reached its element.</summary>
        public bool ReachedOnly { get; set; }

        public override string Text
        {
            get
            {
                if (Online == null || !Online.Valid || Online.Value == null)
                    return base.Text;
                return Online.ToString();
            }
            set { base.Text = value; }
        }
    }

    /// <summary>A monitoring cell of a structured operand: its value shown in a left and a right part.</summary>
    internal class NWLComplexMonitoringTextCell : NWLMonitoringTextCell
    {
        public NWLComplexMonitoringTextCell(INWLOnlineValue online) : base(online)
        {
        }

        /// <summary>The text before and after the value (an array index around it).</summary>
        public string LeftPart { get; set; } = string.Empty;

        public string RightPart { get; set; } = string.Empty;

        public override string Text
        {
            get { return LeftPart + base.Text + RightPart; }
            set { base.Text = value; }
        }
    }

    /// <summary>The second monitoring cell of a contact or coil: it shows the value of its main cell.</summary>
    internal class NWLAuxMonitoringTextCell : NWLMonitoringTextCell
    {
        public NWLAuxMonitoringTextCell(NWLMonitoringTextCell mainCell) : base(mainCell.Online)
        {
            MainCell = mainCell;
        }

        public NWLMonitoringTextCell MainCell { get; private set; }
    }

    /// <summary>The name of a named pin group of a box, with the group's state (expanded or collapsed).</summary>
    internal class NWLPinGroupNameTextCell : NWLTextCell
    {
        public NWLPinGroupNameTextCell(string stName, GroupState state)
        {
            Text = stName;
            State = state;
        }

        public GroupState State { get; set; }
    }

    /// <summary>The cell of a box: its type name, its pin cells as children.</summary>
    internal class NWLBoxCell : AbstractNWLBasicCell
    {
        private readonly List<NWLBoxConnectorCell> _inputConnectors = new List<NWLBoxConnectorCell>();
        private readonly List<NWLBoxConnectorCell> _outputConnectors = new List<NWLBoxConnectorCell>();

        public NWLBoxCell(long nItemId) : base(nItemId)
        {
        }

        /// <summary>The online value of the box's enable (EN) input.</summary>
        public INWLOnlineValue Online { get; set; }

        /// <summary>False where a parallel branch may not start or end at the box.</summary>
        public bool AllowParallelBranch { get; set; }

        /// <summary>True for a box whose inputs can be added to.</summary>
        public bool Extensible { get; set; }

        /// <summary>True where the box's parameters can be updated to its type's current ones.</summary>
        public bool CanUpdate { get; set; }

        /// <summary>The box's picture and where it is drawn within the box.</summary>
        public Image Image { get; set; }

        public Rectangle ImageLocation { get; set; }

        public List<NWLBoxConnectorCell> InputConnectors
        {
            get { return _inputConnectors; }
        }

        public List<NWLBoxConnectorCell> OutputConnectors
        {
            get { return _outputConnectors; }
        }

        protected override void OnPaintCellLayer(PaintEventArgs e)
        {
            base.OnPaintCellLayer(e);
            Rectangle rect = AbsoluteBounds;
            e.Graphics.DrawRectangle(PaintObjects.GetPen(Selected ? Color.Blue : ForeColor), rect);
            if (Image != null)
            {
                Rectangle rectImage = ImageLocation;
                rectImage.Offset(rect.Location);
                e.Graphics.DrawImage(Image, rectImage);
            }
        }
    }

    /// <summary>The cell of a named pin group of a box, with the cell of the group's name.</summary>
    internal class NWLPinGroupCell : AbstractNWLCell
    {
        public NWLPinGroupCell(IPinGroup pinGroup)
        {
            PinGroup = pinGroup;
        }

        public IPinGroup PinGroup { get; private set; }

        public AbstractNWLTextCell GroupNameTextCell { get; set; }
    }

    /// <summary>The number of a page break drawn on a connection line at a position.</summary>
    internal class PageBreakLabel
    {
        public PageBreakLabel(string stLabelText, int nPosition, bool bLeftToRight)
        {
            LabelText = stLabelText;
            Position = nPosition;
            LeftToRight = bLeftToRight;
        }

        public string LabelText { get; private set; }

        public int Position { get; private set; }

        public bool LeftToRight { get; private set; }
    }
}
