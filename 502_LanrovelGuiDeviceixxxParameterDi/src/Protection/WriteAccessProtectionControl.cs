/*
 * Presents a device's write-access protection as four radio buttons and writes the matching pair
 * of signed 16-bit pin values to indices 0x203D and 0x203E, subindex 0. Values read from those two
 * indices arrive through two parameter value components and are stored in pin1 and pin2.
 * CalculateActuallyProtectionState then checks the button that matches which pins are non-zero.
 * When the user checks a button, radioButton_CheckedChanged asks for the needed pins in a dialog
 * and writes both indices: directly over the connection when one exists, otherwise through the
 * parameter manager. ignoreEvent, lastCheckedRadiobutton and lastSelection are shared by these
 * paths, so programmatic checks cause no write and a cancelled or failed write brings back the
 * earlier button. OnShow subscribes to protection state changes, which together with view-only
 * mode decide whether the buttons are enabled; OnHide and Dispose unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Lanrovel.Common.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Protection {
    /// <summary>
    /// Control zum Setzen der Passwörter auf dem Gerät.
    /// </summary>
    public class WriteAccessProtectionControl : ParameterDialogBase {
        #region Felder
        /// <summary>
        /// Gibt an, ob der Editier-Modus (z.B. Endanwender) deaktiviert ist.
        /// </summary>
        private bool isViewOnlyMode;

        /// <summary>
        /// Wert von Pin 1.
        /// </summary>
        private short pin1;

        /// <summary>
        /// Wert von Pin 2.
        /// </summary>
        private short pin2;

        /// <summary>
        /// Zuletzt geneckter Radiobutton
        /// </summary>
        private RadioButton lastCheckedRadiobutton;

        /// <summary>
        /// Gibt an, ob der Event an dieser Stelle ignoriert werden soll oder nicht.
        /// </summary>
        private bool ignoreEvent;

        /// <summary>
        /// Zuletzt gültige Auswahlwert.
        /// </summary>
        private int lastSelection;
        #endregion

        #region Designervariablen
        /// <summary>
        /// Container that owns the two parameter value components; Dispose releases it and removes
        /// the state-change handler only when it is not null.
        /// </summary>
        private IContainer components;
        private ExpandablePanel expandablePanelDevice;
        /// <summary>
        /// Tag "3": checked when both pins are non-zero; choosing it asks for both pins in one
        /// dialog.
        /// </summary>
        private RadioButton radioButtonNoFavoritesOnly;
        /// <summary>
        /// Tag "2": checked when only pin 2 is non-zero; choosing it writes 0 to 0x203D and the
        /// entered pin to 0x203E.
        /// </summary>
        private RadioButton radioButtonNo;
        /// <summary>
        /// Tag "1": checked when only pin 1 is non-zero; choosing it writes the entered pin to
        /// 0x203D and 0 to 0x203E.
        /// </summary>
        private RadioButton radioButtonFavoritesOnly;
        /// <summary>
        /// Tag "0": checked when both pins are zero; choosing it writes 0 to both indices without
        /// showing a dialog.
        /// </summary>
        private RadioButton radioButtonFullWriteAccess;
        /// <summary>
        /// Initialize appends the online-only notice to its designer text when the device has no
        /// connection.
        /// </summary>
        private Label labelHint3;
        private Label labelHint2;
        /// <summary>
        /// The image set for it in InitializeComponent is replaced by the constructor, which runs
        /// afterwards.
        /// </summary>
        private PictureBox pictureBox1;
        private Label labelHint1;
        private PanelBoxControl panelFavoritesOnly;
        /// <summary>
        /// Clicking it checks radioButtonFavoritesOnly through label2_Click.
        /// </summary>
        private Label label2;
        private PanelBoxControl panelFullWriteAccess;
        /// <summary>
        /// Clicking it checks radioButtonFullWriteAccess through label3_Click.
        /// </summary>
        private Label label3;
        private Label label1;
        private PanelBoxControl panelNoFavoritesOnly;
        /// <summary>
        /// Clicking it checks radioButtonNoFavoritesOnly through label5_Click.
        /// </summary>
        private Label label5;
        private PanelBoxControl panelNo;
        /// <summary>
        /// Clicking it checks radioButtonNo through label4_Click.
        /// </summary>
        private Label label4;
        private PanelBoxControl panelFavoritesOnlyDescription;
        private PanelBoxControl panelBoxControl2;
        private Label label7;
        private PanelBoxControl panelBoxControl1;
        private Label label6;
        private Label label10;
        private Label label9;
        private Label label8;
        private PictureBox pictureBox2;
        private PictureBox pictureBox5;
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        /// <summary>
        /// Watches parameter id I203D:0, the same index and subindex the handler writes as pin 1,
        /// and so feeds pin1.
        /// </summary>
        private ParameterValueComponent parameterValueComponent_203D_000;
        /// <summary>
        /// Watches parameter id I203E:0, the index and subindex written as pin 2, and so feeds
        /// pin2.
        /// </summary>
        private ParameterValueComponent parameterValueComponent_203E_000;
        #endregion



        #region Properties
        /// <summary>
        /// Parametermanagermanager.
        /// </summary>
        private IIndexParameterManager ParameterManager { get; set; }


        /// <summary>
        /// Communication.
        /// </summary>
        private ICommunication Communication { get; set; }

        /// <summary>
        /// ConnectionManager.
        /// </summary>
        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// WriteAccessProtectionManager.
        /// </summary>
        private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }
        #endregion


        #region Konstruktor
        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public WriteAccessProtectionControl() {
            // Creates the controls and wires the CheckedChanged, Click and ParameterResultNotified
            // handlers that every method below depends on.
            InitializeComponent();

            // Without an initialized SystemManager the four service properties stay null, so
            // CalculateActuallyProtectionState returns early and OnShow skips the state
            // subscription.
            if (SystemManager.IsInitialized) {
                ParameterManager = SystemManager.GetService<IIndexParameterManager>();
                Communication = SystemManager.GetService<ICommunication>();
                ConnectionManager = SystemManager.GetService<IConnectionManager>();
                WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            }
            // Runs after InitializeComponent, so this icon overrides the one the designer code
            // assigns to pictureBox1.
            pictureBox1.Image = Icons_32x32.ic_login_logout_32x32;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="device">device instance.</param>
        /// <param name="description">parameter dialog description.</param>
        /// <param name="container">parameter dialog container.</param>
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container) {
            base.Initialize(device, description, container);

            // isViewOnlyMode is only ever set to true, here and in the offline branch below, and
            // is never reset for the life of the control.
            var applicationLogic = SystemManager.GetService<IApplicationLogic>();
            if (applicationLogic != null && applicationLogic.IsViewOnlyModeActive) {
                isViewOnlyMode = true;
            }

            // Offline the pins cannot be changed: all four buttons are disabled and view-only mode
            // is forced, so SetWriteAccessProtectionState and the label click handlers keep them
            // locked later too.
            if (ConnectionManager.GetConnection(Device) == null) {
                radioButtonFavoritesOnly.Enabled = false;
                radioButtonFullWriteAccess.Enabled = false;
                radioButtonNo.Enabled = false;
                radioButtonNoFavoritesOnly.Enabled = false;
                // Appends rather than replaces, so the designer hint stays in front of the notice,
                // separated by one space.
                labelHint3.Text = String.Format("{0} {1}", labelHint3.Text, Resource.CanOnlyChangeOnline);
                isViewOnlyMode = true;
            }
        }

        /// <summary>
        /// Called when the control is shown.
        /// </summary>
        public override void OnShow() {
            base.OnShow();

            // Aligns the checked button with the pins received so far before the protection state
            // is applied; with both pins still at their initial 0, Full write access is checked
            // unless it already is.
            CalculateActuallyProtectionState();

            // Subscribed only while shown and removed again in OnHide, so state changes update the
            // buttons only while the control is visible.
            if (WriteAccessProtectionManager != null) {
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManager_WriteAccessProtectionStateChanged;

                // Zugriffsschutz ermitteln und Dialog entsprechend konfigurieren.
                var state = WriteAccessProtectionManager.GetWriteAccessProtectionState(Device);
                // Applying the current state at once covers any change that happened while the
                // control was hidden and unsubscribed.
                SetWriteAccessProtectionState(state);
            }
        }

        /// <summary>
        /// Called when the control is hidden.
        /// </summary>
        public override void OnHide() {
            base.OnHide();

            if (WriteAccessProtectionManager != null) {
                // Mirrors the subscription made in OnShow, so a hidden control no longer reacts to
                // protection state changes.
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
            }
        }

        /// <summary>
        /// Berechnet den aktuellen Zugriffsschutz in Abhängigkeit der beiden Pins.
        /// </summary>
        private void CalculateActuallyProtectionState() {
            // A null parameter manager means the services were never obtained; the buttons are
            // then left as they are.
            if (ParameterManager == null) {
                return;
            }

            // Each branch fires only if its button is not checked yet. Checked raises
            // CheckedChanged only on a change, so setting ignoreEvent without one would leave the
            // flag set and swallow the user's next choice. Example: pin1 = 1234 and pin2 = 0
            // selects Favorites only (Tag 1); pin1 = 0 and pin2 = 0 selects Full write access (Tag
            // 0).
            if (pin1 == 0 && pin2 == 0 && !radioButtonFullWriteAccess.Checked) {
                // Keeps the handler from writing pins for this programmatic check; the handler
                // clears the flag when the newly checked button reports in.
                ignoreEvent = true;
                radioButtonFullWriteAccess.Checked = true;
            } else if (pin1 != 0 && pin2 == 0 && !radioButtonFavoritesOnly.Checked) {
                ignoreEvent = true;
                radioButtonFavoritesOnly.Checked = true;
            } else if (pin1 == 0 && pin2 != 0 && !radioButtonNo.Checked) {
                ignoreEvent = true;
                radioButtonNo.Checked = true;
            } else if (pin1 != 0 && pin2 != 0 && !radioButtonNoFavoritesOnly.Checked) {
                ignoreEvent = true;
                radioButtonNoFavoritesOnly.Checked = true;
            }
        }

        /// <summary>
        /// Tritt ein wenn einer der Radio-Buttons geckeckt wird.
        /// </summary>
        /// <param name="sender">Event-auslösendes Objekt.</param>
        /// <param name="e">Event-Argumente.</param>
        private void radioButton_CheckedChanged(object sender, EventArgs e) {
            // Shared by all four buttons and raised both for the button gaining the check and for
            // the one losing it.
            RadioButton currenRadioButton = sender as RadioButton;

            if (currenRadioButton != null) {

                if (currenRadioButton.Checked) {

                    // A programmatic check, from CalculateActuallyProtectionState or a cancel
                    // revert below, consumes the flag and writes nothing.
                    if (ignoreEvent) {
                        ignoreEvent = false;
                        return;
                    }

                    // The Tags are "0" to "3", set in InitializeComponent, and use the same
                    // numbering as lastSelection; any other number matches no case and writes
                    // nothing.
                    int newSelection = Convert.ToInt16(currenRadioButton.Tag, System.Globalization.CultureInfo.InvariantCulture);

                    switch (newSelection) {
                        // Full write access: both indices are set to 0 and no dialog is shown.
                        case 0:
                            // The connection is looked up again on every choice, so the online or
                            // offline path is picked by the current connection, not the one seen
                            // in Initialize.
                            var connection = ConnectionManager.GetConnection(Device);
                            if (connection != null) {
                                // Online path: each index is written separately as Signed16 over
                                // the connection's channel, and each write returns its own result.
                                var itemDefinition1 = Communication.CreateItemDefinitionByIndex(connection, 0x203D, 0, ItemDataType.Signed16, 0);
                                var result1 = Communication.Write(connection.Channel, itemDefinition1.ResultObject, (object)0);

                                var itemDefinition2 = Communication.CreateItemDefinitionByIndex(connection, 0x203E, 0, ItemDataType.Signed16, 0);
                                var result2 = Communication.Write(connection.Channel, itemDefinition2.ResultObject, (object)0);

                                // A write counts as successful only when both indices are written.
                                // On a failure, a button is re-checked according to lastSelection.
                                // That re-check is flagged, so it does not pass through this
                                // handler again; the flag is cleared after it in case the button
                                // was already checked.
                                if (result1.HasError || result2.HasError) {
                                    ignoreEvent = true;
                                    // Re-checks the button whose number matches the last
                                    // successful online write; lastSelection starts at 0, Full
                                    // write access.
                                    switch (lastSelection) {
                                        case 0:
                                            radioButtonFullWriteAccess.Checked = true;
                                            break;
                                        case 1:
                                            radioButtonFavoritesOnly.Checked = true;
                                            break;
                                        case 2:
                                            radioButtonNo.Checked = true;
                                            break;
                                        case 3:
                                            radioButtonNoFavoritesOnly.Checked = true;
                                            break;
                                    }
                                    ignoreEvent = false;
                                } else {
                                    // Only a successful online write updates lastSelection; the
                                    // offline path below leaves it unchanged.
                                    lastSelection = 0;
                                }
                            } else {
                                // Offline path: both values go to the parameter manager in a
                                // single list, and no result is checked here.
                                var writes = new List<IParameterValue>();

                                IIndexParameter parameter1 = ParameterManager.GetIndexParameter(Device, 0x203D, 0);
                                // The value is converted to the parameter's declared value type
                                // with the invariant culture before the parameter value is
                                // created.
                                object value = Convert.ChangeType(0, parameter1.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                IParameterValue parameterValue1_Write = ParameterManager.CreateParameterValue(parameter1, null, value);
                                writes.Add(parameterValue1_Write);

                                IIndexParameter parameter2 = ParameterManager.GetIndexParameter(Device, 0x203E, 0);
                                object value2 = Convert.ChangeType(0, parameter2.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                IParameterValue parameterValue2_Write = ParameterManager.CreateParameterValue(parameter2, null, value2);
                                writes.Add(parameterValue2_Write);

                                // Both values are handed over in one call, pin 1 first and pin 2
                                // second.
                                ParameterManager.Write(writes);
                            }
                            break;
                        case 1:
                            // Favorites only: the dialog asks for pin 1 alone, and pin 2 is
                            // cleared to 0.
                            PinDefinitionForm PinDefinitionForm1 = new PinDefinitionForm();
                            PinDefinitionForm1.Initialize(PinDefinitionForm.PinSelection.Pin1);
                            if (PinDefinitionForm1.ShowDialog(this) == DialogResult.OK) {
                                connection = ConnectionManager.GetConnection(Device);
                                if (connection != null) {
                                    var itemDefinition1 = Communication.CreateItemDefinitionByIndex(connection, 0x203D, 0, ItemDataType.Signed16, 0);
                                    // Online, the entered pin is passed as the form returns it;
                                    // the offline path converts it to the parameter's value type
                                    // first.
                                    var result1 = Communication.Write(connection.Channel, itemDefinition1.ResultObject, PinDefinitionForm1.Pin);

                                    var itemDefinition2 = Communication.CreateItemDefinitionByIndex(connection, 0x203E, 0, ItemDataType.Signed16, 0);
                                    var result2 = Communication.Write(connection.Channel, itemDefinition2.ResultObject, (object)0);

                                    if (result1.HasError || result2.HasError) {
                                        ignoreEvent = true;
                                        switch (lastSelection) {
                                            case 0:
                                                radioButtonFullWriteAccess.Checked = true;
                                                break;
                                            case 1:
                                                radioButtonFavoritesOnly.Checked = true;
                                                break;
                                            case 2:
                                                radioButtonNo.Checked = true;
                                                break;
                                            case 3:
                                                radioButtonNoFavoritesOnly.Checked = true;
                                                break;
                                        }
                                        ignoreEvent = false;
                                    } else {
                                        lastSelection = 1;
                                    }
                                } else {
                                    var writes = new List<IParameterValue>();

                                    IIndexParameter parameter1 = ParameterManager.GetIndexParameter(Device, 0x203D, 0);
                                    // The entered pin is converted to the parameter's own value
                                    // type, as the literal 0 is in the other offline branches.
                                    object value = Convert.ChangeType(PinDefinitionForm1.Pin, parameter1.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue1_Write = ParameterManager.CreateParameterValue(parameter1, null, value);
                                    writes.Add(parameterValue1_Write);

                                    IIndexParameter parameter2 = ParameterManager.GetIndexParameter(Device, 0x203E, 0);
                                    object value2 = Convert.ChangeType(0, parameter2.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue2_Write = ParameterManager.CreateParameterValue(parameter2, null, value2);
                                    writes.Add(parameterValue2_Write);

                                    ParameterManager.Write(writes);
                                }
                            } else {
                                // Dialog cancelled: the button that lost its check just before is
                                // checked again, and the flag keeps that re-check from writing
                                // anything.
                                ignoreEvent = true;
                                lastCheckedRadiobutton.Checked = true;
                            }
                            break;
                        case 2:
                            // No write access: the dialog asks for pin 2 alone, and pin 1 is
                            // cleared to 0.
                            PinDefinitionForm PinDefinitionForm2 = new PinDefinitionForm();
                            PinDefinitionForm2.Initialize(PinDefinitionForm.PinSelection.Pin2);
                            if (PinDefinitionForm2.ShowDialog(this) == DialogResult.OK) {
                                connection = ConnectionManager.GetConnection(Device);
                                if (connection != null) {
                                    var itemDefinition1 = Communication.CreateItemDefinitionByIndex(connection, 0x203D, 0, ItemDataType.Signed16, 0);
                                    var result1 = Communication.Write(connection.Channel, itemDefinition1.ResultObject, (object)0);

                                    var itemDefinition2 = Communication.CreateItemDefinitionByIndex(connection, 0x203E, 0, ItemDataType.Signed16, 0);
                                    // Pin 2 goes to 0x203E while 0x203D receives 0, the reverse of
                                    // the Favorites only case.
                                    var result2 = Communication.Write(connection.Channel, itemDefinition2.ResultObject, PinDefinitionForm2.Pin);

                                    if (result1.HasError || result2.HasError) {
                                        ignoreEvent = true;
                                        switch (lastSelection) {
                                            case 0:
                                                radioButtonFullWriteAccess.Checked = true;
                                                break;
                                            case 1:
                                                radioButtonFavoritesOnly.Checked = true;
                                                break;
                                            case 2:
                                                radioButtonNo.Checked = true;
                                                break;
                                            case 3:
                                                radioButtonNoFavoritesOnly.Checked = true;
                                                break;
                                        }
                                        ignoreEvent = false;
                                    } else {
                                        lastSelection = 2;
                                    }
                                } else {
                                    var writes = new List<IParameterValue>();

                                    IIndexParameter parameter1 = ParameterManager.GetIndexParameter(Device, 0x203D, 0);
                                    object value = Convert.ChangeType(0, parameter1.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue1_Write = ParameterManager.CreateParameterValue(parameter1, null, value);
                                    writes.Add(parameterValue1_Write);

                                    IIndexParameter parameter2 = ParameterManager.GetIndexParameter(Device, 0x203E, 0);
                                    object value2 = Convert.ChangeType(PinDefinitionForm2.Pin, parameter2.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue2_Write = ParameterManager.CreateParameterValue(parameter2, null, value2);
                                    writes.Add(parameterValue2_Write);

                                    ParameterManager.Write(writes);
                                }
                            } else {
                                // Same revert as in the Favorites only case, back to the button
                                // recorded in lastCheckedRadiobutton.
                                ignoreEvent = true;
                                lastCheckedRadiobutton.Checked = true;
                            }
                            break;
                        case 3:
                            // Both pins: one dialog supplies Pin1 and Pin2, which go to 0x203D and
                            // 0x203E respectively.
                            Pin1And2DefinitionForm fullWriteAccessForm = new Pin1And2DefinitionForm();
                            if (fullWriteAccessForm.ShowDialog(this) == DialogResult.OK) {
                                connection = ConnectionManager.GetConnection(Device);
                                if (connection != null) {
                                    var itemDefinition1 = Communication.CreateItemDefinitionByIndex(connection, 0x203D, 0, ItemDataType.Signed16, 0);
                                    var result1 = Communication.Write(connection.Channel, itemDefinition1.ResultObject, fullWriteAccessForm.Pin1);

                                    var itemDefinition2 = Communication.CreateItemDefinitionByIndex(connection, 0x203E, 0, ItemDataType.Signed16, 0);
                                    var result2 = Communication.Write(connection.Channel, itemDefinition2.ResultObject, fullWriteAccessForm.Pin2);

                                    if (result1.HasError || result2.HasError) {
                                        ignoreEvent = true;
                                        switch (lastSelection) {
                                            case 0:
                                                radioButtonFullWriteAccess.Checked = true;
                                                break;
                                            case 1:
                                                radioButtonFavoritesOnly.Checked = true;
                                                break;
                                            case 2:
                                                radioButtonNo.Checked = true;
                                                break;
                                            case 3:
                                                radioButtonNoFavoritesOnly.Checked = true;
                                                break;
                                        }
                                        ignoreEvent = false;
                                    } else {
                                        lastSelection = 3;
                                    }
                                } else {
                                    var writes = new List<IParameterValue>();

                                    IIndexParameter parameter1 = ParameterManager.GetIndexParameter(Device, 0x203D, 0);
                                    // Both entered pins are converted to their parameters' value
                                    // types; none of the values is a constant here.
                                    object value = Convert.ChangeType(fullWriteAccessForm.Pin1, parameter1.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue1_Write = ParameterManager.CreateParameterValue(parameter1, null, value);
                                    writes.Add(parameterValue1_Write);

                                    IIndexParameter parameter2 = ParameterManager.GetIndexParameter(Device, 0x203E, 0);
                                    object value2 = Convert.ChangeType(fullWriteAccessForm.Pin2, parameter2.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);

                                    IParameterValue parameterValue2_Write = ParameterManager.CreateParameterValue(parameter2, null, value2);
                                    writes.Add(parameterValue2_Write);

                                    ParameterManager.Write(writes);
                                }
                            } else {
                                // Same revert as in the other dialog cases when the dialog is not
                                // confirmed.
                                ignoreEvent = true;
                                lastCheckedRadiobutton.Checked = true;
                            }
                            break;
                    }
                } else {
                    // While a programmatic check is in progress, the button losing its check is
                    // not recorded, so lastCheckedRadiobutton keeps the user's last real choice.
                    if (ignoreEvent) {
                        return;
                    }

                    // Remembers the button that has just lost its check so that a cancelled pin
                    // dialog can check it again.
                    lastCheckedRadiobutton = currenRadioButton;
                }
            }
        }

        /// <summary>
        /// Veranlasst das GUI, sich neu darauf einzustellen, ob das Gerät schreibend geschützt ist oder nicht.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">device event arguments</param>
        private void WriteAccessProtectionManager_WriteAccessProtectionStateChanged(object sender, DeviceEventArgs e) {
            // The event can carry any device; only a change of this dialog's device is applied.
            if (e?.Device != Device) {
                return;
            }

            // The state is queried from the manager again rather than taken from the event
            // arguments.
            var state = WriteAccessProtectionManager.GetWriteAccessProtectionState(e.Device);
            SetWriteAccessProtectionState(state);
        }

        /// <summary>
        /// Enables or disables the radio buttons depending on the given <see cref="WriteProtectionState"/>.
        /// </summary>
        /// <param name="writeAccessProtectionState">Current <see cref="WriteProtectionState"/>.</param>
        private void SetWriteAccessProtectionState(WriteProtectionState writeAccessProtectionState) {
            // View-only mode and a missing connection both force PartiallyProtected. That disables
            // the buttons, as Initialize does offline, and the label click guards block edits too.
            if (isViewOnlyMode) {
                writeAccessProtectionState = WriteProtectionState.PartiallyProtected;
            }

            switch (writeAccessProtectionState) {
                // Only Unprotected enables the buttons. Unknown states leave them as they are.
                case WriteProtectionState.Protected:
                    SetWriteAccessProtection(true);
                    break;
                case WriteProtectionState.Unprotected:
                    SetWriteAccessProtection(false);
                    break;
                case WriteProtectionState.PartiallyProtected:
                    SetWriteAccessProtection(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handels the enabling of the radio buttons.
        /// </summary>
        /// <param name="protect">If true, the radio buttons are disabled.</param>
        private void SetWriteAccessProtection(bool protect) {
            // The four buttons are always enabled or disabled together; true disables all of them.
            radioButtonFavoritesOnly.Enabled = !protect;
            radioButtonFullWriteAccess.Enabled = !protect;
            radioButtonNo.Enabled = !protect;
            radioButtonNoFavoritesOnly.Enabled = !protect;
        }

        /// <summary>
        /// Radio button for full write access.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void label3_Click(object sender, EventArgs e) {
            // The labels serve as larger click targets for the buttons. View-only mode or a
            // disabled button blocks the click, and checking the button here runs
            // radioButton_CheckedChanged just like a direct click.
            if (isViewOnlyMode) {
                return;
            }

            if (radioButtonFullWriteAccess.Enabled) {
                radioButtonFullWriteAccess.Checked = true;
            }
        }

        /// <summary>
        /// Radio button for write access to favorites only.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void label2_Click(object sender, EventArgs e) {
            // Same guards as label3_Click, applied to the Favorites only button.
            if (isViewOnlyMode) {
                return;
            }

            if (radioButtonFavoritesOnly.Enabled) {
                radioButtonFavoritesOnly.Checked = true;
            }
        }

        /// <summary>
        /// Radio button for no write access.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void label4_Click(object sender, EventArgs e) {
            // Same guards as label3_Click, applied to the No write access button.
            if (isViewOnlyMode) {
                return;
            }

            if (radioButtonNo.Enabled) {
                radioButtonNo.Checked = true;
            }
        }

        /// <summary>
        /// Radio button for write access to favorites only with (somehow) protection.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void label5_Click(object sender, EventArgs e) {
            // Same guards as label3_Click, applied to the button that needs both pins.
            if (isViewOnlyMode) {
                return;
            }

            if (radioButtonNoFavoritesOnly.Enabled) {
                radioButtonNoFavoritesOnly.Checked = true;
            }
        }

        /// <summary>
        /// Wird ausgelöst, sobald ein neuer Parameter-Wert empfangen wird.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void parameterValueComponent_203D_000_ParameterResultNotified(object sender, ParameterResultEventArgs e) {
            // Incomplete notifications are ignored, so pin1 keeps its previous value.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null) {
                return;
            }

            // Failed reads are dropped as well; a value outside the short range would make
            // Convert.ToInt16 below throw.
            if (e.ParameterResult.HasError) {
                return;
            }

            // Hier wird der Pin 1 übertragen.
            pin1 = Convert.ToInt16(e.ParameterResult.ParameterValue.Value);
            // Each new pin 1 value re-derives the checked button; pin2 may still hold an earlier
            // value or its initial 0 at this point.
            CalculateActuallyProtectionState();
        }

        /// <summary>
        /// Wird ausgelöst, sobald ein neuer Parameter-Wert empfangen wird.
        /// </summary>
        /// <param name="sender">Object that triggered the event</param>
        /// <param name="e">generic event arguments</param>
        private void parameterValueComponent_203E_000_ParameterResultNotified(object sender, ParameterResultEventArgs e) {
            // Same checks as for pin 1, so pin2 keeps its previous value on incomplete results.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null) {
                return;
            }

            // An errored result leaves pin2 unchanged and the buttons as they are.
            if (e.ParameterResult.HasError) {
                return;
            }

            // Hier wird der Pin 2 übertragen.
            pin2 = Convert.ToInt16(e.ParameterResult.ParameterValue.Value);
            // Re-derives the checked button from the new pin2 together with whatever pin1
            // currently holds.
            CalculateActuallyProtectionState();
        }
        #endregion



        #region Designer generated Code
        /// <summary>
        /// Bereinigung aller verwendeten Ressourcen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden müssen; andernfalls false.</param>
        protected override void Dispose(bool disposing) {
            // Removes the state-change handler here as well as in OnHide, which covers disposal
            // while the control is still shown; this block runs only when components is not null.
            if (disposing && (components != null)) {
                if (WriteAccessProtectionManager != null) {
                    WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManager_WriteAccessProtectionStateChanged;
                }

                // Releases the container, including the two parameter value components created
                // with it.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteAccessProtectionControl));
            this.expandablePanelDevice = new ExpandablePanel();
            this.panelBoxControl2 = new PanelBoxControl();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.panelBoxControl1 = new PanelBoxControl();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.panelFavoritesOnlyDescription = new PanelBoxControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panelNoFavoritesOnly = new PanelBoxControl();
            this.label5 = new System.Windows.Forms.Label();
            this.panelNo = new PanelBoxControl();
            this.label4 = new System.Windows.Forms.Label();
            this.panelFavoritesOnly = new PanelBoxControl();
            this.label2 = new System.Windows.Forms.Label();
            this.panelFullWriteAccess = new PanelBoxControl();
            this.label3 = new System.Windows.Forms.Label();
            this.radioButtonNoFavoritesOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonNo = new System.Windows.Forms.RadioButton();
            this.radioButtonFavoritesOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonFullWriteAccess = new System.Windows.Forms.RadioButton();
            this.labelHint3 = new System.Windows.Forms.Label();
            this.labelHint2 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelHint1 = new System.Windows.Forms.Label();
            this.parameterValueComponent_203D_000 = new ParameterValueComponent(this.components);
            this.parameterValueComponent_203E_000 = new ParameterValueComponent(this.components);
            this.expandablePanelDevice.SuspendLayout();
            this.panelBoxControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.panelBoxControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.panelFavoritesOnlyDescription.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.panelNoFavoritesOnly.SuspendLayout();
            this.panelNo.SuspendLayout();
            this.panelFavoritesOnly.SuspendLayout();
            this.panelFullWriteAccess.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // expandablePanelDevice
            // 
            this.expandablePanelDevice.Controls.Add(this.panelBoxControl2);
            this.expandablePanelDevice.Controls.Add(this.panelBoxControl1);
            this.expandablePanelDevice.Controls.Add(this.panelFavoritesOnlyDescription);
            this.expandablePanelDevice.Controls.Add(this.panelNoFavoritesOnly);
            this.expandablePanelDevice.Controls.Add(this.panelNo);
            this.expandablePanelDevice.Controls.Add(this.panelFavoritesOnly);
            this.expandablePanelDevice.Controls.Add(this.panelFullWriteAccess);
            this.expandablePanelDevice.Controls.Add(this.radioButtonNoFavoritesOnly);
            this.expandablePanelDevice.Controls.Add(this.radioButtonNo);
            this.expandablePanelDevice.Controls.Add(this.radioButtonFavoritesOnly);
            this.expandablePanelDevice.Controls.Add(this.radioButtonFullWriteAccess);
            this.expandablePanelDevice.Controls.Add(this.labelHint3);
            this.expandablePanelDevice.Controls.Add(this.labelHint2);
            this.expandablePanelDevice.Controls.Add(this.pictureBox1);
            this.expandablePanelDevice.Controls.Add(this.labelHint1);
            resources.ApplyResources(this.expandablePanelDevice, "expandablePanelDevice");
            this.expandablePanelDevice.ExpandedHeight = 385;
            this.expandablePanelDevice.Name = "expandablePanelDevice";
            // 
            // panelBoxControl2
            // 
            this.panelBoxControl2.Controls.Add(this.pictureBox5);
            this.panelBoxControl2.Controls.Add(this.pictureBox4);
            this.panelBoxControl2.Controls.Add(this.label10);
            this.panelBoxControl2.Controls.Add(this.label7);
            resources.ApplyResources(this.panelBoxControl2, "panelBoxControl2");
            this.panelBoxControl2.Name = "panelBoxControl2";
            this.panelBoxControl2.UseDefaultBackColor = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = Resource.right_16x16;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = Resource.right_16x16;
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // panelBoxControl1
            // 
            this.panelBoxControl1.Controls.Add(this.pictureBox3);
            this.panelBoxControl1.Controls.Add(this.label9);
            this.panelBoxControl1.Controls.Add(this.label6);
            resources.ApplyResources(this.panelBoxControl1, "panelBoxControl1");
            this.panelBoxControl1.Name = "panelBoxControl1";
            this.panelBoxControl1.UseDefaultBackColor = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = Resource.right_16x16;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // panelFavoritesOnlyDescription
            // 
            this.panelFavoritesOnlyDescription.Controls.Add(this.pictureBox2);
            this.panelFavoritesOnlyDescription.Controls.Add(this.label8);
            this.panelFavoritesOnlyDescription.Controls.Add(this.label1);
            resources.ApplyResources(this.panelFavoritesOnlyDescription, "panelFavoritesOnlyDescription");
            this.panelFavoritesOnlyDescription.Name = "panelFavoritesOnlyDescription";
            this.panelFavoritesOnlyDescription.UseDefaultBackColor = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = Resource.right_16x16;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panelNoFavoritesOnly
            // 
            this.panelNoFavoritesOnly.Controls.Add(this.label5);
            resources.ApplyResources(this.panelNoFavoritesOnly, "panelNoFavoritesOnly");
            this.panelNoFavoritesOnly.Name = "panelNoFavoritesOnly";
            this.panelNoFavoritesOnly.UseDefaultBackColor = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            this.label5.Click += new System.EventHandler(this.label5_Click);
            // 
            // panelNo
            // 
            this.panelNo.Controls.Add(this.label4);
            resources.ApplyResources(this.panelNo, "panelNo");
            this.panelNo.Name = "panelNo";
            this.panelNo.UseDefaultBackColor = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // panelFavoritesOnly
            // 
            this.panelFavoritesOnly.Controls.Add(this.label2);
            resources.ApplyResources(this.panelFavoritesOnly, "panelFavoritesOnly");
            this.panelFavoritesOnly.Name = "panelFavoritesOnly";
            this.panelFavoritesOnly.UseDefaultBackColor = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // panelFullWriteAccess
            // 
            this.panelFullWriteAccess.Controls.Add(this.label3);
            resources.ApplyResources(this.panelFullWriteAccess, "panelFullWriteAccess");
            this.panelFullWriteAccess.Name = "panelFullWriteAccess";
            this.panelFullWriteAccess.UseDefaultBackColor = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // radioButtonNoFavoritesOnly
            // 
            resources.ApplyResources(this.radioButtonNoFavoritesOnly, "radioButtonNoFavoritesOnly");
            this.radioButtonNoFavoritesOnly.Name = "radioButtonNoFavoritesOnly";
            this.radioButtonNoFavoritesOnly.TabStop = true;
            this.radioButtonNoFavoritesOnly.Tag = "3";
            this.radioButtonNoFavoritesOnly.UseVisualStyleBackColor = true;
            this.radioButtonNoFavoritesOnly.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonNo
            // 
            resources.ApplyResources(this.radioButtonNo, "radioButtonNo");
            this.radioButtonNo.Name = "radioButtonNo";
            this.radioButtonNo.TabStop = true;
            this.radioButtonNo.Tag = "2";
            this.radioButtonNo.UseVisualStyleBackColor = true;
            this.radioButtonNo.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonFavoritesOnly
            // 
            resources.ApplyResources(this.radioButtonFavoritesOnly, "radioButtonFavoritesOnly");
            this.radioButtonFavoritesOnly.Name = "radioButtonFavoritesOnly";
            this.radioButtonFavoritesOnly.TabStop = true;
            this.radioButtonFavoritesOnly.Tag = "1";
            this.radioButtonFavoritesOnly.UseVisualStyleBackColor = true;
            this.radioButtonFavoritesOnly.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // radioButtonFullWriteAccess
            // 
            resources.ApplyResources(this.radioButtonFullWriteAccess, "radioButtonFullWriteAccess");
            this.radioButtonFullWriteAccess.Name = "radioButtonFullWriteAccess";
            this.radioButtonFullWriteAccess.TabStop = true;
            this.radioButtonFullWriteAccess.Tag = "0";
            this.radioButtonFullWriteAccess.UseVisualStyleBackColor = true;
            this.radioButtonFullWriteAccess.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
            // 
            // labelHint3
            // 
            resources.ApplyResources(this.labelHint3, "labelHint3");
            this.labelHint3.Name = "labelHint3";
            // 
            // labelHint2
            // 
            resources.ApplyResources(this.labelHint2, "labelHint2");
            this.labelHint2.Name = "labelHint2";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.Login_logout_32x32;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // labelHint1
            // 
            resources.ApplyResources(this.labelHint1, "labelHint1");
            this.labelHint1.Name = "labelHint1";
            // 
            // parameterValueComponent_203D_000
            // 
            this.parameterValueComponent_203D_000.ParameterId = "I203D:0";
            this.parameterValueComponent_203D_000.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_203D_000.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_203D_000_ParameterResultNotified);
            // 
            // parameterValueComponent_203E_000
            // 
            this.parameterValueComponent_203E_000.ParameterId = "I203E:0";
            this.parameterValueComponent_203E_000.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_203E_000.ParameterResultNotified += new System.EventHandler<ParameterResultEventArgs>(this.parameterValueComponent_203E_000_ParameterResultNotified);
            // 
            // WriteAccessProtectionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.expandablePanelDevice);
            this.MinimumSize = new System.Drawing.Size(637, 391);
            this.Name = "WriteAccessProtectionControl";
            this.expandablePanelDevice.ResumeLayout(false);
            this.expandablePanelDevice.PerformLayout();
            this.panelBoxControl2.ResumeLayout(false);
            this.panelBoxControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.panelBoxControl1.ResumeLayout(false);
            this.panelBoxControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.panelFavoritesOnlyDescription.ResumeLayout(false);
            this.panelFavoritesOnlyDescription.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.panelNoFavoritesOnly.ResumeLayout(false);
            this.panelNo.ResumeLayout(false);
            this.panelFavoritesOnly.ResumeLayout(false);
            this.panelFullWriteAccess.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
