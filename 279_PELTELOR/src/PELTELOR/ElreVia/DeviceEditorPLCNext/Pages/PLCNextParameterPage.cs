/*
 * An editor page that hosts a single UserParameterControl. It passes the page's Reload, Save,
 * register and unregister calls on to that control or to its Controller. The page itself holds no
 * parameter data.
 */
namespace PELTELOR.ElreVia.DeviceEditorPLCNext.Pages
{
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.ProfinetIO;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class PLCNextParameterPage : UserControl, IEditorPage, IEditorPageAppearance
    {
        private IConnectorEditor _editor;

        /// <summary>
        /// standard constructor
        /// </summary>
        public PLCNextParameterPage()
        {
            this.InitializeComponent();
        }

        #region IEditorPage Members

        public Control Control
        {
            get { return this; }
        }

        public new Icon Icon
        {
            // A null Icon means the page supplies no icon of its own.
            get { return null; }
        }

        public string PageIdentifier
        {
            // A fixed identifier is returned regardless of the instance.
            get { return "PLCNextGeneralPage"; }
        }

        public string PageName
        {
            get { return global::PELTELOR.ElreVia.ProfinetIO.PLCNext.Strings.GeneralPageName; }
        }

        public void Reload()
        {
            _userParameterControl.Controller.Reload();
        }

        public void Save(bool bCommit)
        {
            // bCommit is forwarded unchanged, so the controller decides what gets written.
            _userParameterControl.Controller.Save(bCommit);
        }

        public void register(IConnectorEditor editor) {
            // The page keeps the editor reference and also hands the same editor to the hosted
            // control.
            this._editor = editor;
            _userParameterControl.register(editor, false);
        }

        public void unregister(IConnectorEditor editor) {
            _userParameterControl.Controller.Unregister(editor);
        }

        #endregion
    }
}
