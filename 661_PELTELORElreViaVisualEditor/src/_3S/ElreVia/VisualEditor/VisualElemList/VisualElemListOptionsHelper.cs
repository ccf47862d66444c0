using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
    /// <summary>
    /// Helper class for handling options for Visual element list.
    /// </summary>
    abstract class VisualElemListOptionsHelper
    {

        /// <summary>
        /// Subkey for the options.
        /// </summary>
        public static readonly string SUB_KEY = @"{779B0A62-C495-4877-B9C3-ABBEAED78C68}";

        #region Options

        /// <summary>
        /// Option widths of columns
        /// </summary>
        private static readonly string COLUMN_WIDTHS = "ColumnWidths";


        /// <summary>
        /// Get or set widhds of columns.
        /// </summary>
        public static int[] ColumnWidths
        {
            get
            {
                // Because of the type check, a value stored under this name with another type
                // reads as null, and the editor then falls back to default widths.
                if (OptionKey.HasValue(COLUMN_WIDTHS, typeof(System.Int32[])))
                {
                    return (int[])OptionKey[COLUMN_WIDTHS];
                }
                else
                {
                    return null;
                }
            }

            set { OptionKey[COLUMN_WIDTHS] = value; }
        }

        #endregion

        /// <summary>
        /// get current option key
        /// </summary>
        static IOptionKey OptionKey
        {
            get
            {
                // The user-level subkey is looked up again on every access.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Users).CreateSubKey(SUB_KEY);
            }
        }
    }
}
