/*
 * Merges one parsed row of a text list file into a text list, for both import and export. For each
 * row, ReadComponentsIntoTextList makes sure the named text list is known, creating a new text
 * list object on import when needed. It then fetches that list, prepares the row's components,
 * builds a TextListRow and either merges it into a matching row or appends it. The collector's
 * name-to-object map is shared across rows, the set of global text list IDs is built once on the
 * first global row, and the notification flag limits one message to a single instance. _bExport
 * reverses the direction of each merge.
 */
namespace PELTELOR.ElreVia.TextList
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;

    internal class TextListFileMerger
    {
        private readonly int nProjectHandle;
        private readonly Guid objectGuid;
        private readonly TextListObjectCollector textListObjectCollector;
        private readonly bool _bExport;
        private readonly bool _bQualifiedPath;
        /// <summary>
        /// Set once the message about importing into another text list has been sent, so it appears
        /// at most once per merger.
        /// </summary>
        private bool notifiedAboutImportToDifferentTextList;
        /// <summary>
        /// Null until CollectTextListContainer misses its cache. It is updated only on such misses.
        /// </summary>
        private IMetaObjectStub currentMetaObjectStub;

        /// <summary>
        /// Row IDs of the global text list, collected by CollectTextListObjects before
        /// CreateTextListRow reads them.
        /// </summary>
        private System.Collections.Hashtable htGlobalTextListTextIds;

        internal TextListFileMerger(int nProjectHandle, Guid objectGuid, TextListObjectCollector textListObjectCollector, TextListFileHeader fileHeader, bool bExport, bool bQualifiedPath)
        {
            this.nProjectHandle = nProjectHandle;
            this.objectGuid = objectGuid;
            this.textListObjectCollector = textListObjectCollector;
            this.FileHeader = fileHeader;
            this._bExport = bExport;
            this._bQualifiedPath = bQualifiedPath;

            this.notifiedAboutImportToDifferentTextList = false;
            this.currentMetaObjectStub = null;
        }

        internal TextListFileHeader FileHeader { get; }

        /// <summary>
        /// collects all textlists from the import file, creates textlistobjects if a referenced textlist doesn't already exis
        /// </summary>
        public bool ReadComponentsIntoTextList(TextListFileRow row)
        {
            // False stops the row: nothing to import or export, or an invalid name.
            bool bRet = this.CollectTextListContainer(row);
            if (!bRet)
            {
                return bRet;
            }

            bool bIsGlobalTextList;
            bool bBelongsToTextListEnumeration;
            TextListObject TextList = this.CollectTextListObjects(row, out bIsGlobalTextList, out bBelongsToTextListEnumeration);

            this.ProcessTextLists(row, TextList, bIsGlobalTextList, bBelongsToTextListEnumeration);

            return true;
        }

        /// <summary>
        /// A list already in the collector's map returns true at once. On export, or when the
        /// object is missing, it returns false. Otherwise it creates a new text list object under
        /// the resolved parent and registers it.
        /// </summary>
        private bool CollectTextListContainer(TextListFileRow row)
        {
            string stTextList = row.GetTextlistName();
            if (this.textListObjectCollector.TextListsContainingMetaObjects.ContainsKey(stTextList))
            {
                return true;
            }

            this.currentMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this.nProjectHandle, this.objectGuid);
            if (this._bExport || this.currentMetaObjectStub == null)
            {
                return false; // Nothing to export/import -> stop...
            }

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The name check applies only to unqualified names; qualified paths skip it.
            if (!this._bQualifiedPath && !Utilities.CheckTextListObjectName(stTextList))
            {
                string stmsg = string.Format(Strings.TextListImport_InvalidTextlistname, stTextList);
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(stmsg, primaryProjectHandle, Guid.Empty, -1, Severity.Warning));
                return false;
            }

            TextListUtils.FindParentGuid(stTextList, this.nProjectHandle, this.currentMetaObjectStub, this._bQualifiedPath, out var parentGuid, out string stTextListWithoutPath);

            string stAbsoluteName;
            // For example, if the parent's dotted path is A.B and the name is T, the lookup uses
            // A.B.T. With no parent, it uses only T.
            if (parentGuid != Guid.Empty)
            {
                stAbsoluteName = Utilities.GetDottedQualifiedPath(primaryProjectHandle, parentGuid) + "." + stTextListWithoutPath;
            }
            else
            {
                stAbsoluteName = stTextListWithoutPath;
            }

            TextListObject TextList = new TextListObject();
            IMetaObjectStub mosDest = TextListUtils.FindObjectByName(primaryProjectHandle, stAbsoluteName, typeof(ITextListObject));
            if (mosDest != null)
            {
                // name is already used elsewhere -> unique name generator...
                string stmsg = stTextListWithoutPath;
                // On a name clash a unique name is generated and reported. The out Guid is
                // discarded.
                stTextListWithoutPath = APEnvironment.ObjectMgr.GetUniqueName(primaryProjectHandle, parentGuid, mosDest.Namespace, stTextListWithoutPath, out Guid _);
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(string.Format(Strings.TextListUniqueName, stmsg) + ": " + stTextListWithoutPath, primaryProjectHandle, Guid.Empty, -1, Severity.Information));
            }

            Guid g = APEnvironment.ObjectMgr.AddObject(primaryProjectHandle, parentGuid, Guid.NewGuid(), TextList, stTextListWithoutPath, -1);
            IMetaObject moTextList = APEnvironment.ObjectMgr.GetObjectToModify(primaryProjectHandle, g);
            Utilities.AddNewLanguages((TextListObject)moTextList.Object, this.textListObjectCollector.AllLanguages);
            // The key is the name as written in the file, not a possibly renamed one, so later
            // rows with that name hit the cache.
            this.textListObjectCollector.TextListsContainingMetaObjects.Add(stTextList, moTextList);

            APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.NewTextListCreated + "'" + stTextListWithoutPath + "'", primaryProjectHandle, g, -1, Severity.Information));

            return true;
        }

        /// <summary>
        /// Components from index 1 onward are unmasked before the row is built, so the row receives
        /// unmasked texts.
        /// </summary>
        private void ProcessTextLists(TextListFileRow row, TextListObject textList, bool bIsGlobalTextList, bool bBelongsToTextListEnumeration)
        {
            TextListUtils.UnmaskTextStrings(row.TextComponents, textList, this.FileHeader.Separator, 1);

            TextListRow importRow = this.CreateTextListRow(row, textList, bIsGlobalTextList);

            this.ProcessGlobalTextlists(row, textList, importRow, bIsGlobalTextList, bBelongsToTextListEnumeration);
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Too much effort for refactoring + unclear what's the point of this method")]
        private void ProcessGlobalTextlists(TextListFileRow row, TextListObject textList, TextListRow importRow, bool bIsGlobalTextList, bool bBelongsToTextListEnumeration)
        {
            row.GetSearchTextAndColumn(bIsGlobalTextList, out var stSearchText, out int iSearchCol);

            // Rows of global or enumeration text lists are never appended; they are only merged
            // into matching rows.
            bool bAppend = !bIsGlobalTextList && !bBelongsToTextListEnumeration; // Append sich not in textlists for global variables or enumerations

            // If a row matches, export merges the existing row into the file row, and import
            // merges the file row into the existing one.
            if (!string.IsNullOrWhiteSpace(stSearchText) && textList.ContainsText(stSearchText, iSearchCol, out var rowIndex))
            {
                if (this._bExport)
                {
                    Utilities.MergeTextListRows((TextListRow)textList.GetTextListRowAt(rowIndex), importRow, bAppend);
                }
                else
                {
                    Utilities.MergeTextListRows(importRow, (TextListRow)textList.GetTextListRowAt(rowIndex), bAppend);
                }
            }
            else if (bAppend)
            {
                // A non-empty list receives the row at index Count - 1 (for example 4 when there
                // are 5 rows); an empty list receives it at index 0.
                int iRow = textList.Count;
                if (iRow > 0)
                {
                    textList.InsertRow(importRow, iRow - 1);
                }
                else
                {
                    textList.InsertRow(importRow, iRow);
                }
            }
            else
            {
                // search again, unmasked instead of masked (old ElreVia 2.x and new imports are masked, ElreVia 3.x creates unmasked file)
                if ((!this._bExport && ExcelUtilities.IsMasked(stSearchText)) || (stSearchText != null && stSearchText.Contains(" ")))
                {
                    // The retry runs only on import with masked text, or when the text contains a
                    // space. It merges in the import direction, and a row with no match is
                    // dropped.
                    stSearchText = ExcelUtilities.UnMaskIfNecessary(stSearchText);
                    if (textList.ContainsText(stSearchText, iSearchCol, out rowIndex, 0, true))
                    {
                        Utilities.MergeTextListRows(importRow, (TextListRow)textList.GetTextListRowAt(rowIndex), bAppend);
                    }
                }
            }
        }

        /// <summary>
        /// For a global list, the generated ID is the smallest non-negative integer not already in
        /// the ID set. For example, existing IDs 0, 1 and 3 give "2". Other lists ask the text list
        /// for a unique ID.
        /// </summary>
        private TextListRow CreateTextListRow(TextListFileRow row, TextListObject textList, bool bIsGlobalTextList)
        {
            TextListRow importRow = new TextListRow();

            int iIDCounter = 0;
            string stTheID = "";
            if (bIsGlobalTextList)
            {
                // search for unique global textlist id
                if (iIDCounter > 0)
                {
                    iIDCounter--;
                }

                while (this.htGlobalTextListTextIds.ContainsKey(iIDCounter.ToString() ?? ""))
                {
                    iIDCounter++;
                }

                stTheID = iIDCounter.ToString() ?? "";
            }
            else
            {
                stTheID = textList.GetUniqueIDString();
            }

            importRow.ID = row.ID;
            // A generated ID is used only when the file row has none.
            if (string.IsNullOrEmpty(importRow.ID))
            {
                importRow.ID = stTheID;
            }

            importRow.Default = row.Default;
            // The language texts come from all of the row's components, mapped from the header's
            // import languages onto the list's languages.
            Utilities.AddLanguageTexts(importRow, row.TextComponents.ToArray(), this.FileHeader.ImportLanguages, textList.Languages, 3);

            return importRow;
        }

        /// <summary>
        /// Enumeration rows have components 1 and 2 swapped. This happens before unmasking and row
        /// creation, which both read these components.
        /// </summary>
        private TextListObject CollectTextListObjects(TextListFileRow row, out bool bIsGlobalTextList, out bool bBelongsToTextListEnumeration)
        {
            TextListObject TextList = this.CollectGlobalTextListIds(row, out bIsGlobalTextList, out bBelongsToTextListEnumeration);

            if (bBelongsToTextListEnumeration)
            {
                ExtensionMethods.SwapElements(row.TextComponents, 1, 2);
            }

            // The ID set is built only once, from the rows present when the first global row is
            // seen. Hashtable.Add throws if two existing rows share an ID.
            if (bIsGlobalTextList && this.htGlobalTextListTextIds == null)
            {
                this.htGlobalTextListTextIds = new System.Collections.Hashtable();
                for (int i = 0; i < TextList.Count; i++)
                {
                    this.htGlobalTextListTextIds.Add(TextList.GetTextListRowAt(i).ID, null);
                }
            }

            return TextList;
        }

        private TextListObject CollectGlobalTextListIds(TextListFileRow row, out bool bIsGlobalTextList, out bool bBelongsToTextListEnumeration)
        {
            string stTextList = row.GetTextlistName();
            // The indexer throws if the name is missing. CollectTextListContainer returning true
            // guarantees that it is present.
            IMetaObject moHelp = this.textListObjectCollector.TextListsContainingMetaObjects[stTextList];
            TextListObject textList = moHelp.RetrieveTextListObject(stTextList);

            this.NotifyAboutImportToDifferentTextList(stTextList, moHelp);

            bIsGlobalTextList = textList is IGlobalTextListObject;
            bBelongsToTextListEnumeration = moHelp?.Object is ITextListEnumerationObject;

            return textList;
        }

        private void NotifyAboutImportToDifferentTextList(string stTextList, IMetaObject moHelp)
        {
            // A message is sent only when a current object is known and the target list lives in a
            // different object.
            if (this.currentMetaObjectStub != null && moHelp.ObjectGuid != this.currentMetaObjectStub.ObjectGuid && !this.notifiedAboutImportToDifferentTextList)
            {
                int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.ImportedToDifferentTextList + "'" + stTextList + "'", primaryProjectHandle, moHelp.ObjectGuid, -1, Severity.Information));
                this.notifiedAboutImportToDifferentTextList = true;
            }
        }
    }
}
