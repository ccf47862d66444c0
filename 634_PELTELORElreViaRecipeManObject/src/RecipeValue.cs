/*
 * Holds one recipe value as text together with its type class, and both are persisted. For REAL
 * and LREAL values, text containing a hexadecimal float literal marked by F16# is converted by the
 * setter into round-trip decimal text in en-US culture. All other input is stored exactly as
 * given.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LogicObject;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Application;

namespace PELTELOR.ElreVia.RecipeManObject
{
    [TypeGuid("{57D4D5A5-2244-4ADB-B7C3-3E65DA497DCC}")]
    [StorageVersion("3.3.0.0")]
    public class RecipeValue : GenericObject2, IRecipeValue
    {
        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        TypeClass _tc;

        [DefaultSerialization("Value")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stVal = string.Empty;

        public RecipeValue()
        {
        }

        /// <summary>
        /// The type class is fixed here; no setter changes it later.
        /// </summary>
        public RecipeValue(TypeClass type)
        {
            _tc = type;
        }

        public TypeClass Type
        {
            get { return _tc; }
        }

        public string Value
        {
            get 
            { 
                return _stVal; 
            }
            set
            {
                // Null is rejected, so Value is never null; an empty string is kept as is.
                if (value == null) throw new ArgumentNullException("value");

                Double d;
                if (this.Type == TypeClass.Real && TryParseHexRealString(value, out d))
                {
                    // The parsed double is narrowed to single precision first, so the stored text
                    // matches what a REAL can hold.
                    _stVal = ((Single)d).ToString("r", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                }
                else if (this.Type == TypeClass.LReal && TryParseHexRealString(value, out d))
                {
                    _stVal = d.ToString("r", System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                }
                else
                {
                    _stVal = value;
                }
            }
        }

        private bool TryParseHexRealString(string st, out Double d)
        {
            d = Double.NaN;

            if (!String.IsNullOrEmpty(st))
            {
                // Everything from the first F16# onward is handed to the parser, so any text
                // before the marker is dropped.
                int start = st.IndexOf("F16#");
                if (start >= 0)
                {
                    d = FloatingPointUtils.ParseHexString(st.Substring(start));
                    // True only means the marker was found; the parsed number itself is not
                    // checked here.
                    return true;
                }
            }

            return false;
        }
    }
}
