/*
 * Shows a device's identification data as a two-column parameter/value tree table, lets the user
 * edit some values, and hands the edited object to a dialog controller. DisplayObject stores the
 * object, adds one IoLinkPropertyNode per shown property to the shared model, and builds the link
 * label's target from VendorID and ProductID. The nodes write edits into the object they were
 * given. WriteButton_Click sends that same object through the controller and then closes the form
 * with OK. LockControls and UnlockControls disable and re-enable the buttons and the link as a
 * pair.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.IM;
using _3S.ElreVia.ProfinetIO.Scan;

namespace _3S.ElreVia.ProfinetIO.IOLink
{
    public partial class IOLinkIdentDiagForm : Form
    {
        /// <summary>
        /// Holds the columns and the root nodes; AddProperty appends one node per call, so the
        /// table shows rows in call order.
        /// </summary>
        private DefaultTreeTableModel model = new DefaultTreeTableModel();

        /// <summary>
        /// Set by DisplayObject and sent by WriteButton_Click, so it is null until DisplayObject
        /// has run.
        /// </summary>
        private DialogIdentificationObjects IdentificationObjects;
        public IOLinkIdentDiagForm()
        {
            InitializeComponent();

            // Column 0 holds the parameter name and column 1 the value, matching the indexes
            // IoLinkPropertyNode.GetValue switches on.
            model.AddColumn(IMRes.IMParameterColumn, HorizontalAlignment.Left,
                            IOLinkTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, true);
            model.AddColumn(IMRes.IMValueColumn, HorizontalAlignment.Left,
                            IOLinkTreeTableViewRenderer.NormalString,
                            TextBoxTreeTableViewEditor.TextBox, true);
            // These settings run after InitializeComponent and override the designer values, which
            // turn root lines on and both width options off.
            _treeTable.ShowRootLines = false;
            _treeTable.KeepColumnWidthsAdjusted = true;
            _treeTable.DoNotShrinkColumnsAutomatically = true;
            _treeTable.Model = model;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the table is configured before the
        /// controller is stored.
        /// </summary>
        internal IOLinkIdentDiagForm(IoLinkIMDataDialogController dialogController) : this()
        {
            DialogController = dialogController;
        }

        internal IoLinkIMDataDialogController DialogController { get; }

        internal void DisplayObject(DialogIdentificationObjects identObjects)
        {
            this.IdentificationObjects = identObjects;

            // EndUpdate sits in finally, so the view resumes drawing even if building a node
            // throws.
            _treeTable.BeginUpdate();
            try
            {
                AddProperty(IOLinkProperty.VendorID, identObjects);
                AddProperty(IOLinkProperty.DeviceID, identObjects);
                AddProperty(IOLinkProperty.VendorName, identObjects);
                AddProperty(IOLinkProperty.VendorText, identObjects);
                AddProperty(IOLinkProperty.ProductName, identObjects);
                AddProperty(IOLinkProperty.ProductID, identObjects);
                AddProperty(IOLinkProperty.ProductText, identObjects);
                AddProperty(IOLinkProperty.SerialNumber, identObjects);
                AddProperty(IOLinkProperty.HardwareRevision, identObjects);
                AddProperty(IOLinkProperty.FirmwareRevision, identObjects);

                AddProperty(IOLinkProperty.ApplicationSpecificTag, identObjects);

                //Only add these values if the function class 0x8100 is supported
                if (Array.Exists(identObjects.FunctionClassIDList, (d => d == 33024)))
                {
                    AddProperty(IOLinkProperty.FunctionTag, identObjects);
                    AddProperty(IOLinkProperty.LocationTag, identObjects);
                }
            }
            finally
            {
                _treeTable.EndUpdate();
            }

            try
            {
                // VendorID fills placeholder {0} and ProductID fills {1}; the link covers the
                // whole label text and carries the result as its data.
                var iodduri = string.Format(Strings.IoLinkIODDFinderLink2, identObjects.VendorID, identObjects.ProductID);
                this.ioddFinderLinkLabel.Links.Add(new LinkLabel.Link(0, this.ioddFinderLinkLabel.Text.Length, iodduri));
                this.ioddFinderLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.IoddFinderLinkLabel_LinkClicked);
            }
            catch
            {
                // Any exception in building the link, such as a FormatException from the format
                // string, disables the label instead of propagating.
                this.ioddFinderLinkLabel.Enabled = false;
            }
        }

        private void IoddFinderLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Link data that is not a string becomes null, so no process is started.
            var url = e.Link.LinkData as string;

            if (!string.IsNullOrEmpty(url))
            {
                System.Diagnostics.Process.Start(url);
            }
        }

        private void AddProperty(IOLinkProperty index, DialogIdentificationObjects identObjects)
        {
            // The model's Sentinel is the parent, which SetValue later uses to find this node's
            // index when it raises the change event.
            IoLinkPropertyNode node = new IoLinkPropertyNode(index, identObjects, model, model.Sentinel);
            model.AddRootNode(node);
        }

        private void WriteButton_Click(object sender, EventArgs e)
        {
            // The wait cursor is cleared in finally; if SendWriteCommand throws, DialogResult
            // stays unset and the dialog stays open.
            try
            {
                this.UseWaitCursor = true;
                this.DialogController.SendWriteCommand(this.IdentificationObjects);
            }
            finally
            {
                this.UseWaitCursor = false;
            }

            this.DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Also disables CloseButton, so the dialog cannot be cancelled through its buttons until
        /// UnlockControls runs.
        /// </summary>
        internal void LockControls()
        {
            this.UseWaitCursor = true;
            this.ioddFinderLinkLabel.Enabled = false;
            this.WriteButton.Enabled = false;
            this.CloseButton.Enabled = false;
        }

        internal void UnlockControls()
        {
            this.UseWaitCursor = false;
            this.ioddFinderLinkLabel.Enabled = true;
            this.WriteButton.Enabled = true;
            this.CloseButton.Enabled = true;
        }
    }
}
