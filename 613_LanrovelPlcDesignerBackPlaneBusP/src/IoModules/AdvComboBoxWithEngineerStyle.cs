/*
 * A drop-down list that paints its own items and holds back selection changes while the user
 * browses with navigation keys. An arrow, Page or Home/End key opens the list and enters edit
 * mode, and the selection changes that follow are not raised until Return commits them. Escape or
 * losing focus puts back lastSelectedText, the last committed text, and leaves edit mode. The
 * fields keyIsPressed, editModeActive and lastSelectedText are shared by the key, selection, focus
 * and drawing overrides, and items are drawn blue while edit mode is on.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    public class AdvComboBoxWithEngineerStyle : ComboBox
    {
        bool keyIsPressed;
        bool editModeActive;
        string lastSelectedText = "";
        Color editColor = Color.Blue;
        Brush editBrush;
        /// <summary>
        /// Cached brush for the drawn ForeColor. It is created on the first draw and replaced, with
        /// the old one disposed, when that colour changes.
        /// </summary>
        SolidBrush comboBoxForeColorBrush;

        public AdvComboBoxWithEngineerStyle()
        {
            // WinForms calls OnDrawItem only in an owner-draw mode, so this turns on the item
            // painting below.
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// Returns the brush that draws the cell texts in edit mode.
        /// </summary>
        protected Brush EditBrush
        {
            get
            {
                if (this.editBrush == null)
                {
                    this.editBrush = new SolidBrush(editColor);
                }
                return this.editBrush;
            }
        }

        public override string Text
        {
            // 
            // 1. EndEdit doesn't call onChanged but gets the text prop to update
            //    dataBindings
            // 2. EndEdit doesn't work if you return the control.Text value
            //
            get
            {
                return base.Text;
            }
            set
            {
                if (!editModeActive)
                {
                    // Recorded only outside edit mode, so text set while browsing does not replace
                    // the value that Escape returns to.
                    this.lastSelectedText = value;
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// This is the supposed operativeness about editing a cell with the keyboard.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {

            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Return closes the list and commits. By now keyIsPressed has been cleared by
                    // the browsing key's key-up, so OnSelectedIndexChanged records the text,
                    // leaves edit mode and raises the event.
                    this.DroppedDown = false;
                    this.OnSelectedIndexChanged(new EventArgs());
                    break;
                case Keys.Escape:
                    {
                        // Edit mode is cleared first, so the Text setter below also stores the
                        // restored text as lastSelectedText.
                        editModeActive = false;
                        this.DroppedDown = false;
                        this.Text = this.lastSelectedText;
                        break;
                    }
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    // Only the first navigation key opens the list and enters edit mode; later
                    // keys keep browsing.
                    if (!DroppedDown)
                    {
                        editModeActive = true;
                        DroppedDown = true;
                    }
                    // Set before base.OnKeyDown, so the selection change this key causes is held
                    // back in OnSelectedIndexChanged.
                    keyIsPressed = true;
                    break;

                default:
                    break;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            keyIsPressed = false;
            base.OnKeyUp(e);
        }

        protected override void OnSelectedIndexChanged(System.EventArgs e)
        {
            // A change made while a navigation key is down is neither committed nor raised. The
            // flag is cleared afterwards, so the next change passes unless another key sets it
            // again.
            if (!keyIsPressed)
            {
                this.lastSelectedText = base.Text;
                this.editModeActive = false;
                base.OnSelectedIndexChanged(e);
            }
            keyIsPressed = false;
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            editModeActive = true;
            base.OnDropDown(e);
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            if (editModeActive)
            {
                // Setting base.Text skips the override, so lastSelectedText is left unchanged;
                // Invalidate repaints the items in the normal colour.
                base.Text = lastSelectedText;
                editModeActive = false;
                this.Invalidate();
            }
            base.OnLostFocus(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (comboBoxForeColorBrush == null)
            {
                comboBoxForeColorBrush = new SolidBrush(e.ForeColor);
            }
            else if (comboBoxForeColorBrush.Color != e.ForeColor)
            {
                comboBoxForeColorBrush.Dispose();
                comboBoxForeColorBrush = new SolidBrush(e.ForeColor);
            }

            Brush brush;
            // A selected item uses the highlight text colour. Other items use the edit colour in
            // edit mode and the ForeColor otherwise.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brush = SystemBrushes.HighlightText;
            }
            else if (this.editModeActive)
            {
                brush = EditBrush;
            }
            else
            {
                brush = comboBoxForeColorBrush;
            }

            e.DrawBackground();

            // Combobox is empty
            if (e.Index < 0)
            {
                return;
            }

            object item = this.Items[e.Index];

            e.Graphics.DrawString(item.ToString(), e.Font, brush, e.Bounds);
        }

    }
}
