/*
 * Shows one connector's encoder parameters in WinForms controls and writes each user edit straight
 * back to that connector's parameter set. ConnectorEditorFrameAssigned fills the controls and
 * stores each parameter id in the control's Tag while bIngnoreChangeForControlEvents is set, so
 * the change events raised by that filling write nothing back. Each handler then reads the stored
 * value through GetConnector(..., false), returns if nothing changed, and writes only through a
 * connector fetched again with GetConnector(..., true). The four scaling text boxes are combined
 * by CalculateFraction into a reduced ratio that becomes parameters 1052 (numerator, negated when
 * the direction is inverted) and 1051 (denominator), and the invert checkbox flips the sign of
 * 1052.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditor;
    using Lanrovel.PlcDesigner.Common.Gui;
    using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties;

    public partial class FreeEncoderEditor : UserControl, IEditorPage, IMyEditorPage, IEditorPageAppearance2, IEditorPageAppearance
    {
        /// <summary>
        /// Supplies ConnectorEditorFrame and ConnectorId, from which every handler fetches the
        /// connector again instead of using the cached field below.
        /// </summary>
        private IConnectorEditor editor = null;
        /// <summary>
        /// Set in ConnectorEditorFrameAssigned and used only by the setup code and
        /// SetTextBoxWithContent.
        /// </summary>
        private IConnector connector = null;
        /// <summary>
        /// True only while setup writes values into the controls; the handlers that write
        /// parameters return at once while it is set. OnValidateInput_ScalingTextBox and the modulo
        /// group visibility do not check it.
        /// </summary>
        private bool bIngnoreChangeForControlEvents = false;

        /// <summary>
        /// Only keeps the editor; no parameter is read until ConnectorEditorFrameAssigned runs.
        /// </summary>
        public FreeEncoderEditor(IConnectorEditor editor)
        {
            InitializeComponent();

            this.editor = editor;
        }

        #region IEditorPage Members

        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Resources.TabNameEncoder; }
        }

        public void ConnectorEditorFrameAssigned()
        {
            if (editor.ConnectorEditorFrame == null) { return; }

            // PBL-51: when a connector editor is assigned then prevent interpretation of value change
            //         events on textbox and control.
            bIngnoreChangeForControlEvents = true;

            // Cached here because SetTextBoxWithContent and the setup steps below read from it.
            connector = (IConnector)editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            #region setup controls with values

            // Scaling
            SetTextBoxWithContent(tbIncremets, 5000L);
            // Each call stores the parameter id in the box's Tag as a boxed long, but only when
            // the parameter exists and has a value. OnEndEdit_ScalingTextBox unboxes it with
            // (long), so it must stay a long.
            SetTextBoxWithContent(tbEncoderTurnsInc, 5001L);
            SetTextBoxWithContent(tbEncoderTurnsAppl, 5002L);
            SetTextBoxWithContent(tbUnitsInApplication, 5005L);

            // Must run after the four text boxes have their Tags, since CalculateFraction looks
            // the parameters up by those ids. Passing null uses only the stored values.
            Fraction fraction = CalculateFraction(null, null);
            if (fraction == null)
            {
                tbIncremets.SetExternalErrorProvider(Properties.Resources.ValueToGreatFor16_32BitFraction);
            }

            // Modulo or Finite
            IParameter par = connector.HostParameterSet.GetParameter(1060L);
            // A parsed 0 selects modulo and any other number selects finite; an unparsable value
            // leaves both buttons unchecked. Setting Checked already raises OnClickModuloOrFinite,
            // which updates the modulo group's visibility despite the flag.
            if ((par != null) && (par.Value != null))
            {
                short value = 0;
                if(short.TryParse(par.Value, out value))
                {
                    if (value == 0)
                    {
                        rbModulo.Checked = true;
                    }
                    else
                    {
                        rbFinite.Checked = true;
                    }
                }

                // Both radio buttons share id 1060 as a boxed int, read back with Convert.ToInt32.
                rbModulo.Tag = 1060;
                rbFinite.Tag = rbModulo.Tag;
            }

            // Modulo value
            par = connector.HostParameterSet.GetParameter(1061L);
            if ((par != null) && (par.Value != null))
            {
                string minValue = "";
                string maxValue = "";
                // Unlike SetTextBoxWithContent, the modulo box always gets the base type's default
                // limits, even for a range-type parameter.
                Common.GetDefaultMaxValuesOfBaseType(par.BaseType, out minValue, out maxValue);
                tbModuloValue.Init(par.BaseType, minValue, maxValue, par.Value);
                tbModuloValue.Text = par.Value;
                tbModuloValue.Tag = 1061;
            }

            // filter velocity cycles
            par = connector.HostParameterSet.GetParameter(1073741824L);
            if ((par != null) && (par.Value != null))
            {
                // Adds one item for each integer from MinValue to MaxValue inclusive, e.g. 1 and 8
                // give the eight items "1" to "8". A bound that fails to parse counts as 0.
                if (par.IsRangeType)
                {
                    int minValue = 0;
                    int.TryParse(par.MinValue, out minValue);
                    int maxValue = 0;
                    int.TryParse(par.MaxValue, out maxValue);
                    for (int i = minValue; i <= maxValue; i++)
                    {
                        cbFilterVelocityCycles.Items.Add(i.ToString());
                    }
                }

                // With DropDownList style, setting Text selects the matching item; the
                // SelectedIndexChanged this may raise is ignored because of the flag.
                cbFilterVelocityCycles.Text = par.Value;
                cbFilterVelocityCycles.Tag = 1073741824;
            }

            // Reverse Signal Invalid
            par = connector.HostParameterSet.GetParameter(5006L);
            if ((par != null) && (par.Value != null))
            {
                // "TRUE", "true" and "1" all count as inverted; any other value leaves the box
                // unchecked.
                if ((par.Value == "TRUE") || (par.Value == "true") || (par.Value == "1"))
                {
                    cbInvertDirection.Checked = true;
                }

                cbInvertDirection.Tag = 5006;
            }
            #endregion

            // PBL-51: now again interprete value change events (after values from parameter list have been set to the controls)
            bIngnoreChangeForControlEvents = false;

            // Attached again on each call; the handler is empty.
            this.VisibleChanged += new EventHandler(IoSliceParameterEditor_VisibleChanged);
        }

        public void ConnectorEditorFrameReleased()
        {
        }

        public void Reload()
        {
        }

        /// <summary>
        /// Does nothing because every edit has already been written to its parameter by the
        /// handlers below.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        #endregion

        #region IMyEditorPage Members
        
        public string PageIdentifier
        {
            get { return "Lanrovel_L_SMC_FreeEncoder_Editor"; }
        }

        #endregion

        #region IEditorPageAppearance Members

        public bool HasOnlineMode
        {
            get { return false; }
        }

        #endregion
        
        #region controls events

        private void IoSliceParameterEditor_VisibleChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns without setting Tag or text when the parameter or its value is missing. A
        /// range-type parameter bounds the box by its own MinValue and MaxValue; otherwise the base
        /// type's default limits are used.
        /// </summary>
        private void SetTextBoxWithContent(TextBoxElreViaStyle textBox, long parameterID)
        {
            IParameter par = connector.HostParameterSet.GetParameter(parameterID);
            if ((par == null) || (par.Value == null))
            {
                return;
            }

            textBox.Tag = parameterID;
            if (par.IsRangeType)
            {
                textBox.Init(par.BaseType, par.MinValue, par.MaxValue, par.Value);
            }
            else
            {
                string minValue = "";
                string maxValue = "";
                Common.GetDefaultMaxValuesOfBaseType(par.BaseType, out minValue, out maxValue);
                textBox.Init(par.BaseType, minValue, maxValue, par.Value);
            }
            textBox.Text = par.Value;
        }

        /// <summary>
        /// Writes the combo text to the parameter whose id is in the combo's Tag, but only when it
        /// differs from the stored value.
        /// </summary>
        private void cbBitWidth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // PBL-51: when internal control method then return
            if (bIngnoreChangeForControlEvents == true) { return; }

            IParameter par = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.GetParameter(Convert.ToInt32(cbFilterVelocityCycles.Tag));
            if (par == null)
            {
                return;
            }

            if (cbFilterVelocityCycles.Text == par.Value)
            {
                return;
            }

            par = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(Convert.ToInt32(cbFilterVelocityCycles.Tag));
            par.Value = cbFilterVelocityCycles.Text;
        }

        /// <summary>
        /// Keeps the sign of 1052 in step with the invert flag: it takes the absolute value of 1052
        /// and negates it when the box is checked. Example: 1052 = "-12" and the box is unchecked,
        /// so "FALSE" and "12" are written; checking it again writes "TRUE" and "-12". Nothing is
        /// written if 1052 is missing or is not a short.
        /// </summary>
        private void cbInvertDirection_CheckedChanged(object sender, EventArgs e)
        {
            // PBL-51: when internal control method then return
            if (bIngnoreChangeForControlEvents == true) { return; }
            
            IConnector connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            IParameter par = connect.HostParameterSet.GetParameter(Convert.ToInt32(cbInvertDirection.Tag));
            if (par == null)
            {
                return;
            }

            IParameter parScaleFactor = connect.HostParameterSet.GetParameter(1052L);
            if ((parScaleFactor == null) || (parScaleFactor.Value == null))
            {
                return;
            }

            short scaleFactor = 1;
            if (short.TryParse(parScaleFactor.Value, out scaleFactor) == false)
            {
                return;
            }

            if (scaleFactor < 0)
            {
                scaleFactor *= -1;
            }

            // This shortcut compares only the exact strings "TRUE" and "FALSE", so a stored "1" or
            // "true" falls through and is rewritten as "TRUE" or "FALSE".
            if (((par.Value == "TRUE") && (cbInvertDirection.Checked == true)) ||
                ((par.Value == "FALSE") && (cbInvertDirection.Checked == false)))
            {
                return;
            }

            connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            par = connect.HostParameterSet.GetParameter(Convert.ToInt32(cbInvertDirection.Tag));
            if (cbInvertDirection.Checked == true)
            {
                par.Value = "TRUE";
                scaleFactor *= -1;
            }
            else
            {
                par.Value = "FALSE";
            }

            connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            parScaleFactor = connect.HostParameterSet.GetParameter(1052L);
            parScaleFactor.Value = scaleFactor.ToString();
        }

        /// <summary>
        /// Visibility is set before the flag check so the modulo settings follow the selection
        /// during setup too.
        /// </summary>
        private void OnClickModuloOrFinite(object sender, EventArgs e)
        {
            gbModuloSettings.Visible = rbModulo.Checked;

            // PBL-51: when internal control method then return
            if (bIngnoreChangeForControlEvents == true) { return; }

            IParameter par = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false).HostParameterSet.GetParameter(Convert.ToInt32(rbFinite.Tag));
            if (par == null)
            {
                return;
            }

            short value = 0;
            short.TryParse(par.Value, out value);

            // Skips only when finite is already stored; every other case writes "1" for finite or
            // "0" for modulo.
            if ((value == 1) && (rbFinite.Checked == true))
            {
                return;
            }

            par = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(Convert.ToInt32(rbFinite.Tag));
            if (par == null)
            {
                return;
            }

            if (rbFinite.Checked == true)
            {
                par.Value = "1";
            }
            else
            {
                par.Value = "0";
            }
        }

        /// <summary>
        /// Runs on each key press with the not yet confirmed value, so the fraction limit is
        /// checked before the edit is accepted. The error always shows on tbIncremets, whichever
        /// box is being edited.
        /// </summary>
        private void OnValidateInput_ScalingTextBox(object sender, TextBoxElreViaStyle.EventArgsValidateInput e)
        {
            // Important: this is called everytime the user pressed a key!
            if (e.IsValid)
            {
                TextBoxElreViaStyle tb = sender as TextBoxElreViaStyle;
                Fraction fraction = CalculateFraction(tb, e.NewValue);
                if (fraction == null)
                {
                    tbIncremets.SetExternalErrorProvider(Properties.Resources.ValueToGreatFor16_32BitFraction);
                }
                else
                {
                    tbIncremets.ClearExternalErrorProvider();
                }
            }
        }

        /// <summary>
        /// Writes nothing if the text equals the stored value. Example: increments 4096, encoder
        /// turns 1 and 1, units 360 give 360/4096, reduced by 8 to 45/512, so 1052 becomes "45"
        /// ("-45" when inverted) and 1051 becomes "512".
        /// </summary>
        private void OnEndEdit_ScalingTextBox(object sender, EventArgs e)
        {
            // PBL-51: when internal control method then return
            if (bIngnoreChangeForControlEvents == true) { return; }

            TextBoxElreViaStyle tb = sender as TextBoxElreViaStyle;
            if (tb == null)
            {
                return;
            }

            IConnector connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            IParameter par = connect.HostParameterSet.GetParameter((long)tb.Tag);
            if (par.Value == tb.Text)
            {
                return;
            }

            Fraction fraction = CalculateFraction(tb, tb.Text);

            if (fraction != null)
            {
                par = connect.HostParameterSet.GetParameter(Convert.ToInt32(cbInvertDirection.Tag));
                // Cannot overflow, because CalculateFraction returns null whenever the numerator
                // exceeds Int16.MaxValue.
                Int16 scaleFactor = Convert.ToInt16(fraction.Numerator);
                if ((par != null) && (par.Value != null))
                {
                    if ((par.Value == "TRUE") || (par.Value == "true") || (par.Value == "1"))
                    {
                        scaleFactor *= -1;
                    }
                }

                connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
                par = connect.HostParameterSet.GetParameter(1052L);
                if (par != null)                
                {
                    par.Value = scaleFactor.ToString();
                }

                par = connect.HostParameterSet.GetParameter(1051L);
                if (par != null)
                {
                    par.Value = fraction.Denorminator.ToString();
                }
            }

            // The edited value itself is written even when the fraction is null, in which case
            // 1051 and 1052 keep their old values.
            connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true);
            par = connect.HostParameterSet.GetParameter((long)tb.Tag);
            if (par == null)
            {
                return;
            }

            par.Value = tb.Text;
        }

        /// <summary>
        /// Builds (encoder turns inc × units in application) / (increments × encoder turns appl)
        /// from the stored values and reduces it. A missing value or one that fails to parse counts
        /// as 0, and any exception gives null.
        /// </summary>
        private Fraction CalculateFraction(TextBoxElreViaStyle tb, string newValue)
        {
            UInt64 encoderTurnsInc = 0;
            UInt64 unitsInApplication =0;
            UInt64 incremets = 0;
            UInt64 encoderTurnsAppl = 0;

            IConnector connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            try
            {
                UInt64.TryParse(connect.HostParameterSet.GetParameter(Convert.ToInt32(tbEncoderTurnsInc.Tag)).Value, out encoderTurnsInc);
                UInt64.TryParse(connect.HostParameterSet.GetParameter(Convert.ToInt32(tbUnitsInApplication.Tag)).Value, out unitsInApplication);
                UInt64.TryParse(connect.HostParameterSet.GetParameter(Convert.ToInt32(tbIncremets.Tag)).Value, out incremets);
                UInt64.TryParse(connect.HostParameterSet.GetParameter(Convert.ToInt32(tbEncoderTurnsAppl.Tag)).Value, out encoderTurnsAppl);

                // Overwrite changed (yet wating for confirmation) value. This is important since we have to validate changes BEFORE!
                if (tb != null)
                {
                    // Compares the boxed Tags by reference; this matches because tb is one of
                    // these four boxes and so carries the same Tag object.
                    if (tb.Tag == tbEncoderTurnsInc.Tag)
                    {
                        UInt64.TryParse(newValue, out encoderTurnsInc);
                    }
                    else if (tb.Tag == tbUnitsInApplication.Tag)
                    {
                        UInt64.TryParse(newValue, out unitsInApplication);
                    }
                    else if (tb.Tag == tbIncremets.Tag)
                    {
                        UInt64.TryParse(newValue, out incremets);
                    }
                    else if (tb.Tag == tbEncoderTurnsAppl.Tag)
                    {
                        UInt64.TryParse(newValue, out encoderTurnsAppl);
                    }
                }

                Fraction fraction = new Fraction(encoderTurnsInc * unitsInApplication, incremets * encoderTurnsAppl);
                fraction.Cancel();

                // Null means the reduced ratio does not fit a 16-bit signed numerator and a 32-bit
                // unsigned denominator. A zero denominator skips the reduction in Cancel, so only
                // the numerator limit applies then.
                if ((fraction.Numerator > Convert.ToUInt64(Int16.MaxValue)) ||
                    (fraction.Denorminator > Convert.ToUInt64(UInt32.MaxValue)))
                {
                    return null;
                }
                return fraction;
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Writes the modulo text to the parameter in the box's Tag, but only when it differs from
        /// the stored value.
        /// </summary>
        private void OnEndEditModuloValue(object sender, EventArgs e)
        {
            // PBL-51: when internal control method then return
            if (bIngnoreChangeForControlEvents == true) { return; }

            TextBoxElreViaStyle tb = sender as TextBoxElreViaStyle;
            if (tb == null)
            {
                return;
            }

            IConnector connect = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
            IParameter par = connect.HostParameterSet.GetParameter(Convert.ToInt32(tb.Tag));

            if (par.Value == tb.Text)
            {
                return;
            }

            par = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, true).HostParameterSet.GetParameter(Convert.ToInt32(tb.Tag));
            par.Value = tb.Text;
        }

        #endregion
    }
}
