namespace Lanrovel.ParameterDialogs.Devicei900.Common
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
    using Lanrovel.Gui.ParameterList;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Control to support switching control context dependent.
    /// </summary>
    public class BitmapSwitch : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        private ParameterMonitorComponent _parameterMonitor;
        /// <summary>
        /// Feeds the controls inside a shown panel, so it is restarted each time a different panel
        /// is shown.
        /// </summary>
        private ParameterMonitorComponent _internalParameterMonitor;
        private Dictionary<string, Panel> _allCreatedPanels = new Dictionary<string, Panel>();
        private Associations _associatedPanels;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent1;
        private Bitmap _pic;

        public BitmapSwitch()
        {
            InitializeComponent();
            _associatedPanels = new Associations();
            _associatedPanels.AssociationsToBeUsed = new List<Association>();
            _internalParameterMonitor = new ParameterMonitorComponent();                                                
        }

        /// <summary>
        /// Gets or sets ParameterMonitor.
        /// </summary>
        public ParameterMonitorComponent ParameterMonitor
        {
            get { return _parameterMonitor; }
            set
            {
                _parameterMonitor = value;
                // The value is passed as IParameterMonitor, so a new monitor takes effect for
                // value updates straight away.
                this.parameterValueComponent1.ParameterMonitor = (IParameterMonitor)value;
            }
        }

        /// <summary>
        /// Gets or sets ParameterId.
        /// </summary>
        public string ParameterId
        {
            get
            {
                return this.parameterValueComponent1.ParameterId;
            }
            set
            {
                this.parameterValueComponent1.ParameterId = value;
                // Sets the monitor again after the id changes, so that ParameterMonitor and
                // ParameterId can be set in either order.
                this.parameterValueComponent1.ParameterMonitor = (IParameterMonitor)_parameterMonitor;
            }
        }

        /// <summary>
        /// Gets the associations List
        /// </summary>
        public Associations AssociatedPanels
        {
            get { return this._associatedPanels; }
        }

        /// <summary>
        /// Set the association using the source, type of association, Association to be used and the association kind
        /// </summary>
        /// <param name="source">bitmap or panel name.</param>
        /// <param name="typeOfAssociation">Type of Association</param>
        /// <param name="value">association parameter.</param>
        /// <param name="kind">Association Kind</param>
        public void SetAssociation(string source, AssociationType typeOfAssociation, object value, AssociationKind kind)
        {
            // Associations are checked in the order they were added, and the first match wins. An
            // entry with a null value is the fallback, and when there are several, the last one
            // added is used.
            Association assoc;
            assoc = new Association();
            assoc.Source = source;
            assoc.TypeOfAssociation = typeOfAssociation;
            assoc.AssociationToBeUsed = value;
            assoc.Kind = kind;            
            this._associatedPanels.AssociationsToBeUsed.Add(assoc);
        }

        /// <summary>
        /// Sets the bitmap associations with double values
        /// </summary>
        /// <param name="source">bitmap source</param>
        /// <param name="value">double value corresponding to the bitmap from the parameter.</param>.
        public void SetBitmapAssociation(string source, double value)
        {
            // The overload picks the kind: double and int values must match exactly, while a
            // ushort is a bitmask that matches if any bit is shared.
            this.SetAssociation(source, AssociationType.EBitmap, value, AssociationKind.EFixedValue);
        }

        /// <summary>
        /// Sets the bitmap associations with Unsigned Short values
        /// </summary>
        /// <param name="source">bitmap source</param>
        /// <param name="value">ushort bitmask corresponding to the bitmap from the parameter.</param>.    
        public void SetBitmapAssociation(string source, ushort value)
        {
            this.SetAssociation(source, AssociationType.EBitmap, value, AssociationKind.EBitmask);
        }

        /// <summary>
        /// Sets the bitmap associations with int values
        /// </summary>
        /// <param name="source">bitmap source</param>
        /// <param name="value">int value corresponding to the bitmap from the parameter.</param>
        public void SetBitmapAssociation(string source, int value)
        {
            this.SetAssociation(source, AssociationType.EBitmap, value, AssociationKind.EFixedValue);
        }

        /// <summary>
        /// Sets the panel associations with double values
        /// </summary>
        /// <param name="source">panel source</param>
        /// <param name="value">double value corresponding to the panel from the parameter.</param>
        public void SetPanelAssociation(string source, double value)
        {
            this.SetAssociation(source, AssociationType.EPanel, value, AssociationKind.EFixedValue);
        }

        /// <summary>
        /// Sets the panel associations with Unsigned Short values
        /// </summary>
        /// <param name="source">panel source</param> 
        /// <param name="value">ushort bitmask corresponding to the panel from the parameter.</param>.      
        public void SetPanelAssociation(string source, ushort value)
        {
            this.SetAssociation(source, AssociationType.EPanel, value, AssociationKind.EBitmask);
        }

        /// <summary>
        /// Sets the panel associations with int values
        /// </summary>
        /// <param name="source">panel source</param> 
        /// <param name="value">int value corresponding to the panel from the parameter.</param>
        public void SetPanelAssociation(string source, int value)
        {
            this.SetAssociation(source, AssociationType.EPanel, value, AssociationKind.EFixedValue);
        }

        /// <summary>
        /// Gets or sets the displayed picture.
        /// </summary>
        public Bitmap CurrentPictureBox
        {
            get
            {
                return _pic;
            }

            set
            {
                _pic = value;
                // A null bitmap removes every child, including a shown panel.
                if (_pic == null)
                {
                    this.Controls.Clear();
                    return;
                }
                // An existing picture box is reused. If the first child is a panel, it is replaced
                // by a new picture box.
                if (this.Controls.Count > 0)
                {
                    PictureBox pbox = this.Controls[0] as PictureBox;
                    if (pbox != null)
                    {
                        pbox.Image = _pic;
                        return;
                    }
                }
                this.Controls.Clear();
                PictureBox newPictureBox = new PictureBox();
                newPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                newPictureBox.Image = _pic;
                // The picture takes the control's size at creation and does not follow later
                // resizes.
                newPictureBox.Size = Size;
                newPictureBox.Location = new Point(0, 0);
                this.Controls.Add(newPictureBox);
            }
        }

        /// <summary>
        /// Set Picture by resource name
        /// </summary>
        /// <param name="resourceName">name of Bitmap in Resources</param>
        /// <returns>bool if successfully</returns>
        public bool SetBitmapResource(string resourceName)
        {
            Bitmap bmp = Resource.ResourceManager.GetObject(resourceName) as Bitmap;
            CurrentPictureBox = bmp;
            return (bmp != null);
        }

        /// <summary>
        /// Gets or sets CurrentPanel.
        /// </summary>
        public Panel CurrentPanel
        {
            get
            {
                // Only the first child is checked, so this is null while a bitmap is shown.
                if (this.Controls.Count > 0)
                {
                    return this.Controls[0] as Panel;
                }
                return null;
            }
            set
            {
                this.Controls.Clear();
                if (value != null)
                {
                    // The monitor is wired before the panel is added, so its controls already have
                    // a source when they appear.
                    this.SetParameterMonitor(value);
                    this.Controls.Add(value);
                }
            }
        }

        /// <summary>
        /// set panel by formular name and panelname
        /// buffered internally
        /// </summary>
        /// <param name="formAndPanelName">string form as FullTypeName/PanelName</param>
        /// <returns>bool</returns>
        public bool SetPanel(string formAndPanelName)
        {
            // A blank name clears the panel and then carries on. It will not be split into two
            // parts, so the call returns false unless that name was cached earlier. A null name
            // returns false at once.
            if (formAndPanelName == null || formAndPanelName.Trim().Length == 0)
            {
                this.CurrentPanel = null;
                if (formAndPanelName == null)
                    return false;
            }
            Panel panel;
            // Panels are cached by their full name, so the form is created only once and the same
            // panel instance is shown again later.
            if (_allCreatedPanels.ContainsKey(formAndPanelName))
            {
                panel = _allCreatedPanels[formAndPanelName];
                if (CurrentPanel != panel)
                {
                    CurrentPanel = panel;
                    ApplyCurrentWriteProtection();
                }
            }
            else
            {
                string[] values = formAndPanelName.Split('/');
                if (values.Length != 2)
                    return false;
                // The type must be one Type.GetType can find from this name, such as an
                // assembly-qualified name. Otherwise the call returns false.
                Type type = Type.GetType(values[0]);
                if (null == type)
                    return false;

                // Creates the form with its parameterless constructor only to take one panel from
                // it. The form itself is never shown.
                Form resultForm = type.InvokeMember(string.Empty, BindingFlags.CreateInstance, null, null, null) as Form;
                if (resultForm != null)
                {
                    foreach (Control control in resultForm.Controls)
                    {
                        // Only the form's top-level controls are searched by name, so a nested
                        // panel is not found.
                        if (control.Name == values[1])
                        {
                            // A control that matches by name but is not a Panel becomes null here
                            // and then fails on the next line.
                            panel = control as Panel;
                            CurrentPanel = panel;
                            panel.Location = new Point(0, 0);
                            panel.Size = this.Size;
                            _allCreatedPanels.Add(formAndPanelName, panel);
                            ApplyCurrentWriteProtection();
                            return true;
                        }
                    }                                        
                }                
                return false;
            }
            return true;
        }

        void ApplyCurrentWriteProtection()
        {
            // Every state other than Unprotected, including any future state, makes the children
            // read only.
            bool isReadOnly = GetContainerWriteProtectionState() != WriteProtectionState.Unprotected;
            ApplyWriteProtectionToChildren(this, isReadOnly);
        }

        WriteProtectionState GetContainerWriteProtectionState()
        {
            IDevice device = this.ParameterMonitor?.Device;
            if (null == device)
            {
                // With no monitor or device, there is nothing to protect against.
                return WriteProtectionState.Unprotected;
            }
            return SystemManager.GetService<IWriteAccessProtectionManager>().GetWriteAccessProtectionState(device);
        }


        /// <summary>
        /// Walks the whole control tree, because protected controls can sit inside nested
        /// containers.
        /// </summary>
        void ApplyWriteProtectionToChildren(Control parent, bool isReadOnly)
        {
            foreach (Control control in parent.Controls)
            {
                ParameterControl cont = control as ParameterControl;
                if (cont != null)
                {
                    cont.SetWriteProtection(isReadOnly);
                }

                InvertBitControl inverterControl = control as InvertBitControl;
                if (inverterControl != null)
                {
                    inverterControl.SetWriteProtection(isReadOnly);
                }

                BitCheckboxControl bitControl = control as BitCheckboxControl;
                if (bitControl != null)
                {
                    bitControl.SetWriteProtection(isReadOnly);
                }

                CheckboxParameterControl checkBoxControl = control as CheckboxParameterControl;
                if (checkBoxControl != null)
                {
                    checkBoxControl.SetWriteProtection(isReadOnly);
                }

                ApplyWriteProtectionToChildren(control, isReadOnly);
            }
        }

        /// <summary>
        /// Sets the parameter monitor on the panel and its sub-panels
        /// </summary>
        /// <param name="panel">The panel.</param>
        void SetParameterMonitor(Panel panel)
        {
            _internalParameterMonitor.Stop();

            SetParameterMonitorIntoPanel(panel);

            // Requires ParameterMonitor to be set before any panel is shown, or this line throws.
            _internalParameterMonitor.Initialize(ParameterMonitor.Device);
            _internalParameterMonitor.Start();
        }

        /// <summary>
        /// Recursively find all supported controls and set the ParameterMonitor property.
        /// </summary>
        /// <param name="panel">Panel to examine.</param>
        void SetParameterMonitorIntoPanel(Panel panel)
        {
            foreach (Control visitedControl in panel.Controls)
            {
                IParameterMonitorClient client = visitedControl as IParameterMonitorClient;
                if (client != null)
                {
                    client.ParameterMonitor = _internalParameterMonitor as IParameterMonitor;
                }

                // has to be a panel pointer or even a BitmapSwitch
                Panel subPanel = visitedControl as Panel;
                if (subPanel != null)
                {
                    this.SetParameterMonitorIntoPanel(subPanel);
                }

                // has to be a panel pointer or even a BitmapSwitch
                BitmapSwitch innerBitmapSwitch = visitedControl as BitmapSwitch;
                if (innerBitmapSwitch != null)
                {                    
                    // A nested switch gets the internal monitor as its own source, so its
                    // switching follows the same device.
                    innerBitmapSwitch.ParameterMonitor = _internalParameterMonitor;                 
                }                    
            }
        }
        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                // Only stopped when components is not null, which InitializeComponent always makes
                // true.
                _internalParameterMonitor.Stop();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitmapSwitch));
            this.parameterValueComponent1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.SuspendLayout();
            // 
            // parameterValueComponent1
            // 
            this.parameterValueComponent1.ParameterId = "";
            this.parameterValueComponent1.ParameterMonitor = null;
            this.parameterValueComponent1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent1_ParameterResultNotified);
            // 
            // BitmapSwitch
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "BitmapSwitch";
            this.ResumeLayout(false);

        }

        #endregion

        void parameterValueComponent1_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // Runs on every value notification and shows the first matching association, or the
            // fallback when none match. With no match and no fallback, the display is left as it
            // is.
            if (_associatedPanels.AssociationsToBeUsed != null)
            {
                string defaultString = null;
                AssociationType defaultType = AssociationType.ENone;
                bool notSet = true;
                for (short counter = 0; counter < _associatedPanels.AssociationsToBeUsed.Count; counter++)
                {
                    if (_associatedPanels.AssociationsToBeUsed[counter].AssociationToBeUsed == null)
                    {
                        defaultString = _associatedPanels.AssociationsToBeUsed[counter].Source;
                        defaultType = _associatedPanels.AssociationsToBeUsed[counter].TypeOfAssociation;
                    }
                    else
                    {
                        if (_associatedPanels.AssociationsToBeUsed[counter].Kind == AssociationKind.EFixedValue)
                        {
                            if (e.ParameterResult.ParameterValue.Value.Equals(_associatedPanels.AssociationsToBeUsed[counter].AssociationToBeUsed))
                            {
                                if (_associatedPanels.AssociationsToBeUsed[counter].TypeOfAssociation == AssociationType.EBitmap)
                                {
                                    this.SetBitmapResource(_associatedPanels.AssociationsToBeUsed[counter].Source);
                                }
                                if (_associatedPanels.AssociationsToBeUsed[counter].TypeOfAssociation == AssociationType.EPanel)
                                {
                                    this.SetPanel(_associatedPanels.AssociationsToBeUsed[counter].Source);
                                }
                                notSet = false;
                                break;
                            }
                        }
                        if (_associatedPanels.AssociationsToBeUsed[counter].Kind == AssociationKind.EBitmask)
                        {
                            // Bitmask test: value 0x0006 with mask 0x0004 matches, while mask
                            // 0x0001 does not. A value of 0 never matches.
                            if ((Convert.ToUInt32(e.ParameterResult.ParameterValue.Value) & Convert.ToUInt32(_associatedPanels.AssociationsToBeUsed[counter].AssociationToBeUsed)) != 0)
                            {
                                if (_associatedPanels.AssociationsToBeUsed[counter].TypeOfAssociation == AssociationType.EBitmap)
                                {
                                    this.SetBitmapResource(_associatedPanels.AssociationsToBeUsed[counter].Source);
                                }
                                if (_associatedPanels.AssociationsToBeUsed[counter].TypeOfAssociation == AssociationType.EPanel)
                                {
                                    this.SetPanel(_associatedPanels.AssociationsToBeUsed[counter].Source);
                                }
                                notSet = false;
                                break;
                            }
                        }
                    }
                }
                if (notSet == true)
                {
                    if (defaultType == AssociationType.EBitmap)
                        this.SetBitmapResource(defaultString);
                    if (defaultType == AssociationType.EPanel)
                        this.SetPanel(defaultString);
                }
            }
        }
    }

    /// <summary>
    /// A value type, so copies taken from the list are independent of the list entries.
    /// </summary>
    public struct Association
    {
        public AssociationType TypeOfAssociation { get; set; }
        public string Source { get; set; }
        public AssociationKind Kind { get; set; }
        public object AssociationToBeUsed { get; set; }
    } 

    public class Associations
    {
        public List<Association> AssociationsToBeUsed { get; set; }
    }

}
