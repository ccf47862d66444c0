/*
 * Turns the recipe manager storage settings into a column list, a token separator and a file
 * extension. Defaults are no columns, ":=" and "txtrecipe", and each is kept when its setting is
 * null; an empty separator also keeps the default. The constructor does all of the parsing, and
 * the properties only return the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Helper class interpreting the information from IRecipeManagerStorageSettings
    /// </summary>
    internal class StorageSettingsHelper
    {
        /// <summary>
        /// Starts as an empty array, so Columns never returns null.
        /// </summary>
        private StorageColumn[] _columns = new StorageColumn[0];
        private string _stSeparator = ":=";
        private string _stExtension = "txtrecipe";

        public StorageSettingsHelper(IRecipeManagerStorageSettings storageSettings)
        {
            if (storageSettings != null)
            {
                ParseColumns(storageSettings.ColumnList);
                if (!string.IsNullOrEmpty(storageSettings.TokenSeparator))
                {
                    _stSeparator = storageSettings.TokenSeparator;
                }
                DeriveExtension(storageSettings.FileExtension);
            }
        }

        private void DeriveExtension(string stExtension)
        {
            // " .csv. " becomes "csv"; an empty or blank setting is not null, so it replaces the
            // default with an empty extension.
            if (stExtension != null)
            {
                // remove leading/trailing dots
                _stExtension = stExtension.Trim().Trim('.');
            }
        }

        // only columns known 
        private void ParseColumns(string stColumns)
        {
            // The column setting is a '|'-separated list of integer StorageColumn values.
            if (stColumns != null)
            {
                List<StorageColumn> columns = new List<StorageColumn>();

                // get cols
                string[] stValues = stColumns.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string stValue in stValues)
                {
                    int nValue;
                    // Text that is not a number, values that are not defined in StorageColumn, and
                    // Invalid are all dropped. Duplicates are kept, and the order given is
                    // preserved.
                    if (int.TryParse(stValue, out nValue) && Enum.IsDefined(typeof(StorageColumn), nValue) && (StorageColumn.Invalid != (StorageColumn)nValue))
                    {
                        columns.Add((StorageColumn)nValue);
                    }
                }
                // The default is replaced even when no entry survives, which leaves an empty
                // array.
                _columns = columns.ToArray();
            }
        }

        /// <summary>
        /// Gets the columns
        /// </summary>
        public StorageColumn[] Columns { get { return _columns; } }

        /// <summary>
        /// Gets the token separator
        /// </summary>
        public string TokenSeparator { get { return _stSeparator; } }

        /// <summary>
        /// Gets the file extension
        /// </summary>
        public string FileExtension { get { return _stExtension; } }

    }
}
