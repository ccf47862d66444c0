/*
 * Edits two host parameters of a connector, baud rate and slave address, through a combo box and a
 * text box, and keeps both in step with the device model in each direction. The owning editor
 * calls ConnectorEditorFrameAssigned once its frame exists; that fills the baud-rate list, loads
 * the current values and attaches the control and frame handlers. User edits go back through the
 * two change handlers, which write the parameter, while frame ParameterChanged events come in
 * through UpdateParameter. Both paths share the ignoreNewSelection flag, so values pushed into the
 * controls are not written straight back to the model.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Profibus
{
    public partial class PbTabPageConfiguration : System.Windows.Forms.UserControl, IEditorPage, PELTELOR.ElreVia.DeviceEditor.IEditorPageAppearance
    {
        /// <summary>
        /// Gives access to the editor frame and connector id; the page reads the frame only from
        /// ConnectorEditorFrameAssigned onward, never in the constructor.
        /// </summary>
        private IConnectorEditor editor;
        /// <summary>
        /// Ids looked up in the connector's HostParameterSet; UpdateParameter also uses them to
        /// decide which control an incoming parameter belongs to.
        /// </summary>
        private readonly long PARID_BAUDRATE = 101;
        private readonly long PARID_DP_ADDRESS = 100;
        /// <summary>
        /// True while UpdateParameter pushes model values into the controls, so the change handlers
        /// return early instead of writing the same value back to the parameter.
        /// </summary>
        private bool ignoreNewSelection;

        public PbTabPageConfiguration(IConnectorEditor editor, IConnector connector)
        {
            this.InitializeComponent();

            this.editor = editor;

            // Removes the frame ParameterChanged subscription when the window handle is destroyed;
            // removing a newly created delegate works because delegates compare equal by target
            // and method.
            this.HandleDestroyed += new EventHandler(this.TabPage_HandleDestroyed);
        }

        public void ConnectorEditorFrameAssigned()
        {
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            IParameter parameter = connector.HostParameterSet.GetParameter(PARID_BAUDRATE);
            if (parameter != null)
            {
                // The cast below needs both the IsEnumeration flag and the interface; a parameter
                // lacking either leaves the combo box empty and without a change handler.
                if (parameter.IsEnumeration)
                {
                    if (parameter is IEnumerationDataElement)
                    {
                        foreach (IEnumerationValue enumerationValue in ((IEnumerationDataElement)parameter).EnumerationValues)
                        {
                            this.cbBaudrate.Items.Add(enumerationValue.VisibleName);
                        }
                        // Loads the current value before the handler is attached, so the initial
                        // selection is not written back as a user edit.
                        this.UpdateParameter(parameter);
                        this.cbBaudrate.SelectedIndexChanged += new EventHandler(this.cbBaudrate_SelectedIndexChanged);
                    }
                }
            }

            parameter = connector.HostParameterSet.GetParameter(PARID_DP_ADDRESS);
            if (parameter != null)
            {
                // Without a range the text box gets an empty base type and "0" for both bounds;
                // with a range it gets the parameter's own type and limits.
                if (parameter.IsRangeType == false)
                {
                    this.tbSlaveAddress.Init("", "0", "0", parameter.Value);
                }
                else
                {
                    this.tbSlaveAddress.Init(parameter.BaseType, parameter.MinValue, parameter.MaxValue, parameter.Value);
                }
                this.UpdateParameter(parameter);
                this.tbSlaveAddress.OnEndEdit += new EventHandler(this.tbSlaveAddress_OnEndEdit);
            }

            // Subscribed last, after both controls are set up, so frame notifications only reach a
            // fully initialised page.
            editor.ConnectorEditorFrame.ParameterChanged += new ParameterChangedEventHandler(this.OnConnectorEditorFrame_ParameterChanged);            
        }

        private void UpdateParameter(IParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }
            // Set around the control updates because assigning cbBaudrate.Text can raise
            // SelectedIndexChanged, which would otherwise write the value back.
            ignoreNewSelection = true;

            if (parameter.Id == PARID_DP_ADDRESS)
            {                
                this.tbSlaveAddress.Text = parameter.Value;                
            }
            else if (parameter.Id == PARID_BAUDRATE)
            {
                // The stored raw value is mapped to its display name; if no entry matches, the
                // combo box keeps its previous text.
                string visibleName = this.GetEnumerationText(parameter, parameter.Value);
                if (visibleName != null)
                {
                    this.cbBaudrate.Text = visibleName;
                }
            }             

            ignoreNewSelection = false;
        }

        private IConnector GetSliceConnector()
        {
            return editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
        }

        /// <summary>
        /// Maps a display name to the raw parameter value by exact, case-sensitive match; null
        /// means no matching entry or not an enumeration, and the caller then leaves the parameter
        /// unchanged.
        /// </summary>
        private string GetEnumerationValue(IParameter parameter, string enumVisibleName)
        {
            if (parameter == null)
            {
                return null;
            }

            if ((parameter is IEnumerationDataElement) && parameter.IsEnumeration)
            {
                IEnumerationDataElement enumDataProp = (IEnumerationDataElement)parameter;
                foreach (IEnumerationValue enumValue in enumDataProp.EnumerationValues)
                {
                    if (enumValue.VisibleName.Equals(enumVisibleName))
                    {
                        return enumDataProp.GetValueForEnumeration(enumValue);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Inverse of GetEnumerationValue: returns the display name of the first entry whose raw
        /// value compares equal to enumValue, or null.
        /// </summary>
        public string GetEnumerationText(IParameter parameter, string enumValue)
        {
            if (parameter == null)
            {
                return null;
            }

            if ((parameter is IEnumerationDataElement) && parameter.IsEnumeration)
            {
              IEnumerationDataElement enumDataProp = (IEnumerationDataElement)parameter;
              foreach (IEnumerationValue enumV in enumDataProp.EnumerationValues)
              {
                if (enumValue.CompareTo(enumDataProp.GetValueForEnumeration(enumV)) == 0)
                {
                  return enumV.VisibleName;
                }
              }
            }
            return null;
        }

        private void cbBaudrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ignoreNewSelection) return;

            IParameter parameter = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(PARID_BAUDRATE);  
            if (parameter != null)
            {
                // The combo box shows display names, so its text is turned back into the raw value
                // before being stored.
                string value = GetEnumerationValue(parameter, this.cbBaudrate.Text);
                if (value != null)
                {
                    parameter.Value = value;
                }
            }
        }

        private void tbSlaveAddress_OnEndEdit(object sender, EventArgs e)
        {
            if (ignoreNewSelection) return;

            IParameter parameter = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(PARID_DP_ADDRESS);
            if (parameter != null)
            {                
                // The parameter receives whatever string the control holds when editing ends.
                parameter.Value = this.tbSlaveAddress.Text;
            }
        }

        private void TabPage_HandleDestroyed(object sender, EventArgs e)
        {
            editor.ConnectorEditorFrame.ParameterChanged -= new ParameterChangedEventHandler(this.OnConnectorEditorFrame_ParameterChanged);
        }

        private void OnConnectorEditorFrame_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // The frame reports changes for every connector; only this page's connector is
            // handled, and UpdateParameter ignores ids other than the two used here.
            if (e.ConnectorId == editor.ConnectorId)
            {
                this.UpdateParameter(e.Parameter);
            }
        }
        
        #region IEditorPage Members

        public Control Control
        {
            get
            {
                return (this);
            }
        }

        public System.Drawing.Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string PageName
        {
            get
            {
                return (Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.TabPageNameProfiBus);
            }
        }

        #endregion


        #region IEditorPageAppearance Members

        /// <summary>
        /// Fixed identifier for this page, unlike PageName, which is read from resources.
        /// </summary>
        public string PageIdentifier
        {
          get
          {
            return "LanrovelPBSlaveConfigPage";
          }
        }

        #endregion

    }
}
