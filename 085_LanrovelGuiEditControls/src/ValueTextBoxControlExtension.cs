/*
 * Static extension helpers that set a ValueTextBoxControl's background, font and text colour from
 * outside the control. They read its non-public state (last parameter result, default and edit
 * fonts, default text colour) by field name through reflection. Unlike the control's own
 * SetBackColor, the background helper decides from the current ReadOnly flag rather than
 * editability, and it never changes ReadOnly.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Lanrovel.Gui.EditControls
{
    public static class ValueTextBoxControlExtension
    {
        public static void SetTextBoxBackColor(this ValueTextBoxControl valueTextBoxControl)
        {
            IParameterResult lastParameterResult = valueTextBoxControl.GetMemberValue<IParameterResult>("lastParameterResult");
            if (lastParameterResult == null)
            {
                return;
            }

            // error?
            if (lastParameterResult.HasError && (valueTextBoxControl.ReadOnly == true))
            {
                valueTextBoxControl.BackColor = Colors.ReadError;
            }
            else
            {
                if (valueTextBoxControl.ReadOnly == false)
                {
                    valueTextBoxControl.BackColor = (lastParameterResult.DataSource == ParameterValueDataSource.Offline) ? Colors.OfflineValue : Colors.DeviceValue;
                }
                else
                {
                    valueTextBoxControl.BackColor = (lastParameterResult.DataSource == ParameterValueDataSource.Offline) ? Colors.OfflineReadOnlyValue : Colors.DeviceReadOnlyValue;
                }
            }
        }

        public static void SetTextBoxDefaultFont(this ValueTextBoxControl valueTextBoxControl)
        {
            // Falls back to the current font when the field is not found or is still unset, which
            // leaves the font unchanged.
            Font defaultFont = valueTextBoxControl.GetMemberValue<Font>("defaultFont") ?? valueTextBoxControl.Font;
            valueTextBoxControl.Font = defaultFont;
        }

        public static void SetTextBoxDefaultForeColor(this ValueTextBoxControl valueTextBoxControl)
        {
            Color defaultForeColor = valueTextBoxControl.GetMemberValue<Color>("defaultForeColor");
            // A missing field yields default(Color), which is Color.Empty, so the current
            // ForeColor is kept.
            if (defaultForeColor.IsEmpty)
            {
                defaultForeColor = valueTextBoxControl.ForeColor;
            }

            valueTextBoxControl.ForeColor = defaultForeColor;
        }

        public static void SetTextBoxEditForeColor(this ValueTextBoxControl valueTextBoxControl)
        {
            valueTextBoxControl.ForeColor = Colors.EditChanged;
        }

        public static void SetTextBoxEditFont(this ValueTextBoxControl valueTextBoxControl)
        {
            // When no italic font is found, a new one is built on each call and is not stored in
            // the control.
            Font editFont = valueTextBoxControl.GetMemberValue<Font>("editFont")
                ?? new Font(valueTextBoxControl.Font.FontFamily, valueTextBoxControl.Font.Size, FontStyle.Italic);
            valueTextBoxControl.Font = editFont;
        }

        /// <summary>
        /// Looks the field up on the runtime type; returns default(T) when no such field exists or
        /// when reading or casting throws.
        /// </summary>
        private static T GetMemberValue<T>(this ValueTextBoxControl valueTextBoxControl, string memberName)
        {
            try
            {
                FieldInfo fieldInfo = valueTextBoxControl.GetType().GetField(
                    memberName,
                    BindingFlags.Instance | BindingFlags.NonPublic);

                if (null == fieldInfo)
                {
                    return default(T);
                }

                return (T)fieldInfo.GetValue(valueTextBoxControl);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
