/*
 * Base user control that batches change notifications: derived controls wrap each edit in
 * BeginEdit and EndEdit. OnSettingsChanged fires only when the outermost EndEdit brings the
 * nesting count back to zero.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public partial class ControlGroupBase : UserControl
    {
        #region Delegates

        public delegate void SettingsChangedEvent(object sender, EventArgs e);

        #endregion
        #region member variables

        private int _iEditCount;

        private object _sender;
        private EventArgs _eventArgs;


        #endregion member variables

        #region public events

        public event SettingsChangedEvent OnSettingsChanged;

        #endregion public events;

        #region constructor
        public ControlGroupBase()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        protected void BeginEdit(object sender, EventArgs e)
        {
            // Only the outermost BeginEdit records the sender and args, so for BeginEdit(a),
            // BeginEdit(b), EndEdit, EndEdit the event is raised once, with a as sender.
            if (_iEditCount == 0)
            {
                _sender = sender;
                _eventArgs = e;
            }
            _iEditCount++;    
        }

        protected void EndEdit()
        {
            _iEditCount--;
            if (_iEditCount == 0 )
            {
                if (OnSettingsChanged != null)
                {
                    OnSettingsChanged(_sender, _eventArgs);
                }
            }
        }


        #endregion
    }
}
