/*
 * Wraps a StringBuilder and an IIndentation object so generated code lines are prefixed with the
 * current indentation, and callers raise or lower the level with Indent and DeIndent around nested
 * blocks. The indentation object is passed in, not created here, so level changes made through
 * this builder are seen by every other holder of the same object.
 */
using System;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	internal class IndentedStringBuilder
	{
		private StringBuilder _sb;
		private IIndentation _indent;

		public IndentedStringBuilder(IIndentation indent)
			: this(null, indent)
		{
		}

		public IndentedStringBuilder(StringBuilder sbExisting, IIndentation indent)
		{
			if (indent == null)
			{
				throw new ArgumentNullException("indent");
			}

			// A null builder is replaced by a fresh one, so the single-argument constructor starts
			// with empty output.
			if (sbExisting == null)
			{
				sbExisting = new StringBuilder();
			}
			_sb = sbExisting;
			_indent = indent;
		}

		public void Indent()
		{
			_indent.IncrementIndentation();
		}

		public void DeIndent()
		{
			_indent.DecrementIndentation();
		}

		public IIndentation Indentation
		{
			get
			{
				return _indent;
			}
		}

		public IndentedStringBuilder Append(string st)
		{
			_sb.Append(st);
			return this;
		}

		public IndentedStringBuilder AppendLine()
		{
			return AppendLine(String.Empty);
		}

		public IndentedStringBuilder AppendLine(string st)
		{
			// Only AppendLine writes the indentation prefix, and it ends the line with
			// Environment.NewLine; Append and AppendFormat add text mid-line without a prefix.
			_sb.Append(_indent.Indent);
			return Append(st + Environment.NewLine);
		}

		public IndentedStringBuilder AppendFormat(string stFormat, params object[] args)
		{
			return Append(String.Format(stFormat, args));
		}

		public IndentedStringBuilder AppendLineFormat(string stFormat, params object[] args)
		{
			return AppendLine(String.Format(stFormat, args));
		}

		public override string ToString()
		{
			return _sb.ToString();
		}
	}
}
