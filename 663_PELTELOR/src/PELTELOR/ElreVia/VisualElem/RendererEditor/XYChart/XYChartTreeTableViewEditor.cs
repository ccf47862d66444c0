/*
 * Edits an XY-chart property by opening a modal configuration dialog as soon as editing starts,
 * instead of placing a control in the cell. BeginEdit shows the dialog, marks the edit as complete
 * and returns a hidden zero-size Label whose Tag carries the result. The property view then calls
 * AcceptEdit with that label, and AcceptEdit turns the Tag back into the new value.
 */
using System;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem.XYChart;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart
{
    public class XYChartTreeTableViewEditor : IPropertyViewEditor
    {
        #region Fields
        /// <summary>
        /// Guid of the owning object; it is read from the primary project and passed on to the
        /// dialog.
        /// </summary>
        private Guid _gdObject;
        private int _nProjectHandle;
        #endregion

        #region Constructors
        public XYChartTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
        }
        #endregion

        #region IPropertyViewEditor Members

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Values that are not a bundle skip the dialog and keep Cancel as the result.
            XYElementPacketBundle bundle = nodeDescription.Value as XYElementPacketBundle;

            DialogResult result = DialogResult.Cancel;
            IXYChartPropertiesPacket packet = null;

            if (bundle != null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                IMetaObject objTopmostObject = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, _gdObject);
                // Finds the application that holds the data of the chart element; if there is
                // none, Guid.Empty is passed to the dialog.
                IMetaObjectStub dataApplication = APEnvironment.ApplicationConfigurationEvaluator.GetDataContainingApplication(objTopmostObject, bundle.Element);
                Guid guidApplObjectToEvaluate = Guid.Empty;
                if (dataApplication != null)
                {
                    guidApplObjectToEvaluate = dataApplication.ObjectGuid;
                }

                using (XYChartConfigDialog dialog = new XYChartConfigDialog(nHandle, guidApplObjectToEvaluate ,_gdObject, bundle.Packet, bundle.Element))
                {
                    result = dialog.ShowDialogAndStorePosition();
                    packet = dialog.ModifiedPacket;
                }
            }
            // Set whether or not a dialog was shown, so the view moves straight on to AcceptEdit.
            bEditComplete = true;

            // The zero-size label only carries the result through its Tag.
            Label dummy = new Label();
            dummy.Size = new Size(0, 0);

            if (result == DialogResult.OK)
            {
                // A fresh bundle makes the edited value a new object, keeping the element but
                // using the changed packet.
                XYElementPacketBundle newBundle = new XYElementPacketBundle();
                newBundle.Packet = packet;
                newBundle.Element = bundle.Element;
                dummy.Tag = newBundle;
            }
            else
            {
                // On cancel the original bundle is handed back, so AcceptEdit leaves the value as
                // it was.
                dummy.Tag = bundle;
            }
            return dummy;
        }

        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // A null Tag, such as when there was no bundle to edit, keeps the node's current
            // value.
            XYElementPacketBundle bundle = control.Tag as XYElementPacketBundle;
            if (bundle == null)
            {
                return nodeDescription.Value;
            }

            return bundle;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            // A single click starts editing and opens the dialog.
            return true;
        }

        #endregion
    }
}
