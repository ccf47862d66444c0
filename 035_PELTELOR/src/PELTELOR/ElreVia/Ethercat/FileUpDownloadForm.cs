/*
 * Dialog that collects a name string and a 32-bit number entered in hexadecimal, closing through
 * its OK or Cancel buttons. The number box spans 0 to UInt32.MaxValue and steps by 256. Conversion
 * failures in either direction are traced instead of thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Ethercat.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	public class FileUpDownloadForm : Form
	{
		private System.ComponentModel.IContainer components = null;
		private Button _btOk;
		private Button _btCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private NumericUpDownWarning _numPassword;
		private System.Windows.Forms.TextBox _tbString;

		public FileUpDownloadForm()
		{
			InitializeComponent();
			// These settings run after InitializeComponent, so they replace the designer's
			// starting value of 10 with 0.
			_numPassword.Minimum = 0;
			_numPassword.Maximum = UInt32.MaxValue;
			_numPassword.Increment = 256;
			_numPassword.Value = 0;
		}

		internal string FileName
		{
			get
			{
				return _tbString.Text;
			}
			set
			{
				_tbString.Text = value;	
			}
		}

		internal UInt32 Password
		{
			get
			{
				try
				{
					// The decimal-to-UInt32 cast throws OverflowException for values outside its
					// range; the getter then traces it and returns 0.
					return (UInt32)_numPassword.Value;
				}
				catch (Exception e)
				{
					Trace.TraceError(e.Message);
				}

				return 0;
			}
			set
			{
				try
				{
					_numPassword.Value = value;
				}
				catch (Exception e)
				{
					Trace.TraceError(e.Message);
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the controls with layout suspended; ApplyResources supplies text, positions and
		/// sizes from the form's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileUpDownloadForm));
			this._btOk = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._numPassword = new NumericUpDownWarning();
			this._tbString = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this._numPassword)).BeginInit();
			this.SuspendLayout();
			//
			//_btOk
			//
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.UseVisualStyleBackColor = true;
			//
			//_btCancel
			//
			resources.ApplyResources(this._btCancel, "_btCancel");
			this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btCancel.Name = "_btCancel";
			this._btCancel.UseVisualStyleBackColor = true;
			//
			//label1
			//
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			//
			//label2
			//
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			//
			//_numPassword
			//
			this._numPassword.Hexadecimal = true;
			resources.ApplyResources(this._numPassword, "_numPassword");
			this._numPassword.Name = "_numPassword";
			this._numPassword.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			//
			//_tbString
			//
			resources.ApplyResources(this._tbString, "_tbString");
			this._tbString.Name = "_tbString";
			//
			//FileUpDownloadForm
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tbString);
			this.Controls.Add(this._numPassword);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOk);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileUpDownloadForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			((System.ComponentModel.ISupportInitialize)(this._numPassword)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
