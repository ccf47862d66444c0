namespace Iodd.Abstractions
{
    /// <summary>
    /// Represents a range of values for a datatype.
    /// </summary>
    public class ValueRange
    {
        /// <summary>
        /// All fields stay null until set; bounds are typed by the parser of the owning datatype.
        /// </summary>
        internal ValueRange() { }
        // "Copy constructor"
        internal ValueRange(ValueRange original)
            : this()
        {
            // Bounds are copied by reference, so copies share the parsed objects.
            LowerValue = original.LowerValue;
            UpperValue = original.UpperValue;
            Name = original.Name;
        }

        /// <summary>
        /// Lower value
        /// </summary>
        public object LowerValue { get; internal set; }
        /// <summary>
        /// Upper value
        /// </summary>
        public object UpperValue { get; internal set; }
        /// <summary>
        /// Name corresponding to the valus range.
        /// </summary>
        public string Name { get; internal set; }
    }
}
