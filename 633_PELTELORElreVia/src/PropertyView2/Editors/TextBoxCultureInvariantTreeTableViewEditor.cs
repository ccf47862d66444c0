/*
 * A tree table text box editor that formats and parses values with the invariant culture instead
 * of the current one. For example, a double shows as "1.5" whatever the user's locale. A shared
 * instance is available through TextBox.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView2.Editors
{
    public class TextBoxCultureInvariantTreeTableViewEditor : PropertyView.Controls.TextBoxTreeTableViewEditor
    {
        #region Construction
        public TextBoxCultureInvariantTreeTableViewEditor()
        { }
        #endregion
        #region Properties
        /// <summary>
        /// Singleton for a culture invariant TextBox editor.
        /// </summary>
        public static ITreeTableViewEditor TextBox { get; } = new TextBoxCultureInvariantTreeTableViewEditor();
        #endregion
        #region Methods
        protected override string ConvertToString(object value)
        {
            if (value != null)
            {
                // The converter comes from the value's runtime type.
                TypeConverter c = TypeDescriptor.GetConverter(value);
                if (c?.CanConvertTo(typeof(string)) == true)
                    return c.ConvertToInvariantString(value);
            }
            // Null means either a null value or a type that has no string conversion.
            return null;
        }

        protected override object ConvertFromString(string stText, Type type)
        {
            if (stText != null)
            {
                // The converter comes from the target type, because the text itself carries no
                // type.
                TypeConverter c = TypeDescriptor.GetConverter(type);
                if (c?.CanConvertFrom(typeof(string)) == true)
                    return c.ConvertFromInvariantString(stText);
            }
            // Null text, or a type that cannot convert from string, gives null.
            return null;
        }
        #endregion
    }
}
