namespace Iodd.Abstractions
{
    /// <summary>
    /// Represents a physical unit for a value
    /// </summary>
    public class Unit
    {
        /// <summary>
        /// Holds code, abbreviation and localized text exactly as supplied; nothing is checked or
        /// looked up here.
        /// </summary>
        internal Unit(uint code, string abbreviation, string text)
        {
            Code = code;
            Abbreviation = abbreviation;
            Text = text;
        }

        /// <summary>
        /// The abbreviation of the unit, e.g. "Psi" or "mW" and so on. This string does not contain any spaces, 
        /// it is the full qualified UnitCode without value. Therefore it is suitable for being concatenated to a values
        /// string representation.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the abbreviation for the unit.
        /// </returns>
        public string Abbreviation { get; private set; }

        /// <summary>
        /// The code of the unit, 13 for Psi and 54 for mW and +127 and so on... The AU-Tables (AU1102 and AU1103) must be applied to it.
        /// </summary>
        /// <returns>
        /// A <see cref="System.UInt32"/> that represents the code for the unit.
        /// </returns>
        public uint Code { get; private set; }

        /// <summary>
        /// The localized text for the unit, e.g. "kpa" for 11, or "Degree Celsius" for "21". You must use the LanguageCode property of the IODD-File 
        /// object to set the language for this string. Please be aware that the IODD-File contains many texts with language subsitution.
        ///
        /// The substitution mechanism depends on the contents you are using: If you read a Variable attached to a RecordItem (RecordItem.Variable), you will
        /// get the localized name of the Variable, even if substitution of the Variables text is active, not the localized name of the RecordItem.
        ///
        /// You may not use the default value, but the value for the specifice RecordItem (SingleValue.Value, ValueRange.UpperValue, ValueRange.LowerValue, RecordItem.DefaultValue),
        /// which normally results in the same value as the value of Variable.Text.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents the localized text of the unit.
        /// </returns>
        public string Text { get; private set; }
    }
}
