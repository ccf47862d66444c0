/*
 * Shared base for table-cell providers that show one value built from one or more parameters,
 * switching between offline host values and online readings. The constructor fixes the parameter
 * ID list and an equally long array of reading slots. StoreOnlineValue fills the slots by ID, and
 * DeleteOnlineValues clears them. UpdateCell uses online mode only when every slot holds a
 * reading, and otherwise formats the value it is given. Subclasses change the shown text through
 * GetValueString and read the slots through the protected properties.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal abstract class BaseGridValueProvider : IGridValueProvider {
        readonly PELTELOR.ElreVia.Controls.Controls.TableCell cell;
        protected readonly ISliceEditorHost parameterHost;
        readonly ReadOnlyCollection<long> parameterIds;

        /// <summary>
        /// Slot n holds the online reading for parameterIds[n], and null means no reading is
        /// stored.
        /// </summary>
        ParameterValue[] storedOnlineValues;

        public BaseGridValueProvider(PELTELOR.ElreVia.Controls.Controls.TableCell cell, ISliceEditorHost parameterHost, Int64 parameterID) {
            this.cell = cell;
            this.parameterHost = parameterHost;
            var ids = new List<long>(1);
            ids.Add(parameterID);
            this.parameterIds = ids.AsReadOnly();
            // The single-ID form gets one slot, so AreOnlineValues depends on that one reading
            // alone.
            storedOnlineValues = new ParameterValue[1];
        }

        public BaseGridValueProvider(PELTELOR.ElreVia.Controls.Controls.TableCell cell, ISliceEditorHost parameterHost, Int64[] parameterIDs) {
            this.cell = cell;
            this.parameterHost = parameterHost;
            var ids = new List<long>(parameterIDs.Length);
            ids.AddRange(parameterIDs);
            this.parameterIds = ids.AsReadOnly();
            // The slot count equals the ID count, and the first ID becomes ParameterId.
            storedOnlineValues = new ParameterValue[parameterIDs.Length];
        }

        public PELTELOR.ElreVia.Controls.Controls.TableCell Cell {
            get {
                return cell;
            }
        }

        public void UpdateCell() {
            // Uses the first ID and its current host value.
            UpdateCell(ParameterId, parameterHost.GetParameterValue(ParameterId));
        }

        public void UpdateCell(long parameterId, string value) {
            try {
                cell.TableView.BeginUpdate();
                // In online mode both arguments are ignored.
                if (AreOnlineValues) {
                    bool isError = false;
                    // The first reading with Error wins: its text is shown with the error colours,
                    // and the remaining slots are not checked.
                    foreach (var v in storedOnlineValues) {
                        if (v.Error) {
                            cell.Value = v.ErrorText;
                            if (cell.NoEdit) {
                                cell.BackColor = IoSliceParameterEditor.OnlineErrorReadonlyBackColor;
                            } else {
                                cell.BackColor = IoSliceParameterEditor.OnlineErrorWriteableBackColor;
                            }
                            isError = true;
                            break;
                        }
                    }
                    if (!isError) {
                        // Only slot 0 is formatted here. Other slots take part only in the error
                        // check, unless an override reads them through StoredOnlineValues.
                        string visibleValue = GetValueString(storedOnlineValues[0]);
                        if (cell.Value as string != visibleValue) {
                            cell.Value = visibleValue;
                        }
                        if (cell.NoEdit) {
                            cell.BackColor = IoSliceParameterEditor.OnlineReadonlyBackColor;
                        } else {
                            cell.BackColor = IoSliceParameterEditor.OnlineWriteableBackColor;
                        }
                    }
                } else {
                    // Offline, the passed ID and text are wrapped in a new ParameterValue, so
                    // GetValueString handles both modes the same way.
                    string visibleValue = GetValueString(new ParameterValue(parameterId, value));
                    if (cell.Value as string != visibleValue) {
                        cell.Value = visibleValue;
                    }
                    if (cell.NoEdit) {
                        cell.BackColor = IoSliceParameterEditor.OfflineReadonlyBackColor;
                    } else {
                        cell.BackColor = IoSliceParameterEditor.OfflineWriteableBackColor;
                    }
                }
            } finally {
                cell.TableView.EndUpdate();
            }
        }

        /// <summary>
        /// Needs a non-null value, because its ParameterId is read. Every slot whose ID matches is
        /// filled, so a duplicated ID fills both slots, and an unknown ID changes nothing.
        /// </summary>
        public void StoreOnlineValue(ParameterValue onlineValue) {
            int pos = 0;
            foreach (var id in parameterIds) {
                if (id == onlineValue.ParameterId) {
                    storedOnlineValues[pos] = onlineValue;
                }
                pos++;
            }
        }

        public void DeleteOnlineValues() {
            for (int n = 0; n < storedOnlineValues.Length; n++) {
                storedOnlineValues[n] = null;
            }
        }

        public ReadOnlyCollection<long> ParameterIds {
            get {
                return parameterIds;
            }
        }

        /// <summary>
        /// The first ID, or 0 when the list is empty.
        /// </summary>
        public long ParameterId {
            get {
                if (parameterIds.Count > 0) {
                    return parameterIds[0];
                } else {
                    return 0;
                }
            }
        }

        protected ParameterValue StoredOnlineValue {
            get {
                return storedOnlineValues[0];
            }
        }

        protected ParameterValue[] StoredOnlineValues {
            get {
                return storedOnlineValues;
            }
        }

        /// <summary>
        /// A failure in GetValueText is shown as the exception's message instead of a value.
        /// </summary>
        protected virtual string GetValueString(ParameterValue parameterValue) {
            if (parameterValue == null) {
                return "null";
            } else {
                try {
                    return parameterValue.GetValueText();
                } catch (Exception exc) {
                    return exc.Message;
                }
            }
        }


        /// <summary>
        /// True only when every slot is non-null, so one missing reading keeps the whole cell in
        /// offline mode.
        /// </summary>
        protected bool AreOnlineValues {
            get {
                foreach (var item in storedOnlineValues) {
                    if (item == null) return false;
                }
                return true;
            }
        }
    }
}
