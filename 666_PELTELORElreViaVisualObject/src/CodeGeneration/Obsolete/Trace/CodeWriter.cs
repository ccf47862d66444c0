/*
 * Collects generated code text in one StringBuilder that callers fill through the Append methods
 * and read back through Result or ToString. Only AppendAssign writes the current Prefix before its
 * line. AppendWithoutPrefix and AppendAssign run their text through String.Format and end the
 * line, while Append and AppendFormat add no line break.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    using System;
    using System.Text;

    /// <summary>
    /// Represents a helper class to write code lines to a string builder.
    /// </summary>
    public class CodeWriter
    {
        String _stPrefix;

        StringBuilder _sb = new StringBuilder();

        internal CodeWriter()
        {
        }

        internal String Result
        {
            get { return _sb.ToString(); }
        }

        internal String Prefix
        {
            get { return _stPrefix; }
            set { _stPrefix = value; }
        }

        internal void Append(String stText)
        {
            this._sb.Append(stText);
        }

        internal void AppendFormat(String format, params Object[] args)
        {
            this._sb.AppendFormat(format, args);
        }

        internal void AppendLine()
        {
            this._sb.AppendLine();
        }

        internal void AppendLine(String value)
        {
            this._sb.AppendLine(value);
        }

        internal void AppendWithoutPrefix(String stFormat, params Object[] args)
        {
            // The text always goes through String.Format, even when no arguments are passed, so
            // literal braces must be doubled: "{{IF x}}" comes out as "{IF x}".
            this._sb.AppendLine(String.Format(stFormat, args));
        }

        internal void AppendAssign(String stFormat, params Object[] args)
        {
            // A null prefix is skipped, and an empty one adds nothing, so the line then matches
            // AppendWithoutPrefix.
            if (_stPrefix != null) 
                _sb.Append(_stPrefix);

            this._sb.AppendLine(String.Format(stFormat, args));
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override String ToString()
        {
            return Result;
        }
    }
}
