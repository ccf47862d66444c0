// Stand-in for the IDE platform's info bar control (namespace PELTELOR.ElreVia.Controls.Controls), which the
// transition and action editors (parts 340, 461) put around their inner editor: a header bar that can be shown,
// with a text and a click event, above the content control. Called members only.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
   public class InfoBarControl : Panel
   {
      private readonly Label _header = new Label { Dock = DockStyle.Top, Visible = false };
      private Control _contentControl;

      public InfoBarControl()
      {
         _header.Click += (sender, e) => HeaderClick?.Invoke(this, e);
         Controls.Add(_header);
      }

      public event EventHandler HeaderClick;

      public bool HeaderVisible
      {
         get { return _header.Visible; }
         set { _header.Visible = value; }
      }

      /// <summary>Whether the header shows that it can be clicked (a hand cursor over it).</summary>
      public bool HeaderClickable
      {
         get { return _header.Cursor == Cursors.Hand; }
         set { _header.Cursor = value ? Cursors.Hand : Cursors.Default; }
      }

      public string HeaderText
      {
         get { return _header.Text; }
         set { _header.Text = value; }
      }

      /// <summary>The control shown below the header, filling the rest of the bar.</summary>
      public Control ContentControl
      {
         get { return _contentControl; }
         set
         {
            if (_contentControl != null)
               Controls.Remove(_contentControl);
            _contentControl = value;
            if (value != null)
            {
               value.Dock = DockStyle.Fill;
               Controls.Add(value);
               value.BringToFront();
            }
         }
      }
   }
}
