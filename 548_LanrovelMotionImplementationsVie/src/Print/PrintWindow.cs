#region Using Directives

using System.Windows.Forms;
using Lanrovel.Motion.Common;
using Lanrovel.Motion.Contracts.Presenter;
using PrintData = Lanrovel.Motion.Contracts.Presenter.ICamTrackData;

#endregion

namespace Lanrovel.Motion.Implementations.View.Print
{
    #region class PrintWindow

    /// <summary>
    /// Window for displaying the Print Control
    /// </summary>
    public class PrintWindow : Form
    {
        #region fields

        private System.ComponentModel.IContainer components;
        private readonly CamPrintControl printControl;
        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintWindow"/> class.
        /// </summary>
        /// <param name="printData">The print control data required to generate print document</param>
        public PrintWindow(PrintData printData)
        {
            this.InitializeComponent();
            // Environment resolves to Lanrovel.Motion.Common.Environment here, since System is not
            // imported; the control gets the application name and the print data.
            this.printControl = new CamPrintControl(Environment.ApplicationName, printData);
            this.Controls.Add(this.printControl);
        }

        #endregion ctor

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // printControl is not in components; as a child in Controls it is disposed by the base
            // Form disposal.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintWindow));
            this.SuspendLayout();
            // 
            // PrintWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintWindow";
            this.ResumeLayout(false);
        }

        #endregion Private Methods
    }

    #endregion
}
