namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using System.Globalization;

    /// <summary>
    /// Identifies one device parameter by index, sub-index and data type. Instances come only from
    /// the factory methods, so each one starts active and has a textual Id.
    /// </summary>
    internal class ItemDefinition : IItemDefinition
    {
        #region Fields

        /// <summary>
        /// Launches BLL connection
        /// </summary>
        private IConnection connection;

        /// <summary>
        /// The parameter id of this item definition
        /// </summary>
        private ParameterId parameterId;

        /// <summary>
        /// Indicates the item's data type
        /// </summary>
        private ItemDataType dataType;

        /// <summary>
        /// The index of the item.
        /// </summary>
        /// <remarks>
        /// <b>Note :</b> For CANopen the unique ID of this item is calculated from <b>index</b> and <b>subIndex</b>.
        /// </remarks>
        private ushort index;

        /// <summary>
        /// The sub index of the item.
        /// </summary>
        /// <remarks>
        /// <b>Note :</b> For CANopen the unique ID of this item is calculated from <b>index</b> and <b>subIndex</b>.
        /// </remarks>
        private byte subIndex;

        /// <summary>
        /// Item Identification specific to current BLL.
        /// </summary>
        private string id;

        /// <summary>
        /// Indicates whether the item is currently active or not.
        /// </summary>
        private bool isActive;

        #endregion

        #region Constructors

        private ItemDefinition()
            : base()
        {
        }

        #endregion

        #region Factory method
        /// <summary>
        /// Code numbers are mapped downward from index 0x5FFF. For example, code 1 gives index
        /// 0x5FFE. Convert throws OverflowException when code is above 0x5FFF, code is at or below
        /// -40960, or subCode is outside 0-255.
        /// </summary>
        public static ItemDefinition CreateFromCode(IConnection connection, int code, int subCode, ItemDataType dataType)
        {
            ItemDefinition itemDefinition = new ItemDefinition()
            {
                Connection = connection,
                DataType = dataType,
                Index = System.Convert.ToUInt16(0x5FFF - code),
                SubIndex = System.Convert.ToByte(subCode),
                Id = string.Format(CultureInfo.InvariantCulture, "C{0}:{1}D{2}", code, subCode, dataType),
                IsActive = true,
            };

            return itemDefinition;

        }

        /// <summary>
        /// Convert throws OverflowException when index is outside 0-65535 or subIndex is outside
        /// 0-255.
        /// </summary>
        public static ItemDefinition CreateFromIndex(IConnection connection, int index, int subIndex, ItemDataType dataType)
        {
            ItemDefinition itemDefinition = new ItemDefinition()
            {
                Connection = connection,
                DataType = dataType,
                Index = System.Convert.ToUInt16(index),
                SubIndex = System.Convert.ToByte(subIndex),
                Id = string.Format(CultureInfo.InvariantCulture, "I{0:X4}:{1}D{2}", index, subIndex, dataType),
                IsActive = true,
            };

            return itemDefinition;

        }
        #endregion

        #region IItemDefinition Members

        public IConnection Connection
        {
            get { return this.connection; }
            set { this.connection = value; }
        }

        public ushort Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public byte SubIndex
        {
            get { return this.subIndex; }
            set { this.subIndex = value; }
        }

        public ItemDataType DataType
        {
            get { return this.dataType; }
            set { this.dataType = value; }
        }

        public ParameterId ParameterId
        {
            get { return this.parameterId; }
            set { this.parameterId = value; }
        }

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }
        #endregion
    }
}
