namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Bit mask of the controllers used in a firmware package; bit n stands for controller 1 &lt;&lt; n.
    /// </summary>
    public class BitField
    {
        public uint Mask { get; set; }

        /// <summary>
        /// Sets every bit of the field.
        /// </summary>
        public void FillField()
        {
            Mask = uint.MaxValue;
        }
    }
}
