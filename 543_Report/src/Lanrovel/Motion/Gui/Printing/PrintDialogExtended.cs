// Written from its caller (548's CamPrintControl): the motion editor's print dialog, a control with
// the printer choice and the Print, Preview and Close buttons; a derived dialog says what each does.
namespace Lanrovel.Motion.Gui.Printing
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using Lanrovel.Gui.CustomPrintDialog;

    public class PrintDialogExtended : UserControl
    {
        private readonly PrinterSelectionControl printerSelection = new PrinterSelectionControl { Dock = DockStyle.Top, Height = 24 };
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };

        public PrintDialogExtended()
        {
            var close = new Button { Name = "buttonClose", Text = "Close" };
            var preview = new Button { Name = "buttonPreview", Text = "Preview" };
            var ok = new Button { Name = "buttonOk", Text = "Print" };
            close.Click += (sender, e) => CloseButtonOperation();
            preview.Click += (sender, e) =>
            {
                if (printerSelection.ValidateAndCommit())
                {
                    PreviewButtonOperation();
                }
            };
            ok.Click += (sender, e) =>
            {
                if (printerSelection.ValidateAndCommit())
                {
                    OkButtonOperation();
                }
            };
            buttons.Controls.AddRange(new Control[] { close, preview, ok });
            Controls.Add(buttons);
            Controls.Add(printerSelection);
        }

        /// <summary>
        /// The document printed and previewed; the printer choice is set on it.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrintDocument Document
        {
            get { return printerSelection.Document; }
            set { printerSelection.Document = value; }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PrintPreviewDialog PreviewReportDialog { get; set; }

        protected virtual void PreviewButtonOperation()
        {
        }

        protected virtual void OkButtonOperation()
        {
        }

        protected virtual void CloseButtonOperation()
        {
        }
    }
}
