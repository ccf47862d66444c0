/*
 * A fixed-size dialog that collects a code-signing certificate and a server URL. The constructor
 * seeds the certificate collection with an optional default. The browse button replaces that
 * collection with the result of the platform's selection UI and refreshes the read-only name box.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Security;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public class EnterSigningDialog : Form
	{
		X509Certificate2Collection _certs;

		private IContainer components;
		private Button _btnCancel;
		private Button _btnOk;
		private Button _btnCertificateBrowse;
		private Label _lbServer;
		private Label _lbCertiticate;
		private TextBox _tbCertificate;
		private TextBox _tbServer;

		public EnterSigningDialog(X509Certificate2 certDefault)
		{
			InitializeComponent();
			this._certs = new X509Certificate2Collection();
			if (certDefault != null)
				this._certs.Add(certDefault);
			UpdateFriendlyName();
		}

		void UpdateFriendlyName()
		{
			// Text is only written when a certificate exists, so an empty selection leaves the
			// previous name shown.
			if (Certificate != null)
                _tbCertificate.Text = SigningUtilities.GetDisplayName(Certificate);
		}

		void _btnCertificateBrowse_Click(object sender, EventArgs e)
		{
			// If the service is absent, _certs becomes null and Certificate then returns null.
			this._certs = APEnvironment.X509UIService4?.DisplayAndSelectCertificates(X509UseCase.CodeSigning, this._certs, 0, Guid.Empty, null);
			UpdateFriendlyName();
		}

		public X509Certificate2 Certificate
		{
			get
			{
				// A null collection makes the comparison false, so zero, several or no
				// certificates all yield null.
				if (this._certs?.Count == 1)
					return this._certs[0];
				return null;
			}
		}

		public string UrlServer
		{
			get
			{
				return this._tbServer.Text;
			}
			set
			{
				this._tbServer.Text = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EnterSigningDialog));
			this._btnCancel = new Button();
			this._btnOk = new Button();
			this._btnCertificateBrowse = new Button();
			this._tbServer = new TextBox();
			this._tbCertificate = new TextBox();
			this._lbServer = new Label();
			this._lbCertiticate = new Label();
			this.SuspendLayout();
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.Name = "_btnCancel";
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.Name = "_btnOk";
			// 
			// _btnCertificateBrowse
			// 
			resources.ApplyResources(this._btnCertificateBrowse, "_btnCertificateBrowse");
			this._btnCertificateBrowse.Name = "_btnCertificateBrowse";
			this._btnCertificateBrowse.Click += new EventHandler(this._btnCertificateBrowse_Click);
			// 
			// _tbServer
			// 
			resources.ApplyResources(this._tbServer, "_tbServer");
			this._tbServer.Name = "_tbServer";
			// 
			// _tbCertificate
			// 
			resources.ApplyResources(this._tbCertificate, "_tbCertificate");
			this._tbCertificate.Name = "_tbCertificate";
			this._tbCertificate.ReadOnly = true;
			// 
			// _lbServer
			// 
			resources.ApplyResources(this._lbServer, "_lbServer");
			this._lbServer.Name = "_lbServer";
			// 
			// _lbCertiticate
			// 
			resources.ApplyResources(this._lbCertiticate, "_lbCertiticate");
			this._lbCertiticate.Name = "_lbCertiticate";
			// 
			// EnterSigningDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.CancelButton = this._btnCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnCertificateBrowse);
			this.Controls.Add(this._tbServer);
			this.Controls.Add(this._tbCertificate);
			this.Controls.Add(this._lbServer);
			this.Controls.Add(this._lbCertiticate);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterSigningDialog";
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
