/*
 * Wizard page holding a single name text box. It can be switched to read-only and reports a fixed
 * online help target.
 */
namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Core.OnlineHelp;

    public partial class MotionObjectsFolderAddWizardPage : UserControl, IHasAssociatedOnlineHelpTopic
    {
        #region Ctor

        public MotionObjectsFolderAddWizardPage()
        {
            InitializeComponent();
        }

        #endregion Ctor

        #region Internals

        /// <summary>
        /// Switches only the name box between editable and read-only.
        /// </summary>
        internal bool Readonly
        {
            get { return NameTextBox.ReadOnly; }
            set { NameTextBox.ReadOnly = value; }
        }

        #endregion Internals

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// No keyword is given, so help is looked up by this URL alone.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            return @"LanrovelCamEditor.chm::/LanrovelCamEditor_100050.html#wp1092681";
        }

        #endregion IHasAssociatedOnlineHelpTopic Members
    }
}
