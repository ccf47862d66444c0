/*
 * Holds one safety logical I/O parameter built from a parameter set: name, raw value, optional
 * symbolic (enum) name, description, unit, bit placement and value range. The constructor parses
 * the set's strings, chooses how to read the value from its type, and fills numeric bounds for the
 * integer types. Two methods keep the binary value, the value string and the symbolic name in
 * step, one starting from a number and one from a symbolic name. Text getters translate through
 * the language table, and CurrentLanguage has to be set before Languages for localized symbolic
 * names to be accepted.
 */
#region using
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
#endregion

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    public class SafetyLogicalIOParamEntry : GenericObject2, ISafetyLogicalIOParamEntry2
    {
        #region fields

        private long _lId = -1;
        private string _stName = string.Empty;
        private string _stValue = string.Empty;
        private string _stSymbValue = string.Empty;
        private long _lBinaryValue;
        /// <summary>
        /// Maps each symbolic name to its binary and string values; only the parameter-set
        /// constructor assigns it, and the value setters, SymbolicValues and the Languages setter
        /// enumerate it directly.
        /// </summary>
        private Dictionary<string, SafetyProtParamAuxObject.ParamValues> _symbValueToBinValue = null;
        private string _stComment = string.Empty;
        private string _stUnit = string.Empty;
        private bool _bSigned = false;
        private string _stType = string.Empty;
        private bool _bShowEntry = true;
        private bool _bReadOnly = false;
        private int _nBitOffset;
        private int _nBitLength;
        private long _lRangeLower;
        private long _lRangeUpper;
        /// <summary>
        /// Unsigned bounds are filled when the entry is not signed; the signed pair above is filled
        /// otherwise.
        /// </summary>
        private ulong _ulRangeLower;
        private ulong _ulRangeUpper;
        /// <summary>
        /// The constructor never sets the floating-point bounds; they change only through
        /// FRangeLower and FRangeUpper.
        /// </summary>
        private double _dFRangeLower;
        private double _dFRangeUpper;
        private bool _bHexDisplay = false;

        /// <summary>
        /// While null, only original symbolic names are accepted and the Languages setter builds no
        /// reverse map.
        /// </summary>
        private string _stCurrentLanguage = null;
        private Dictionary<string, Dictionary<string, string>> _dictLanguages;
        /// <summary>
        /// Reverse map from translated symbolic name to original key; entries are added by the
        /// Languages setter and never removed, so names from an earlier language still resolve.
        /// </summary>
        private Dictionary<string, string> _enumLocalizedToOriginalValues = new System.Collections.Generic.Dictionary<string, string>();

        #endregion

        /// <summary>
        /// Leaves the symbolic map null.
        /// </summary>
        public SafetyLogicalIOParamEntry()
        {
        }

        public SafetyLogicalIOParamEntry(SafetyProtParamAuxObject.ParamSet ps)
        {
            _stName = ps.Name;
            _stValue = ps.Value;
            _symbValueToBinValue = ps.EnumValues;
            _stUnit = ps.Unit;
            _stComment = ps.Description;
            // int.Parse throws when BitOffset or BitLength is not an integer, unlike the TryParse
            // calls below, which fall back to defaults.
            _nBitOffset = int.Parse(ps.BitOffset);
            _nBitLength = int.Parse(ps.BitLength);
            // An unparsable Signed leaves the entry unsigned; it is read here because the
            // formatting at the value step depends on it.
            bool.TryParse(ps.Signed, out _bSigned);

            // Text values are kept verbatim with no symbolic name.
            if (SddStrings.TYPE_TEXT == ps.Type)
            {
                ParameterSymbolicValue = string.Empty;
                ParameterValue = ps.Value;
            }
            else if (long.TryParse(ps.Value, out _lBinaryValue) ||
                long.TryParse(ObjectsCommon.RemoveHexPrefix(ps.Value), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out  _lBinaryValue))
            {
                SetValueAndSymbValueFromBinaryValue(_lBinaryValue);
            }

            // A failed parse sets the Id to 0, so -1 remains only for entries made with the
            // parameterless constructor.
            long.TryParse(ps.Id, out _lId);
            _stType = ps.Type;
            // Blobs are always hidden; other types are hidden only when Hide equals the true
            // string.
            if (SddStrings.TYPE_BLOB == ps.Type)
            {
                _bShowEntry = false;
            }
            else
            {
                _bShowEntry = SddStrings.BOOL_TRUE != ps.Hide;
            }

            if (SddStrings.BOOL_TRUE == ps.ReadOnly)
            {
                _bReadOnly = true;
            }

            // Only 32- and 64-bit integer types get bounds and hex display; other types keep zero
            // bounds.
            if (SddStrings.TYPE_INT32 == ps.Type || SddStrings.TYPE_INT64 == ps.Type)
            {
                if (SddStrings.FORMAT_HEX == ps.DisplayFormat)
                {
                    _bHexDisplay = true;
                }
                if (_bSigned)
                {
                    // A missing or unparsable bound falls back to the type's limit, e.g. a signed
                    // 32-bit entry with no RangeLower gets -2147483648.
                    if (!long.TryParse(ps.RangeLower, out _lRangeLower))
                    {
                        _lRangeLower = ((SddStrings.TYPE_INT64 == ps.Type) ? Int64.MinValue : Int32.MinValue);
                    }
                    if (!long.TryParse(ps.RangeUpper, out _lRangeUpper))
                    {
                        _lRangeUpper = ((SddStrings.TYPE_INT64 == ps.Type) ? Int64.MaxValue : Int32.MaxValue);
                    }
                }
                else
                {
                    if (!UInt64.TryParse(ps.RangeLower, out _ulRangeLower))
                    {
                        _ulRangeLower = (ulong)((SddStrings.TYPE_INT64 == ps.Type) ? UInt64.MinValue : UInt32.MinValue);
                    }
                    if (!UInt64.TryParse(ps.RangeUpper, out _ulRangeUpper))
                    {
                        _ulRangeUpper = ((SddStrings.TYPE_INT64 == ps.Type) ? UInt64.MaxValue : UInt32.MaxValue);
                    }
                }
            }
        }

        public long Id
        {
            get { return _lId; }
            set { _lId = value; }
        }

        private bool _bOutCommented = false;
        public bool OutCommented
        {
            get { return _bOutCommented; }
            set
            {
                _bOutCommented = value;
            }
        }

        /// <summary>
        /// Returns the untranslated stored strings in the order name, value, symbolic name,
        /// comment, unit.
        /// </summary>
        public string[] GetColumnContents()
        {
            return new string[] { _stName, _stValue, _stSymbValue, _stComment, _stUnit, };
        }

        public string ParameterName
        {
            // Reads are translated, writes store the untranslated key.
            get { return IOHelpers.GetLanguageString(_stName, CurrentLanguage, Languages); }
            set { _stName = value; }
        }

        public string ParameterValue
        {
            get { return _stValue; }
            set { _stValue = value; }
        }

        public bool ShowEntry
        {
            get { return _bShowEntry; }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public bool ReadOnly
        {
            get { return _bReadOnly; }
        }

        public bool Signed
        {
            get { return _bSigned; }
        }
        public bool HexDisplay
        {
            get { return _bHexDisplay; }
        }

        public void SetValueAndSymbValueFromBinaryValue(long lBinaryValue)
        {
            _lBinaryValue = lBinaryValue;
            // The first entry whose binary value matches wins; with no match, the symbolic name
            // keeps whatever it held before.
            foreach (KeyValuePair<string, SafetyProtParamAuxObject.ParamValues> pair in _symbValueToBinValue)
            {
                if (pair.Value.BinaryValue == lBinaryValue)
                {
                    ParameterSymbolicValue = pair.Key;
                    ParameterValue = pair.Value.StringValue;
                    return;
                }
            }
            // For -1: signed decimal gives "-1", unsigned decimal "18446744073709551615", and hex
            // in either case "0xFFFFFFFFFFFFFFFF".
            if (_bSigned)
            {
                if (_bHexDisplay)
                {
                  ParameterValue = "0x" + lBinaryValue.ToString("X");
                }
                else
                {
                  ParameterValue = lBinaryValue.ToString();
                }
            }
            else
            {
                if (_bHexDisplay)
                {
                  ulong ulBinaryValue = (ulong)lBinaryValue;
                  ParameterValue = "0x" + ulBinaryValue.ToString("X");
                }
                else
                {
                  ParameterValue = ((ulong)(lBinaryValue)).ToString();
                }
            }
        }

        public void SetValueAndBinaryValueFromSymbValue(string stSymbValue)
        {

            // An empty name changes nothing; a null name reaches ContainsKey, which throws.
            if (string.Empty == stSymbValue)
            {
                return;
            }

            if (_symbValueToBinValue.ContainsKey(stSymbValue))
            {
                _lBinaryValue = _symbValueToBinValue[stSymbValue].BinaryValue;
                ParameterValue = _symbValueToBinValue[stSymbValue].StringValue;
                ParameterSymbolicValue = stSymbValue;
            }
            else if (CurrentLanguage != null)    // the enum value may be a localized one
            {
                if (_enumLocalizedToOriginalValues.ContainsKey(stSymbValue))
                {
                    string stOriginalValue = _enumLocalizedToOriginalValues[stSymbValue];
                    _lBinaryValue = _symbValueToBinValue[stOriginalValue].BinaryValue;
                    ParameterValue = _symbValueToBinValue[stOriginalValue].StringValue;
                    // Stores the original key, so the getter translates it again for display.
                    ParameterSymbolicValue = stOriginalValue;
                }
            }
        }

        public string ParameterSymbolicValue
        {
            // Translated on read like the name, so the displayed text can differ from the stored
            // key.
            get { return IOHelpers.GetLanguageString(_stSymbValue, CurrentLanguage, Languages); }
            set { _stSymbValue = value; }
        }

        public List<string> SymbolicValues
        {
            get 
            {
                // A fresh list is built on each call, in the map's enumeration order, and its
                // entries can be passed back to SetValueAndBinaryValueFromSymbValue.
                List<string> listValues = new List<string>();

                // It's mandatory to localize all the values in the list for multilanguage
                foreach (string stValue in _symbValueToBinValue.Keys )
                {
                    listValues.Add(IOHelpers.GetLanguageString(stValue, CurrentLanguage, Languages));
                }

                return listValues; 
            }
        }

        public string ParameterComment
        {
            get { return IOHelpers.GetLanguageString(_stComment, CurrentLanguage, Languages); }
            set { _stComment = value; }
        }

        public string ParameterUnit
        {
            get { return IOHelpers.GetLanguageString(_stUnit, CurrentLanguage, Languages); }
            set { _stUnit = value; }
        }

        /// <summary>
        /// The setter updates only the number; call SetValueAndSymbValueFromBinaryValue to keep the
        /// strings in step.
        /// </summary>
        public long BinaryValue
        {
            get { return _lBinaryValue; }
            set { _lBinaryValue = value; }
        }
        public int BitOffset
        {
            get { return _nBitOffset; }
            set { _nBitOffset = value; }
        }

        public int BitLength
        {
            get { return _nBitLength; }
            set { _nBitLength = value; }
        }

        /// <summary>
        /// Signed bounds; unsigned entries use URangeLower and URangeUpper instead.
        /// </summary>
        public long RangeLower
        {
            get { return _lRangeLower; }
            set { _lRangeLower = value; }
        }

        public long RangeUpper
        {
            get { return _lRangeUpper; }
            set { _lRangeUpper = value; }
        }

        public UInt64 URangeLower
        {
          get { return _ulRangeLower; }
          set { _ulRangeLower = value;}
        }

        public UInt64 URangeUpper
        {
          get { return _ulRangeUpper; }
          set { _ulRangeUpper = value; }
        }

        public double FRangeLower
        {
            get { return _dFRangeLower; }
            set { _dFRangeLower = value; }
        }

        public double FRangeUpper
        {
            get { return _dFRangeUpper; }
            set { _dFRangeUpper = value; }
        }

        /// <summary>
        /// The raw type string from the parameter set, compared against the SddStrings type
        /// constants in the constructor.
        /// </summary>
        public string Type
        {
            get {return _stType;}
        }

        /// <summary>
        /// Changing this alone does not rebuild the reverse map; assign Languages again afterwards.
        /// </summary>
        public string CurrentLanguage
        {
            get { return _stCurrentLanguage; }
            set { _stCurrentLanguage = value; }
        }
        public Dictionary<string, Dictionary<string, string>> Languages
        {
            get { return _dictLanguages; }
            set 
            {  
                _dictLanguages = value;

                // Initialize _enumLocalizedToOriginalValues
                if (CurrentLanguage != null && value != null)
                {
                    foreach (string stValue in _symbValueToBinValue.Keys)
                    {
                        _enumLocalizedToOriginalValues[IOHelpers.GetLanguageString(stValue, CurrentLanguage, Languages)] = stValue;
                    }
                }

            }
        }
    }
}
