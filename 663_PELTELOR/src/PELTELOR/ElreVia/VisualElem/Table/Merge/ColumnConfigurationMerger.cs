using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.Merge
{
    /// <summary>
    /// Provides the capabilities to determine whether the column configurations can be merged according
    /// to the new data variable. Further, if there are preservable column configurations the merger
    /// provides functionality to adjust the array indices of the already present column configurations.
    /// </summary>
    internal sealed class ColumnConfigurationMerger
    {
		#region fields
        /// <summary>
        /// Holds the single shared instance; it stays null until Instance is first read.
        /// </summary>
        private static ColumnConfigurationMerger _instance = null;
			#endregion

			#region constructor

        /// <summary>
        /// Initializes a new instace of the ColumnConfigurationMerger class.
        /// </summary>
		private ColumnConfigurationMerger()
		{}
			#endregion

			#region properties
            /// <summary>
            /// Provides the only instance of this class.
            /// </summary>
            internal static ColumnConfigurationMerger Instance
            {
                get 
                {
                    // The instance is created on first access. The constructor is private, so this
                    // property is the only way to obtain a merger.
                    if (_instance == null)
                    {
                        _instance = new ColumnConfigurationMerger();
                    }
                    return _instance;
                }
            }
			#endregion

			#region methods
        /// <summary>
        /// Gets the template key for the specified column index.
        /// </summary>
        /// <param name="iColumnIndex">Index of the column to get the template key for.</param>
        /// <returns>The template key for the specified column.</returns>
            internal static string GetTemplateKey(int iColumnIndex)
        {
            // Builds the key of a column's template sub element. For example, column 3 gives
            // "Columns.Column.[3].Template". MoveSubelements relies on this bracket layout when it
            // parses keys.
            StringBuilder Builder = new StringBuilder();
            Builder.Append("Columns.Column.[")
                .Append(iColumnIndex)
                .Append("].Template");
            return Builder.ToString();
        }

        /// <summary>
        /// Determines all column configurations of the current column configuration which can be preserved.
        /// </summary>
        /// <param name="owner">The owner of the visual element.</param>
        /// <param name="prev">The data variable information of the previous data.</param>
        /// <param name="curr">The data variable information of the current data.</param>
        /// <returns>An array of column actions to migrate the column configuration.</returns>
            internal IColumnAction[] DeterminePreservableColumnConfiguration(GenericVisualElem owner,
                                                    DataVariableInformation prev, DataVariableInformation curr)
            {
                // Stays null when no columns can be preserved or the owner has no node marked
                // "TableColumns". Callers must handle a null result.
                IColumnAction[] actions = null;
                ColumnMapping[] preservableColumns = DetermineDeterminePreservableColumns(prev, curr);
                ITypeNode tableColumnsNode = GetTableColumnsNode(owner);

                if (preservableColumns != null && tableColumnsNode != null)
                {
                    int iColumnArrayDim = preservableColumns.Length;
                    List<IColumnAction> list = new List<IColumnAction>();
                    ColumnConfiguration configuration = null;
                    string STemplateKey = null;
                    GenericVisualElem subElement = null;

                    // Each preserved column yields a ColumnMergeAction. That action is followed by
                    // a ColumnTemplateMergeAction only when a template is selected and a template
                    // sub element exists under the column's old key.
                    for (int iColumnIndex = 0; iColumnIndex < iColumnArrayDim; iColumnIndex++)
                    {
                        // The configuration is read from the column's position in the previous
                        // data, not from its new position.
                        configuration = new ColumnReadAction(preservableColumns[iColumnIndex].PrevColIndex
                                                                    , tableColumnsNode)
                                                  .Execute(owner, null, null);
                        // The root path names the new index, e.g. "Columns.Column.[2]".
                        // ColumnMergeAction then writes straight to it and skips the description
                        // tree lookup.
                        StringBuilder Builder = new StringBuilder();
                        Builder.Append("Columns.Column.[")
                               .Append(preservableColumns[iColumnIndex].NewColIndex)
                               .Append("]");

                        ColumnMergeAction colMergeAction = new ColumnMergeAction(preservableColumns[iColumnIndex].NewColIndex
                                                                    , configuration, preservableColumns[iColumnIndex].CompletePreserve
                                                                    , Builder.ToString());
                        list.Add(colMergeAction);

                        // The template is read from the sub element stored under the previous
                        // column index. The merge action created below is keyed by the new index.
                        if (configuration.IsTemplateSelected())
                        {
                            STemplateKey = GetTemplateKey(preservableColumns[iColumnIndex].PrevColIndex);
                            subElement = owner.GetSubelement(STemplateKey);

                            if (subElement != null)
                            {
                                ColumnTemplateReadAction actionTemplateRead =
                                    new ColumnTemplateReadAction(preservableColumns[iColumnIndex].PrevColIndex);

                                //set parent path for correct reading of variable names within the template element tree.
                                subElement.SetParentPath(STemplateKey + ".");
                                configuration = actionTemplateRead.Execute(subElement, null, null);
                                
                                //set textlist item text from old column to new column
                                string SOldTextListItem = colMergeAction.GetConfigurationValue(".Template.m_StaticTexts.pstText") as string;
                                // The column-level configuration may still hold a template text
                                // that the template sub element itself lacks. In that case the
                                // column's text is copied in, and a text the template already has
                                // is never overwritten.
                                string SNewTextListItem = configuration.GetValue("m_StaticTexts.pstText") as string;
                                if (!string.IsNullOrEmpty(SOldTextListItem) && string.IsNullOrEmpty(SNewTextListItem))
                                {
                                    configuration.SetConfigurationItem("m_StaticTexts.pstText",
                                        SOldTextListItem);
                                }

                                // The parent path is reset once reading is done, so later reads of
                                // this sub element don't use the template prefix.
                                subElement.SetParentPath(string.Empty);
                                // From here on the key names the new column index, which is where
                                // the template merge action will write.
                                STemplateKey = GetTemplateKey(preservableColumns[iColumnIndex].NewColIndex);
                                list.Add(
                                    new ColumnTemplateMergeAction(preservableColumns[iColumnIndex].PrevColIndex
                                                                    , preservableColumns[iColumnIndex].NewColIndex
                                                                    , configuration, STemplateKey
                                                                    , preservableColumns[iColumnIndex].CompletePreserve));

                            }
                        }
                    }
                    // A non-null result always contains at least one action, because both mapping
                    // methods return null rather than an empty array.
                    actions = new IColumnAction[list.Count];
                    list.CopyTo(actions);
                }
                return actions;
            }

        /// <summary>
        /// Updates the keys of the template elements for the new column configuration.
        /// </summary>
        /// <param name="owner">The owner of the actions.</param>
        /// <param name="actions">Contains the actions to be executed.</param>
            internal void ChangeSubelementKeys(GenericVisualElem owner, IColumnAction[] actions)
            {
                // Null or empty actions leave the sub elements untouched.
                if (actions != null && actions.Length > 0)
                {
                    List<ColumnMapping> list = new List<ColumnMapping>();
                    ColumnTemplateMergeAction templateMerge = null;
                    //create collection of sub elementes that have to be moved in hashtable
                    for (int iActionIndex = 0; iActionIndex < actions.Length; iActionIndex++)
                    {
                        // Only template merge actions carry a source and a target index for a
                        // template sub element. Column merge actions are ignored here.
                        if ((actions[iActionIndex] is ColumnTemplateMergeAction))
                        {
                            templateMerge = (ColumnTemplateMergeAction)actions[iActionIndex];
                            list.Add(new ColumnMapping(templateMerge.SourceIndex
                                                                , templateMerge.TargetIndex, false));
                        }
                    }

                    //only move sub elements if there are any configurations which shall be migrated
                    if (list.Count > 0)
                    {
                        // prevKeys and newKeys are parallel arrays: the entry at the same position
                        // maps an old template key to its new one.
                        string[] prevKeys = new string[list.Count];
                        string[] newKeys = new string[list.Count];
                        for (int iIndex = 0; iIndex < list.Count; iIndex++)
                        {
                            prevKeys[iIndex] = GetTemplateKey(list[iIndex].PrevColIndex);
                            newKeys[iIndex] = GetTemplateKey(list[iIndex].NewColIndex);
                        }
                        Hashtable htSubElements = owner.GetSubElementsHashtable();
                        // Passing int.MinValue for both indices skips the range step in
                        // MoveSubelements. As a result, only the moved templates remain in the
                        // table and every other sub element is removed from it.
                        MoveSubelements(htSubElements, int.MinValue, int.MinValue, prevKeys, newKeys);
                    }
                }
            }

        /// <summary>
        /// Merges some parts of the current column configuration with the new table configuration.
        /// </summary>
        /// <param name="actions">Contains the actions to apply to the owner.</param>
        /// <param name="owner">The owner of the visual element.</param>
        /// <param name="newSubelements">Contains the newly created subelements.</param>
            internal void MergeColumnConfiguration(GenericVisualElem owner, IColumnAction[] actions, Hashtable newSubelements)
            {
                //apply actions
                if (actions != null && actions.Length > 0)
                {
                    for (int iIndex = 0; iIndex < actions.Length; iIndex++)
                    {
                        actions[iIndex].Execute(owner, null, newSubelements);
                    }
                }
            }

        /// <summary>
        /// Gets the type node describing the array dimensions.
        /// </summary>
        /// <returns>The type node describing the array dimensions.</returns>
        internal ITypeNode GetTableColumnsNode(GenericVisualElem owner)
        {
            // Only the top-level type nodes are searched, and the first node carrying the
            // "TableColumns" attribute wins. Null is returned when none has it.
            ITypeNode[] typeNodes = owner.DescriptionTree.TypeNodes;
            foreach (ITypeNode node in typeNodes)
            {
                if (node.Attributes.HasAttribute("TableColumns"))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the stored configurations for the specified minimum column count.
        /// </summary>
        /// <param name="owner">The owner of the visual element.</param>
        /// <param name="iColCount">The minimum column count up to which the columns shall be cleared.</param>
            internal void ClearColumnConfiguration(GenericVisualElem owner, int iColCount)
            {
                // May be null if the owner has no "TableColumns" node. It is passed on to each
                // clear action unchanged.
                ITypeNode tableColumns = GetTableColumnsNode(owner);

                //Clear all available column configurations.
                for (int iColIndex = 0; iColIndex < iColCount; iColIndex++)
                {
                    // Columns 0 to iColCount - 1 are cleared. A count of zero or less clears
                    // nothing.
                    new ColumnClearAction(iColIndex, tableColumns).Execute(owner, null, null);
                }
            }

        /// <summary>
        /// Moves the sub element keys of all template sub elements according to the new column index.
        /// </summary>
        /// <param name="htSubElements">Contains all sub elements of the visual element.</param>
        /// <param name="iSourceColIndex">The own current index of the column.</param>
        /// <param name="iTargetColIndex">The index which this column will have to reach according to the new data.</param>
        /// <param name="prevKeys">The current sub element keys.</param>
        /// <param name="newKeys">The sub element keys after the new table configuration is applied.</param>
            internal void MoveSubelements(Hashtable htSubElements, int iSourceColIndex, int iTargetColIndex
                                        , object[] prevKeys, object[] newKeys)
            {
                if (prevKeys != null && newKeys != null)
                {
                    // New keys are collected in a separate table before the original is changed.
                    // This way an exchange such as [0]->[1] and [1]->[0] cannot overwrite an entry
                    // that is still to be read.
                    Hashtable htNewKeys = new Hashtable();
                    // Extra keys in the longer array are ignored.
                    int iMinArrayDim = Math.Min(prevKeys.Length, newKeys.Length);
                    object objSmo = null;
                    GenericVisualElem subElement = null;

                    //store new templates in hash table
                    for (int iIndex = 0; iIndex < iMinArrayDim; iIndex++)
                    {
                        // Old keys that are missing, and entries that are not GenericVisualElem,
                        // get no new key and are lost when the table is rebuilt.
                        if (htSubElements.ContainsKey(prevKeys[iIndex]))
                        {
                            objSmo = htSubElements[prevKeys[iIndex]];
                            if (objSmo is GenericVisualElem)
                            {
                                subElement = (GenericVisualElem)objSmo;
                                // The instance name is kept equal to the key the element is stored
                                // under.
                                subElement.InstanceName = newKeys[iIndex].ToString();
                                // Each new key must be unique, because Hashtable.Add throws
                                // ArgumentException on a duplicate.
                                htNewKeys.Add(newKeys[iIndex], subElement);
                            }
                        }
                    }

                    //save column configurations outside the preserved column index range.
                    if (iSourceColIndex != int.MinValue && iTargetColIndex != int.MinValue)
                    {
                        // Entries whose index lies outside the span between source and target keep
                        // their key. For example, source 2 and target 5 keep indices 0, 1, 6 and
                        // above, and drop 2 to 5 unless they were moved above.
                        int iMinIndex = Math.Min(iSourceColIndex, iTargetColIndex);
                        int iMaxIndex = Math.Max(iSourceColIndex, iTargetColIndex);
                        string SKey = null;
                        string[] keyParts = null;
                        int iIndexPart = 0;

                        foreach (object key in htSubElements.Keys)
                        {
                            if (key is string)
                            {
                                SKey = (string)key;
                                // "Columns.Column.[3].Template" splits into "Columns.Column.", "3"
                                // and ".Template", so the column index is in part 1.
                                keyParts = SKey.Split('[', ']');
                                if (keyParts.Length > 2)
                                {
                                    try
                                    {
                                        // Keys whose bracket part is not a number throw here and
                                        // are silently left out of the rebuilt table.
                                        iIndexPart = int.Parse(keyParts[1]);
                                        if (iIndexPart < iMinIndex || iIndexPart > iMaxIndex)
                                        {
                                            // Hashtable.Add throws on a key already added by the
                                            // move step. That exception is swallowed by the catch,
                                            // so the moved entry wins.
                                            htNewKeys.Add(SKey, htSubElements[SKey]);
                                        }
                                    }
                                    catch
                                    {
                                        //don't care about wrong key
                                    }
                                }
                            }
                        }
                    }

                    // The caller's table is refilled in place rather than replaced, so existing
                    // references to it see the new keys.
                    htSubElements.Clear();
                    foreach (object newKey in htNewKeys.Keys)
                    {
                        htSubElements.Add(newKey, htNewKeys[newKey]);
                    }
                }
            }

        /// <summary>
        /// Determines the template mapping for the template configurations.
        /// </summary>
        /// <param name="prev">The previous data variable.</param>
        /// <param name="curr">The current data variable.</param>
        /// <returns>Mapping of indices of templates.</returns>
            private ColumnMapping[] DetermineDeterminePreservableColumns(DataVariableInformation prev, DataVariableInformation curr)
        {
            ColumnMapping[] mapping = null;
            // The base-type path runs when both variables have a base type, or when one has a base
            // type and they differ only by a pointer. The user-defined path runs when neither has
            // a base type. Any other mix returns null, so nothing is preserved.
            if (HasBaseTypeAndIsEquivalent(prev, curr))
            {
                mapping = DetermineDeterminePreservableColumnsBase(prev, curr);
            }
            else if (!prev.HasBaseType && !curr.HasBaseType)
            {
                mapping = DetermineDeterminePreservableColumnsUserDef(prev, curr);
            }

            return mapping;
        }

        /// <summary>
        /// Determines whether the previous and currrent data variable information have a base type and are equivalent.
        /// </summary>
        /// <param name="prev">The previous data variable information.</param>
        /// <param name="curr">The current data variable information.</param>
        /// <returns>True if the previous and the current data variable infos have a base type and are equivalent, otherwise false.</returns>
            private bool HasBaseTypeAndIsEquivalent(DataVariableInformation prev, DataVariableInformation curr)
            {
                // Both having a base type is enough here. The column ranges are compared later in
                // DetermineDeterminePreservableColumnsBase.
                if (prev.HasBaseType && curr.HasBaseType)
                {
                    return true;
                }
                //special case: toggle particular bit with bit variable
                if ((prev.HasBaseType || curr.HasBaseType)
                    && DiffersOnlyByPointer(prev, curr))
                {
                    return true;
                }
                return false;
            }

			#region Differs only by pointer
            /// <summary>
            /// Determines whether the specified data variables differ only by a pointer.
            /// </summary>
            /// <param name="prev">Previous data variable.</param>
            /// <param name="curr">Current data variable.</param>
            /// <returns>True if both data variables have the same base type expect that one data variable has a pointer, otherwise false.</returns>
            private bool DiffersOnlyByPointer(DataVariableInformation prev, DataVariableInformation curr)
            {
                // Compares the compiled base type names as text. For example, "POINTER TO INT" and
                // "INT" match once the prefix is removed.
                string prevType = InputVariableType.CreateCompiledType(prev.DataArrayType).BaseType.ToString();
                string currType = InputVariableType.CreateCompiledType(curr.DataArrayType).BaseType.ToString();

                if (prevType != null && currType != null)
                {
                    if (currType.Contains("POINTER") || prevType.Contains("POINTER"))
                    {
                        // Replace removes every occurrence of the prefix, so nested pointer types
                        // are stripped completely.
                        if (prevType.Replace("POINTER TO ", "").Equals(currType.Replace("POINTER TO ", "")))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
			#endregion

        /// <summary>
        /// Determines the preservable column configurations in the case that the previous and the current have a base type.
        /// </summary>
        /// <param name="prev">Previous data variable.</param>
        /// <param name="curr">Current data variable.</param>
        /// <returns>An array of ColumnMapping instances. If the return value is null there are no column configurations which can be preserved.</returns>
            private ColumnMapping[] DetermineDeterminePreservableColumnsBase(DataVariableInformation prev, DataVariableInformation curr)
        {
            ColumnMapping[] preservableColumns = null;
            //calculate common columns
            int iMin = Math.Max(prev.FirstColumnIndex, curr.FirstColumnIndex);
            // The common columns are the overlap of both absolute ranges. For example, prev first
            // 2 with count 5 covers 2..6, and curr first 4 with count 5 covers 4..8, so the
            // overlap is 4..6.
            int iMax = Math.Min(prev.FirstColumnIndex - 1 + prev.ColumnCount,
                                curr.FirstColumnIndex + curr.ColumnCount - 1);

            // No overlap means no preservable columns, and null is returned.
            if (iMin <= iMax)
            {
                int iLength = iMax - iMin + 1;
                preservableColumns = new ColumnMapping[iLength];
                // These are converted to positions relative to each variable. In the example, the
                // overlap starts at prev index 2 and new index 0, and gives the mappings (2,0),
                // (3,1) and (4,2).
                int iPrevColIndex = iMin - prev.FirstColumnIndex;
                int iNewColIndex = iMin - curr.FirstColumnIndex;
                // A complete preserve requires the columns to keep their positions, which happens
                // only when both first column indices are equal. The same flag applies to every
                // mapping in the overlap.
                bool bCompletePreserve = (iPrevColIndex == iNewColIndex);

                //special case: differs only by pointer --> no complete configuration
                if (DiffersOnlyByPointer(prev, curr))
                {
                    // A pointer-only difference always limits the transfer to the basic settings.
                    bCompletePreserve = false;
                }

                for (int iPreserveIndex = 0; iPreserveIndex < iLength; iPreserveIndex++)
                {
                    preservableColumns[iPreserveIndex] = new ColumnMapping(iPrevColIndex, iNewColIndex, bCompletePreserve);
                    iPrevColIndex++;
                    iNewColIndex++;
                }
            }

            return preservableColumns;
        }

        /// <summary>
        /// Determines the preservable column configurations in the case that the previous and the current are
        /// user defined variables.
        /// </summary>
        /// <param name="prev">Previous data variable.</param>
        /// <param name="curr">Current data variable.</param>
        /// <returns>An array of ColumnMapping instances. If the return value is null there are no column configurations which can be preserved.</returns>
            private ColumnMapping[] DetermineDeterminePreservableColumnsUserDef(DataVariableInformation prev, DataVariableInformation curr)
        {
            ColumnMapping[] preservableColumns = null;
            Dictionary<string, int> prevTable =
                CreateColumnDictionary(prev);
            Dictionary<string, int> currTable =
                CreateColumnDictionary(curr);

            List<ColumnMapping> list = new List<ColumnMapping>();
            int iPrevColIndex = 0;
            int iNewColIndex = 0;
            TypeClass[] prevColType = prev.ColumnTypes;
            TypeClass[] currColType = curr.ColumnTypes;

            // Columns are matched by name, so they may change position. The mappings follow the
            // enumeration order of the current table.
            foreach (string columnName in currTable.Keys)
            {
                if (prevTable.ContainsKey(columnName))
                {
                    iNewColIndex = currTable[columnName];
                    iPrevColIndex = prevTable[columnName];

                    // A name match is kept only if the column type at both positions is equal.
                    // Matched columns are always completely preserved.
                    if (prevColType[iPrevColIndex].Equals(currColType[iNewColIndex]))
                    {
                        list.Add(new ColumnMapping(iPrevColIndex, iNewColIndex, true));
                    }
                }
            }

            if (list.Count > 0)
            {
                preservableColumns = new ColumnMapping[list.Count];
                list.CopyTo(preservableColumns);
            }
            return preservableColumns;
        }

        /// <summary>
        /// Create a dictionary containing the column names as keys and the columns indices as values.
        /// </summary>
        /// <param name="dataVarInfo">Contains the information of the data variable for which the dictionary shall be created.</param>
        /// <returns>Gets a Dictionary instance containg the column indices as values and the column names as keys.</returns>
            private Dictionary<string, int> CreateColumnDictionary(DataVariableInformation dataVarInfo)
        {
            // An empty or null name list yields an empty dictionary, and so no mappings.
            Dictionary<string, int> columnTable = new Dictionary<string, int>();
            string[] columnNames = dataVarInfo.ColumnNames;

            if (columnNames != null && columnNames.Length > 0)
            {
                for (int iDataIndex = 0; iDataIndex < columnNames.Length; iDataIndex++)
                {
                    // Column names must be unique; Dictionary.Add throws ArgumentException on a
                    // duplicate.
                    columnTable.Add(columnNames[iDataIndex], iDataIndex);
                }
            }
            return columnTable;
        }
			#endregion

        /// <summary>
        /// Pairs a column's position in the previous data with its position in the current data.
        /// CompletePreserve tells the merge actions whether the COMPLETE_SETTINGS may be copied as
        /// well.
        /// </summary>
        private class ColumnMapping
         {
             private int _iPrevColIndex;
             private int _iNewColIndex;
             private bool _bCompletePreserve;

             internal ColumnMapping(int iPrevColIndex, int iNewColIndex, bool bCompletePreserve)
             {
                 _iPrevColIndex = iPrevColIndex;
                 _iNewColIndex = iNewColIndex;
                 _bCompletePreserve = bCompletePreserve;
             }

             internal int PrevColIndex
             {
                 get { return _iPrevColIndex; }
             }

             internal int NewColIndex
             {
                 get { return _iNewColIndex; }
             }

             internal bool CompletePreserve
             {
                 get { return _bCompletePreserve; }
             }
         }
    }
}
