using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManager.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Intellisense Category, which provides ST languag keywords
    /// for declaration editors.
    /// </summary>
    internal class DeclarationKeywordsInputAssistantCategory : IDeclarationKeywordsInputAssistantCategory
    {
        /// <summary>
        /// Gets/sets the callback, that is called for every operator and can veto whether the operator
        /// actually should be displayed in the category.
        /// </summary>
        private AcceptOperatorEventHandler _callbackOperator;

        /// <summary>
        /// Gets/sets the callback, that is called for every operator and can veto whether the operator
        /// actually should be displayed in the category.
        /// </summary>
        public AcceptOperatorEventHandler CallbackOperator
        {
            // Write-only; setting null hides every keyword.
            set { _callbackOperator = value; }
        }

        /// <summary>
        /// False so the items keep the order the scanner returns them in.
        /// </summary>
        public bool Sorted { get { return false; } }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            // The scanner is created on an empty text only to list the ST keywords and their
            // spelling.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false/*bInterface*/, false/*bCmd*/, false/*bOperatorsAsKeywordsOnly*/, false/*bKeywordsAsIdentifiersOnly*/);
            Operator[] keywords = scanner.GetKeywords(IECLanguage.ST);
            List<IInputAssistantItem> lstItems = new List<IInputAssistantItem>();
            if (keywords != null)
            {
                foreach (Operator op in keywords)
                {
                    string stOperator = scanner.GetOperatorText(op);
                    // Without an operator callback no keyword passes, so the category stays empty.
                    if (DeclarationKeywordsCallback(op, stOperator))
                    {
                        // Each accepted keyword becomes a plain name item, all sharing one icon.
                        IInputAssistantItem item = new SingleNameInputAssistentItem(stOperator, Icons.DateTimePlaceholderSmall);
                        lstItems.Add(item);
                    }
                }
            }
            // Always returns an array, empty when the scanner yields no keywords.
            return lstItems.ToArray();
        }

        /// <inheritdoc/>
        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
        {
        }

        /// <inheritdoc/>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        private bool DeclarationKeywordsCallback(Operator op, string stOperator)
        {
            // Returns false for every operator while no callback is set.
            return _callbackOperator != null && _callbackOperator(op, stOperator);
        }

		public bool EnableStructuredView
        {
			get { return false; }
        }

		/// <summary>
		/// Reports non-empty even though the item list may turn out empty.
		/// </summary>
		public bool IsEmpty(int nProjectHandle, System.Guid objectGuid)
        {
            return false;
		}
	}
}
