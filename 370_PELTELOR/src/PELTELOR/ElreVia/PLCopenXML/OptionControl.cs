/*
 * Provides the PLCopenXML page of the Tools options dialog. OptionEditor describes the page and
 * creates an OptionControl, which copies three stored flags from OptionsHelper into its check
 * boxes once its window handle exists. When the dialog saves, OptionEditor.Save hands the control
 * back and the control writes the check states to OptionsHelper.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.PLCopenXML.Properties;


namespace PELTELOR.ElreVia.PLCopenXML
{
    public partial class OptionControl : UserControl
    {
        public OptionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The flags are loaded here, after the base call, rather than in the constructor. If the
        /// handle is ever recreated, the boxes are reloaded from storage and any unsaved edits are
        /// lost.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _exportDeclarationsAsPlainTextCheckBox.Checked = OptionsHelper.ExportDeclarationsAsPlainText;
            _exportFolderStructureCheckBox.Checked = OptionsHelper.ExportFolderStructure;
            _importFolderStructureCheckBox.Checked = OptionsHelper.ImportFolderStructure;
        }

        /// <summary>
        /// Writes all three flags back, whether or not the user changed them.
        /// </summary>
        internal void Save()
        {
            OptionsHelper.ExportDeclarationsAsPlainText = _exportDeclarationsAsPlainTextCheckBox.Checked;
            OptionsHelper.ExportFolderStructure = _exportFolderStructureCheckBox.Checked;
            OptionsHelper.ImportFolderStructure = _importFolderStructureCheckBox.Checked;
        }

    }

    [TypeGuid("{C4754641-A939-494A-AE1D-B3671C6C168F}")]
    public class OptionEditor : IOptionEditor
    {
        public OptionRoot OptionRoot
        {
            get { return OptionRoot.Tools; }
        }

        public string Name
        {
            get { return Resources.OptionEditorName; }
        }

        public string Description
        {
            get { return Resources.OptionEditorDescription; }
        }

        public Icon SmallIcon
        {
            get { return Resources.PLCopenXML; }
        }

        /// <summary>
        /// Reuses the small icon, so the page has only one icon resource.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public Control CreateControl()
        {
            return new OptionControl();
        }

        /// <summary>
        /// Controls that are not an OptionControl are ignored. The method always returns true, so
        /// stMessage and failedControl are never set.
        /// </summary>
        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            if (control is OptionControl)
                ((OptionControl)control).Save();

            return true;
        }
    }
}
