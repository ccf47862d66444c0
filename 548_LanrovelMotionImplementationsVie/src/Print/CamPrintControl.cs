/*
 * Shows a print dialog whose document is a ReportDocument filled by a CamReportMaker built from
 * the title and print data. Preview opens a maximized preview window where the mouse wheel pages
 * through the report. OK prints on a background worker, then closes the hosting form. Close shuts
 * that form directly.
 */
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Gui.Printing;
using Lanrovel.Gui.CustomPrintDialog;
using IPrintableData = Lanrovel.Motion.Contracts.Presenter.ICamTrackData;

namespace Lanrovel.Motion.Implementations.View.Print
{
	public class CamPrintControl : PrintDialogExtended
	{
		private IContainer components;
		private readonly BackgroundWorker backGroundWorker = new BackgroundWorker();

		public CamPrintControl(string title, IPrintableData printData)
		{
			InitializeComponent();
			ReportDocument doc = new ReportDocument();
			doc.ReportMaker = new CamReportMaker(title, printData);
			Document = doc;
			backGroundWorker.DoWork += backGroundWorker_DoWork;
			backGroundWorker.RunWorkerCompleted += backGroundWorker_RunWorkerCompleted;
		}

		private void printPreview_MouseWheel(object sender, MouseEventArgs e)
		{
			// A positive delta (wheel up) moves back one page, stopping at page 0. A negative
			// delta moves forward one page.
			if (e.Delta > 0 && PreviewReportDialog.PrintPreviewControl.StartPage > 0)
			{
				PreviewReportDialog.PrintPreviewControl.StartPage--;
			}
			else if (e.Delta < 0)
			{
				PreviewReportDialog.PrintPreviewControl.StartPage++;
			}
		}

		private void backGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Runs once printing ends, including when DoWork threw, so the hosting form closes
			// either way.
			Form parentForm = ParentForm;
			if (parentForm != null)
			{
				parentForm.Close();
			}
		}

		private void backGroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The worker thread would not otherwise use the caller's UI culture. The culture's
			// name is passed in and rebuilt here, so report text comes out in the same language.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(e.Argument.ToString());
			Document.Print();
		}

		protected override void PreviewButtonOperation()
		{
			PreviewReportDialog = new PrintPreviewDialog
			{
				Document = Document
			};
			PreviewReportDialog.MouseWheel += printPreview_MouseWheel;
			PreviewReportDialog.WindowState = FormWindowState.Maximized;
			PreviewReportDialog.ShowDialog();
		}

		protected override void OkButtonOperation()
		{
			// Extra OK clicks during printing are ignored, because RunWorkerAsync throws while the
			// worker is busy.
			if (!backGroundWorker.IsBusy)
			{
				backGroundWorker.RunWorkerAsync(Thread.CurrentThread.CurrentUICulture);
			}
		}

		protected override void CloseButtonOperation()
		{
			Form parentForm = ParentForm;
			if (parentForm != null)
			{
				parentForm.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CamPrintControl));
			SuspendLayout();
			resources.ApplyResources(this, "$this");
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Name = "CamPrintControl";
			ResumeLayout(false);
		}
	}
}
