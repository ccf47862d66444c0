/*
 * Defines the value objects a parsed style is built from: the identification with its localized
 * forms, fonts, images, typed entries and meta information. Constructors validate their arguments
 * and set the state; the only later changes go through the internal setters for LocalizedKey and
 * for the meta info's base name and partial flag. Display names are rebuilt from the stored parts
 * on each access through DisplayNameHelper. Entry values are checked against their declared type
 * in the constructor, so each entry's Value matches its Type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

using PELTELOR.ElreVia.VisualStyles.Resources;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualStyles
{
    [DebuggerDisplay("{DisplayName}")]
    public class VisualizationStyleIdentification : IVisualizationStyleIdentification
    {
        private string _stName;
        private string _stCompany;
        private Version _Version;
        private string _stLocalizedName;
        private string _stLocalizedCompany;

        /// <summary>
        /// Name and company must be non-empty and free of the characters ContainsInvalidPathChar
        /// reports; the version is not checked and may be null, and only a null localized value
        /// falls back to the untranslated one, so an empty localized value is kept.
        /// </summary>
        public VisualizationStyleIdentification(string stName, string stCompany, Version version, string stLocalizedName, string stLocalizedCompany)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            if (stName == String.Empty)
                throw new ArgumentException("stName", "Must be a non empty string");
            if (stCompany == null)
                throw new ArgumentNullException("stCompany");
            if (stCompany == String.Empty)
                throw new ArgumentException("stCompany", "Must be a non empty string");

            CheckForInvalidChars(stName);
            CheckForInvalidChars(stCompany);

            _stName = stName;
            _stCompany = stCompany;
			_Version = version;

            if (stLocalizedName == null)
            {
                _stLocalizedName = _stName;
            }
            else
            {
                _stLocalizedName = stLocalizedName;
            }

            if (stLocalizedCompany == null)
            {
                _stLocalizedCompany = _stCompany;
            }
            else
            {
                _stLocalizedCompany = stLocalizedCompany;
            }
        }
        
        /// <summary>
        /// Throws a repository exception whose message names the character reported as invalid.
        /// </summary>
        private void CheckForInvalidChars(string st)
        {
            char cInvalid;

            if (Utilities.ContainsInvalidPathChar(st, out cInvalid))
            {
                string stMsg = string.Format(Strings.CharNotAllowedInNameOrCompany, cInvalid);
                throw new VisualStylesRepositoryException(stMsg);
            }
        }

        #region IVisualizationStyleIdentification Members

        public string Name
        {
            get { return _stName; }
        }

        public string Company
        {
            get { return _stCompany; }
        }

		public Version Version
		{
            get { return _Version; }
		}

        /// <summary>
        /// Computed on every access, so it always reflects the stored name, company and version.
        /// </summary>
        public string DisplayName
        {
            get { return DisplayNameHelper.BuildDisplayName(_stName, _stCompany, _Version); }
        }

        public string LocalizedName
        {
            get { return _stLocalizedName; }
        }

        public string LocalizedCompany
        {
            get { return _stLocalizedCompany; }
        }

        public string LocalizedDisplayName
        {
            get { return DisplayNameHelper.BuildDisplayName(_stLocalizedName, _stLocalizedCompany, _Version); }
        }

        #endregion
    }

    [DebuggerDisplay("StyleFont: {_stName}, {_size}, ...")]
    public class VisualizationStyleFont : IVisualizationStyleFont
    {
        private string _stName;
        private int _size;
        private FontStyle _style;

        /// <summary>
        /// The size is not range-checked here; the parser only passes sizes of zero or more.
        /// </summary>
        public VisualizationStyleFont(string stName, int size, FontStyle style)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
            if (stName == String.Empty)
                throw new ArgumentException("stName");
            _stName = stName;
            _size = size;
            _style = style;
        }

        #region IVisualizationStyleFont Members

        public string Name
        {
            get { return _stName; }
        }

        public int Size
        {
            get { return _size; }
        }

        public FontStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// The size is taken as pixels rather than points, and each call returns a new Font for the
        /// caller to dispose.
        /// </summary>
        public Font CreateFont()
        {
            Font ft = new Font(_stName, _size, Style, GraphicsUnit.Pixel);
            return ft;
        }
        #endregion
    }

    [DebuggerDisplay("StyleImage: {_stAbsolutePath}")]
    public class VisualizationStyleImage : IVisualizationStyleImage
    {
        private string _stAbsolutePath;
        private string _stRelativePath;

        /// <summary>
        /// Only the absolute path is required; the relative path is stored as given and may be
        /// null.
        /// </summary>
        public VisualizationStyleImage(string stAbsolutePath, string stRelativePath)
        {
            if (stAbsolutePath == null)
                throw new ArgumentNullException("stAbsolutePath");

            _stAbsolutePath = stAbsolutePath;
            _stRelativePath = stRelativePath;
        }

        public string ImageFilePath
        {
            get { return _stAbsolutePath; }
        }

        /// <summary>
        /// Reads the file when called, so a file changed or removed after parsing affects the
        /// result.
        /// </summary>
        public Image CreateImage()
        {
            return Utilities.LoadImageFromFile(_stAbsolutePath);
        }

        internal string RelativePath
        {
            get { return _stRelativePath; }
        }
    }

    [DebuggerDisplay("StyleEntry {_stKey}: {_value}")]
    public class VisualizationStyleEntry : IVisualizationStyleEntry
    {
        private string _stKey;
        private string _stLocalizedKey;
        private VisualizationStyleEntryType _type;
        private object _value;
        /// <summary>
        /// Used as a case-insensitive set of attribute names; the values are always null.
        /// </summary>
        private Dictionary<string, object> _dictAttributes = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string _stOptDisplayAfter; // maintained internally, saves reading all attributes when needed

        /// <summary>
        /// Value and attributes must be non-null and the value must fit the type; a null or empty
        /// localized key falls back to the key.
        /// </summary>
        public VisualizationStyleEntry(string stKey, string stLocalizedKey, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes)
        {
            if (stKey == null)
                throw new ArgumentNullException("stKey");
            if (value == null)
                throw new ArgumentNullException("value");
            if (attributes == null)
                throw new ArgumentNullException("attributes");

            CheckValueType(type, value);

            _stKey = stKey;
            if (String.IsNullOrEmpty(stLocalizedKey))
            {
                _stLocalizedKey = _stKey;
            }
            else
            {
                _stLocalizedKey = stLocalizedKey;
            }
            _type = type;
            _value = value;

            foreach (string st in attributes)
            {
                // The indexer rather than Add lets duplicate attributes, including ones differing
                // only in case, collapse into one without throwing.
                _dictAttributes[st] = null;
            }

            SearchDisplayAfter();
        }

        #region IVisualizationStyleEntry Members

        public string Key
        {
            get { return _stKey; }
        }

        public string LocalizedKey
        {
            get { return _stLocalizedKey; }
            // Null resets the localized key to the key, but unlike the constructor an empty string
            // is stored as is.
            internal set
            {
                if (value != null)
                {
                    _stLocalizedKey = value;
                }
                else
                {
                    _stLocalizedKey = _stKey;
                }
            }
        }

        public VisualizationStyleEntryType Type
        {
            get { return _type; }
        }

        public object Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Matches regardless of case because of the dictionary's comparer.
        /// </summary>
        public bool HasAttribute(string stAttribute)
        {
            if (stAttribute == null)
                throw new ArgumentNullException("stAttribute");

            return _dictAttributes.ContainsKey(stAttribute);
        }

        #endregion

        #region internal properties
        internal string DisplayAfter
        {
            get { return _stOptDisplayAfter; }
        }

        #endregion internal properties

        #region debug value checks

        /// <summary>
        /// Runs once in the constructor; a type without a case here always fails, and
        /// value.GetType() is reached only with a non-null value since the constructor checks that
        /// first.
        /// </summary>
        private static void CheckValueType(VisualizationStyleEntryType type, object value)
        {
            bool bValid = false;
            switch (type)
            {
                case VisualizationStyleEntryType.Color:
                    bValid = value is Color;
                    break;
                case VisualizationStyleEntryType.DWord:
                    bValid = value is uint;
                    break;
                case VisualizationStyleEntryType.Integer:
                    bValid = value is int;
                    break;
                case VisualizationStyleEntryType.Font:
                    bValid = value is IVisualizationStyleFont;
                    break;
                case VisualizationStyleEntryType.Image:
                    bValid = value is IVisualizationStyleImage;
                    break;
                case VisualizationStyleEntryType.String:
                    bValid = value is String;
                    break;
                default:
                    break;
            }
            if (!bValid)
                throw new VisualStylesException("Unexpected type of styleentryvalue: Found <" + value.GetType().ToString() + ">, expected <" + type.ToString() + ">");
        }

        #endregion debug value checks

        /// <summary>
        /// Extracts the text after "displayAfter=", e.g. "displayAfter=Border" gives "Border"; the
        /// prefix match is case-sensitive, and with several such attributes the first one the
        /// dictionary enumerates wins.
        /// </summary>
        private void SearchDisplayAfter()
        {
            foreach (string key in _dictAttributes.Keys)
            {
                if (key.StartsWith("displayAfter="))
                {
                    _stOptDisplayAfter = key.Remove(0, "displayAfter=".Length);
                    break;
                }
            }
        }
    }

    #region IVisualizationStyleMetaInformation
    [DebuggerDisplay("{DebugInfo}")]
    internal class VisualizationStyleMetaInfo : IVisualizationStyleMetaInformation
    {
        private readonly IVisualizationStyleIdentification _styleIdent;
        private string _baseStyleDisplayName;
        private bool _partial;

        #region ctor
        /// <summary>
        /// Leaves the partial flag false and the base name null until the internal setters assign
        /// them.
        /// </summary>
        internal VisualizationStyleMetaInfo(IVisualizationStyleIdentification styleIdent)
        {
            this._styleIdent = styleIdent;
        }

        /// <summary>
        /// Copies identification, partial flag and base name from an existing style, which must not
        /// be null.
        /// </summary>
        internal VisualizationStyleMetaInfo(IVisualizationStyle2 style)
        {
            this._styleIdent = style.Identification;
            this._partial = style.IsPartialStyle;
            this._baseStyleDisplayName = style.BaseStyleDisplayName;
        }
        #endregion ctor

        #region IVisualizationStyleMetaInformation Members
        public IVisualizationStyleIdentification Identification
        {
            get { return _styleIdent; }
        }

        public string BaseStyleDisplayName
        {
            get { return _baseStyleDisplayName; }
            internal set { _baseStyleDisplayName = value; }
        }

        public bool IsPartialStyle
        {
            get { return _partial; }
            internal set { _partial = value; }
        }

        #endregion

        #region Debuginfo
        /// <summary>
        /// Shows the style name with " (partial)" and " -&gt; " plus the base display name when
        /// they apply.
        /// </summary>
        private string DebugInfo
        {
            get { return _styleIdent.Name + (_partial ? " (partial)" : string.Empty) +
                            ((_baseStyleDisplayName != null) ? (" -> " + _baseStyleDisplayName) : string.Empty); }
        }
        #endregion Debuginfo

    }
    #endregion
}
