/*
 * Shared base for parse sinks that need only header data. All four flags report false, so the
 * parser is asked for no comments, no encoding, no content and no string-typed integrals.
 */
using System.Text;

using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Derived classes add SetIdentAndLocalization and AssignGeneralAttributes to complete the sink
	/// interface.
	/// </summary>
	internal abstract class NonContentParseSinkBase
	{
		public bool IncludeComments
		{
			get { return false; }
		}

		public bool IntegralValuesAsStrings
		{
			get { return false; }
		}

		public bool IncludeEncoding
		{
			get { return false; }
		}


		public bool IncludeStyleContent
		{
			get { return false; }
		}

		/// <summary>
		/// Throws on every call, so a parser that still delivers entries while IncludeStyleContent
		/// is false fails at once instead of being silently ignored.
		/// </summary>
		public void AddEntry(string stName, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes)
		{
			throw new System.InvalidOperationException("Unexpected call to IdentOnlyStyleParseSink.AddEntry");
		}

		public void SetComment(string stComment)
		{
			throw new System.InvalidOperationException("Unexpected call to IdentOnlyStyleParseSink.SetComment");
		}

		public void SetEncoding(System.Text.Encoding encoding)
		{
			throw new System.InvalidOperationException("Unexpected call to IdentOnlyStyleParseSink.SetEncoding");
		}
	}
}
