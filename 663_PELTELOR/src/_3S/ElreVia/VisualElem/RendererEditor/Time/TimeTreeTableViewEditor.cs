using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// A ITreeTableViewEditor implementation that provide a TextBox as editor field. The TestBox content must be
    /// a valid time string. It will be converted to a target value by AcceptEdit.
    /// </summary>
    public class TimeTreeTableViewEditor : IPropertyViewEditor
    {
        private TimeFormatter _timeFormatter;
        /// <summary>
        /// Passed to each TimePart so parsed units are scaled to the same resolution the formatter
        /// shows.
        /// </summary>
        private bool          _bMicroseconds;

        /// <summary>
        /// Constructor
        /// </summary>
        public TimeTreeTableViewEditor(bool bMicroseconds)
        {
            _timeFormatter = new TimeFormatter(bMicroseconds);
            _bMicroseconds = bMicroseconds;
        }

        #region ITreeTableViewSubEditor Members

        /// <summary>
        /// Creates a TextBox which shows the formatted time value of the node.
        /// </summary>
        /// <param name="nodeDescription">description of the node that the editor is editing</param>
        /// <param name="nColumnIndex">column of the cell being edited</param>
        /// <param name="cImmediate">the character typed by the user</param>
        /// <param name="bEditComplete">not changed by this editor</param>
        /// <returns>the TextBox used as editor</returns>
        public System.Windows.Forms.Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Char cImmediate, ref bool bEditComplete)
        {
            // The cast requires a boxed long; any other value type throws here.
            long lTime = (long)nodeDescription.Value;
            TextBox textBox = new TextBox()
            {
                BorderStyle = BorderStyle.FixedSingle,
                Bounds  =  nodeDescription.Bounds,
                Font = nodeDescription.Font,
                ForeColor  =  nodeDescription.ForeColor,
                ScrollBars  =  ScrollBars.Both,
                Text = _timeFormatter.GetTimeString(lTime)
            };

            // Selecting all text lets the first keystroke replace the whole value.
            textBox.SelectAll();
            return textBox;
        }

        /// <summary>
        /// Take a look at the column to be edited, and retrieve the text from the control.
        /// </summary>
        /// <param name="nodeDescription">description of the node that the editor is editing</param>
        /// <param name="control">the editor control that is active</param>
        /// <returns>possibly converted values of editing control</returns>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // The text is read as digit runs, each followed by its unit letters, for example
            // "1h30m" gives parts 1h and 30m.
            char[] chrDurationString = control.Text.ToCharArray();

            int idx = 0;
            int time = 0;
            string unit = string.Empty;
            bool bDoUnitParse = false;

            List<TimePart> timeParts = new List<TimePart>();

            while (idx < chrDurationString.Length)
            {
                // A digit after unit letters closes the previous part before a new number starts.
                if (char.IsDigit(chrDurationString[idx]))
                {
                    if (bDoUnitParse)
                    {
                        timeParts.Add(new TimePart(time, unit, _bMicroseconds));
                        time = 0;
                        unit = string.Empty;
                    }
                    bDoUnitParse = false;
                    // The digits add up in an int with no overflow check, so very long runs wrap
                    // around.
                    time = time * 10 + (int.Parse(string.Format("{0}", chrDurationString[idx])));
                }
                else
                {
                    bDoUnitParse = true;
                    // Every non-digit counts as unit text, including the "T#" prefix and spaces,
                    // so "1 h" gives unit " h", which is unknown and adds 0.
                    unit += chrDurationString[idx];
                }
                idx++;
            }
            // The last part is always added, so text with no unit, like "500", adds 0.
            timeParts.Add(new TimePart(time, unit, _bMicroseconds));

            // Parts are summed, so "1s1s" gives 2 seconds.
            long lDuration = 0;
            foreach (TimePart part in timeParts)
            {
                lDuration += part.Time;
            }
            return lDuration;
        }

        /// <summary>
        /// Returns whether a cell should be edited with a single click;
        /// TreeTableView must be in prior:info:CellEditBehavior.OneClickEdit mode to use this method!
        /// </summary>
        /// <param name="nodeDescription">description of the node that the editor is editing</param>
        /// <param name="nColumnIndex">column to which the mouse pointer belongs</param>
        public bool OneClickEdit( IPropertyViewNodeDescription nodeDescription, int nColumnIndex )
        {
            // Editing always needs more than one click.
            return false;
        }
        #endregion

    }
}
