/*
 * Supplies code-completion lists for the ladder editor as five parallel arrays: icons, display
 * texts, insertion texts, descriptions and scope flags. Index i of each array describes the same
 * entry. The callback chooses the source from the access path. A null, blank or "." path lists
 * input-assistant items from the builder, narrowed by CurrentCategories. Any other path lists the
 * field sub-elements that the language model finds under that path in the edited object. On the
 * builder route each item first becomes an immutable IntelliSenseItem and is then spread across
 * the arrays, so CurrentCategories must be set before that route runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ELREVIA.LadderEditor.Controls;

namespace PELTELOR.ELREVIA.LadderEditor.Editing
{
    /// <summary>
    /// implements all functions for code completion (editor intellisense)
    /// </summary>
    internal class IntellisenseHandler
    {
        /// <summary>
        /// Editor control whose LadderEditor supplies the object GUID used by both lookups and the
        /// project handle used by the builder.
        /// </summary>
        private readonly LadderControl _control;

        #region Properties
        /// <summary>
        /// Gets or sets the current intellisense categories.
        /// </summary>
        /// <value>The current intellisense categories.</value>
        internal IInputAssistantCategory[] CurrentCategories { get; set; }
        #endregion

        #region Construction / Initialisation
        /// <summary>
        /// Initializes a new instance of the <see cref="IntellisenseHandler"/> class.
        /// </summary>
        /// <param name="control">The ld control.</param>
        public IntellisenseHandler(LadderControl control)
        {
            _control = control;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills the five arrays for the given access path and always sets the keyword flag to
        /// false. A path such as "  " trims to length 0 and takes the builder route, and so do null
        /// and exactly "."; any other text goes to the sub-element lookup.
        /// </summary>
        internal void EditorIntelliSenseItemsCallback(string stAccessPath,
                                                    out System.Drawing.Icon[] icons,
                                                    out string[] texts,
                                                    out string[] insertionTexts,
                                                    out string[] descriptions,
                                                    out bool bIncludeKeywordsIfAppropriate,
                                                    out IntellisenseScopeInfoFlags[] scopeFilters)
        {
            bIncludeKeywordsIfAppropriate = false;

            // Null is tested first, so Trim is never reached with a null path.
            if (stAccessPath == null ||
                stAccessPath.Trim().Length == 0 ||
                stAccessPath == ".")
            {
                BuildIntelliSenseItems(stAccessPath, out icons, out texts, out insertionTexts, out descriptions, out scopeFilters);
            }
            else
            {
                // Asks the precompile context for field sub-elements of the path inside the edited
                // object; the extra out result is discarded.
                var identifiers = APEnvironment.LanguageModelMgr.
                    GetPrecompileContext(Guid.Empty).FindSubelements(_control.LadderEditor.ObjectGuid, stAccessPath, FindSubelementsFlags.Fields, out _);
                BuildIntelliSenseItemsFromIdentifierInfo(identifiers, out icons, out texts, out insertionTexts, out descriptions, out scopeFilters);
            }
        }

        private void BuildIntelliSenseItems(string stAccessPath,
                                            out Icon[] icons, out string[] texts, out string[] insertionTexts,
                                            out string[] descriptions, out IntellisenseScopeInfoFlags[] scopeFlags)
        {
            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            // When there is at least one category, a structured-types category in first place
            // passes the whole set to the builder; any other first category is passed alone. An
            // empty set leaves the builder's categories as created.
            if (CurrentCategories.Any())
            {
                if (CurrentCategories.First() is IStructuredTypesInputAssistantCategory)
                {
                    builder.Categories = CurrentCategories;
                }
                else
                {
                    builder.Categories = new[] { CurrentCategories.First() };
                }
            }
            IEnumerable<IInputAssistantItem> items = builder.GetItems("", _control.LadderEditor.ProjectHandle, _control.LadderEditor.ObjectGuid);
            if (stAccessPath == ".")
            {
                // After a lone ".", only selectable items are kept, and ToArray materialises that
                // filtered set.
                items = items.Where(item => item.Selectable).ToArray();
            }
            // AND_THEN and OR_ELSE are removed by name from the builder list whatever the path
            // was.
            items = items.Where(item => item.Name != "AND_THEN" && item.Name != "OR_ELSE");

            // Copying into a list enumerates the filters once and fixes the count that sizes all
            // five arrays alike.
            var itemList = new List<IInputAssistantItem>(items);
            int iItemCount = itemList.Count;
            icons = new Icon[iItemCount];
            texts = new string[iItemCount];
            insertionTexts = new string[iItemCount];
            descriptions = new string[iItemCount];
            scopeFlags = new IntellisenseScopeInfoFlags[iItemCount];

            int i = 0;
            foreach (var item in itemList)
            {
                // Each item is converted, then its parts go to the same index i in every array.
                IntelliSenseItem isItem = ProcessIntelliSenseItem(item);

                icons[i] = isItem.Icon;
                texts[i] = isItem.Text;
                insertionTexts[i] = isItem.InsertionText;
                descriptions[i] = isItem.Description;
                scopeFlags[i] = isItem.ScopeInfoFlags;
                i++;
            }
        }

        /// <summary>
        /// Shown text is always item.Name; only the insertion text may become namespace-qualified,
        /// either because the global option asks for it or because the item is flagged as needing a
        /// full name.
        /// </summary>
        private static IntelliSenseItem ProcessIntelliSenseItem(IInputAssistantItem item)
        {
            bool isEnableIntelliSenseWithNamespace = SmartCodingOptionsHelper.EnableIntelliSenseWithNamespace;
            string insertionText = item.Name;
            // Items that are not IInputAssistantItem5 keep scope flags 0 and insert their plain
            // name.
            IntellisenseScopeInfoFlags scopeInfoFlags = (IntellisenseScopeInfoFlags)0;
            string description = string.Empty;
            if (item is IInputAssistantItem5 item5)
            {
                if (isEnableIntelliSenseWithNamespace
                    || item5.GetFlag(ItemFlags.FullQualifiedNameNeeded))
                {
                    // With namespace "Lib" and name "Timer" the insertion text becomes "Lib.Timer"
                    // while the list still shows "Timer"; with an empty namespace the item's
                    // QualifiedName is inserted instead.
                    insertionText = string.IsNullOrEmpty(item5.Namespace) ? item.QualifiedName : item5.Namespace + "." + item.Name;
                }

                scopeInfoFlags = APEnvironment.ScopeInfoProvider.GetScopeInfoForItem(item5);
            }

            // Description stays an empty string unless the item offers a non-null comment.
            if (item is IInputAssistantItem2 item2 && item2.Comment != null)
            {
                description = item2.Comment;
            }

            return new IntelliSenseItem(item.Icon, item.Name, insertionText, description, scopeInfoFlags);
        }

        /// <summary>
        /// Maps identifiers one-to-one onto the arrays. A null input leaves all five outputs null
        /// rather than empty.
        /// </summary>
        private void BuildIntelliSenseItemsFromIdentifierInfo(IIdentifierInfo[] iiis,
                                                                out Icon[] icons, out string[] texts, out string[] insertionTexts,
                                                                out string[] descriptions, out IntellisenseScopeInfoFlags[] scopeFilters)
        {
            icons = null;
            texts = null;
            descriptions = null;
            insertionTexts = null;
            scopeFilters = null;

            if (iiis != null)
            {
                icons = new Icon[iiis.Length];
                texts = new string[iiis.Length];
                descriptions = new string[iiis.Length];
                insertionTexts = new string[iiis.Length];
                scopeFilters = new IntellisenseScopeInfoFlags[iiis.Length];

                for (int i = 0; i < iiis.Length; i++)
                {
                    icons[i] = Common.GetIcon(iiis[i]);
                    texts[i] = iiis[i].Name;

                    if (iiis[i].Comment != null)
                    {
                        descriptions[i] = iiis[i].Comment;
                    }
                    else
                    {
                        descriptions[i] = string.Empty;
                    }

                    // Sub-elements insert exactly their name, never a namespace-qualified form.
                    insertionTexts[i] = texts[i];
                    // Scope flags come from the precompile smart-coding service only when it
                    // implements the second interface, otherwise 0; the test is repeated for each
                    // identifier.
                    if (APEnvironment.LMServiceProvider.PreCompileSmartCodingService is ILMPreCompileSmartCodingService2 pcsc2)
                    {
                        scopeFilters[i] = pcsc2.GetIntellisenseScopeInfoForItem(iiis[i]);
                    }
                    else
                    {
                        scopeFilters[i] = 0;
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds relevant information for AP to display an intellisense item.
    /// </summary>
    internal sealed class IntelliSenseItem
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public IntelliSenseItem(Icon icon, string text, string insertionText, string description, IntellisenseScopeInfoFlags scopeInfoFlags)
        {
            Icon = icon;
            Text = text;
            InsertionText = insertionText;
            Description = description;
            ScopeInfoFlags = scopeInfoFlags;
        }

        /// <summary>
        /// Get-only properties set once in the constructor, so an item cannot change after
        /// ProcessIntelliSenseItem creates it.
        /// </summary>
        public Icon Icon { get; }
        public string Text { get; }
        public string InsertionText { get; }
        public string Description { get; }
        public IntellisenseScopeInfoFlags ScopeInfoFlags { get; }
    }
}
