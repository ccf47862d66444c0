/*
 * Follows one parameter and checks whether its value, read as a byte, is one of a list of switch
 * values. The provider is tied to a list of row indexes rather than a single cell. Because Cell
 * returns null, UpdateCell does no table batching. StoreOnlineValue keeps one reading, which
 * replaces the host value in UpdateCell when present.
 */
namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.GridValueProvider {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using PELTELOR.ElreVia.Controls.Controls;

    internal class ChannelVisibilityGridProvider : IGridValueProvider {
        List<Int32> rows;
        /// <summary>
        /// Values for which the membership check in UpdateCell is true.
        /// </summary>
        List<Byte> visibleSwitchValues;
        ISliceEditorHost parameterHost;
        ParameterValue storedOnlineValue;

        readonly ReadOnlyCollection<long> parameterIds;

        public ChannelVisibilityGridProvider(List<Int32> rowIndexes, List<Byte> visibleSwitchValues,
                                             ISliceEditorHost parameterHost, Int64 parameterID) {
            this.rows = rowIndexes;
            this.visibleSwitchValues = visibleSwitchValues;
            this.parameterHost = parameterHost;
            var ids = new List<long>(1);
            ids.Add(parameterID);
            this.parameterIds = ids.AsReadOnly();
        }

        public TableCell Cell {
            get {
                return null;
            }
        }

        public void UpdateCell() {
            // Uses the single ID and its current host value.
            UpdateCell(parameterIds[0], parameterHost.GetParameterValue(parameterIds[0]));
        }

        public void UpdateCell(long parameterId, string value) {
            try {
                if (Cell != null) {
                    Cell.TableView.BeginUpdate();
                }
                // An online reading wins over the passed text. With neither, the method returns
                // before any check.
                if (storedOnlineValue != null) {
                    value = storedOnlineValue.Value.ToString();
                } else if (value == null) {
                    return;
                }
                // Byte.Parse throws on non-numeric text or values outside 0–255, and the empty
                // catch below swallows that.
                Boolean isVisible = visibleSwitchValues.Contains(Byte.Parse(value));
            } catch {
            } finally {
                if (Cell != null) {
                    Cell.TableView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Stores any reading without checking its ID, and null clears it.
        /// </summary>
        public void StoreOnlineValue(ParameterValue onlineValue) {
            this.storedOnlineValue = onlineValue;
        }

        public void DeleteOnlineValues() {
            this.storedOnlineValue = null;
        }

        public ReadOnlyCollection<long> ParameterIds {
            get {
                return parameterIds;
            }
        }
    }
}
