/*
 * Form offering two mutually exclusive radio choices and a checkbox, seeded by the constructor and
 * read back through UpdateAll and UpdateWithDialog after OK or Cancel closes it. Each radio
 * button's CheckedChanged handler sets the other to the opposite state.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    public partial class UpdateFrameParametersMessage : Form
    {
        public UpdateFrameParametersMessage(bool useDialog, bool bUpdateAll)
        {
            InitializeComponent();
            _rbUpdateAll.Checked = bUpdateAll;
            _rbUpdateThisFrame.Checked = !bUpdateAll;
            UpdateWithDialog = useDialog;
        }

        public bool UpdateAll
        {
            get { return _rbUpdateAll.Checked; }
            set
            {
                // Only this button is set here; its CheckedChanged handler then flips
                // _rbUpdateThisFrame to match.
                _rbUpdateAll.Checked = value;
            }
        }

        public bool UpdateWithDialog
        {
            get { return _cbUseDialog.Checked; }
            set
            {
                _cbUseDialog.Checked = value;
            }
        }

        /// <summary>
        /// The handlers do not loop, because assigning Checked its current value raises no
        /// CheckedChanged event.
        /// </summary>
        private void _rbUpdateAll_CheckedChanged(object sender, EventArgs e)
        {
            if(_rbUpdateAll.Checked)
            {
                _rbUpdateThisFrame.Checked = false;
            }
            else
            {
                _rbUpdateThisFrame.Checked = true;
            }
        }

        private void _rbUpdateThisFrame_CheckedChanged(object sender, EventArgs e)
        {
            if(_rbUpdateThisFrame.Checked)
            {
                _rbUpdateAll.Checked = false;
            }
            else
            {
                _rbUpdateAll.Checked = true;
            }
        }
    }
}
