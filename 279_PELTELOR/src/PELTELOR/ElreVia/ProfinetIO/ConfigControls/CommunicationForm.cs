/*
 * A fixed, topmost dialog that hosts a CommunicationControl for one SlaveParameterModel. Init
 * attaches the model and shows its values, and ComSettings exposes the model's ComModel to the
 * caller. OK and Cancel set DialogResult and close the form.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.ProfinetIO.Config;

    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_controller_overview.htm")]
    public partial class CommunicationForm : Form
    {
        private SlaveParameterModel _viewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        public CommunicationForm()
        {
            this.InitializeComponent();
        }

        internal void Init(SlaveParameterModel viewModel)
        {
            this._viewModel = viewModel;
            this._CommunicationControl.Init(viewModel);
            // Shows the values once right away; the subscription below only covers later changes.
            this._CommunicationControl.DisplayModelValues();

            // Any model property change, including one the control itself just made, re-runs
            // DisplayModelValues, which rebinds every combo.
            viewModel.PropertyChanged += (a, b) =>
            {
                this._CommunicationControl.DisplayModelValues();
            };
        }

        internal ICommunicationModel ComSettings
        {
            // Reads through _viewModel, so it works only after Init.
            get { return this._viewModel.ComModel; }
        }
                
        private void _OkButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
