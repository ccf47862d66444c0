/*
 * Shows a top-most dialog with a progress bar while the help files load on a worker thread. That
 * thread reports progress and per-file exceptions through SetProgress and AddException. Both
 * methods marshal to the form's thread and swallow any exception, for example one raised after the
 * form is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.OnlineHelp
{
	[SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help required")]
	public class SplashForm : Form
	{
		/// <summary>
		/// Changed only on the form's thread through AddException; Program reads it after the
		/// worker has ended.
		/// </summary>
		List<KeyValuePair<string, Exception>> _exceptions = new List<KeyValuePair<string, Exception>>();

		public SplashForm()
		{
			InitializeComponent();
		}

		internal void SetProgress(int nCurrent, int nTotal)
		{
			try
			{
				if (InvokeRequired)
				{
					// Posts without waiting, so the worker is not held up by repainting.
					BeginInvoke(new SetProgressDelegate(SetProgress), new object[] { nCurrent, nTotal });
					return;
				}

				// Maximum is set before Value. An nCurrent outside 0..nTotal makes the Value
				// assignment throw, and that error is swallowed.
				_progressBar.Minimum = 0;
				_progressBar.Maximum = nTotal;
				_progressBar.Value = nCurrent;
			}
			catch { }
		}

		internal List<KeyValuePair<string, Exception>> Exceptions
		{
			get { return _exceptions; }
		}

		internal void AddException(string stFile, Exception ex)
		{
			try
			{
				if (InvokeRequired)
				{
					// A synchronous Invoke ensures the entry is stored before the worker
					// continues, so the list is complete once the worker thread ends.
					Invoke(new AddExceptionDelegate(AddException), new object[] { stFile, ex });
					return;
				}

				_exceptions.Add(new KeyValuePair<string, Exception>(stFile, ex));
			}
			catch { }
		}

		#region Overridden Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);

		} // Dispose()

		#region Component Designer generated code

		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
			_progressBar = new System.Windows.Forms.ProgressBar();
			System.Windows.Forms.PictureBox pictureBox1 = new System.Windows.Forms.PictureBox();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _progressBar
			// 
			resources.ApplyResources(this._progressBar, "_progressBar");
			this._progressBar.Name = "_progressBar";
			// 
			// SplashForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._progressBar);
			this.Controls.Add(label1);
			this.Controls.Add(pictureBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashForm";
			this.ShowInTaskbar = false;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion			

		#endregion

		#region Private Members

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ProgressBar _progressBar;

		private delegate void SetProgressDelegate(int nCurrent, int nTotal);
		private delegate void AddExceptionDelegate(string stFile, Exception ex);

		#endregion
	}
}
