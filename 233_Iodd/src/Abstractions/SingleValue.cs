namespace Iodd.Abstractions
{
    /// <summary>
    /// Represents a single value of a datatype. This can either be a value which is defined inside a reference to a standard
    /// variable (StdVariabeRef / StdRecordItemRef) or a value which is defined inside a variable itself (VariableT / RecordItemT)
    /// </summary>
    public class SingleValue
    {
        /// <summary>
        /// Value and Name stay null until set; OriginalValueText keeps the text from the
        /// description so references can be matched against it.
        /// </summary>
        internal SingleValue(string originalValueText)
        {
            OriginalValueText = originalValueText;
        }

        // "Copy constructor"
        internal SingleValue(SingleValue original)
            : this(original.OriginalValueText)
        {
            // Value is copied by reference, so a mutable parsed value would be shared between the
            // copies.
            Value = original.Value;
            Name = original.Name;
        }

        /// <summary>
        /// Original value text 
        /// </summary>
        public string OriginalValueText { get; }
        /// <summary>
        /// Parsed single value, typed.
        /// </summary>
        public object Value { get; internal set; }
        /// <summary>
        /// Name corresponding to the single value.
        /// </summary>
        public string Name { get; internal set; }
    }
}
