using System;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    ///	Enables the adjustment of the access path in case of structure initialization.
    /// </summary>
	internal sealed class NestedInitializationIntelliSenseBuilder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        private NestedInitializationIntelliSenseBuilder()
		{
		}

        /// <summary>
        /// Singleton instance of the <see cref="NestedInitializationIntelliSenseBuilder"/>.
        /// </summary>
		internal static NestedInitializationIntelliSenseBuilder Instance { get; } = new NestedInitializationIntelliSenseBuilder();

		private static IIntellisenseHelper IntellisenseHelper { get; } = APEnvironment.CreateIntellisenseHelper();

        /// <summary>
        /// Adjusts the access path in case of structure initialization.
        /// </summary>
        /// <param name="textEditor">The text editor from which the intellisense is called.</param>
        /// <param name="gdObject">The object's unique identifier.</param>
        /// <param name="stAccessPath">The access path to be adjusted.</param>
        /// <param name="stDeclarationSnippet">The declaration snippet that belongs to the access path.</param>
        internal void AdjustAccessPathInCaseOfStructureInitialization(AbstractIECTextEditorBase textEditor, Guid gdObject, 
            ref string stAccessPath, string stDeclarationSnippet)
		{
			// Only the concrete IECTextEditor can say whether it is a declaration editor, so any
			// other editor leaves the path untouched.
			IECTextEditor codeTextEditor = textEditor as IECTextEditor;
			if (codeTextEditor == null)
			{
				return;
			}

			if (!codeTextEditor.IsDeclarationEditor())
			{
				return;
			}

			// A null or empty result means the snippet is not inside a structure initialization,
			// and the caller's path is kept as it was.
			string stModAccessPath = IntellisenseHelper.DetermineAccessPathInCaseOfStructureInitialization(stDeclarationSnippet);
			if (string.IsNullOrEmpty(stModAccessPath))
			{
				return;
			}

			stAccessPath = stModAccessPath;
		}
    }
}
