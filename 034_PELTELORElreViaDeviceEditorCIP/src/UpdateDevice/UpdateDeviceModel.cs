/*
 * A three-column tree table of devices offered for update: an update checkbox, the device name and
 * its current version. The constructor adds one root UpdateDeviceNode per UpdateInformation, in
 * list order. The nodes write the checkbox state back into the same UpdateInformation objects, so
 * the caller's list reflects the user's choices.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice
{
    public class UpdateDeviceModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column indexes; they must match the order of the AddColumn calls in the constructor,
        /// because UpdateDeviceNode switches on them.
        /// </summary>
        internal const int COLIDX_UPDATE = 0;
        internal const int COLIDX_DEVICE = 1;
        internal const int COLIDX_CURRENTVERSION = 2;

        internal UpdateDeviceModel(LList<UpdateInformation> updateList)
        {
            // Only the checkbox column is given a checkbox editor; UpdateDeviceNode.IsEditable
            // also allows only this column.
            this.UnderlyingModel.AddColumn(Strings.Update, System.Windows.Forms.HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            this.UnderlyingModel.AddColumn(Strings.Device, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.CurrentVersion, System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            foreach (UpdateInformation updateInformation in updateList)
            {
                this.UnderlyingModel.AddRootNode(new UpdateDeviceNode(this, updateInformation));
            }
        }
    }
}
