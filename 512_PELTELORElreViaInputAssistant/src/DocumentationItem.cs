/*
 * Holds one documented variable: its name, type text, declaration kind, comment and initial value,
 * set only by the constructor and exposed through IDocumentationItem.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.InputAssistant
{
	internal sealed class DocumentationItem : IDocumentationItem
	{
		/// <summary>
		/// Stores all five arguments exactly as passed, with no checks for null or empty text.
		/// </summary>
		internal DocumentationItem(string stName, string stType, VarFlag eKindOf, string stComment, string stInitial)
		{
			Name = stName;
			Type = stType;
			KindOf = eKindOf;
			Comment = stComment;
            Initial = stInitial;
		}

        #region IDocumentationItem Members

        public string Name { get; private set; }

		public string Type { get; private set; }

		public VarFlag KindOf { get; private set; }

		public string Comment { get; private set; }

		public string Initial { get; private set; }

		#endregion
	}
}
