namespace PELTELOR.ElreVia.PropertyView.Editors
{
    using System;
    using PELTELOR.ElreVia.PropertyView.Controls;
    using PELTELOR.ElreVia.PropertyView2;
    using System.ComponentModel;

    /// <summary>
    /// Text-box editor whose text ignores the UI culture. 1.5 is shown and parsed as "1.5" even
    /// where the culture would write "1,5".
    /// </summary>
    public class TextBoxCultureInvariantTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        /// <summary>
        /// One shared instance, exposed through the TextBox property.
        /// </summary>
        private static readonly ITreeTableViewEditor s_textBox = new TextBoxCultureInvariantTreeTableViewEditor();

        #region Methods
        /// <summary>
        /// Converts an object to a string.
        /// </summary>
        /// <param name="value">Object to be converted.</param>
        /// <returns>String value upon success, null upon failure.</returns>
        protected override string ConvertToString(object value)
        {
            // A null value yields null without consulting any converter.
            if (value != null)
            {
                TypeConverter typeConverter = TypeDescriptor.GetConverter(value);
                if (typeConverter != null)
                    if (typeConverter.CanConvertTo(typeof(string)))
                        return typeConverter.ConvertToInvariantString(value);
            }

            return null;
        }

        /// <summary>
        /// Converts a string to an object.
        /// </summary>
        /// <param name="stText">String to be converted.</param>
        /// <param name="type">Type of the object to be converted to.</param>
        /// <returns>Object value upon success, null upon failure.</returns>
        protected override object ConvertFromString(string stText, Type type)
        {
            // Null text or a type whose converter cannot read strings yields null. Unparsable text
            // makes the converter throw.
            if (stText != null)
            {
                TypeConverter typeConverter = TypeDescriptor.GetConverter(type);
                if (typeConverter != null)
                    if (typeConverter.CanConvertFrom(typeof(string)))
                        return typeConverter.ConvertFromInvariantString(stText);
            }

            return null;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a cell editor that is based on a standard text-edit control.
        /// </summary>
        /// <returns>A cell editor that is based on a standard text-edit control.</returns>
        public static ITreeTableViewEditor TextBox
        {
            // Always returns the same instance.
            get { return s_textBox; }
        }
        #endregion
    }
}
