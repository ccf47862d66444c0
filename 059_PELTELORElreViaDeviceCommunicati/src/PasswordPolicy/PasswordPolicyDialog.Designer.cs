using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy
{

public class PasswordPolicyDialog : System.Windows.Forms.Form
{
    RuntimePasswordPolicy _settings;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.CheckBox cbPwPlcyActive;
    private System.Windows.Forms.GroupBox groupPasswordPolicy;
    private System.Windows.Forms.Label lbPwLength;
    private System.Windows.Forms.NumericUpDown nbPwLength;
    private System.Windows.Forms.Label lbNumOfUniqueChars;
    private System.Windows.Forms.NumericUpDown nbNumOfUniqueChars;
    private System.Windows.Forms.Label lbRequiresLowercase;
    private System.Windows.Forms.CheckBox cbRequiresLowercase;
    private System.Windows.Forms.Label lbRequiresUppercase;
    private System.Windows.Forms.CheckBox cbRequiresUppercase;
    private System.Windows.Forms.Label lbRequiresDigit;
    private System.Windows.Forms.CheckBox cbRequiresDigit;
    private System.Windows.Forms.Label lbRequiresSpecial;
    private System.Windows.Forms.CheckBox cbRequiresSpecial;
    private System.Windows.Forms.Label lbNoUsername;
    private System.Windows.Forms.CheckBox cbNoUsername;
    private System.Windows.Forms.CheckBox cbPasswordExpirationActive;
    private System.Windows.Forms.GroupBox groupPasswordExpiration;
    private System.Windows.Forms.Label lbPasswordExpirationScope;
    private System.Windows.Forms.ComboBox cobPasswordExpirationScope;
    private System.Windows.Forms.Label lbPasswordExpirationTimeoutDays;
    private System.Windows.Forms.NumericUpDown nbPasswordExpirationTimeoutDays;
    private System.Windows.Forms.CheckBox cbLoginLockActive;
    private System.Windows.Forms.GroupBox groupLoginLock;
    private System.Windows.Forms.Label lbLoginLockScope;
    private System.Windows.Forms.ComboBox cobLoginLockScope;
    private System.Windows.Forms.Label lbLoginLockTimeout;
    private System.Windows.Forms.NumericUpDown nbLoginLockTimeout;
    private System.Windows.Forms.Label lbLoginLockMaxRetries;
    private System.Windows.Forms.NumericUpDown nbLoginLockMaxRetries;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Splitting would make the code worse as all this belongs together tightly")]
    public PasswordPolicyDialog(RuntimePasswordPolicy settings)
    {
        InitializeComponent();
        _settings = settings;

        if (settings == null)
        {
            return;
        }

        cbPwPlcyActive.Checked = settings.PasswordPolicyActive;
        PwPlcyActiveCheckedChanged(null, null);
        nbPwLength.Value = settings.PasswordLength;
        nbNumOfUniqueChars.Value = settings.PasswordUniqueCharacters;
        cbRequiresLowercase.Checked = settings.PasswordRequiresLowercase;
        cbRequiresUppercase.Checked = settings.PasswordRequiresUppercase;
        cbRequiresDigit.Checked = settings.PasswordRequiresDigits;
        cbRequiresSpecial.Checked = settings.PasswordRequiresSpecial;
        cbNoUsername.Checked = settings.PasswordNoUsername;

        cbPasswordExpirationActive.Checked = settings.PasswordExpirationActive;
        PasswordExpirationActiveCheckedChanged(null, null);

        if (settings.PasswordExpirationScopes != null && settings.PasswordExpirationScopes.Count > 0)
        {
            foreach (string passwordExpirationScope in settings.PasswordExpirationScopes)
            {
                if (string.IsNullOrEmpty(passwordExpirationScope))
                {
                    continue;
                }
                cobPasswordExpirationScope.Items.Add(passwordExpirationScope);
            }
        }

        cobPasswordExpirationScope.Text = settings.PasswordExpirationScope;
        nbPasswordExpirationTimeoutDays.Value = Math.Min(Math.Max(settings.PasswordExpirationTimeoutDays, nbPasswordExpirationTimeoutDays.Minimum), nbPasswordExpirationTimeoutDays.Maximum);

        cbLoginLockActive.Checked = settings.LoginLockActive;
        LoginLockActiveCheckedChanged(null, null);

        if (settings.LoginLockScopes != null && settings.LoginLockScopes.Count > 0)
        {
            foreach (string loginLockScope in settings.LoginLockScopes)
            {
                if (string.IsNullOrEmpty(loginLockScope))
                {
                    continue;
                }
                cobLoginLockScope.Items.Add(loginLockScope);
            }
        }

        cobLoginLockScope.Text = settings.LoginLockScope;

        nbLoginLockMaxRetries.Minimum = settings.LoginLockMaxRetriesMinimum;
        nbLoginLockMaxRetries.Maximum = settings.LoginLockMaxRetriesMaximum;

        if (settings.LoginLockMaxRetries < settings.LoginLockMaxRetriesMinimum)
        {
            nbLoginLockMaxRetries.Value = settings.LoginLockMaxRetriesMinimum;
        }
        else if (settings.LoginLockMaxRetries > settings.LoginLockMaxRetriesMaximum)
        {
            nbLoginLockMaxRetries.Value = settings.LoginLockMaxRetriesMaximum;
        }
        else
        {
            nbLoginLockMaxRetries.Value = settings.LoginLockMaxRetries;
        }

        nbLoginLockTimeout.Minimum = settings.LoginLockTimeoutSecMinimum;
        nbLoginLockTimeout.Maximum = settings.LoginLockTimeoutSecMaximum;

        if (settings.LoginLockTimeoutSec < settings.LoginLockTimeoutSecMinimum)
        {
            nbLoginLockTimeout.Value = settings.LoginLockTimeoutSecMinimum;
        }
        else if (settings.LoginLockTimeoutSec > settings.LoginLockTimeoutSecMaximum)
        {
            nbLoginLockTimeout.Value = settings.LoginLockTimeoutSecMaximum;
        }
        else
        {
            nbLoginLockTimeout.Value = settings.LoginLockTimeoutSec;
        }
    }

    public RuntimePasswordPolicy GetPasswordPolicySettings()
    {
        if (_settings != null)
        {
            _settings.PasswordPolicyActive = cbPwPlcyActive.Checked;
            _settings.PasswordLength = Decimal.ToInt32(nbPwLength.Value);
            _settings.PasswordUniqueCharacters = Decimal.ToInt32(nbNumOfUniqueChars.Value);
            _settings.PasswordRequiresLowercase = cbRequiresLowercase.Checked;
            _settings.PasswordRequiresUppercase = cbRequiresUppercase.Checked;
            _settings.PasswordRequiresDigits = cbRequiresDigit.Checked;
            _settings.PasswordRequiresSpecial = cbRequiresSpecial.Checked;
            _settings.PasswordNoUsername = cbNoUsername.Checked;
            _settings.PasswordExpirationActive = cbPasswordExpirationActive.Checked;
            _settings.PasswordExpirationScope = cobPasswordExpirationScope.Text;
            _settings.PasswordExpirationTimeoutDays = Decimal.ToInt32(nbPasswordExpirationTimeoutDays.Value);
            _settings.LoginLockActive = cbLoginLockActive.Checked;
            _settings.LoginLockScope = cobLoginLockScope.Text;
            _settings.LoginLockMaxRetries = Decimal.ToInt32(nbLoginLockMaxRetries.Value);
            _settings.LoginLockTimeoutSec = Decimal.ToInt32(nbLoginLockTimeout.Value);
        }

        return _settings;
    }

    void PwPlcyActiveCheckedChanged(object sender, System.EventArgs e)
    {
        groupPasswordPolicy.Enabled = cbPwPlcyActive.Checked;
    }

    void PwLengthValueChanged(object sender, System.EventArgs e)
    {
        nbNumOfUniqueChars.Maximum = nbPwLength.Value;
    }

    void NumOfUniqueCharsValueChanged(object sender, System.EventArgs e)
    {
        nbPwLength.Minimum = nbNumOfUniqueChars.Value;
    }

    void PasswordExpirationActiveCheckedChanged(object sender, System.EventArgs e)
    {
        groupPasswordExpiration.Enabled = cbPasswordExpirationActive.Checked;
    }

    void LoginLockActiveCheckedChanged(object sender, System.EventArgs e)
    {
        groupLoginLock.Enabled = cbLoginLockActive.Checked;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordPolicyDialog));
            this.cbPwPlcyActive = new System.Windows.Forms.CheckBox();
            this.groupPasswordPolicy = new System.Windows.Forms.GroupBox();
            this.lbNoUsername = new System.Windows.Forms.Label();
            this.cbNoUsername = new System.Windows.Forms.CheckBox();
            this.lbRequiresSpecial = new System.Windows.Forms.Label();
            this.cbRequiresSpecial = new System.Windows.Forms.CheckBox();
            this.lbRequiresDigit = new System.Windows.Forms.Label();
            this.cbRequiresDigit = new System.Windows.Forms.CheckBox();
            this.lbRequiresUppercase = new System.Windows.Forms.Label();
            this.cbRequiresUppercase = new System.Windows.Forms.CheckBox();
            this.lbRequiresLowercase = new System.Windows.Forms.Label();
            this.cbRequiresLowercase = new System.Windows.Forms.CheckBox();
            this.lbNumOfUniqueChars = new System.Windows.Forms.Label();
            this.nbNumOfUniqueChars = new System.Windows.Forms.NumericUpDown();
            this.lbPwLength = new System.Windows.Forms.Label();
            this.nbPwLength = new System.Windows.Forms.NumericUpDown();
            this.cbPasswordExpirationActive = new System.Windows.Forms.CheckBox();
            this.groupPasswordExpiration = new System.Windows.Forms.GroupBox();
            this.lbPasswordExpirationScope = new System.Windows.Forms.Label();
            this.cobPasswordExpirationScope = new System.Windows.Forms.ComboBox();
            this.lbPasswordExpirationTimeoutDays = new System.Windows.Forms.Label();
            this.nbPasswordExpirationTimeoutDays = new System.Windows.Forms.NumericUpDown();
            this.cbLoginLockActive = new System.Windows.Forms.CheckBox();
            this.groupLoginLock = new System.Windows.Forms.GroupBox();
            this.lbLoginLockTimeout = new System.Windows.Forms.Label();
            this.nbLoginLockTimeout = new System.Windows.Forms.NumericUpDown();
            this.lbLoginLockMaxRetries = new System.Windows.Forms.Label();
            this.nbLoginLockMaxRetries = new System.Windows.Forms.NumericUpDown();
            this.lbLoginLockScope = new System.Windows.Forms.Label();
            this.cobLoginLockScope = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupPasswordPolicy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbNumOfUniqueChars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nbPwLength)).BeginInit();
            this.groupPasswordExpiration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbPasswordExpirationTimeoutDays)).BeginInit();
            this.groupLoginLock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbLoginLockTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nbLoginLockMaxRetries)).BeginInit();
            this.SuspendLayout();
            // 
            // cbPwPlcyActive
            // 
            resources.ApplyResources(this.cbPwPlcyActive, "cbPwPlcyActive");
            this.cbPwPlcyActive.Name = "cbPwPlcyActive";
            this.cbPwPlcyActive.UseVisualStyleBackColor = true;
            this.cbPwPlcyActive.CheckedChanged += new System.EventHandler(this.PwPlcyActiveCheckedChanged);
            // 
            // groupPasswordPolicy
            // 
            resources.ApplyResources(this.groupPasswordPolicy, "groupPasswordPolicy");
            this.groupPasswordPolicy.Controls.Add(this.lbNoUsername);
            this.groupPasswordPolicy.Controls.Add(this.cbNoUsername);
            this.groupPasswordPolicy.Controls.Add(this.lbRequiresSpecial);
            this.groupPasswordPolicy.Controls.Add(this.cbRequiresSpecial);
            this.groupPasswordPolicy.Controls.Add(this.lbRequiresDigit);
            this.groupPasswordPolicy.Controls.Add(this.cbRequiresDigit);
            this.groupPasswordPolicy.Controls.Add(this.lbRequiresUppercase);
            this.groupPasswordPolicy.Controls.Add(this.cbRequiresUppercase);
            this.groupPasswordPolicy.Controls.Add(this.lbRequiresLowercase);
            this.groupPasswordPolicy.Controls.Add(this.cbRequiresLowercase);
            this.groupPasswordPolicy.Controls.Add(this.lbNumOfUniqueChars);
            this.groupPasswordPolicy.Controls.Add(this.nbNumOfUniqueChars);
            this.groupPasswordPolicy.Controls.Add(this.lbPwLength);
            this.groupPasswordPolicy.Controls.Add(this.nbPwLength);
            this.groupPasswordPolicy.Name = "groupPasswordPolicy";
            this.groupPasswordPolicy.TabStop = false;
            // 
            // lbNoUsername
            // 
            resources.ApplyResources(this.lbNoUsername, "lbNoUsername");
            this.lbNoUsername.Name = "lbNoUsername";
            // 
            // cbNoUsername
            // 
            resources.ApplyResources(this.cbNoUsername, "cbNoUsername");
            this.cbNoUsername.Name = "cbNoUsername";
            this.cbNoUsername.UseVisualStyleBackColor = true;
            // 
            // lbRequiresSpecial
            // 
            resources.ApplyResources(this.lbRequiresSpecial, "lbRequiresSpecial");
            this.lbRequiresSpecial.Name = "lbRequiresSpecial";
            // 
            // cbRequiresSpecial
            // 
            resources.ApplyResources(this.cbRequiresSpecial, "cbRequiresSpecial");
            this.cbRequiresSpecial.Name = "cbRequiresSpecial";
            this.cbRequiresSpecial.UseVisualStyleBackColor = true;
            // 
            // lbRequiresDigit
            // 
            resources.ApplyResources(this.lbRequiresDigit, "lbRequiresDigit");
            this.lbRequiresDigit.Name = "lbRequiresDigit";
            // 
            // cbRequiresDigit
            // 
            resources.ApplyResources(this.cbRequiresDigit, "cbRequiresDigit");
            this.cbRequiresDigit.Name = "cbRequiresDigit";
            this.cbRequiresDigit.UseVisualStyleBackColor = true;
            // 
            // lbRequiresUppercase
            // 
            resources.ApplyResources(this.lbRequiresUppercase, "lbRequiresUppercase");
            this.lbRequiresUppercase.Name = "lbRequiresUppercase";
            // 
            // cbRequiresUppercase
            // 
            resources.ApplyResources(this.cbRequiresUppercase, "cbRequiresUppercase");
            this.cbRequiresUppercase.Name = "cbRequiresUppercase";
            this.cbRequiresUppercase.UseVisualStyleBackColor = true;
            // 
            // lbRequiresLowercase
            // 
            resources.ApplyResources(this.lbRequiresLowercase, "lbRequiresLowercase");
            this.lbRequiresLowercase.Name = "lbRequiresLowercase";
            // 
            // cbRequiresLowercase
            // 
            resources.ApplyResources(this.cbRequiresLowercase, "cbRequiresLowercase");
            this.cbRequiresLowercase.Name = "cbRequiresLowercase";
            this.cbRequiresLowercase.UseVisualStyleBackColor = true;
            // 
            // lbNumOfUniqueChars
            // 
            resources.ApplyResources(this.lbNumOfUniqueChars, "lbNumOfUniqueChars");
            this.lbNumOfUniqueChars.Name = "lbNumOfUniqueChars";
            // 
            // nbNumOfUniqueChars
            // 
            resources.ApplyResources(this.nbNumOfUniqueChars, "nbNumOfUniqueChars");
            this.nbNumOfUniqueChars.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nbNumOfUniqueChars.Name = "nbNumOfUniqueChars";
            this.nbNumOfUniqueChars.ValueChanged += new System.EventHandler(this.NumOfUniqueCharsValueChanged);
            // 
            // lbPwLength
            // 
            resources.ApplyResources(this.lbPwLength, "lbPwLength");
            this.lbPwLength.Name = "lbPwLength";
            // 
            // nbPwLength
            // 
            resources.ApplyResources(this.nbPwLength, "nbPwLength");
            this.nbPwLength.Maximum = new decimal(new int[] {
            59,
            0,
            0,
            0});
            this.nbPwLength.Name = "nbPwLength";
            this.nbPwLength.ValueChanged += new System.EventHandler(this.PwLengthValueChanged);
            // 
            // cbPasswordExpirationActive
            // 
            resources.ApplyResources(this.cbPasswordExpirationActive, "cbPasswordExpirationActive");
            this.cbPasswordExpirationActive.Name = "cbPasswordExpirationActive";
            this.cbPasswordExpirationActive.UseVisualStyleBackColor = true;
            this.cbPasswordExpirationActive.CheckedChanged += new System.EventHandler(this.PasswordExpirationActiveCheckedChanged);
            // 
            // groupPasswordExpiration
            // 
            resources.ApplyResources(this.groupPasswordExpiration, "groupPasswordExpiration");
            this.groupPasswordExpiration.Controls.Add(this.lbPasswordExpirationScope);
            this.groupPasswordExpiration.Controls.Add(this.cobPasswordExpirationScope);
            this.groupPasswordExpiration.Controls.Add(this.lbPasswordExpirationTimeoutDays);
            this.groupPasswordExpiration.Controls.Add(this.nbPasswordExpirationTimeoutDays);
            this.groupPasswordExpiration.Name = "groupPasswordExpiration";
            this.groupPasswordExpiration.TabStop = false;
            // 
            // lbPasswordExpirationScope
            // 
            resources.ApplyResources(this.lbPasswordExpirationScope, "lbPasswordExpirationScope");
            this.lbPasswordExpirationScope.Name = "lbPasswordExpirationScope";
            // 
            // cobPasswordExpirationScope
            // 
            this.cobPasswordExpirationScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobPasswordExpirationScope.FormattingEnabled = true;
            resources.ApplyResources(this.cobPasswordExpirationScope, "cobPasswordExpirationScope");
            this.cobPasswordExpirationScope.Name = "cobPasswordExpirationScope";
            // 
            // lbPasswordExpirationTimeoutDays
            // 
            resources.ApplyResources(this.lbPasswordExpirationTimeoutDays, "lbPasswordExpirationTimeoutDays");
            this.lbPasswordExpirationTimeoutDays.Name = "lbPasswordExpirationTimeoutDays";
            // 
            // nbPasswordExpirationTimeoutDays
            // 
            resources.ApplyResources(this.nbPasswordExpirationTimeoutDays, "nbPasswordExpirationTimeoutDays");
            this.nbPasswordExpirationTimeoutDays.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nbPasswordExpirationTimeoutDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nbPasswordExpirationTimeoutDays.Name = "nbPasswordExpirationTimeoutDays";
            this.nbPasswordExpirationTimeoutDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbLoginLockActive
            // 
            resources.ApplyResources(this.cbLoginLockActive, "cbLoginLockActive");
            this.cbLoginLockActive.Name = "cbLoginLockActive";
            this.cbLoginLockActive.UseVisualStyleBackColor = true;
            this.cbLoginLockActive.CheckedChanged += new System.EventHandler(this.LoginLockActiveCheckedChanged);
            // 
            // groupLoginLock
            // 
            resources.ApplyResources(this.groupLoginLock, "groupLoginLock");
            this.groupLoginLock.Controls.Add(this.lbLoginLockTimeout);
            this.groupLoginLock.Controls.Add(this.nbLoginLockTimeout);
            this.groupLoginLock.Controls.Add(this.lbLoginLockMaxRetries);
            this.groupLoginLock.Controls.Add(this.nbLoginLockMaxRetries);
            this.groupLoginLock.Controls.Add(this.lbLoginLockScope);
            this.groupLoginLock.Controls.Add(this.cobLoginLockScope);
            this.groupLoginLock.Name = "groupLoginLock";
            this.groupLoginLock.TabStop = false;
            // 
            // lbLoginLockTimeout
            // 
            resources.ApplyResources(this.lbLoginLockTimeout, "lbLoginLockTimeout");
            this.lbLoginLockTimeout.Name = "lbLoginLockTimeout";
            // 
            // nbLoginLockTimeout
            // 
            resources.ApplyResources(this.nbLoginLockTimeout, "nbLoginLockTimeout");
            this.nbLoginLockTimeout.Maximum = new decimal(new int[] {
            86400,
            0,
            0,
            0});
            this.nbLoginLockTimeout.Name = "nbLoginLockTimeout";
            // 
            // lbLoginLockMaxRetries
            // 
            resources.ApplyResources(this.lbLoginLockMaxRetries, "lbLoginLockMaxRetries");
            this.lbLoginLockMaxRetries.Name = "lbLoginLockMaxRetries";
            // 
            // nbLoginLockMaxRetries
            // 
            resources.ApplyResources(this.nbLoginLockMaxRetries, "nbLoginLockMaxRetries");
            this.nbLoginLockMaxRetries.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.nbLoginLockMaxRetries.Name = "nbLoginLockMaxRetries";
            // 
            // lbLoginLockScope
            // 
            resources.ApplyResources(this.lbLoginLockScope, "lbLoginLockScope");
            this.lbLoginLockScope.Name = "lbLoginLockScope";
            // 
            // cobLoginLockScope
            // 
            this.cobLoginLockScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobLoginLockScope.FormattingEnabled = true;
            resources.ApplyResources(this.cobLoginLockScope, "cobLoginLockScope");
            this.cobLoginLockScope.Name = "cobLoginLockScope";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // PasswordPolicyDialog
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupLoginLock);
            this.Controls.Add(this.cbLoginLockActive);
            this.Controls.Add(this.groupPasswordExpiration);
            this.Controls.Add(this.cbPasswordExpirationActive);
            this.Controls.Add(this.groupPasswordPolicy);
            this.Controls.Add(this.cbPwPlcyActive);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PasswordPolicyDialog";
            this.groupPasswordPolicy.ResumeLayout(false);
            this.groupPasswordPolicy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbNumOfUniqueChars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nbPwLength)).EndInit();
            this.groupPasswordExpiration.ResumeLayout(false);
            this.groupPasswordExpiration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbPasswordExpirationTimeoutDays)).EndInit();
            this.groupLoginLock.ResumeLayout(false);
            this.groupLoginLock.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nbLoginLockTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nbLoginLockMaxRetries)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
}

}
