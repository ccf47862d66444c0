/*
 * Provides an editor tab that shows and edits a controller device's product code, TA number, name,
 * version, description and manufacturer. When the window handle is created it reads the current
 * values through the TaIdentification service, stores each parameter id in the matching box's Tag,
 * and subscribes to object changes so the read-only product code box follows the model. Edit-end
 * handlers refresh the displayed product code or resulting version and fetch the owning connector
 * from the model, while Save writes the box values back into the host parameters. The
 * bIngnoreChangeForControlEvents flag blocks that handler work while boxes are filled by code.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Drawing;
using System.Windows.Forms;


using Lanrovel.PlcDesigner.Common.Gui;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages;

namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    /// <summary>
    /// Serves as an IEditorPage through Control, Icon and PageName, and as an ISortedLesTabPages
    /// entry placed among the general settings.
    /// </summary>
    public class SetProductCodeTACtrl : System.Windows.Forms.UserControl, IEditorPage, ISortedLesTabPages
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Its Tag holds the product code parameter id, not a TA number parameter id, because the
        /// TA number is derived from the product code.
        /// </summary>
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbTANumeber;
        private System.Windows.Forms.TextBox tbCurrentProductCode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private Label lbResultingVersion;
        private Label lbTaVersion;
        private TextBox tbCurrentVersion;
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbTAVersion;
        /// <summary>
        /// Source of the connector id and frame from which every method here looks up the device
        /// and its connectors.
        /// </summary>
        private IConnectorEditor editor;
        /// <summary>
        /// True only while OnHandleCreated fills the boxes; edit-end handlers and
        /// GetConnectorAndTouchIt return early while it is set.
        /// </summary>
        private bool bIngnoreChangeForControlEvents;
        private TextBoxValidFilePath tbTaName;
        private Label label7;
        private Label label8;
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbDescription;
        private Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle tbManufacturer;

        public SetProductCodeTACtrl(IConnectorEditor editor)
        {
            InitializeComponent();

            this.editor = editor;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                // The connector is read with fromModel false here; only GetConnectorAndTouchIt
                // asks for the model connector.
                IDeviceObject editorDevice = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false /* fromModel */ ).GetDeviceObject();
                ILesControllerDevice controllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(editorDevice.MetaObject.ObjectGuid) as ILesControllerDevice;

                // Both numeric boxes are initialised before the flag is raised and before any
                // value is assigned below.
                tbTANumeber.Init("DWORD", Helper.GetMinimalTaNumber().ToString(), "999", "100");
                tbTAVersion.Init("DWORD", "1", "255", "1");

                // Raised so that Text assignments during filling do not run the edit-end handlers
                // or fetch connectors.
                bIngnoreChangeForControlEvents = true;
                // Without a controller device the boxes keep their Init values and their Tags stay
                // null, which Convert.ToInt64 turns into parameter id 0 in Save.
                if (controllerDevice != null)
                {
                    uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(editorDevice);
                    uint taNumber = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaNumber(productCode);
                    tbTANumeber.Text = taNumber.ToString();
                    tbTANumeber.Tag = controllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;

                    // Same format as CreateProductCodeDisplayText, so ObjectMgr_ObjectModified can
                    // compare the texts directly.
                    tbCurrentProductCode.Text = string.Format("16#{0:X8}",productCode);

                    long parId = controllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdName;
                    // A parameter id of zero or less means the device description defines no such
                    // parameter; the box is then disabled and its Tag stays null.
                    if (parId > 0)
                    {
                        tbTaName.Text = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaName(editorDevice);
                        tbTaName.Tag = parId;
                    }
                    else
                    {
                        tbTaName.Enabled = false;
                    }

                    parId = controllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdVersion;
                    if (parId > 0)
                    {
                        byte taVersion = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaVersion(editorDevice);
                        // A stored version of 0 is displayed as 1.
                        if (taVersion < 1) taVersion = 1;
                        tbTAVersion.Text = taVersion.ToString();
                        tbTAVersion.Tag = parId;
                        // Fills the read-only resulting version box from the firmware version and
                        // this TA version.
                        ShowCurrentTaVersion(taVersion);
                    }
                    else
                    {
                        tbTAVersion.Enabled = false;
                        tbCurrentVersion.Enabled = false;
                    }

                    parId = controllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdDescription;
                    if (parId > 0)
                    {
                        tbDescription.Text = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaDescription(editorDevice);
                        tbDescription.Tag = parId;
                    }
                    else
                    {
                        tbDescription.Enabled = false;
                    }

                    parId = controllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdManufacturer;
                    if (parId > 0)
                    {
                        tbManufacturer.Text = APEnvironment.LanrovelLesAdapter.TaIdentification.GetTaManufacturer(editorDevice);
                        tbManufacturer.Tag = parId;
                    }
                    else
                    {
                        tbManufacturer.Enabled = false;
                    }
                    
                    if (taNumber < APEnvironment.LanrovelLesAdapter.TaIdentification.TaPtaNumber)
                    {
                        this.lbTaVersion.Visible = false;
                        this.tbTAVersion.Visible = false;
                        this.lbResultingVersion.Visible = false;
                        this.tbCurrentVersion.Visible = false;
                    }
                }

                // Cleared before subscribing, so later edits and model notifications are handled
                // normally.
                bIngnoreChangeForControlEvents = false;
                // Removed again in OnHandleDestroyed; a new delegate instance removes the old one
                // because delegates compare by target and method.
                APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);


            }
            finally
            {
                // Runs even if the device lookup throws, though the exception still leaves this
                // method.
                base.OnHandleCreated(e);
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// All parameters are looked up on the one connector found for the product code parameter
        /// id; if none is found, or the flag is set, nothing is written.
        /// </summary>
        internal void Save(bool bCommit)
        {
            IConnector connector = GetConnectorAndTouchIt(Convert.ToInt64(tbTANumeber.Tag));// = connector of the parameter
            if (connector != null)
            {
                uint  newTaNumber = 0;
                IParameter parameter = connector.HostParameterSet.GetParameter(Convert.ToInt64(tbTANumeber.Tag));
                // On a failed parse newTaNumber is 0, and that 0 then decides the version branch
                // below.
                if ((parameter != null) && (UInt32.TryParse(tbTANumeber.Text, out newTaNumber)))
                {
                    uint currentProductCode = 0;
                    // The stored product code must parse as a plain decimal uint; otherwise Save
                    // returns and the name, description, manufacturer and version are not written
                    // either.
                    if (!UInt32.TryParse(parameter.Value, out currentProductCode))
                    {
                        return;
                    }
                    // The new code is derived from the stored code and the entered TA number and
                    // is written only when it differs.
                    uint newProductCode = APEnvironment.LanrovelLesAdapter.TaIdentification.CalculateNewProductCode(connector.GetDeviceObject(), currentProductCode, newTaNumber);
                    if (currentProductCode != newProductCode)
                    {
                        parameter.Value = newProductCode.ToString();
                    }
                }

                parameter = connector.HostParameterSet.GetParameter(Convert.ToInt64(tbTaName.Tag));
                if (parameter != null)
                {                    
                    // Compared first so an unchanged name is not reassigned.
                    if (parameter.Value != tbTaName.Text)
                    {
                        parameter.Value = tbTaName.Text;
                    }                   
                }

                parameter = connector.HostParameterSet.GetParameter(Convert.ToInt64(tbDescription.Tag));
                if ((parameter != null) && (parameter.Value != tbDescription.Text))
                {
                    parameter.Value = tbDescription.Text;
                }

                parameter = connector.HostParameterSet.GetParameter(Convert.ToInt64(tbManufacturer.Tag));
                if ((parameter != null) && (parameter.Value != tbManufacturer.Text))
                {
                    parameter.Value = tbManufacturer.Text;
                }

                // At or above TaPtaNumber the entered version byte is stored; below it the version
                // is stored as "0", matching the hidden version controls.
                parameter = connector.HostParameterSet.GetParameter(Convert.ToInt64(tbTAVersion.Tag));
                if (parameter != null)
                {
                    byte taVersion = 0;
                    if (newTaNumber >= APEnvironment.LanrovelLesAdapter.TaIdentification.TaPtaNumber)
                    {
                        if (Byte.TryParse(tbTAVersion.Text, out taVersion))
                        {
                            parameter.Value = taVersion.ToString();
                        }
                    }
                    else
                    {
                        parameter.Value = "0";
                    }
                }
            }

        }

        /// <summary>
        /// Keeps the product code display in step when the device is changed elsewhere; events for
        /// other device kinds, other projects or other objects are ignored.
        /// </summary>
        private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            //update productcode box if the product was changed 
            if (!(APEnvironment.LanrovelLesAdapter.GetLesDevice(e.ObjectGuid) is ILesControllerDevice))
            {
                return;
            }

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if ((project == null) || (e.ProjectHandle != project.Handle))
            {
                return;
            }

            IDeviceObject deviceObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false /* fromModel */ ).GetDeviceObject();
            if (e.ObjectGuid == deviceObject.MetaObject.ObjectGuid)
            {
                uint productCode = APEnvironment.LanrovelLesAdapter.TaIdentification.GetProductCode(deviceObject);
                String productCodeText = CreateProductCodeDisplayText(productCode);
                // Assigned only when the text differs, so an unchanged code leaves the box alone.
                if (productCodeText != tbCurrentProductCode.Text)
                {
                    tbCurrentProductCode.Text = productCodeText;
                }
            }
        }

        #region IEditorPage Members

        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                // The page supplies no icon.
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return Lanrovel.PlcDesigner.Fast.Plugin.Properties.Resources.TabePageNameProductCode;
            }
        }

        #endregion

        /// <summary>
        /// Finds the product code parameter, toggles the version controls for the new TA number and
        /// shows the resulting product code without writing it; Save stores it later.
        /// </summary>
        private void tbTANumeber_OnEndEdit(object sender, EventArgs e)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return;
            }

            long parameterId = Convert.ToInt64(tbTANumeber.Tag);
            IParameter parameter = null;
            IDeviceObject deviceObject = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false /* fromModel */ ).GetDeviceObject();
            // The first connector whose host parameter set holds the id wins; if none does,
            // parameter stays null.
            foreach (IConnector connector in deviceObject.Connectors)
            {
                parameter = connector.HostParameterSet.GetParameter(parameterId);
                if (parameter != null)
                {
                    break;
                }
            }

            uint newTaNumber = 0;
            if (UInt32.TryParse(tbTANumeber.Text, out newTaNumber))
            {
                if (newTaNumber < APEnvironment.LanrovelLesAdapter.TaIdentification.TaPtaNumber)
                {
                    this.lbTaVersion.Visible = false;
                    this.tbTAVersion.Visible = false;
                    this.lbResultingVersion.Visible = false;
                    this.tbCurrentVersion.Visible = false;
                }
                else if (!this.tbTAVersion.Visible)
                {
                    this.lbTaVersion.Visible = true;
                    this.tbTAVersion.Visible = true;
                    this.lbResultingVersion.Visible = true;
                    this.tbCurrentVersion.Visible = true;
                    byte taVersion = 1;
                    tbTAVersion.Text = taVersion.ToString();
                    ShowCurrentTaVersion(taVersion);
                }


                uint currentTaNumber = 0;
                // Despite its name, currentTaNumber receives the stored product code, since
                // parameter is the product code parameter; a missing or non-numeric value ends the
                // handler after the visibility change.
                if ((parameter == null) || !UInt32.TryParse(parameter.Value, out currentTaNumber))
                {
                    return;
                }
                // For example a stored code and new TA number yield a new code that is displayed
                // as 16# plus eight hex digits.
                uint newProductCode = APEnvironment.LanrovelLesAdapter.TaIdentification.CalculateNewProductCode(deviceObject, currentTaNumber, newTaNumber);
                tbCurrentProductCode.Text = CreateProductCodeDisplayText(newProductCode);
                if (currentTaNumber != newProductCode)
                {
                    // Fetches the owning connector from the model; the returned value is not read
                    // afterwards.
                    IConnector connector = GetConnectorAndTouchIt(parameterId);
                    
                }
            }
        }

        private String CreateProductCodeDisplayText(uint productCode)
        {
            // For example 0x1A2B gives "16#00001A2B"; X8 pads to eight uppercase hex digits.
            return string.Format("16#{0:X8}",productCode);
        }

        /// <summary>
        /// Shared by the name, description and manufacturer boxes; the sender's type decides which
        /// cast reads its Tag.
        /// </summary>
        private void tbTextInput_OnEndEdit(object sender, EventArgs e)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return;
            }

            // The name box is a TextBoxValidFilePath and the description and manufacturer boxes
            // are TextBoxElreViaStyle, so the Tag is read through the matching type.
            if (sender is TextBoxElreViaStyle)
            {
                IConnector connector = GetConnectorAndTouchIt(Convert.ToInt64(((TextBoxElreViaStyle)sender).Tag));
            }
            else if (sender is TextBoxValidFilePath)
            {
                IConnector connector = GetConnectorAndTouchIt(Convert.ToInt64(((TextBoxValidFilePath)sender).Tag));
            }
        }

        /// <summary>
        /// Redraws the resulting version and fetches the owning connector; a non-byte entry such as
        /// 300 does neither, and any exception is shown through the message service.
        /// </summary>
        private void tbTAVersion_OnEndEdit(object sender, EventArgs e)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return;
            }
            try
            {
                byte taVersion = 0;
                if (Byte.TryParse(tbTAVersion.Text, out taVersion))
                {
                    ShowCurrentTaVersion(taVersion);
                    IConnector connector = GetConnectorAndTouchIt(Convert.ToInt64(tbTAVersion.Tag));

                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(String.Format("An error occured in method SetProductCodeTACtrl.tbTAVersion_OnEndEdit\n\nError Message:\n{0}", ex.Message));
            }
        }


        /// <summary>
        /// Builds "16#" plus the firmware major as four hex digits, the minor as two and the TA
        /// version as two; firmware "3.5" with TA version 2 gives "16#00030502". X4 and X2 are
        /// minimum widths, so larger numbers lengthen the text.
        /// </summary>
        private void ShowCurrentTaVersion(byte taVersion)
        {
            try
            {
                IConnector3 connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false /* fromModel */ ) as IConnector3;
                // The controller is looked up through the connector's host device.
                ILesControllerDevice controllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(connector.GetHost().MetaObject.ObjectGuid) as ILesControllerDevice;
                if (controllerDevice == null)
                {
                    // Thrown so that the catch below reports the missing controller through the
                    // message service.
                    throw new Exception("No LesControllerDevice");
                }

                // The Version constructor needs at least major and minor; a firmware string it
                // cannot parse throws and is reported below.
                Version firmwareVersion = new Version(controllerDevice.DevDescCustomItems.FirmwareVersion);
                tbCurrentVersion.Text = String.Format("16#{0:X4}{1:X2}{2:X2}", firmwareVersion.Major, firmwareVersion.Minor, taVersion);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(String.Format("An error occured in method SetProductCodeTACtrl.ShowCurrentTaVersion\n\nError Message:\n{0}", ex.Message));
            }
        }

        /// <summary>
        /// Returns null while the flag is set; otherwise it searches the device's connectors for
        /// the one holding parId and returns that connector as read from the model.
        /// </summary>
        private IConnector GetConnectorAndTouchIt(long parId)
        {
            if (bIngnoreChangeForControlEvents)
            {
                return null;
            }

            // Get the Parameter
            // Important: This may return a Device-Parameter OR a Resource-Parameter!!!

            foreach (IConnector connector in editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false /* fromModel */ ).GetDeviceObject().Connectors)
            {
                if (connector.HostParameterSet.GetParameter(parId) != null)
                {
                    // The search runs on non-model connectors, but the returned connector is
                    // fetched again by its id with fromModel true.
                    return editor.ConnectorEditorFrame.GetConnector(connector.ConnectorId, true /* fromModel */ );
                }
            }

            return null;
        }

        public SortedLesTabPages.SortedLesTabPagesSetPosition SortedLesTabPagesSetPosition
        {
            // Places this tab in the general settings position among sorted tab pages.
            get { return SortedLesTabPages.SortedLesTabPagesSetPosition.GeneralSettings; }
        }

        #region Vom Windows Form-Designer generierter Code
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetProductCodeTACtrl));
            this.tbCurrentProductCode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lbResultingVersion = new System.Windows.Forms.Label();
            this.lbTaVersion = new System.Windows.Forms.Label();
            this.tbCurrentVersion = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tbDescription = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbTAVersion = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbTANumeber = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbManufacturer = new Lanrovel.PlcDesigner.Common.Gui.TextBoxElreViaStyle();
            this.tbTaName = new Lanrovel.PlcDesigner.Fast.Plugin.Editors.TextBoxValidFilePath();
            this.SuspendLayout();
            // 
            // tbCurrentProductCode
            // 
            resources.ApplyResources(this.tbCurrentProductCode, "tbCurrentProductCode");
            this.tbCurrentProductCode.Name = "tbCurrentProductCode";
            this.tbCurrentProductCode.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // lbResultingVersion
            // 
            resources.ApplyResources(this.lbResultingVersion, "lbResultingVersion");
            this.lbResultingVersion.Name = "lbResultingVersion";
            // 
            // lbTaVersion
            // 
            resources.ApplyResources(this.lbTaVersion, "lbTaVersion");
            this.lbTaVersion.Name = "lbTaVersion";
            // 
            // tbCurrentVersion
            // 
            resources.ApplyResources(this.tbCurrentVersion, "tbCurrentVersion");
            this.tbCurrentVersion.Name = "tbCurrentVersion";
            this.tbCurrentVersion.ReadOnly = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tbDescription
            // 
            resources.ApplyResources(this.tbDescription, "tbDescription");
            this.tbDescription.AfterCommaMax = 0;
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.OnEndEdit += new System.EventHandler(this.tbTextInput_OnEndEdit);
            // 
            // tbTAVersion
            // 
            resources.ApplyResources(this.tbTAVersion, "tbTAVersion");
            this.tbTAVersion.AfterCommaMax = 0;
            this.tbTAVersion.Multiline = false;
            this.tbTAVersion.Name = "tbTAVersion";
            this.tbTAVersion.OnEndEdit += new System.EventHandler(this.tbTAVersion_OnEndEdit);
            // 
            // tbTANumeber
            // 
            resources.ApplyResources(this.tbTANumeber, "tbTANumeber");
            this.tbTANumeber.AfterCommaMax = 0;
            this.tbTANumeber.Multiline = false;
            this.tbTANumeber.Name = "tbTANumeber";
            this.tbTANumeber.OnEndEdit += new System.EventHandler(this.tbTANumeber_OnEndEdit);
            // 
            // tbManufacturer
            // 
            resources.ApplyResources(this.tbManufacturer, "tbManufacturer");
            this.tbManufacturer.AfterCommaMax = 0;
            this.tbManufacturer.Multiline = false;
            this.tbManufacturer.Name = "tbManufacturer";
            this.tbManufacturer.OnEndEdit += new System.EventHandler(this.tbTextInput_OnEndEdit);
            // 
            // tbTaName
            // 
            resources.ApplyResources(this.tbTaName, "tbTaName");
            this.tbTaName.Name = "tbTaName";
            this.tbTaName.OnEndEdit += new System.EventHandler(this.tbTextInput_OnEndEdit);
            // 
            // SetProductCodeTACtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tbTaName);
            this.Controls.Add(this.tbManufacturer);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.lbResultingVersion);
            this.Controls.Add(this.lbTaVersion);
            this.Controls.Add(this.tbCurrentVersion);
            this.Controls.Add(this.tbTAVersion);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbCurrentProductCode);
            this.Controls.Add(this.tbTANumeber);
            this.Name = "SetProductCodeTACtrl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
