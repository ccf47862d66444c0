/*
 * Editor page for a module's record data parameters: one UserParameterControl fills the page,
 * register hands it the connector editor, and Reload, Save and unregister all go through that
 * control's Controller. The page keeps no state of its own beyond that control.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// The parameter page of a PROFINET module (PNIOModuleConnectorEditor): the module's record data parameters in the
    /// record data editor (UserParameterControl), as the device page shows the device's.
    /// </summary>
    public class PNIOModuleParametersPage : UserControl, IEditorPage
    {
        private readonly UserParameterControl userParameterControl = new UserParameterControl();

        public PNIOModuleParametersPage()
        {
            // Docking to Fill makes the parameter control resize with the page.
            userParameterControl.Dock = DockStyle.Fill;
            Controls.Add(userParameterControl);
        }

        /// <summary>
        /// The page returns itself as its control and has no icon (null).
        /// </summary>
        public Control Control { get { return this; } }

        public Icon Icon { get { return null; } }

        public string PageName { get { return Strings.PNIOParametersPage_Name; } }

        public string PageIdentifier { get { return "PNIOModuleParameters"; } }

        internal void register(IConnectorEditor editor)
        {
            userParameterControl.register(editor, true);
        }

        internal void unregister(IConnectorEditor editor)
        {
            userParameterControl.Controller.Unregister(editor);
        }

        public void Reload()
        {
            userParameterControl.Controller.Reload();
        }

        public void Save(bool bCommit)
        {
            userParameterControl.Controller.Save(bCommit);
        }
    }
}
