using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>Writes EDS lines (written from its callers in the EDS export).</summary>
    public static class StringBuilderExtensions
    {
        /// <summary>Appends one indented EDS entry line with its "$" comment after it.</summary>
        public static StringBuilder AppendLineWithComment(this StringBuilder builder, string stLine, string stComment)
        {
            builder.Append("        ").Append(stLine.PadRight(40));
            return string.IsNullOrEmpty(stComment) ? builder.AppendLine() : builder.Append(' ').AppendLine(stComment);
        }
    }
}
