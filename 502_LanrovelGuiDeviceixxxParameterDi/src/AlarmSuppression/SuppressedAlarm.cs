using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    /// <summary>
    /// One row of the alarm suppression table: the slot's parameter and the alarm number it
    /// holds, with the number as the device shows it and the alarm's text.
    /// </summary>
    internal class SuppressedAlarm
    {
        public int Number { get; set; }

        public string Address { get; set; }

        public ParameterId ParameterId { get; set; }

        public uint Value { get; set; }

        public string HexValue { get; set; }

        public string FaultMessage { get; set; }
    }
}
