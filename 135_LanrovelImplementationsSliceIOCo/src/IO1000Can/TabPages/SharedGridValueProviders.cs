using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using PartialByteComboBoxItem = Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT.TabPages.PartialByteComboBoxItem;

namespace Lanrovel.Implementations.SliceIO.Controls.IO1000Can.TabPages
{
    // The CAN grid's rows that work as the EtherCAT grid's do: the EtherCAT providers, taken into
    // the CAN grid's own IGridValueProvider contract (both contracts have the same members).

    /// <summary>The unit of an analog channel, from the code of its function parameter.</summary>
    internal class AnalogChannelUnitGridValueProvider : IO1000EtherCAT.TabPages.AnalogChannelUnitGridValueProvider, IGridValueProvider
    {
        public AnalogChannelUnitGridValueProvider(DataGridViewCell cell, IParameterValue functionValue)
            : base(cell, functionValue)
        {
        }
    }

    /// <summary>A choice among the values of some bits of a byte.</summary>
    internal class PartialByteGridValueProvider : IO1000EtherCAT.TabPages.PartialByteGridValueProvider, IGridValueProvider
    {
        public PartialByteGridValueProvider(DataGridViewCell cell, IParameterValue parameter, int bitMask, PartialByteComboBoxItem[] valueText)
            : base(cell, parameter, bitMask, valueText)
        {
        }
    }

    /// <summary>A value shown and entered multiplied by a factor.</summary>
    internal class MultiplyContentGridvalueProvider : IO1000EtherCAT.TabPages.MultiplyContentGridvalueProvider, IGridValueProvider
    {
        public MultiplyContentGridvalueProvider(DataGridViewCell cell, IParameterValue parameter, double valueToBeMultiplied, int minCellValue, long maxCellValue, long maxCodeValue)
            : base(cell, parameter, valueToBeMultiplied, minCellValue, maxCellValue, maxCodeValue)
        {
        }
    }

    /// <summary>A selection that shows only the rows mapped to the selected entry.</summary>
    internal class PartialGridUpdateUsingSelectionProvider : IO1000EtherCAT.TabPages.PartialGridUpdateSelectionProvider, IGridValueProvider
    {
        public PartialGridUpdateUsingSelectionProvider(DataGridViewCell cell, List<string> comboBoxItems, Dictionary<string, List<DataGridViewRow>> gridRowsMapping)
            : base(cell, comboBoxItems, gridRowsMapping)
        {
        }
    }
}
