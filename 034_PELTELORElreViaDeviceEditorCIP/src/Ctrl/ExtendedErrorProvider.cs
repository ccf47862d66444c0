/*
 * Error provider that also shows warnings through a second provider carrying the warning icon, and
 * gives a control's error priority over its warning. Controls with errors are tracked in a list
 * and warning texts in a dictionary. SetError also sets the associated control's Enabled state, so
 * it is enabled only while no control has an error.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedErrorProvider : ErrorProvider
    {
        /// <summary>
        /// Control whose Enabled state SetError keeps equal to "no control has an error";
        /// SetWarning and Clear leave it as it is.
        /// </summary>
        private Control _ctrlControl;

        readonly List<Control> _aErrorControls=new List<Control>();
        /// <summary>
        /// Warning text per control, kept so that a warning can be shown again when the control's
        /// error is cleared.
        /// </summary>
        readonly Dictionary<Control, string> _htWarnings = new Dictionary<Control, string>();


        readonly ErrorProvider _WarningProvider = new ErrorProvider();


        public ExtendedErrorProvider()
        {
            _WarningProvider.Icon = Strings.Warning;    
        }



        /// <summary>
        /// A null argument keeps the previously associated control.
        /// </summary>
        public void SetAssociatedControl (Control Ctrl)
        {
            if (Ctrl != null)
                _ctrlControl = Ctrl;
        }


        public  void SetError(Control control, string value)
        {
            if (control == null)
                return;

            // Clearing an error puts any stored warning text for that control back on the warning
            // provider.
            if (string.IsNullOrEmpty(value))
            {
                if (_aErrorControls.Contains(control))
                    _aErrorControls.Remove(control);

                if (_htWarnings.ContainsKey(control))
                {
                    _WarningProvider.SetError(control,_htWarnings[control]);
                    base.SetError(control,"");
                }                    
                else
                    base.SetError(control,"");
            }
            else
            {
                if (!_aErrorControls.Contains(control))
                    _aErrorControls.Add(control);

                // The warning currently shown is copied into the dictionary before the error is
                // set, so clearing the error later can restore it.
                string sOldWarning = this._WarningProvider.GetError(control);
                if (sOldWarning!="")
                {
                    if (_htWarnings.ContainsKey(control))
                        _htWarnings[control] = sOldWarning;
                    else
                        _htWarnings.Add(control, sOldWarning);
                }

                base.SetError(control, value);
            }
          

            if (_ctrlControl!=null)
            {
                _ctrlControl.Enabled = !HasError();
                
            }

                    
        }

        public void SetWarning(Control control, string value)
        {
            if (control == null)
                return;

            if (string.IsNullOrEmpty(value))
            {
                if (_htWarnings.ContainsKey(control))
                {
                    _htWarnings.Remove(control);
                    _WarningProvider.SetError(control, "");
                }                   
            }
            else
            {
                if (_htWarnings.ContainsKey(control))
                    _htWarnings[control] = value;
                else
                    _htWarnings.Add(control, value);

                // While the control has an error, the warning is only stored; SetError shows it
                // once that error is cleared.
                if (!_aErrorControls.Contains(control))
                    _WarningProvider.SetError(control, value);
            }
        }

        public bool HasError(Control ctrl)
        {
            if (_aErrorControls == null)
                return false;

            return _aErrorControls.Contains(ctrl);


        }


        public bool HasError()
        {
            if (_aErrorControls == null || _aErrorControls.Count==0)
                return false;

            return true;
        }


        public bool HasWarning(Control ctrl)
        {
            if (_htWarnings == null)
                return false;

            return _htWarnings.ContainsKey(ctrl);
        }


        public bool HasWarning()
        {
            if (_htWarnings == null || _htWarnings.Count==0)
                return false;

            return true;
        }




        /// <summary>
        /// Hides rather than overrides ErrorProvider.Clear, so a call made through an ErrorProvider
        /// reference skips the list, the dictionary and the warning provider.
        /// </summary>
        public new void Clear()
        {
            if (_aErrorControls!=null)
                _aErrorControls.Clear();

            if (_htWarnings!=null)
                _htWarnings.Clear();

            _WarningProvider.Clear();
            base.Clear();
        }




    }
}
