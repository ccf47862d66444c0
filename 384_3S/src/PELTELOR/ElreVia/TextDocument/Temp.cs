using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.IO;
using ELREVIA.Objects.Attributes;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextDocument
{
    [TypeGuidAttribute("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}")]
    [StorageVersionAttribute("3.3.0.0")]
    public class TextDocument : GenericObject2, ITextDocument3, ITextDocument2, ITextDocument, ITextDocumentEditedNotifier
    {
        /// <summary>
        /// Threshold between the two storage formats: targets below it get the TextLines array.
        /// GetTargetVersion also returns it when the profile sets no constraint, which selects the
        /// blob format.
        /// </summary>
        internal static readonly Version VERSION_3_5_18_0 = new Version(3, 5, 18, 0);
        /// <summary>
        /// Key used to look up this component's version constraint in a profile and its known
        /// versions in the plug-in cache.
        /// </summary>
        private static readonly Guid GUID_OUR_PLUGIN = new Guid("{06876139-91D7-4c06-91CC-A27B856619C5}");

        /// <summary>
        /// Appended to the owner's guid string to name the auxiliary line-info entry, one suffix
        /// per use case, so the declaration and implementation documents of one object get separate
        /// entries.
        /// </summary>
        private const string AUXFILE_POSTFIX_DECLARATION = "_Decl_LineIds";
        private const string AUXFILE_POSTFIX_IMPLEMENTATION = "_Impl_LineIds";

        private const string SERIALISATION_TEXT_BLOB = "TextBlobForSerialisation";
        /// <summary>
        /// Holds the whole text only around serialization: BeforeSerialize fills it, and
        /// UpdateAllText consumes it after load or clone and sets it back to null.
        /// </summary>
        [DefaultSerialization(SERIALISATION_TEXT_BLOB)]
        [StorageVersion(new string[] { "3.5.18.0" })]
        [DefaultDuplication(DuplicationMethod.StoreData)]
        [StorageDefaultValue(null)]
        [StorageIgnoreDataSkipped]
        private string _textBlobForSerialisation;

        private const string SERIALISATION_LINE_INFO_PERSISTENCE = "LineInfoPersistence";
        /// <summary>
        /// Stores the name of the auxiliary entry, not the line info itself; the same name is the
        /// key into VolatileLineInfos.
        /// </summary>
        [DefaultSerialization(SERIALISATION_LINE_INFO_PERSISTENCE)]
        [StorageVersion(new string[] { "3.5.18.0" })]
        [DefaultDuplication(DuplicationMethod.StoreData)]
        [StorageDefaultValue(null)]
        [StorageIgnoreDataSkipped]
        private string _lineInfoStorage;

        /// <summary>
        /// Set when UpdateAllText had to rebuild line info from the text alone. While it is set,
        /// the LineInfo getter calls LoadLineInfoFromLibraryIfNecessary, which clears it, so that
        /// lookup runs once.
        /// </summary>
        private bool _checkIfCompiledLibrary = false;

        /// <summary>
        /// Holds only the characters; line boundaries live in LineInfo, so a change here without a
        /// matching LineInfo update leaves offsets stale, which GetLineText checks for.
        /// </summary>
        private readonly Content _content = new Content();
        /// <summary>
        /// Scratch list of newline positions within the text last passed to InternalInsert;
        /// UpdateAllText reads its Count afterwards to compare the text's line count with loaded
        /// line info.
        /// </summary>
        private readonly LList<int> _tempList = new LList<int>();

        /// <summary>
        /// Guards reads and writes of LineInfo.VolatileLineInfos in BeforeSerialize and
        /// UpdateAllText.
        /// </summary>
        private readonly object _lockVolatileLineInfos = new object();

        /// <summary>
        /// Created on first access through LineInfo, and replaced wholesale whenever line info is
        /// rebuilt or ids are regenerated.
        /// </summary>
        private LineInfo _lineInfo; // hasn't to be persistent!

        public event EventHandler TextDocumentEdited;

        #region Object Setup

        public void SetUniqueIdGenerator(IUniqueIdGenerator idGen)
        {
            LineInfo.SetUniqueIdGenerator(idGen);
        }

        /// <summary>
        /// Must run before saving: OwnerObject and UseCase decide whether BeforeSerialize stores
        /// line info and under which entry name.
        /// </summary>
        public void Initialize(TextDocumentInitializationContext initializationContext)
        {
            OwnerObject = initializationContext.OwnerObject;
            UseCase = initializationContext.UseCase;

            SetUniqueIdGenerator(OwnerObject.UniqueIdGenerator);

            if (OwnerObject != null && OwnerObject.MetaObject != null)
            {
                TextDocumentStorageHelper.Singleton.RegisterOwner(OwnerObject.MetaObject.ObjectGuid, OwnerObject.MetaObject.ProjectHandle);
            }
        }

        private IObject OwnerObject { get; set; }

        private TextDocumentUseCase UseCase { get; set; }

        /// <summary>
        /// Creates the line info on first read. The library check also runs inside this getter, so
        /// any member that reads LineCount or offsets can trigger it.
        /// </summary>
        private LineInfo LineInfo
        {
            get
            {
                if (_lineInfo == null)
                {
                    _lineInfo = new LineInfo { };
                }

                if (_checkIfCompiledLibrary)
                {
                    LoadLineInfoFromLibraryIfNecessary();
                }

                return _lineInfo;
            }
        }

        #endregion Object Setup

        #region IPersistableValues Methods

        private const string SERIALIZATION_TEXT_LINES = "TextLines";

        /// <summary>
        /// Returns all valid serialization keys for the current target version
        /// </summary>
        public override string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            // A null info counts as a current target, so only a known older target falls back to
            // the single TextLines value.
            if (info != null && info.GetTargetVersion(this) < VERSION_3_5_18_0)
            {
                return new[] { SERIALIZATION_TEXT_LINES };
            }

            return new[] { SERIALISATION_TEXT_BLOB, SERIALISATION_LINE_INFO_PERSISTENCE };
        }

        public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            // The TextLines array is only built for an older target; every other name or target
            // goes to the base implementation.
            if (stValueName == SERIALIZATION_TEXT_LINES
                && info != null
                && info.GetTargetVersion(this) < VERSION_3_5_18_0)
            {
                return this.TextLines;
            }

            return base.GetSerializableValue(stValueName, info, reporter);
        }

        /// <summary>
        /// Returns all serializable keys for the currently saving profile.
        /// </summary>
        public override string[] SerializableValueNames
        {
            get
            {
                // Unlike the overload taking IArchiveVersionInfo, this decides from the primary
                // project's saving profile; with no profile the blob format is chosen.
                var projectParam = APEnvironment.Engine.Projects.PrimaryProject;
                Profile profile = GetTargetProfile(projectParam);

                if (profile != null && GetTargetVersion(profile) < VERSION_3_5_18_0)
                {
                    return new[] { SERIALIZATION_TEXT_LINES };
                }

                return new[] { SERIALISATION_TEXT_BLOB, SERIALISATION_LINE_INFO_PERSISTENCE };
            }
        }

        public override object GetSerializableValue(string stValueName)
        {
            // For a current target this returns null rather than asking the base for TextLines, so
            // the array is not built for a format that does not store it.
            if (stValueName == SERIALIZATION_TEXT_LINES)
            {
                var projectParam = APEnvironment.Engine.Projects.PrimaryProject;
                Profile profile = GetTargetProfile(projectParam);

                if (profile != null && GetTargetVersion(profile) < VERSION_3_5_18_0)
                {
                    return base.GetSerializableValue(stValueName);
                }

                return null;
            }

            return base.GetSerializableValue(stValueName);
        }
        
        /// <summary>
        /// Prefers the project's profile for saving; otherwise asks the engine's primary project
        /// for its best matching profile. Returns null when project is null.
        /// </summary>
        public static Profile GetTargetProfile(IProject project)
        {
            Profile profile = null;
            if (project is Core.IProject8 p8 && p8.CurrentProfileForSaving != null)
            {
                // if we have a current profile for saving, use it
                profile = p8.CurrentProfileForSaving;
            }
            else if (project != null)
            {
                // else, use the best matching profile from the current settings
                APEnvironment.Engine.Projects.PrimaryProject.GetProfile(out profile, out string _);
            }

            return profile;
        }

        public static Version GetTargetVersion(Profile profile)
        {
            Version targetVersion = VERSION_3_5_18_0;

            var versionConstraint = profile.GetVersionConstraint(GUID_OUR_PLUGIN);
            switch (versionConstraint)
            {
                case ExactVersionConstraint version:
                    targetVersion = version.Version;
                    break;
                case not null:
                    IEnumerable<Version> versionIds = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(GUID_OUR_PLUGIN);
                    if (versionIds != null)
                    {
                        targetVersion = versionConstraint.FindVersionFast(versionIds);
                    }

                    break;
            }

            return targetVersion;
        }

        public override void BeforeSerialize()
        {
            base.BeforeSerialize();

            // The blob is filled before the owner checks below, so the text is saved even when no
            // line info can be stored.
            _textBlobForSerialisation = Text;

            // Without an owner guid no entry name can be formed, and _lineInfoStorage keeps
            // whatever value it had.
            if (OwnerObject == null || OwnerObject.MetaObject == null || OwnerObject.MetaObject.ObjectGuid == Guid.Empty) return;

            // For example, an implementation document gets the owner guid followed by
            // _Impl_LineIds.
            _lineInfoStorage = CreateLineInfoStorageFileName(OwnerObject.MetaObject.ObjectGuid, UseCase);

            try
            {
                JsonLineInfo json = LineInfo.GetCurrent();
                // The hash is taken from the same string that is saved, which is the text
                // UpdateAllText later passes to TryReadingLineInfoFromStorage.
                json.Hash = JsonLineInfo.ComputeHash(_textBlobForSerialisation);
                string serializedLineInfo = Newtonsoft.Json.JsonConvert.SerializeObject(json);

                // Auxiliary storage is written only when the owner belongs to the primary project.
                // Otherwise implementation documents park the JSON in VolatileLineInfos for the
                // next UpdateAllText, and declaration documents keep nothing.
                if (APEnvironment.Engine.Projects.PrimaryProject != null
                    && APEnvironment.Engine.Projects.PrimaryProject.Handle == OwnerObject.MetaObject.ProjectHandle)
                {
                    using (MemoryStream lineInfoStream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(serializedLineInfo)))
                    {
                        APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(APEnvironment.Engine.Projects.PrimaryProject.Handle, _lineInfoStorage, lineInfoStream);
                    }
                }
                else
                {
                    if (UseCase == TextDocumentUseCase.Implementation)
                    {
                        lock (_lockVolatileLineInfos)
                        {
                            LineInfo.VolatileLineInfos[_lineInfoStorage] = serializedLineInfo;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures only go to debug output; the blob is already set, so serialization
                // still proceeds with the text.
                Debug.WriteLine(ex.Message);
            }
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();

            // Rebuilds text and line info from the blob the archive just restored.
            UpdateAllText();
        }

        public override void AfterClone()
        {
            base.AfterClone();

            // A clone rebuilds from its blob the same way a loaded document does.
            UpdateAllText();
        }

        private string CreateLineInfoStorageFileName(Guid objectGuid, TextDocumentUseCase useCase)
        {
            // Any use case other than Declaration gets the implementation suffix.
            if (useCase == TextDocumentUseCase.Declaration)
                return objectGuid.ToString() + AUXFILE_POSTFIX_DECLARATION;
            else
                return objectGuid.ToString() + AUXFILE_POSTFIX_IMPLEMENTATION;
        }

        private void UpdateAllText()
        {
            try
            {
                // Does nothing unless a blob is pending, so a call after a successful one leaves
                // the document untouched.
                if (_textBlobForSerialisation != null)
                {
                    // Empties the buffer and scratch list; each branch below then supplies the
                    // line info.
                    Clear();

                    lock (_lockVolatileLineInfos)
                    {
                        JsonLineInfo json;

                        // First source: the auxiliary entry in the primary project's storage, read
                        // against the blob text.
                        if (APEnvironment.Engine.Projects.PrimaryProject != null
                            && JsonLineInfo.TryReadingLineInfoFromStorage(_lineInfoStorage, _textBlobForSerialisation, APEnvironment.Engine.Projects.PrimaryProject.Handle, out json))
                        {
                            LineInfo.UpdateInfo(json);

                            // insertLineInfo is false because the loaded line info already
                            // describes this text; only the characters are added.
                            InternalInsert(0, _textBlobForSerialisation, false, false);

                            // n newlines mean n + 1 lines. A text with 3 newlines against stored
                            // info of 5 lines fails this check, so the text is removed again and
                            // rebuilt with fresh line info.
                            if (_tempList.Count + 1 != LineInfo.LineCount)
                            {
                                // Only the buffer is emptied here; the rebuild replaces the line
                                // info object.
                                _content.Remove(0, Length);
                                RebuildLineInfoFromSerializationBlob();
                            }
                        }
                        else if (_lineInfoStorage != null && LineInfo.VolatileLineInfos.ContainsKey(_lineInfoStorage)
                              && !string.IsNullOrEmpty(LineInfo.VolatileLineInfos[_lineInfoStorage]))
                        {
                            // Second source: JSON parked in VolatileLineInfos by BeforeSerialize.
                            // It is removed after use so it applies once, and no line-count check
                            // is made.
                            LineInfo.UpdateInfo(Newtonsoft.Json.JsonConvert.DeserializeObject<JsonLineInfo>(LineInfo.VolatileLineInfos[_lineInfoStorage]));

                            InternalInsert(0, _textBlobForSerialisation, false, false);

                            LineInfo.VolatileLineInfos.Remove(_lineInfoStorage);
                        }
                        else
                        {
                            // Last resort: lines are rebuilt from the text, and the owner's own
                            // project is consulted later through the flag.
                            RebuildLineInfoFromSerializationBlob();
                            _checkIfCompiledLibrary = true;
                        }
                    }
                    // Reached only without an exception; a failure leaves the blob set and still
                    // pending.
                    _textBlobForSerialisation = null;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Discards any loaded ids and tags by starting a fresh LineInfo, then inserts the blob
        /// with line info but with bGenerateLineIds false.
        /// </summary>
        private void RebuildLineInfoFromSerializationBlob()
        {
            _lineInfo = new LineInfo { };
            InternalInsert(0, _textBlobForSerialisation, false, true);
        }

        /// <summary>
        /// Acts only when the owner's project is found and is not the primary project, reading that
        /// project's stored line info against the current text.
        /// </summary>
        private void LoadLineInfoFromLibraryIfNecessary()
        {
            IObject owner = OwnerObject;
            if (owner == null || owner.MetaObject == null)
            {
                return;
            }

            var project = APEnvironment.Engine.Projects.GetProjectByHandle(owner.MetaObject.ProjectHandle);

            if (project != null
                   && project.Handle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                if (JsonLineInfo.TryReadingLineInfoFromStorage(_lineInfoStorage, Text, OwnerObject.MetaObject.ProjectHandle, out JsonLineInfo json))
                {
                    // Uses the field, not the LineInfo property: the flag is still set here, so
                    // going through the getter would call this method again.
                    _lineInfo.UpdateInfo(json);
                }
            }

            // Cleared whatever the outcome, so the lookup is tried once per rebuild.
            _checkIfCompiledLibrary = false;
        }
        #endregion IPersistableValues Methods

        #region ITextDocument Members

        /// <summary>
        /// Inserts a text at the given position.
        /// </summary>
        /// <param name="nOffset">The zero based index where the text shall be inserted.</param>
        /// <param name="stText">The text to be inserted.</param>
        /// <remarks>This method raises the TextDocumentEdited event.</remarks>
        public void Insert(int nOffset, string stText)
        {
            // Public inserts generate ids for new lines, unlike the load paths, and always raise
            // TextDocumentEdited, even for empty text.
            InternalInsert(nOffset, stText, true);
            OnTextDocumentEdited(EventArgs.Empty);
        }

        /// <summary>
        /// Appends an empty text document line.
        /// </summary>
        /// <param name="nLineId">The line id for the new line.</param>
        public void AppendEmptyLine(long nLineId)
        {
            Insert(Length, "\n");
            LineInfo.SetLineId(LineCount - 1, nLineId);
        }

        private void Clear()
        {
            // Line info is not touched. The gap starts empty, so the first non-empty insert
            // afterwards grows the array: inserting 10 chars asks for 1034 and allocates 2068.
            _content.SetContent(new char[1024], 0);
            _tempList.Clear();
        }

        /// <summary>
        /// Makes an internal insert and updates the line info.
        /// </summary>
        /// <param name="nOffset">The zero based insertion offset.</param>
        /// <param name="stText">The text to be inserted.</param>
        /// <param name="bGenerateLineIds">A boolean value indicating whether line ids have to be generated or not.</param>
        private void InternalInsert(int nOffset, string stText, bool bGenerateLineIds, bool insertLineInfo = true)
        {
            if (stText == null)
                throw new ArgumentNullException("stText");
            if (nOffset < 0 || nOffset > _content.Length)
                throw new ArgumentOutOfRangeException("nOffset");

            // \r\n is replaced first so a Windows break becomes one '\n' rather than two. Lone
            // '\r' then become '\n' too, and all offsets below use the normalized length.
            stText = stText.Replace("\r\n", "\n");
            stText = stText.Replace("\r", "\n");

            int nLength = stText.Length;
            // Text that is empty after normalization changes nothing, while null still throws
            // above.
            if (nLength == 0)
                return;

            _content.Insert(nOffset, stText);
            _tempList.Clear();

            // Positions are relative to the inserted text: "ab\ncd\n" records 2 and 5, so two
            // lines are added.
            for (int i = 0; i < nLength; i++)
            {
                if (stText[i] == '\n')
                    _tempList.Add(i);
            }

            // Looked up before LineInfo.Insert, so this is the line holding nOffset in the old
            // layout; the lookup runs even when insertLineInfo is false.
            int nLine = LineInfo.FindLineByOffset(nOffset);
            int nAddedLines = _tempList.Count;
            if (insertLineInfo)
                LineInfo.Insert(nLine, nOffset, nAddedLines, nLength, _tempList, bGenerateLineIds);
        }

        /// <summary>
        /// Gets the length of the text document.
        /// </summary>
        public int Length => _content.Length;

        /// <summary>
        /// Gets the text of the whole line.
        /// </summary>
        /// <param name="nLine">The zero based line index.</param>
        /// <returns>The text of the line</returns>
        public string GetLineText(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");
            int nOffset = GetLineStartOffset(nLine);
            int nLength = GetLineLength(nLine);

            // An end beyond the buffer means line info and text are out of step. Ids are then
            // regenerated from the text and the offsets read again.
            if (nOffset + nLength > _content.Length)
            {
                TryRegenerateLineIds();
                nOffset = GetLineStartOffset(nLine);
                nLength = GetLineLength(nLine);
            }
            return GetText(nOffset, nLength);
        }

        private void TryRegenerateLineIds()
        {
            // Skipped for empty text or a missing generator, and OwnerObject must be set.
            // Otherwise the text is kept, the old line info is dropped, and every line gets a new
            // id.
            if (string.IsNullOrEmpty(Text) || OwnerObject.UniqueIdGenerator == null) return;

            string tempText = Text;

            Clear();

            _lineInfo = new LineInfo { };
            _lineInfo.SetUniqueIdGenerator(OwnerObject.UniqueIdGenerator);
            InternalInsert(0, tempText, true);
        }

        /// <summary>
        /// Gets the character end offset of a given line.
        /// </summary>
        /// <param name="nLine">The zero based line index.</param>
        /// <returns>The offset of the given line.</returns>
        /// <remarks>The end offset of a line is defined as the offset of the <br/>first character on the next line.</remarks>
        public int GetLineEndOffset(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineEndOffset(nLine);
        }

        /// <summary>
        /// Removes a text at the given position.
        /// </summary>
        /// <param name="nOffset">The zero based index where deletion shall begin.</param>
        /// <param name="nLength">The number of chars to be deleted.</param>
        /// <remarks>This method raises the TextDocumentEdited event.</remarks>
        public void Remove(int nOffset, int nLength)
        {
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > _content.Length)
                throw new ArgumentOutOfRangeException("nOffset, nLength");
            // A zero-length removal returns without raising TextDocumentEdited.
            if (nLength == 0)
                return;

            // The line is found before the buffer changes, and the removed newlines are counted so
            // LineInfo drops that many lines: removing "x\ny" drops one.
            int nLine = LineInfo.FindLineByOffset(nOffset);
            string stBuffer = _content.GetText(nOffset, nLength);
            int nRemovedLines = 0;
            for (int i = 0; i < nLength; i++)
            {
                if (stBuffer[i] == '\n')
                    nRemovedLines++;
            }

            _content.Remove(nOffset, nLength);

            LineInfo.Remove(nLine, nOffset, nRemovedLines, nLength);
            OnTextDocumentEdited(EventArgs.Empty);
        }

        /// <summary>
        /// Finds the line by a character offset.
        /// </summary>
        /// <param name="nOffset">The zero based character offset.</param>
        /// <returns>The zero based line index.</returns>
        /// <remarks>Current line ids will not be changed.</remarks>
        public int FindLineByOffset(int nOffset)
        {
            // nOffset may equal Length, the position after the last character.
            if (nOffset < 0 || nOffset > this.Length)
                throw new ArgumentOutOfRangeException("nOffset");

            return LineInfo.FindLineByOffset(nOffset);
        }

        /// <summary>
        /// Gets the offset of a given line.
        /// </summary>
        /// <param name="nLine">The zero based line index.</param>
        /// <returns>The offset of the given line.</returns>
        public int GetLineStartOffset(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            if (nLine == 0)
                return 0;

            return LineInfo.GetLineEndOffset(nLine - 1);
        }

        /// <summary>
        /// Gets the text of a given area in the text document.
        /// </summary>
        /// <param name="nOffset">The zero based character offset.</param>
        /// <param name="nLength">The numbers of chars to be fetched.</param>
        /// <returns>A string representing the desired document area.</returns>
        public string GetText(int nOffset, int nLength)
        {
            if (nOffset < 0 || nLength < 0 || nOffset + nLength > _content.Length)
                throw new ArgumentOutOfRangeException("nOffset, nLength");
            return _content.GetText(nOffset, nLength);
        }

        /// <summary>
        /// Gets the length of a given line.
        /// </summary>
        /// <param name="nLine">The zero based index of a line.</param>
        /// <returns>The length of the given line.</returns>
        /// <remarks>The line length is defined as the number of characters excluding the line break characters.</remarks>
        public int GetLineLength(int nLine)
        {
            return GetLineEndOffset(nLine) - GetLineStartOffset(nLine) - 1;
        }

        /// <summary>
        /// Gets or sets the whole text of the document.
        /// </summary>
        public string Text
        {
            get
            {
                return GetText(0, Length);
            }
            set
            {
                // The remove raises TextDocumentEdited only if there was text, the insert always
                // does, and the insert generates fresh line ids.
                Remove(0, Length);
                Insert(0, value);
            }
        }

        #endregion ITextDocument Members

        #region ITextDocument2 Members

        /// <summary>
        /// Gets the number of text document lines.
        /// </summary>
        public int LineCount => LineInfo.LineCount;

        public int FindLineById(long nLineId)
        {
            // No range check; the result comes straight from LineInfo.
            return LineInfo.FindLineById(nLineId);
        }

        #endregion ITextDocument2 Members

        #region ITextDocument3

        public IArchivable GetLineTag(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineTag(nLine);
        }

        public void SetLineTag(int nLine, IArchivable value)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            LineInfo.SetLineTag(nLine, value);
        }

        public long GetLineId(int nLine)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            return LineInfo.GetLineId(nLine);
        }

        [DefaultSerialization(SERIALIZATION_TEXT_LINES)]
        [StorageVersion(new string[]
        {
            "3.3.0.0-3.5.17.999"
        })]
        [DefaultDuplication(DuplicationMethod.StoreData)]
        [StorageDefaultValue(null)]
        [StorageIgnoreDataSkipped]
        public TextLine[] TextLines
        {
            get
            {
                int lineCount = LineCount;
                TextLine[] textLines = new TextLine[lineCount];

                for (int i = 0; i < lineCount; i++)
                {
                    textLines[i] = new TextLine();
                    textLines[i]._nId = GetLineId(i);
                    textLines[i]._tag = GetLineTag(i);
                    // GetLineText already excludes the break; Trim also strips any '\r' or '\n' at
                    // either end.
                    textLines[i]._stText = GetLineText(i).Trim(new char[] { '\r', '\n' });
                }

                return textLines;
            }
            set
            {
                // Empties the document, raising TextDocumentEdited, before rebuilding; a null
                // array leaves it empty.
                Text = String.Empty;
                if (value != null)
                    for (int i = 0; i < value.Length; i++)
                    {
                        // All entries but the last get a '\n', so ["a", "b"] becomes "a\nb" with
                        // two lines, and index i matches entry i for the id and tag calls.
                        AppendLine(value[i]._stText, i == (value.Length - 1));
                        SetLineId(i, value[i]._nId);
                        SetLineTag(i, value[i]._tag);
                    }
            }
        }

        /// <summary>
        /// Adds a text line while keeping the line separator characters.
        /// </summary>
        /// <param name="stText">The text to add.</param>
        /// <param name="bLastLine">Whether this is the last line to be added or not.</param>
        void AppendLine(string stText, bool bLastLine)
        {
            // Breaks at the ends are trimmed and inner ones become '_', so "a\rb" is stored as
            // "a_b" and one entry never spans two lines. No event is raised and no ids are
            // generated; TextLines sets ids afterwards.
            stText = stText.Trim(new char[] { '\r', '\n' });
            stText = stText.Replace('\r', '_');
            stText = stText.Replace('\n', '_');
            if (!bLastLine)
                stText += '\n';

            InternalInsert(Length, stText, false);
        }

        public void SetLineId(int nLine, long nId)
        {
            if (nLine < 0 || nLine >= LineInfo.LineCount)
                throw new ArgumentOutOfRangeException("nLine");

            LineInfo.SetLineId(nLine, nId);
        }

        #endregion

        /// <summary>
        /// The ITextDocumentEdited event handler.
        /// </summary>
        /// <param name="e">Extraneous event arguments.</param>
        protected virtual void OnTextDocumentEdited(EventArgs e)
        {
            if (TextDocumentEdited != null)
            {
                TextDocumentEdited(this, e);
            }
        }
    }

    #region TextLines

    /// <summary>
    /// Represents a line of a text document.
    /// </summary>
    /// <remarks>Objects of this class are returned by the property <see cref="P:TextDocument.TextLines"/>.</remarks>
    [TypeGuidAttribute("{A5DE0B0B-1CB5-4913-AC21-9D70293EC00D}")]
    [StorageVersion("3.3.0.0")]
    public class TextLine : GenericObject2
    {
        /// <summary>The id of the line.</summary>
        [DefaultSerialization("Id")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Default)]
        public long _nId;
        /// <summary>Arbitrary user data.</summary>
        [DefaultSerialization("Tag")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.StoreData)]
        public IArchivable _tag;
        /// <summary>The text of the line.</summary>
        [DefaultSerialization("Text")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Default)]
        public string _stText;
    }
    #endregion  // TextLines

    /// <summary>
    /// Gap buffer: _text holds the chars before the gap at [0, _nGapStart) and the rest from
    /// _nGapEnd on. Logical index i therefore sits at i before the gap and at i + _nGapEnd -
    /// _nGapStart after it. Edits move the gap to the edit point, so runs of nearby edits copy
    /// little. No bounds are checked here; TextDocument validates first.
    /// </summary>
    internal class Content
    {
        char[] _text = new char[1024];
        int _nGapStart;
        int _nGapEnd;
        /// <summary>
        /// Logical character count, excluding the gap.
        /// </summary>
        int _nLength;

        public int Length
        {
            get { return _nLength; }
        }

        public string GetText(int nStart, int nLength)
        {
            // Three cases: the range lies wholly after the gap, wholly before it, or spans it.
            // With gap [3, 10), GetText(1, 4) joins _text[1..3) with two chars from index 10.
            if (nStart >= _nGapStart)
            {
                return new string(_text, nStart + _nGapEnd - _nGapStart, nLength);
            }

            if (nStart + nLength <= _nGapStart)
            {
                return new string(_text, nStart, nLength);
            }

            return new string(_text, nStart, _nGapStart - nStart)
                    + new string(_text, _nGapEnd, nStart + nLength - _nGapStart);
        }

        public void Insert(int nStart, string stText)
        {
            int nLength = stText.Length;
            MoveGapStart(nStart);
            // Once the gap sits at nStart, a gap too small for the text is widened to nLength +
            // 1024, leaving 1024 spare chars after the insert.
            if (_nGapEnd - _nGapStart < nLength)
            {
                // Sized so the moved tail plus the widened gap fit: the data end becomes _nLength
                // + nLength + 1024.
                EnsureCapacity(_nLength + nLength + 1024);
                MoveGapEnd(nStart + nLength + 1024);
            }
            stText.CopyTo(0, _text, nStart, nLength);
            _nGapStart += nLength;
            _nLength += nLength;
        }

        /// <summary>
        /// Takes over the array as given, with an empty gap at 0, so the first nLength chars are
        /// the content.
        /// </summary>
        public void SetContent(char[] text, int nLength)
        {
            _text = text;
            _nGapStart = 0;
            _nGapEnd = 0;
            _nLength = nLength;
        }

        /// <summary>
        /// Moves the gap to nStart and widens it over the removed chars, so nothing is copied for
        /// the removed text. Bounds are the caller's job.
        /// </summary>
        public void Remove(int nStart, int nLength)
        {
            MoveGapStart(nStart);
            _nGapEnd += nLength;
            _nLength -= nLength;
        }

        private void MoveGapStart(int nNewStart)
        {
            // Keeps the gap width: the new end is the old end shifted by the same distance. With
            // gap [5, 9) moved to 2, the end becomes 6 and _text[2..5) is copied to 6..9.
            int nGapLength = _nGapEnd + nNewStart - _nGapStart;
            if (nNewStart > _nGapStart)
            {
                // Moving right pulls the chars after the gap down in front of it.
                System.Array.Copy(_text, _nGapEnd, _text, _nGapStart, nNewStart - _nGapStart);
            }

            else if (nNewStart < _nGapStart)
            {
                System.Array.Copy(_text, nNewStart, _text, nGapLength, _nGapStart - nNewStart);
            }

            _nGapStart = nNewStart;
            _nGapEnd = nGapLength;
        }

        private void MoveGapEnd(int nNewEnd)
        {
            // Shifts the tail, the _nLength - _nGapStart chars after the gap, so it starts at
            // nNewEnd; the array must already be large enough.
            System.Array.Copy(_text, _nGapEnd, _text, nNewEnd, _nLength - _nGapStart);
            _nGapEnd = nNewEnd;
        }

        private void EnsureCapacity(int nCapacity)
        {
            // Grows only when the request reaches the current size, and then to twice the request:
            // 1034 against 1024 gives 2068. The copy covers the data up to the physical end of the
            // tail.
            if (nCapacity >= _text.Length)
            {
                char[] buffer = new char[2 * nCapacity];
                System.Array.Copy(_text, 0, buffer, 0, _nLength + _nGapEnd - _nGapStart);
                _text = buffer;
            }
        }
    }
}
