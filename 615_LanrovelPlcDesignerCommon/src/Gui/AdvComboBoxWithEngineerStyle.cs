/*
 * Owner-drawn combo box with an edit mode for browsing values before committing one. Opening the
 * list or pressing a navigation key starts edit mode, which paints items blue and holds back the
 * selection-change events that the keys cause. Enter commits the current text and raises
 * SelectedIndexChanged. Escape, or losing focus while editing, puts back the last committed text.
 * keyIsPressed, editModeActive and lastSelectedText carry this state between the overrides.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.Common.Gui
{
    public class AdvComboBoxWithEngineerStyle : ComboBox
    {
        /*
         * see http://www.codeproject.com/KB/combobox/AngryComboBox.aspx for details
         * the code inside the OnKeyDown function is adapted to our needs
         * ---> now if the down button is pressed, it extends the online value list automatically
         * */
        private SolidBrush comboBoxForeColorBrush;
        /// <summary>
        /// Set by a navigation key and cleared on key up or after one OnSelectedIndexChanged call;
        /// while true, that call does not raise the event.
        /// </summary>
        private bool keyIsPressed = false;
        /// <summary>
        /// True from dropdown or navigation key until Enter, Escape, a committed selection or focus
        /// loss; picks the blue brush and stops the Text setter from recording a committed value.
        /// </summary>
        private bool editModeActive = false;
        private Color editColor = System.Drawing.Color.Blue;
        /// <summary>
        /// Last committed text, written back on Escape and on focus loss during edit mode.
        /// </summary>
        private string lastSelectedText = "";

        public AdvComboBoxWithEngineerStyle()
        {
            // Owner drawing is what makes OnDrawItem run.
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        private Brush editBrush = null;
        protected Brush EditBrush
        {
            get
            {
                if (editBrush == null)
                    editBrush = new SolidBrush(editColor);

                return editBrush;
            }
        }

        public override string Text
        {

            get
            {
                return base.Text;
            }

            // Text set outside edit mode counts as committed, so a later Escape restores it.
            set
            {
                if (!editModeActive)
                    lastSelectedText = value;

                base.Text = value;
            }

        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Keys have cleared keyIsPressed by now, so this call commits: it records the
                // text, leaves edit mode and raises the event.
                case Keys.Enter:
                    base.DroppedDown = false;
                    OnSelectedIndexChanged(new EventArgs());
                    break;
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageUp:
                // Opens the list if it is closed and marks the key so the selection move done by
                // base.OnKeyDown below is not reported.
                case Keys.PageDown:
                    // for online parameterization, always show whole value list
                    if (DroppedDown == false)
                    {
                        editModeActive = true;
                        base.DroppedDown = true;
                    }
                    
                    keyIsPressed = true;
                    break;
                // base.Text is used so the overridden setter is skipped and lastSelectedText keeps
                // the restored value.
                case Keys.Escape:
                    editModeActive = false;
                    base.DroppedDown = false;
                    base.Text = lastSelectedText;
                    break;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            keyIsPressed = false;
            base.OnKeyUp(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Example: Down moves the selection, so this call only clears the flag; a later Enter
            // calls again with the flag clear and raises the event.
            if (keyIsPressed == false)
            {
                lastSelectedText = this.Text;
                editModeActive = false;
                base.OnSelectedIndexChanged(e);
            }

            keyIsPressed = false;
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Opening the list with the mouse also enters edit mode.
            editModeActive = true;
            base.OnDropDown(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Reverts uncommitted browsing and repaints so items lose the edit color.
            if (editModeActive == true)
            {
                base.Text = lastSelectedText;
                editModeActive = false;
                this.Invalidate();
            }

            base.OnLostFocus(e);
        }
        /// <summary>
        /// Draws an items on the DropDown list and in the editable area
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // The foreground brush is cached and rebuilt only when ForeColor changes, disposing
            // the old one.
            if (comboBoxForeColorBrush == null)
                comboBoxForeColorBrush = new SolidBrush(e.ForeColor);
            else
                if (comboBoxForeColorBrush.Color != e.ForeColor)
                {
                    comboBoxForeColorBrush.Dispose();
                    comboBoxForeColorBrush = new SolidBrush(e.ForeColor);
                }

            Brush itemColorBrush;

            // Selected items use the highlight text color; other items are blue in edit mode,
            // otherwise the fore color.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                itemColorBrush = SystemBrushes.HighlightText;
            else
                itemColorBrush = (editModeActive) ? EditBrush : comboBoxForeColorBrush;

            // The background is drawn before the index check, so an empty area (index -1) is still
            // cleared.
            e.DrawBackground();

            if (e.Index < 0)
                return;

            var val = Items[e.Index];

            e.Graphics.DrawString(val.ToString(), e.Font, itemColorBrush, e.Bounds);
        }
    }

}
