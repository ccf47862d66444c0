/*
 * Dialog that shows a device's current communication encryption, user management and code
 * protection policies and lets the user pick new ones. The constructor fills each combo box,
 * labels the old policy and selects its entry. Setting those selections fires the handlers, which
 * all call UpdateControlStates to fill the read-only description boxes. Afterwards the caller
 * reads NewPolicy, NewUserMgmtPolicy and NewCodeProtectionPolicy, which turn the combo indices and
 * the anonymous check box back into enum values, so item order must match the enum numbering those
 * casts rely on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using _Controls = PELTELOR.ElreVia.Controls;
using _LangRes = ELREVIA.Compiler.LanguageResources;

using _CommPolicy = PELTELOR.ElreVia.Core.Online.CommunicationPolicy;
using _IOnlDev = PELTELOR.ElreVia.Core.Online.IOnlineDevice17;
using _UMPolicy = PELTELOR.ElreVia.Core.Online.OnlineUserManagementPolicy;
using _CPPol = PELTELOR.ElreVia.Core.Online.CodeProtectionPolicy;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/Communication_Settings.htm")]
    public class CommunicationPolicyDialog : Form
    {
        /// <summary>
        /// Runtime system version from which the anonymous login check box is enabled; a device
        /// reporting an older version, or no device at all, gets it disabled.
        /// </summary>
        private static readonly Version RTS_VERSION_35170 = new Version(3, 5, 17, 0);

        private IContainer components;
        private Label label1;
        private Button _okButton;
        private Button _cancelButton;
        private ComboBox _cbNewPolicy;
        private Label label2;
        private Label _lbCurrentPolicy;
        private TextBox _tbInfo;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label3;
        private Label label4;
        private TextBox _tbInfoUserMgmt;
        private Label _lbCurrentUserMgmt;
        private ComboBox _cbNewUserMgmt;
        private TextBox _tbInfoUserMgmtAnonymous;
        private CheckBox _checkBoxAnonymousAllowed;
        private GroupBox groupBox3;
        private Label _lb_CodeProtection_Current;
        private ComboBox _cbCodeProtection;
        private TextBox _tbCodeProtectionInfo;
        private Label label6;
        private Label label5;
        
        /// <summary>
        /// Index of the old user management policy in _cbNewUserMgmt: 0 for both optional variants
        /// and 1 for both enforced ones. Any other policy leaves it at 0.
        /// </summary>
        private readonly int _oldUserMgmtPolicyIndex;
        /// <summary>
        /// Never assigned, so it keeps the default 0, which is the index of the All item added
        /// first in InitCodeProtectionItems; the signed-only index is 1, the second item.
        /// </summary>
        private readonly int INDEX_CODE_PROTECTION_OPTIONAL;
        private readonly int INDEX_CODE_PROTECTION_SIGNED_ONLY = 1;

        public CommunicationPolicyDialog(
            _CommPolicy oldPolicy, 
            _UMPolicy oldUserMgmtPolicy,
            _CPPol oldCodeProtectionPolicy,
            _IOnlDev onldev)
        {
            InitializeComponent();
            // Items must be added in this order, because the constructor selects (int)oldPolicy
            // and NewPolicy casts the index straight back. Items 0, 1 and 2 therefore have to line
            // up with the enum's numeric values for NoEncryption, OptionalEncryption and
            // EnforcedEncryption.
            _cbNewPolicy.Items.Add(Strings.CommunicationPolicy_NoEncryption_Name);
            _cbNewPolicy.Items.Add(Strings.CommunicationPolicy_OptionalEncryption_Name);
            _cbNewPolicy.Items.Add(Strings.CommunicationPolicy_EnforcedEncryption_Name);
            // Only two user management items exist; the anonymous variants are expressed through
            // the check box, which NewUserMgmtPolicy turns into an offset of 2.
            _cbNewUserMgmt.Items.Add(Strings.CommunicationPolicy_OptionalUserMgmt_Name);
            _cbNewUserMgmt.Items.Add(Strings.CommunicationPolicy_EnforcedUserMgmt_Name);


            // A null device counts as too old, so the check box is disabled. It can still appear
            // checked when the old policy allows anonymous login, and that flag is carried into
            // NewUserMgmtPolicy.
            if (onldev != null && onldev.RuntimeSystemVersion >= RTS_VERSION_35170)
            {
                this._checkBoxAnonymousAllowed.Enabled = true;
            }
            else
            {
                this._checkBoxAnonymousAllowed.Enabled = false;
            }

            string strCurrentPolicy = string.Empty;
            switch (oldPolicy)
            {
                case _CommPolicy.NoEncryption:
                    strCurrentPolicy = Strings.CommunicationPolicy_NoEncryption_Name;
                    break;
                case _CommPolicy.OptionalEncryption:
                    strCurrentPolicy = Strings.CommunicationPolicy_OptionalEncryption_Name;
                    break;
                case _CommPolicy.EnforcedEncryption:
                    strCurrentPolicy = Strings.CommunicationPolicy_EnforcedEncryption_Name;
                    break;
                default:
                    break;
            }

            string strCurrentUserMgmt = string.Empty;
            bool anonymousAllowed = false;
            // Each of the four policies maps to a combo index plus the anonymous flag. For
            // example, EnforcedProtectionAllowAnonymousLogin gives index 1 with the box checked.
            // Any other value keeps index 0 with the box unchecked and leaves the label empty.
            switch (oldUserMgmtPolicy)
            {
                case _UMPolicy.OptionalProtection:
                    strCurrentUserMgmt = Strings.CommunicationPolicy_OptionalUserMgmt_Name;
                    _oldUserMgmtPolicyIndex = 0;
                    break;
                
                case _UMPolicy.OptionalProtectionAllowAnonymousLogin:
                    strCurrentUserMgmt = Strings.CommunicationPolicy_OptionalUserMgmt_Name;
                    _oldUserMgmtPolicyIndex = 0;
                    anonymousAllowed = true;
                    break;
                
                case _UMPolicy.EnforcedProtection:
                    this._oldUserMgmtPolicyIndex = 1;
                    strCurrentUserMgmt = Strings.CommunicationPolicy_EnforcedUserMgmt_Name;
                    break;
                
                case _UMPolicy.EnforcedProtectionAllowAnonymousLogin:
                    this._oldUserMgmtPolicyIndex = 1;
                    strCurrentUserMgmt = Strings.CommunicationPolicy_EnforcedUserMgmt_Name;
                    anonymousAllowed = true;
                    break;

                default:
                    break;
            }

            //group communication type
            _lbCurrentPolicy.Text = strCurrentPolicy;
            // Setting SelectedIndex raises SelectedIndexChanged, so UpdateControlStates already
            // runs here and fills the encryption description. At this point the user management
            // combo is still at -1, so its text is left for later. A value outside 0 to 2 makes
            // the ComboBox setter throw ArgumentOutOfRangeException.
            _cbNewPolicy.SelectedIndex = (int)oldPolicy;

            //group user management
            _lbCurrentUserMgmt.Text = strCurrentUserMgmt;
            _cbNewUserMgmt.SelectedIndex = this._oldUserMgmtPolicyIndex;
            _checkBoxAnonymousAllowed.Checked = anonymousAllowed;

            // Runs last, so the code protection selection it makes triggers one more
            // UpdateControlStates pass once every other control already has its final state.
            InitCodeProtectionItems(oldCodeProtectionPolicy);
        }

        private void InitCodeProtectionItems(_CPPol oldCodeProtectionPolicy)
        {
            _cbCodeProtection.Items.Add(Strings.CodeProtectionPolicy_All_Name);
            _cbCodeProtection.Items.Add(Strings.CodeProtectionPolicy_SignedOnly_Name);

            // Any policy other than SignedOnly is shown and preselected as All, at index 0.
            if (oldCodeProtectionPolicy == _CPPol.SignedOnly)
            {
                _lb_CodeProtection_Current.Text = Strings.CodeProtectionPolicy_SignedOnly_Name;
                _cbCodeProtection.SelectedIndex = INDEX_CODE_PROTECTION_SIGNED_ONLY;
            }
            else
            {
                _lb_CodeProtection_Current.Text = Strings.CodeProtectionPolicy_All_Name;
                _cbCodeProtection.SelectedIndex = INDEX_CODE_PROTECTION_OPTIONAL;
            }

        }

        #region Properties

        internal _CommPolicy NewPolicy
        {
            get { return (_CommPolicy)_cbNewPolicy.SelectedIndex; }
        }

        internal _UMPolicy NewUserMgmtPolicy
        {
            get 
            {
                // Combines the combo and the check box. Enforced (index 1) with the box checked
                // gives 3; Optional (index 0) gives 2. To round-trip with the constructor's
                // switch, the enum must number OptionalProtection 0, EnforcedProtection 1,
                // OptionalProtectionAllowAnonymousLogin 2 and
                // EnforcedProtectionAllowAnonymousLogin 3. Checked is read even while the box is
                // disabled.
                if (this._checkBoxAnonymousAllowed.Checked)
                {
                    return (_UMPolicy)(_cbNewUserMgmt.SelectedIndex + 2); //NoUserManagement_AnonymousLogin or EnforcedUserManagement_AnonymousLogin respective value
                }
                else
                {
                    return (_UMPolicy)_cbNewUserMgmt.SelectedIndex;
                }
            }
        }
        internal _CPPol NewCodeProtectionPolicy
        { 
            get 
            {
                // Only index 0 means Optional; index 1, and also -1 with nothing selected, give
                // SignedOnly.
                if(_cbCodeProtection.SelectedIndex == INDEX_CODE_PROTECTION_OPTIONAL)
                {
                    return _CPPol.Optional;
                }
                else
                {
                    return _CPPol.SignedOnly;
                }
            }
        }

        #endregion


        #region event handlers
        /// <summary>
        /// Rebuilds all four description boxes from the current selections on every change. An
        /// index that none of the branches covers, such as -1, leaves that box's previous text
        /// untouched.
        /// </summary>
        private void UpdateControlStates()
        {
            if (_cbNewPolicy.SelectedIndex == 0)
            {
                _tbInfo.Text = Strings.CommunicationPolicy_NoEncryption_Descr;
            }
            else if (_cbNewPolicy.SelectedIndex == 1)
            {
                _tbInfo.Text = Strings.CommunicationPolicy_OptionalEncryption_Descr;
            }
            else if (_cbNewPolicy.SelectedIndex == 2)
            {
                _tbInfo.Text = Strings.CommunicationPolicy_EnforcedEncryption_Descr;
            }

            if (_cbNewUserMgmt.SelectedIndex == 0)
            {
                _tbInfoUserMgmt.Text = Strings.CommunicationPolicy_OptionalUserMgmt_Descr;
            } 
            else if(_cbNewUserMgmt.SelectedIndex == 1)
            {
                _tbInfoUserMgmt.Text = Strings.CommunicationPolicy_EnforcedUserMgmt_Descr;
            }
            // Depends only on Enabled, which is set once in the constructor, not on Checked:
            // without a new enough runtime, the anonymous description is wrapped in the
            // NotAvailable_0 format string.
            if(this._checkBoxAnonymousAllowed.Enabled == false)
            {
                _tbInfoUserMgmtAnonymous.Text = string.Format(Strings.CommunicationPolicy_NotAvailable_0, Strings.CommunicationPolicy_AnonymousLogin_Descr);
                
            }
            else
            {
                _tbInfoUserMgmtAnonymous.Text = Strings.CommunicationPolicy_AnonymousLogin_Descr;
            }


            if (_cbCodeProtection.SelectedIndex == INDEX_CODE_PROTECTION_SIGNED_ONLY)
            {
                _tbCodeProtectionInfo.Text = Strings.CodeProtectionPolicy_SignedOnly_Desc;
            }
            else
            {
                _tbCodeProtectionInfo.Text = Strings.CodeProtectionPolicy_All_Desc;
            }
        }
        /// <summary>
        /// All four handlers do the same full refresh, so the order in which selections change does
        /// not matter.
        /// </summary>
        private void OnCbNewPolicySelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnCbNewUserMgmtSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnCheckBoxAnonymousAllowedCheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void OnCbCodeProtecttionSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }
        #endregion
        #region Vom Designer geschriebener Code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form-Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommunicationPolicyDialog));
            this.label1 = new System.Windows.Forms.Label();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._cbNewPolicy = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this._lbCurrentPolicy = new System.Windows.Forms.Label();
            this._tbInfo = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._tbInfoUserMgmtAnonymous = new System.Windows.Forms.TextBox();
            this._checkBoxAnonymousAllowed = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._tbInfoUserMgmt = new System.Windows.Forms.TextBox();
            this._lbCurrentUserMgmt = new System.Windows.Forms.Label();
            this._cbNewUserMgmt = new System.Windows.Forms.ComboBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._lb_CodeProtection_Current = new System.Windows.Forms.Label();
            this._cbCodeProtection = new System.Windows.Forms.ComboBox();
            this._tbCodeProtectionInfo = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _cbNewPolicy
            // 
            resources.ApplyResources(this._cbNewPolicy, "_cbNewPolicy");
            this._cbNewPolicy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbNewPolicy.FormattingEnabled = true;
            this._cbNewPolicy.Name = "_cbNewPolicy";
            this._cbNewPolicy.SelectedIndexChanged += new System.EventHandler(this.OnCbNewPolicySelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lbCurrentPolicy
            // 
            resources.ApplyResources(this._lbCurrentPolicy, "_lbCurrentPolicy");
            this._lbCurrentPolicy.Name = "_lbCurrentPolicy";
            // 
            // _tbInfo
            // 
            resources.ApplyResources(this._tbInfo, "_tbInfo");
            this._tbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbInfo.Name = "_tbInfo";
            this._tbInfo.ReadOnly = true;
            this._tbInfo.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._tbInfo);
            this.groupBox1.Controls.Add(this._lbCurrentPolicy);
            this.groupBox1.Controls.Add(this._cbNewPolicy);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._tbInfoUserMgmtAnonymous);
            this.groupBox2.Controls.Add(this._checkBoxAnonymousAllowed);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this._tbInfoUserMgmt);
            this.groupBox2.Controls.Add(this._lbCurrentUserMgmt);
            this.groupBox2.Controls.Add(this._cbNewUserMgmt);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _tbInfoUserMgmtAnonymous
            // 
            resources.ApplyResources(this._tbInfoUserMgmtAnonymous, "_tbInfoUserMgmtAnonymous");
            this._tbInfoUserMgmtAnonymous.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbInfoUserMgmtAnonymous.Name = "_tbInfoUserMgmtAnonymous";
            this._tbInfoUserMgmtAnonymous.ReadOnly = true;
            this._tbInfoUserMgmtAnonymous.TabStop = false;
            // 
            // _checkBoxAnonymousAllowed
            // 
            resources.ApplyResources(this._checkBoxAnonymousAllowed, "_checkBoxAnonymousAllowed");
            this._checkBoxAnonymousAllowed.Name = "_checkBoxAnonymousAllowed";
            this._checkBoxAnonymousAllowed.UseVisualStyleBackColor = true;
            this._checkBoxAnonymousAllowed.CheckedChanged += new System.EventHandler(this.OnCheckBoxAnonymousAllowedCheckedChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _tbInfoUserMgmt
            // 
            this._tbInfoUserMgmt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this._tbInfoUserMgmt, "_tbInfoUserMgmt");
            this._tbInfoUserMgmt.Name = "_tbInfoUserMgmt";
            this._tbInfoUserMgmt.ReadOnly = true;
            this._tbInfoUserMgmt.TabStop = false;
            // 
            // _lbCurrentUserMgmt
            // 
            resources.ApplyResources(this._lbCurrentUserMgmt, "_lbCurrentUserMgmt");
            this._lbCurrentUserMgmt.Name = "_lbCurrentUserMgmt";
            // 
            // _cbNewUserMgmt
            // 
            resources.ApplyResources(this._cbNewUserMgmt, "_cbNewUserMgmt");
            this._cbNewUserMgmt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbNewUserMgmt.FormattingEnabled = true;
            this._cbNewUserMgmt.Name = "_cbNewUserMgmt";
            this._cbNewUserMgmt.SelectedIndexChanged += new System.EventHandler(this.OnCbNewUserMgmtSelectedIndexChanged);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this._lb_CodeProtection_Current);
            this.groupBox3.Controls.Add(this._cbCodeProtection);
            this.groupBox3.Controls.Add(this._tbCodeProtectionInfo);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // _lb_CodeProtection_Current
            // 
            resources.ApplyResources(this._lb_CodeProtection_Current, "_lb_CodeProtection_Current");
            this._lb_CodeProtection_Current.Name = "_lb_CodeProtection_Current";
            // 
            // _cbCodeProtection
            // 
            this._cbCodeProtection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbCodeProtection.FormattingEnabled = true;
            resources.ApplyResources(this._cbCodeProtection, "_cbCodeProtection");
            this._cbCodeProtection.Name = "_cbCodeProtection";
            this._cbCodeProtection.SelectedIndexChanged += new System.EventHandler(this.OnCbCodeProtecttionSelectedIndexChanged);
            // 
            // _tbCodeProtectionInfo
            // 
            resources.ApplyResources(this._tbCodeProtectionInfo, "_tbCodeProtectionInfo");
            this._tbCodeProtectionInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._tbCodeProtectionInfo.Name = "_tbCodeProtectionInfo";
            this._tbCodeProtectionInfo.ReadOnly = true;
            this._tbCodeProtectionInfo.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // CommunicationPolicyDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CommunicationPolicyDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
