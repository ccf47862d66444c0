/*
 * Describes one font by its name, size, style and a range string, persisted and cloned through
 * four private fields. The properties pass values straight to and from those fields. Two checks
 * compare it with another ISingleFontAndRangeInfo: Equals requires all four values to match, while
 * EqualsWithoutFontRange skips the range, so entries that differ only in range compare as equal.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compression;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// defines if the visualization has to use a certain font. 
    /// <PersistencyVersions>
    /// <PersistencyVersion>3.5.8.0: Added</PersistencyVersion>
    /// </PersistencyVersions>
    /// </summary>
    [TypeGuid("{4B6F4F48-6C5A-4BF1-817B-F9609B590417}")]
    [StorageVersion("3.5.8.0")]
    public class SingleFontAndRangeInfo : PELTELOR.ElreVia.Core.Objects.GenericObject2, ISingleFontAndRangeInfo
    {
        #region
        [DefaultSerialization("Fontname")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _Fontname;

        [DefaultSerialization("Fontsize")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private int _iFontsize;

        /// <summary>
        /// FontStyle is the System.Drawing flags enum, so one value can combine styles such as Bold
        /// | Italic; the field defaults to Regular, which is zero.
        /// </summary>
        [DefaultSerialization("FontStyle")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private FontStyle _iFontStyle;

        [DefaultSerialization("FontRange")]
        [StorageVersion("3.5.8.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private string _Fontrange;


        #endregion

        #region c'tors

        public SingleFontAndRangeInfo() : base()
        {
        }
        #endregion

        #region properties

        public  string Fontname 
        {
            get { return _Fontname; }
            set { _Fontname = value; }
        }

        public int Fontsize
        {
            get { return _iFontsize; }
            set { _iFontsize = value; }
        }

        public FontStyle Style
        {
            get { return _iFontStyle; }
            set { _iFontStyle = value; }
        }

        public string FontRange
        {
            get { return _Fontrange; }
            set { _Fontrange = value; }
        }
        #endregion
        #region methods

        #region METHODS: IEquatable<ISingleFontAndRangeInfo> Memebers
        public bool Equals(ISingleFontAndRangeInfo other)
        {
            // Strings are compared with ==, which is ordinal and case-sensitive: "Arial" and
            // "arial" differ, while two nulls match. Style must match as a whole flag set, and a
            // null other throws when its properties are read.
            if (other.Fontname == _Fontname &&
                other.Fontsize == _iFontsize &&
                other.Style == _iFontStyle &&
                other.FontRange == _Fontrange)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the same checks as Equals except FontRange; for example, Arial 12 Bold with
        /// range "a" against range "b" returns true here but false from Equals.
        /// </summary>
        public bool EqualsWithoutFontRange(ISingleFontAndRangeInfo other)
        {
            if (other.Fontname == _Fontname &&
                other.Fontsize == _iFontsize &&
                other.Style == _iFontStyle)
            {
                return true;
            }
            return false;
        }

        #endregion

        #endregion
    }
}
