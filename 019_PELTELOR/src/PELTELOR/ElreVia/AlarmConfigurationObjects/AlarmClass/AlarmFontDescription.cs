using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass
{
    /// <summary>
    /// Description for an alarm font based on a font.
    /// </summary>
    /// <remarks>This class simplifies the access and check of specific details of an AlarmMessageObject like the font.</remarks>
    public sealed class AlarmFontDescription : IAlarmFontDescription
    {
        private string _stFontName = null;
        private float _fFontSize = 0;
        private System.Int32 _iFontStyle = 0;

        internal AlarmFontDescription(string stFontName, float fFontSize, System.Int32 iFontStyle)
        {
            _stFontName = stFontName;
            _fFontSize = fFontSize;
            _iFontStyle = iFontStyle;
        }

        /// <summary>
        /// Equality and hashing both go through ToString, so they stay consistent. Two descriptions
        /// are equal when name, size and style format to the same text, e.g. "Arial, size 10, style
        /// 1". Any object whose ToString gives that text compares equal too.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj != null && this.ToString().Equals(obj.ToString());
        }

        public override string ToString()
        {
            // The size is formatted with the current culture, so 10.5 may appear as "10.5" or
            // "10,5".
            return string.Format("{0}, size {1}, style {2}", _stFontName, _fFontSize, _iFontStyle);
        }

        /// <summary>
        /// The name of the font.
        /// </summary>
        public string Name
        {
            get { return _stFontName; }
        }

        /// <summary>
        /// The size of the font.
        /// </summary>
        public float Size
        {
            get { return _fFontSize; }
        }

        /// <summary>
        /// The style of the font.
        /// </summary>
        public System.Int32 Style
        {
            get { return _iFontStyle; }
        }
    }
}
