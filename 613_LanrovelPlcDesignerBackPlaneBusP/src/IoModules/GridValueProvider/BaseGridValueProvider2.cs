/*
 * Applies the same offline/online display scheme as the table-cell base, but to a WinForms
 * DataGridViewCell with an ISliceEditorHost2 host. IDs and reading slots are fixed at
 * construction. StoreOnlineValue and DeleteOnlineValues fill and clear the slots, and UpdateCell
 * picks online mode only when all slots are filled. There is no BeginUpdate/EndUpdate batching,
 * colours go to cell.Style.BackColor keyed on cell.ReadOnly, and both UpdateCell overloads are
 * virtual.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    internal abstract class BaseGridValueProvider2 : IGridValueProvider2 {
        readonly DataGridViewCell cell;
        protected readonly ISliceEditorHost2 parameterHost;
        readonly ReadOnlyCollection<long> parameterIds;

        /// <summary>
        /// Slot n holds the online reading for parameterIds[n], and null means none is stored.
        /// </summary>
        ParameterValue[] storedOnlineValues;

        public BaseGridValueProvider2(DataGridViewCell cell, ISliceEditorHost2 parameterHost, Int64 parameterID) {
            this.cell = cell;
            this.parameterHost = parameterHost;
            var ids = new List<long>(1);
            ids.Add(parameterID);
            this.parameterIds = ids.AsReadOnly();
            storedOnlineValues = new ParameterValue[1];
        }

        public BaseGridValueProvider2(DataGridViewCell cell, ISliceEditorHost2 parameterHost, Int64[] parameterIDs) {
            this.cell = cell;
            this.parameterHost = parameterHost;
            var ids = new List<long>(parameterIDs.Length);
            ids.AddRange(parameterIDs);
            this.parameterIds = ids.AsReadOnly();
            storedOnlineValues = new ParameterValue[parameterIDs.Length];
        }

        public DataGridViewCell Cell {
            get {
                return cell;
            }
        }

        /// <summary>
        /// By default this passes the first ID and that parameter's current host value.
        /// </summary>
        public virtual void UpdateCell() {
            UpdateCell(ParameterId, parameterHost.GetParameterValue(ParameterId));
        }

        /// <summary>
        /// Online mode ignores the arguments, and an erroring slot's text takes precedence over the
        /// formatted slot 0.
        /// </summary>
        public virtual void UpdateCell(long parameterId, string value) {
            if (AreOnlineValues) {
                bool isError = false;
                foreach (var v in storedOnlineValues) {
                    if (v.Error) {
                        cell.Value = v.ErrorText;
                        if (cell.ReadOnly) {
                            cell.Style.BackColor = IoSliceParameterEditor.OnlineErrorReadonlyBackColor;
                        } else {
                            cell.Style.BackColor = IoSliceParameterEditor.OnlineErrorWriteableBackColor;
                        }
                        isError = true;
                        break;
                    }
                }
                if (!isError) {
                    // Unlike the table-cell base, the value is assigned even when the text has not
                    // changed.
                    cell.Value = GetValueString(storedOnlineValues[0]);
                    if (cell.ReadOnly) {
                        cell.Style.BackColor = IoSliceParameterEditor.OnlineReadonlyBackColor;
                    } else {
                        cell.Style.BackColor = IoSliceParameterEditor.OnlineWriteableBackColor;
                    }
                }
            } else {
                // Offline, the passed text is wrapped in a new ParameterValue so formatting
                // matches online mode.
                cell.Value = GetValueString(new ParameterValue(parameterId, value));
                if (cell.ReadOnly) {
                    cell.Style.BackColor = IoSliceParameterEditor.OfflineReadonlyBackColor;
                } else {
                    cell.Style.BackColor = IoSliceParameterEditor.OfflineWriteableBackColor;
                }
            }
        }

        /// <summary>
        /// Needs a non-null value. Each slot whose ID matches is filled, and other IDs are ignored.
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

        /// <summary>
        /// Clearing any slot is enough to return the cell to offline mode on the next update.
        /// </summary>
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
        /// 0 when there are no IDs.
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
        /// Returns "null" for a missing value, and the exception's message when formatting fails.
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
        /// All slots filled means online mode.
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
