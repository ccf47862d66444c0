namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.Commands
{
    partial class CommandAccessFoEForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbSlaveAddr = new System.Windows.Forms.Label();
            this.lbHostFile = new System.Windows.Forms.Label();
            this.lbSlaveFile = new System.Windows.Forms.Label();
            this.lbPassword = new System.Windows.Forms.Label();
            this.lbTimeout = new System.Windows.Forms.Label();
            this.tbSlaveAddr = new System.Windows.Forms.TextBox();
            this.tbHostFilePath = new System.Windows.Forms.TextBox();
            this.btFileOpen = new System.Windows.Forms.Button();
            this.tbSlaveFile = new System.Windows.Forms.TextBox();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.tbTimeout = new System.Windows.Forms.TextBox();
            this.btDownload = new System.Windows.Forms.Button();
            this.btUpload = new System.Windows.Forms.Button();
            this.lbMessages = new System.Windows.Forms.ListBox();
            this.tbMaxFileSize = new System.Windows.Forms.TextBox();
            this.lbMaxFileSize = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbSlaveAddr
            // 
            this.lbSlaveAddr.AutoSize = true;
            this.lbSlaveAddr.Location = new System.Drawing.Point(26, 29);
            this.lbSlaveAddr.Name = "lbSlaveAddr";
            this.lbSlaveAddr.Size = new System.Drawing.Size(112, 13);
            this.lbSlaveAddr.TabIndex = 0;
            this.lbSlaveAddr.Text = "Slave ( Fixed Address)";
            // 
            // lbHostFile
            // 
            this.lbHostFile.AutoSize = true;
            this.lbHostFile.Location = new System.Drawing.Point(26, 60);
            this.lbHostFile.Name = "lbHostFile";
            this.lbHostFile.Size = new System.Drawing.Size(48, 13);
            this.lbHostFile.TabIndex = 1;
            this.lbHostFile.Text = "Host File";
            // 
            // lbSlaveFile
            // 
            this.lbSlaveFile.AutoSize = true;
            this.lbSlaveFile.Location = new System.Drawing.Point(26, 127);
            this.lbSlaveFile.Name = "lbSlaveFile";
            this.lbSlaveFile.Size = new System.Drawing.Size(53, 13);
            this.lbSlaveFile.TabIndex = 2;
            this.lbSlaveFile.Text = "Slave File";
            // 
            // lbPassword
            // 
            this.lbPassword.AutoSize = true;
            this.lbPassword.Location = new System.Drawing.Point(26, 158);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(79, 13);
            this.lbPassword.TabIndex = 3;
            this.lbPassword.Text = "Password (hex)";
            // 
            // lbTimeout
            // 
            this.lbTimeout.AutoSize = true;
            this.lbTimeout.Location = new System.Drawing.Point(26, 189);
            this.lbTimeout.Name = "lbTimeout";
            this.lbTimeout.Size = new System.Drawing.Size(67, 13);
            this.lbTimeout.TabIndex = 4;
            this.lbTimeout.Text = "Timeout (ms)";
            // 
            // tbSlaveAddr
            // 
            this.tbSlaveAddr.Location = new System.Drawing.Point(155, 26);
            this.tbSlaveAddr.Name = "tbSlaveAddr";
            this.tbSlaveAddr.Size = new System.Drawing.Size(122, 20);
            this.tbSlaveAddr.TabIndex = 6;
            this.tbSlaveAddr.Text = "1002";
            // 
            // tbHostFilePath
            // 
            this.tbHostFilePath.Location = new System.Drawing.Point(155, 56);
            this.tbHostFilePath.Name = "tbHostFilePath";
            this.tbHostFilePath.Size = new System.Drawing.Size(549, 20);
            this.tbHostFilePath.TabIndex = 7;
            // 
            // btFileOpen
            // 
            this.btFileOpen.Location = new System.Drawing.Point(716, 56);
            this.btFileOpen.Name = "btFileOpen";
            this.btFileOpen.Size = new System.Drawing.Size(26, 20);
            this.btFileOpen.TabIndex = 8;
            this.btFileOpen.Text = "...";
            this.btFileOpen.UseVisualStyleBackColor = true;
            this.btFileOpen.Click += new System.EventHandler(this.btFileOpen_Click);
            // 
            // tbSlaveFile
            // 
            this.tbSlaveFile.Location = new System.Drawing.Point(155, 124);
            this.tbSlaveFile.Name = "tbSlaveFile";
            this.tbSlaveFile.Size = new System.Drawing.Size(226, 20);
            this.tbSlaveFile.TabIndex = 9;
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(155, 155);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(122, 20);
            this.tbPassword.TabIndex = 10;
            this.tbPassword.Text = "0";
            // 
            // tbTimeout
            // 
            this.tbTimeout.Location = new System.Drawing.Point(155, 186);
            this.tbTimeout.Name = "tbTimeout";
            this.tbTimeout.Size = new System.Drawing.Size(122, 20);
            this.tbTimeout.TabIndex = 11;
            this.tbTimeout.Text = "5000";
            // 
            // btDownload
            // 
            this.btDownload.Location = new System.Drawing.Point(155, 88);
            this.btDownload.Name = "btDownload";
            this.btDownload.Size = new System.Drawing.Size(91, 23);
            this.btDownload.TabIndex = 12;
            this.btDownload.Text = "Download";
            this.btDownload.UseVisualStyleBackColor = true;
            this.btDownload.Click += new System.EventHandler(this.btDownload_Click);
            // 
            // btUpload
            // 
            this.btUpload.Location = new System.Drawing.Point(290, 88);
            this.btUpload.Name = "btUpload";
            this.btUpload.Size = new System.Drawing.Size(91, 23);
            this.btUpload.TabIndex = 13;
            this.btUpload.Text = "Upload";
            this.btUpload.UseVisualStyleBackColor = true;
            this.btUpload.Click += new System.EventHandler(this.btUpload_Click);
            // 
            // lbMessages
            // 
            this.lbMessages.FormattingEnabled = true;
            this.lbMessages.Location = new System.Drawing.Point(29, 252);
            this.lbMessages.Name = "lbMessages";
            this.lbMessages.Size = new System.Drawing.Size(757, 186);
            this.lbMessages.TabIndex = 14;
            // 
            // tbMaxFileSize
            // 
            this.tbMaxFileSize.Location = new System.Drawing.Point(155, 215);
            this.tbMaxFileSize.Name = "tbMaxFileSize";
            this.tbMaxFileSize.Size = new System.Drawing.Size(122, 20);
            this.tbMaxFileSize.TabIndex = 16;
            this.tbMaxFileSize.Text = "3000";
            // 
            // lbMaxFileSize
            // 
            this.lbMaxFileSize.AutoSize = true;
            this.lbMaxFileSize.Location = new System.Drawing.Point(26, 218);
            this.lbMaxFileSize.Name = "lbMaxFileSize";
            this.lbMaxFileSize.Size = new System.Drawing.Size(91, 13);
            this.lbMaxFileSize.TabIndex = 15;
            this.lbMaxFileSize.Text = "Max File Size (kB)";
            // 
            // CommandAccessFoEForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 461);
            this.Controls.Add(this.tbMaxFileSize);
            this.Controls.Add(this.lbMaxFileSize);
            this.Controls.Add(this.lbMessages);
            this.Controls.Add(this.btUpload);
            this.Controls.Add(this.btDownload);
            this.Controls.Add(this.tbTimeout);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbSlaveFile);
            this.Controls.Add(this.btFileOpen);
            this.Controls.Add(this.tbHostFilePath);
            this.Controls.Add(this.tbSlaveAddr);
            this.Controls.Add(this.lbTimeout);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.lbSlaveFile);
            this.Controls.Add(this.lbHostFile);
            this.Controls.Add(this.lbSlaveAddr);
            this.Name = "CommandAccessFoEForm";
            this.Text = "FoE-Transfer";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbSlaveAddr;
        private System.Windows.Forms.Label lbHostFile;
        private System.Windows.Forms.Label lbSlaveFile;
        private System.Windows.Forms.Label lbPassword;
        private System.Windows.Forms.Label lbTimeout;
        private System.Windows.Forms.TextBox tbSlaveAddr;
        private System.Windows.Forms.TextBox tbHostFilePath;
        private System.Windows.Forms.Button btFileOpen;
        private System.Windows.Forms.TextBox tbSlaveFile;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.TextBox tbTimeout;
        private System.Windows.Forms.Button btDownload;
        private System.Windows.Forms.Button btUpload;
        private System.Windows.Forms.ListBox lbMessages;
        private System.Windows.Forms.TextBox tbMaxFileSize;
        private System.Windows.Forms.Label lbMaxFileSize;
    }
}
