namespace Lanrovel.Adapters.Communication.SOLTANO {
    using System;

    using Engineering.Communication.Contracts.Model;

    using ServiceReference;

    /// <summary>
    /// Represents a SOLTANO item definition.
    /// </summary>
    public class ItemDefinitionSoltano : IItemDefinition {

        /// <summary>
        /// Numeric codes sent to the service as the parameter data type; ItemDataType values other
        /// than Int8 and UInt8 are passed through as the same number, so they must already match
        /// these codes.
        /// </summary>
        private enum VtTypes {
            Empty = 0,
            I2 = 2,
            I4 = 3,
            R4 = 4,
            R8 = 5,
            Bstr = 8,
            Bool = 11,
            I1 = 16,
            UI1 = 17,
            UI2 = 18,
            UI4 = 19,
            I8 = 20,
            UI8 = 21,
            UI1Arr = 8209
        }

        /// <summary>
        /// Gets the SOLTANO index of the parameter.
        /// </summary>
        private int Index {
            get;
        }

        /// <summary>
        /// Gets the SOLTANO sub index of the parameter.
        /// </summary>
        private int SubIndex {
            get;
        }

        /// <summary>
        /// Gets the SOLTANO data type of the parameter.
        /// </summary>
        private ItemDataType DataType {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemDefinitionSoltano"/> class.
        /// </summary>
        /// <param name="connectionSoltano">Connection.</param>
        /// <param name="index">Index part of SOLTANO Address.</param>
        /// <param name="subIndex">SubIndex part of SOLTANO Address.</param>
        /// <param name="itemDataType">Data type.</param>
        public ItemDefinitionSoltano(ConnectionSoltano connectionSoltano, int index, int subIndex, ItemDataType itemDataType) {
            this.IsActive = true;
            this.ConnectionSoltano = connectionSoltano;
            this.Index = index;
            this.SubIndex = subIndex;
            this.DataType = itemDataType;
            // Reads ServiceParameter, so the connection's Handle at construction time is fixed
            // into nothing but the ID format; the ID holds index, subindex and the converted type
            // code, not the handle.
            this.Id = FormattableString.Invariant($"{connectionSoltano.Id}/par_{ServiceParameter.Index}_{ServiceParameter.SubIndex}_{ServiceParameter.DataType}");
        }

        /// <summary>
        /// Gets the item defintion's SOLTANO ID.
        /// </summary>
        public string Id {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether item is activated or notand notification request will be sent to the server side or not.
        /// </summary>
        public bool IsActive {
            get;
            set;
        }

        public ConnectionSoltano ConnectionSoltano {
            get;
        }

        /// <summary>
        /// Gets the SOLTANO service parameters structure of this item.
        /// </summary>
        public Parameter ServiceParameter
            =>
                new Parameter {
                    HandleConnection = this.ConnectionSoltano.Handle,
                    Index = Convert.ToUInt16(this.Index),
                    SubIndex = Convert.ToByte(this.SubIndex),
                    DataType = GetVariantDataTypeFromItemDataType(this.DataType)
                };

        /// <summary>
        /// Every read of ServiceParameter builds a new Parameter from the connection's current
        /// Handle, so a definition only matches results for the handle its connection has now.
        /// </summary>
        public bool IsMatching(Parameter serviceParameter) {
            if (ServiceParameter.HandleConnection != serviceParameter.HandleConnection) {
                return false;
            }

            if (ServiceParameter.Index != serviceParameter.Index) {
                return false;
            }

            if (ServiceParameter.SubIndex != serviceParameter.SubIndex) {
                return false;
            }

            if (ServiceParameter.DataType != serviceParameter.DataType) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts the data type of the provided value.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>The converted value.</returns>
        public object ConvertDataType(object value) =>
            CommunicationAdapterSoltano.ConvertDataType(value, GetItemDataTypeFromVariantDataType(this.ServiceParameter.DataType));

        /// <summary>
        /// Only Int8 and UInt8 are remapped, to the I8 (20) and UI8 (21) codes; every other type is
        /// cast straight to its number.
        /// </summary>
        private static ushort GetVariantDataTypeFromItemDataType(ItemDataType type) {
            switch (type) {
                case ItemDataType.Int8:
                    return (ushort)VtTypes.I8;
                case ItemDataType.UInt8:
                    return (ushort)VtTypes.UI8;
                default:
                    return (ushort)type;
            }
        }

        /// <summary>
        /// Inverse of the mapping above: codes 20 and 21 come back as Int8 and UInt8, all others
        /// are cast straight to ItemDataType.
        /// </summary>
        private static ItemDataType GetItemDataTypeFromVariantDataType(ushort type) {
            switch ((VtTypes)type) {
                case VtTypes.I8:
                    return ItemDataType.Int8;
                case VtTypes.UI8:
                    return ItemDataType.UInt8;
                default:
                    return (ItemDataType)type;
            }
        }
    }
}
