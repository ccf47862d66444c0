/*
 * Adapts a WinForms Form to the wrapper interfaces by forwarding each member straight to the
 * wrapped form, adding no state or logic of its own. The form is supplied once at construction,
 * and all later calls act on that same instance.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.Core.Views

{
[ReleasedClass]
    public class DefaultWinFormWrapper : IWinFormWrapper2
    {
        private Form _form;

        public DefaultWinFormWrapper(Form form)
        {
            if (form == null)
            {
                // A null form is rejected up front, so no later forwarding call can fail on a
                // missing form.
                throw new ArgumentNullException("form");
            }
            _form = form;
        }

        /// <summary>
        /// Reading Form.Handle creates the form's window handle if it does not exist yet.
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                return _form.Handle;
            }
        }

        public void Activate()
        {
            _form.Activate();
        }

        public void Focus()
        {
            _form.Focus();
        }

        public void BringToFront()
        {
            _form.BringToFront();
        }

        public string Text
        {
            get
            {
                return _form.Text;
            }
            set
            {
                _form.Text = value;
            }
        }

        public Cursor Cursor
        {
            get
            {
                return _form.Cursor;
            }
            set
            {
                _form.Cursor = value;
            }
        }

        public bool InvokeRequired
        {
            get
            {
                return _form.InvokeRequired;
            }
        }

        /// <summary>
        /// Form.Invoke runs the delegate synchronously on the thread that owns the form's handle;
        /// its return value is discarded here.
        /// </summary>
        public void Invoke(Delegate dlgt, params object[] args)
        {
            _form.Invoke(dlgt, args);
        }

        public void Close()
        {
            _form.Close();
        }

        /// <summary>
        /// This is the only member added by the extended wrapper interface.
        /// </summary>
        public SizeF CurrentAutoScaleDimensions
        {
            get
            {
                return _form.CurrentAutoScaleDimensions;
            }
        }
    }
}
