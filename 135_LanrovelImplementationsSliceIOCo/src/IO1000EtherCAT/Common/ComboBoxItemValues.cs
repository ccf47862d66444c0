using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.Common
{
    /// <summary>
    /// Describes the items of a combo box that edits a group of bits in a parameter value. Keys are
    /// shifted into position and combined into BitMask. Key -1 is reserved for the "not defined"
    /// entry.
    /// </summary>
    public class ComboBoxItemValues
    {
        /// <summary>
        ///     Represents a key/value pair of ComboBox item
        /// </summary>
        public IDictionary<int, string> ItemValues { get; }

        /// <summary>
        ///     Bit mask of selected comboBox items
        /// </summary>
        public int BitMask { get; }

        /// <summary>
        ///     Indicates the selected item of the comboBox is shared with other comboBoxes
        /// </summary>
        public bool IsShared { get; }

        /// <summary>
        ///     Constructor for shared bit comboBox controls
        ///     It assumes the comboBox is starting from 0 bit
        /// </summary>
        /// <param name="itemValues">Key and Value of comboBox items</param>
        public ComboBoxItemValues(IDictionary<int, string> itemValues)
            : this(itemValues, true)
        {
        }

        /// <summary>
        ///     Constructor for bit comboBox control
        /// </summary>
        /// <param name="itemValues">Key and Value of comboBox items</param>
        /// <param name="isShared">Indicates the comboBox item is shared with other comboBoxes</param>
        public ComboBoxItemValues(IDictionary<int, string> itemValues, bool isShared)
            : this(itemValues, 0, isShared)
        {
        }

        /// <summary>
        ///     Constructor for shared bit comboBox controls
        /// </summary>
        /// <param name="itemValues">Key and Value of comboBox items</param>
        /// <param name="startBit">The start bit of comboBox</param>
        public ComboBoxItemValues(IDictionary<int, string> itemValues, int startBit)
            : this(itemValues, startBit, true)
        {
        }

        /// <summary>
        ///     Constructor for comboBox control
        /// </summary>
        /// <param name="itemValues">Key and Value of comboBox items</param>
        /// <param name="isShared">Indicates the comboBox item is shared with other comboBoxes</param>
        /// <param name="bitMask">Bit mask value of the selected comboBox item</param>
        public ComboBoxItemValues(IDictionary<int, string> itemValues, bool isShared, int bitMask)
            : this(itemValues, 0, isShared)
        {
            // This overrides the mask built from the keys, because the delegated constructor has
            // already run. Use it when the bits owned by the box differ from the OR of its keys.
            BitMask = bitMask;
        }

        /// <summary>
        ///     Constructor for comboBox controls
        /// </summary>
        /// <param name="itemValues">Key and Value of comboBox items</param>
        /// <param name="startBit">The start bit of comboBox</param>
        /// <param name="isShared">Indicates the comboBox item is shared with other comboBoxes</param>
        public ComboBoxItemValues(IDictionary<int, string> itemValues, int startBit, bool isShared)
        {
            // Keys are shifted left by startBit. For example, with startBit 2, keys 0, 1 and 2
            // become 0, 4 and 8. Two source keys that collide after shifting throw
            // ArgumentException.
            ItemValues = itemValues.ToDictionary(itemValue => itemValue.Key << startBit, itemValue => itemValue.Value);

            // BitMask is the OR of all shifted keys. Keys 4 and 8 give mask 12. A key of 0 adds no
            // bits.
            foreach (var itemKey in ItemValues.Keys)
            {
                BitMask |= itemKey;
            }

            // Adding -1 after the mask is built keeps it out of BitMask. Passing in a key that
            // already equals -1 after shifting would throw here.
            ItemValues.Add(-1, Resources.NotDefined);

            IsShared = isShared;
        }

        /// <summary>
        ///     Returns the key of selected comboBox item based on the parameter value
        /// </summary>
        /// <param name="parameterValue">The current parameter value of the selected cimboBox item</param>
        /// <returns>The key of comboBox item</returns>
        public int GetItemKey(IParameterValue parameterValue)
        {
            // A missing or invalid value maps to the "not defined" entry.
            if (parameterValue?.Value == null || !parameterValue.IsValid)
            {
                return -1;
            }

            // An unparsable value leaves itemKey at 0, so it is looked up as key 0.
            int.TryParse(parameterValue.Value.ToString(), out int itemKey);
            if (IsShared)
            {
                // For a shared box, only the bits it owns are compared. Example: value 13 with
                // mask 12 gives key 12, and the other bits are ignored.
                if (!ItemValues.Keys.Contains(itemKey & BitMask))
                {
                    return -1;
                }

                return itemKey & BitMask;
            }
            else
            {
                // For a non-shared box the whole value must equal a key.
                if (!ItemValues.Keys.Contains(itemKey))
                {
                    return -1;
                }

                return itemKey;
            }
        }
    }
}
