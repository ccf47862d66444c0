/*
 * Provides an in-place editor that shows a CommunicationForm over a station cell of the overview
 * tree table, and turns the form's result into new slave communication parameters. BeginEdit
 * resolves the row to its SlaveConfig and looks for a used child connector. It builds a
 * SlaveParameterModel from that connector's device access point, the controller's communication
 * settings and the connector's current values. It then places the form at the cell, kept inside
 * the view's height. AcceptEdit later receives that same control back, reads its settings and
 * returns them paired with the SlaveConfig. Both methods return null when the row is not a station
 * node with a SlaveConfig.
 */
namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ProfinetIO.Config;
    using PELTELOR.ElreVia.ProfinetIO.Data;
    using PELTELOR.ElreVia.ProfinetIO.GSDML;
    using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

    /// <summary>
    /// Editor for CommunicationControl on stationview
    /// </summary>
    class CommunicationSettingsEditor : ITreeTableViewEditor
    {
        readonly OverviewControl parent;

        /// <summary>
        /// This constructor is only internal available
        /// </summary>
        internal CommunicationSettingsEditor(OverviewControl parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Prepares editing a cell
        /// </summary>
        public System.Windows.Forms.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Without a view the model node can't be looked up, so no editor is offered.
            if (node.View == null) { return null; }
            OverviewConfigStationNode n = node.View.GetModelNode(node) as OverviewConfigStationNode;
            if (n != null)
            {
                SlaveConfig sd = n.SlaveConfig as SlaveConfig;
                if (sd != null)
                {
                    IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(sd.projectHandle, sd.Guid);
                    var connectors = info.FindConnectors(81, ConnectorRole.Child);
                    // Only the first child connector that is in use gets a form; the method
                    // returns inside the loop, and if no connector is in use no editor opens.
                    foreach (var con in connectors)
                    {
                        if (ConfigManager.CheckChildConnectorUsed(con))
                        {
                            DeviceAccessPointItemT accesPoint = GsdmlUtil.GetDAP(con);
                            CommunicationForm f = new CommunicationForm();
                            // TopLevel is turned off so the form can sit inside the table view as
                            // a child control rather than as a window of its own.
                            f.TopLevel = false;
                            SlaveParameterModel model = new SlaveParameterModel();
                            // The model gets the slave, the connector's device access point and
                            // the controller's communication settings, then reads the connector's
                            // current values before the form is filled.
                            model.Init(sd, accesPoint, n.ControllerComSettings);
                            model.LoadData(con);
                            f.Init(model);
                            System.Drawing.Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                            // The form keeps its own size and takes only the cell's position, so
                            // it can extend past the cell.
                            bounds.Size = f.Size;
                            System.Drawing.Rectangle cellBounds = new System.Drawing.Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                            f.Bounds = cellBounds;

                            // A form that would run past the bottom of the view is moved up; e.g.
                            // view height 300, top at 250 and form height 120 gives 370 > 300, so
                            // Y becomes 180.
                            if (node.View.Size.Height < f.Location.Y + f.Size.Height)
                            {
                                f.Location = new System.Drawing.Point(f.Location.X, node.View.Size.Height - f.Size.Height);
                            }

                            // A form taller than the view gets a negative Y from the step above
                            // (height 400 in a 300-high view gives -100), so it is pinned to the
                            // top instead.
                            if (f.Location.Y < 0)
                            {
                                f.Location = new System.Drawing.Point(f.Location.X, 0);
                            }

                            f.Show();
                            return f;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finishes the editing of a cell
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, System.Windows.Forms.Control control)
        {
            OverviewConfigStationNode n = node.View.GetModelNode(node) as OverviewConfigStationNode;
            if (n != null)
            {
                SlaveConfig sd = n.SlaveConfig as SlaveConfig;
                if (sd != null)
                {
                    if (control is CommunicationForm)
                    {
                        CommunicationForm f = control as CommunicationForm;
                        // Only a form closed with OK that holds settings gives a result; any other
                        // case falls through to null.
                        if (f.DialogResult == System.Windows.Forms.DialogResult.OK)
                        {
                            ICommunicationModel model = f.ComSettings;
                            if (f.ComSettings != null)
                            {
                                SlaveParamters par = new SlaveParamters();
                                // The RT class is narrowed to ushort, and the model's data-hold
                                // factor is stored as the watchdog interval.
                                par.RTClass = (ushort)model.RTClass;
                                par.SendClock = model.SendClock;
                                par.ReductionRatio = model.Reduction;
                                par.Phase = model.Phase;
                                par.WatchdogInterval = model.DataholdFactor;
                                par.VLANID = model.VLANID;
                                return new System.Tuple<SlaveConfig, SlaveParamters>(sd, par);
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Called to determine whether the a cell needs a one or two-click edit
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
