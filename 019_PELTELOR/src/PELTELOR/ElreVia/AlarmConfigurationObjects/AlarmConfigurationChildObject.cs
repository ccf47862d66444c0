#region Using directives

using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Abstract base class for <see cref="PELTELOR.ElreVia.Core.Objects.GenericObject2"/>s that are embedded in
    /// alarm configuration objects.
    /// </summary>
    /// <remarks>
    /// This class serves as a basis for the object model, most noticeably for the methods that are necessary
    /// to support client-host communication (especially <see cref="GetContentString(ref long, ref int, bool)"/>
    /// and <see cref="Replace2"/>).
    /// </remarks>
	public abstract class AlarmConfigurationChildObject : GenericObject2
	{

        #region Members Used Only By Host

        /// <summary>
        /// Has to be implemented in classes derived from <see cref="AlarmConfigurationChildObject"/>.
        /// </summary>
        /// <param name="nPosition">The encoded editor position.</param>
        /// <returns>Description of the position.</returns>
        public virtual string GetPositionText(long nPosition)
        {
            // Only the low byte selects the field; the higher bits carry subelement, row and
            // column and are decoded separately by the calculator below.
            EditorPosition positionId = (EditorPosition)(nPosition & 0xff);
            StringBuilder result = new StringBuilder();

            EmbeddedSubelement subElement = 0;
            int iRowIdentifier = 0;
            byte byCol = 0;
            // When the position lies inside a table, the text starts with row, column and
            // subelement, and the field name follows after a comma.
            if (EditorPositionCalculator.DetermineEditorPosition((EditorPosition)nPosition, out subElement, out iRowIdentifier, out byCol))
            {
                string subElementText = null;
                switch (subElement)
                {
                    case EmbeddedSubelement.AlarmNotificationActions:
                        subElementText = Strings.PositionTextSubelementAlarmNotificationActions_Text;
                        break;
                    case EmbeddedSubelement.DisplayOptions:
                        subElementText = Strings.PositionTextSubelementDisplayOptions_Text;
                        break;
                    case EmbeddedSubelement.Alarms:
                        subElementText = Strings.PositionTextSubelementAlarms_Text;
                        break;
                    case EmbeddedSubelement.AdditionalParameterStructure:
                        // For the additional parameter structure the low bits of the field byte
                        // hold the zero-based notification action row, shown one-based; e.g.
                        // masked value 2 reads as action 3.
                        subElementText = String.Format(Strings.PositionTextOfNotificationAction_Text, Strings.PositionTextSubelementAdditionalParameterStructure_Text, (int)(positionId & EditorPosition.NotificationActionRowMask) + 1);
                        // The row bits are cleared so that the remaining field id can match a
                        // plain case below, or None.
                        positionId &= ~EditorPosition.NotificationActionRowMask;
                        break;
                    default:
                        subElementText = subElement.ToString();
                        break;
                }
                string row = RowIdentifierToString(iRowIdentifier, subElement);
                // The column is stored zero-based and shown one-based, so column 0 appears as 1.
                result.Append(String.Format(Strings.PositionTextRowColumn_Text, row, 1 + byCol, subElementText));
                // A table position with no field id is fully described by row and column, so no
                // trailing separator is added.
                if (positionId == EditorPosition.Undefined)
                {
                    return result.ToString();
                }
                result.Append(", ");
            }

            string positionIdText = null;
            // Ids up to 0x7f are the general editor fields; larger ids belong to the database file
            // storage fields, which are handled in the else branch.
            if ((int)positionId <= 0x7f)
            {
                switch (positionId)
                {
                    case EditorPosition.AlarmClassPriority:
                        positionIdText = Strings.PositionTextAlarmClassPriority_Text;
                        break;
                    case EditorPosition.AlarmClassArchiving:
                        positionIdText = Strings.PositionTextAlarmClassArchiving_Text;
                        break;
                    case EditorPosition.AlarmClassAcknowledgeMethod:
                        positionIdText = Strings.PositionTextAlarmClassAcknowledgeMethod_Text;
                        break;
                    case EditorPosition.AlarmClassAcknowledgeSeparately:
                        positionIdText = Strings.PositionTextAlarmClassAcknowledgeSeparately_Text;
                        break;
                    case EditorPosition.MessageNotifiableMessage:
                        positionIdText = Strings.PositionTextMessageNotifiableMessage_Text;
                        break;
                    case EditorPosition.ExecuteNotifiableExecutable:
                        positionIdText = Strings.PositionTextExecuteNotifiableExecutable_Text;
                        break;
                    case EditorPosition.ExecuteNotifiableParameters:
                        positionIdText = Strings.PositionTextExecuteNotifiableParameters_Text;
                        break;
                    case EditorPosition.VariableNotifiableLValue:
                        positionIdText = Strings.PositionTextVariableNotifiableLValue_Text;
                        break;
                    case EditorPosition.VariableNotifiableRValue:
                        positionIdText = Strings.PositionTextVariableNotifiableRValue_Text;
                        break;
                    case EditorPosition.CallNotifiableFBInstance:
                        positionIdText = Strings.PositionTextCallNotifiableFBInstance_Text;
                        break;
                    case EditorPosition.AlarmGroupDeactivation:
                        positionIdText = Strings.PositionTextAlarmGroupDeactivation_Text;
                        break;
                    case EditorPosition.DigitalExpression:
                    case EditorPosition.UpperLimitExpression:
                    case EditorPosition.LowerLimitExpression:
                    case EditorPosition.OutOfAreaExpression:
                    case EditorPosition.ForbiddenAreaExpression:
                    case EditorPosition.ChangeExpression:
                        positionIdText = Strings.PositionTextExpression_Text;
                        break;
                    case EditorPosition.DigitalExpressionToCompareWith:
                    case EditorPosition.UpperLimitExpressionToCompareWith:
                    case EditorPosition.LowerLimitExpressionToCompareWith:
                        positionIdText = Strings.PositionTextExpressionToCompareWith_Text;
                        break;
                    case EditorPosition.OutOfAreaLowerBoundExpression:
                    case EditorPosition.ForbiddenAreaLowerBoundExpression:
                        positionIdText = Strings.PositionTextLowerBoundExpression_Text;
                        break;
                    case EditorPosition.OutOfAreaUpperBoundExpression:
                    case EditorPosition.ForbiddenAreaUpperBoundExpression:
                        positionIdText = Strings.PositionTextUpperBoundExpression_Text;
                        break;
                    case EditorPosition.DigitalComparison:
                    case EditorPosition.UpperLimitComparison:
                    case EditorPosition.LowerLimitComparison:
                    case EditorPosition.OutOfAreaLowerBoundOperator:
                    case EditorPosition.OutOfAreaUpperBoundOperator:
                    case EditorPosition.ForbiddenAreaLowerBoundOperator:
                    case EditorPosition.ForbiddenAreaUpperBoundOperator:
                        positionIdText = Strings.PositionTextComparison_Text;
                        break;
                    case EditorPosition.UpperLimitHysteresis:
                    case EditorPosition.LowerLimitHysteresis:
                    case EditorPosition.OutOfAreaHysteresis:
                    case EditorPosition.ForbiddenAreaHysteresis:
                        positionIdText = Strings.PositionTextHysteresis_Text;
                        break;
                    case EditorPosition.AlarmGroupAlarmStorage:
                        positionIdText = Strings.PositionTextAlarmGroupAlarmStorage_Text;
                        break;
                    case EditorPosition.TextList:
                        positionIdText = Strings.PositionTextTextList_Text;
                        break;
                    case EditorPosition.ReAlarmTime:
                        positionIdText = Strings.PositionTextReAlarmTime_Text;
                        break;
                    default:
                        // Unknown ids fall back to the object name, so this throws if no meta
                        // object is linked.
                        positionIdText = _metaObject.Name;
                        break;
                }
            }
            else
            {
                if (positionId == EditorPosition.MaxRowCount)
                {
                    positionIdText = Strings.PositionTextMaxRowCount_Text;
                }
                else if (positionId == EditorPosition.MaxFileSize)
                {
                    positionIdText = Strings.PositionTextMaxFileSize_Text;
                }
                else
                {
                    positionIdText = _metaObject.Name;
                }
            }
            // The object name may be null or empty; in that case the text ends with the row part
            // and its trailing comma.
            if (!String.IsNullOrEmpty(positionIdText))
            {
                result.Append(positionIdText);
            }
            return result.ToString();
        }

        #endregion Members Used by Host

        #region Renaming

        /// <summary>
        /// Checks the name.
        /// </summary>
        /// <param name="stName">Name to check.</param>
        /// <returns>Name correct/incorrect.</returns>
        public virtual bool CheckName(string stName)
        {
            // Derived classes can override this to apply stricter naming rules than the shared
            // pattern.
            return AlarmConfigurationChildObject.IsValidObjectName(stName);
        }

        /// <summary>
        /// Indicates whether the <see cref="PELTELOR.ElreVia.Core.Objects.IMetaObject"/> that belongs to this
        /// <see cref="AlarmConfigurationChildObject"/> can be renamed by the user
        /// </summary>
        /// <value><c>true</c> when the object can be renamed; <c>false</c> otherwise.</value>
        public virtual bool CanRename
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// called from ObjectMgr to indicate successful name changes
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <summary>
        /// Renames this AlarmConfigurationObject according to the specific <see cref="IRefactoringRenameOperation">rename
        /// operation</see>.
        /// </summary>
        /// <param name="renameOperation">The rename operation to execute</param>
        /// <param name="node">The cross reference node</param>
        /// <returns><c>true</c> when this AlarmConfigurationObject has been renamed; <c>false</c> otherwise.</returns>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            // The public entry point is not virtual; subclasses change behaviour through
            // RenameIntern.
            return RenameIntern(renameOperation, node);
        }

        /// <summary>
        /// Has to be implemented if objects of this type should support renaming
        /// </summary>
        protected virtual bool RenameIntern(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            // The default result false reports that no rename took place.
            return false;
        }

        #endregion

        #region GetText implementation for client-host communication

        /// <summary>
        /// has to be implemented in classes derived from AlarmConfigurationChildObject
        /// </summary>
        /// <param name="position">Position.</param>
        /// <returns>Text referenced by <paramref name="position"/>.</returns>
        protected virtual string GetContentString(EditorPosition position)
        {
            return String.Empty;
        }

        /// <summary>
        /// has to be overridden in classes derived from AlarmConfigurationChildObject
        /// </summary>
        /// <param name="subElement">Subelement in which to search.</param>
        /// <param name="iRowIdentifier">Identifier of the row in which to search.</param>
        /// <param name="byCol">Column in which to search.</param>
        /// <param name="position">Position.</param>
        /// <returns>Text referenced by combination of <paramref name="iRowIdentifier"/>, 
        /// <paramref name="byCol"/> and <paramref name="position"/>.</returns>
        protected virtual string GetContentString(EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position)
        {
            return String.Empty;
        }

        /// <summary>
        /// Used in client-host communication to get part of the object's display text (e.g. selected
        /// part in editor)
        /// </summary>
        /// <param name="nPosition">The encoded editor position.</param>
        /// <param name="nLength">Not changed.</param>
        /// <param name="bWord">not used anywhere right now</param>
        /// <returns>Text referenced by <paramref name="nPosition"/>.</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // The low byte is the field id; the full value is passed to the calculator so that it
            // can read the table bits.
            EditorPosition positionId = (EditorPosition)(nPosition & 0xff);

            EmbeddedSubelement subElement = 0;
            int iRowIdentifier = 0;
            byte byCol = 0;
            if (EditorPositionCalculator.DetermineEditorPosition((EditorPosition)nPosition, out subElement, out iRowIdentifier, out byCol))
            {
                // nLength and bWord are not passed on, so the returned text is always the whole
                // field at that position.
                return GetContentString(subElement, iRowIdentifier, byCol, positionId);
            }
            else
            {
                return GetContentString(positionId);
            }
        }

        #endregion GetText implementation for client-host communication

        #region GetSearchableTextBlocks implementation for client-host communication

        /// <summary>
        /// This method needs to be implemented in all derived classes
        /// </summary>
        /// <param name="result">The resulting <see cref="SearchableTextBlock"/> objects will be added here.</param>
        protected virtual void AddSearchableTextBlocks(List<SearchableTextBlock> result)
        {
        }

        /// <summary>
        /// Gets the positional texts for Find in files and Replace in Files.
        /// </summary>
        /// <returns>The searchable texts.</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            List<SearchableTextBlock> searchableTextBlocks = new List<SearchableTextBlock>();
            // Subclasses only append to the list; converting it to an array here means an object
            // without blocks returns an empty array, never null.
            AddSearchableTextBlocks(searchableTextBlocks);
            return searchableTextBlocks.ToArray();
        }

        /// <summary>
        /// Has to be implemented in classes derived from AlarmConfigurationChildObject.
        /// </summary>
        /// <param name="stReplacement">Replacement text.</param>
        /// <param name="position">Position at which to replace.</param>
        /// <param name="nPositionOffset">Position offset.</param>
        /// <param name="nLength">Length of text to replace.</param>
        /// <returns>Message.</returns>
        protected virtual IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            return null;
        }


        /// <summary>
        /// Has to be implemented in classes derived from AlarmConfigurationChildObject.
        /// </summary>
        /// <param name="subElement">Subelement in which to search.</param>
        /// <param name="iRowIdentifier">Identifier of the row in which to search.</param>
        /// <param name="byCol">Column in which to search.</param>
        /// <param name="position">Position.</param>
        /// <param name="nPositionOffset">Position offset.</param>
        /// <param name="nLength">Length of text to replace.</param>
        /// <param name="stReplacement">Replacement text.</param>
        /// <returns>Message.</returns>
        protected virtual IMessage Replace(long nPosition, EmbeddedSubelement subElement, int iRowIdentifier, byte byCol, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            return null;
        }

        /// <summary>
        /// Used in client-host communication to Replace a specified part of the objects
        /// text.<br/>
        /// </summary>
        /// <param name="nPosition">The encoded editor position, holding the position and its offset.
        /// Use <see cref="PELTELOR.ElreVia.Utilities.PositionHelper"/> for convenience.</param>
        /// <param name="nLength">Number of characters to replace, starting from the position which is
        /// determined by <paramref name="nPosition"/>.</param>
        /// <param name="stReplacement">Replacement string</param>
        /// <returns>A <see cref="IMessage"/> containing information about the success/failure of the
        /// replacement.</returns>
        public IMessage Replace2(long nPosition, int nLength, string stReplacement)
        {
            long positionId;
            short iPositionOffset;
            // Here nPosition also holds a character offset, so the position id has to be split off
            // before the field byte and table bits can be read.
            PositionHelper.SplitPosition(nPosition, out positionId, out iPositionOffset);
            EditorPosition position = (EditorPosition)(positionId & 0xff);

            EmbeddedSubelement subElement = 0;
            int iRowIdentifier = 0;
            byte byCol = 0;
            if (EditorPositionCalculator.DetermineEditorPosition((EditorPosition)positionId, out subElement, out iRowIdentifier, out byCol))
            {
                // The unsplit nPosition is forwarded as well, so overrides can report messages
                // against the exact location.
                return Replace(nPosition, subElement, iRowIdentifier, byCol, position, iPositionOffset, nLength, stReplacement);
            }
            else
            {
                return Replace(nPosition, position, iPositionOffset, nLength, stReplacement);
            }
        }
        #endregion Replace implementation for client-host communication

        #region Implementation of AlarmConfigurationChildObject properties

        /// <summary>
        /// Embedded objects; none by default.
        /// </summary>
        public virtual IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                // Callers must treat null as having no embedded objects.
                return null;
            }
        }

        /// <summary>
        /// One generator per instance, so ids are unique only within this object.
        /// </summary>
        LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public virtual IUniqueIdGenerator UniqueIdGenerator
        {
            get
            {
                return _idGen;
            }
        }

        /// <summary>
        /// Determines whether the <see cref="AlarmConfigurationChildObject">object</see> can be a child
        /// object of the object <paramref name="parentObject"/>.
        /// </summary>
        /// <param name="parentObject">The object to check. Must not be null.</param>
        /// <returns><c>true</c>, if this object can be embedded in the object; <c>false</c> otherwise.</returns>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            return AlarmCommon.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Implements the <see cref="AcceptsChildObject"/> method of the <see cref="IObject"/> interface.
        /// </summary>
        /// <returns>Always true.</returns>
        public virtual bool AcceptsChildObject(Type childObjectType)
        {
            return true;
        }

        /// <summary>
        /// Check how child relationships should be handled when changing parent objects.
        /// </summary>
        /// <param name="parentObject">New parent object</param>
        /// <param name="childObjects">Array of child objects</param>
        /// <returns>Always zero</returns>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }
        #endregion Implementation of IGenericObject properties

        #region Properties, Methods and Constants Used By Implementation

        private IEditorPositionCalculator _editorPositionCalculator;

        /// <summary>
        /// Created lazily on first use, once per instance.
        /// </summary>
        protected IEditorPositionCalculator EditorPositionCalculator
        {
            get
            {
                if (_editorPositionCalculator == null)
                {
                    _editorPositionCalculator = new EditorPositionCalculator();
                }
                return _editorPositionCalculator;
            }
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

		/// <summary>Meta object we're linked to.</summary>
		/// <seealso cref="MetaObject"/>
		protected IMetaObject _metaObject = null;

		/// <summary>
		/// Converts the object-internal number of an alarm row to a form that suits the GUI;
        /// e.g. <code>RowIdentifierToString(5)</code> may return <code>"Row 6"</code>.
        /// If in a subclass the internal number is not sufficient to determine which row to address
        /// (e.g. when not all rows can be edited), <c>RowIdentifierToString</c> must be overridden.
        /// </summary>
        /// <param name="iRowIdentifier">the object-internal identifier of the row to address in the GUI-space</param>
        /// <returns>the number of the row in the GUI-space</returns>
		protected virtual string RowIdentifierToString(int iRowIdentifier, EmbeddedSubelement subElement)
		{
			// Internal row identifiers are zero-based; e.g. identifier 5 is shown as row 6.
			return String.Format(Strings.PositionTextRow_Text, 1 + iRowIdentifier);
		}

        /// <summary>
        /// adds a found text block to this list
        /// </summary>
        /// <param name="searchableTextBlocks">the list where to store the text block</param>
        /// <param name="stText">the text</param>
        /// <param name="position">an as specific as possible position on the object</param>
        /// <param name="tablePosition">additional position bits, as we're in a table</param>
        internal static void AddSearchableTextBlock(List<SearchableTextBlock> searchableTextBlocks, string stText, EditorPosition position, EditorPosition tablePosition)
        {
            // The table bits are ORed into the field id, so they must not overlap the low field
            // byte.
            AddSearchableTextBlock(searchableTextBlocks, stText, (position | tablePosition));
        }

        internal static void AddSearchableTextBlock(List<SearchableTextBlock> searchableTextBlocks, string stText, EditorPosition position)
        {
            SearchableTextBlock searchableTextBlockObject = new SearchableTextBlock();
            searchableTextBlockObject.Text = stText;
            searchableTextBlockObject.PositionIds = new long[] { (long)position };
            // Each block covers one position and starts at offset 0, meaning the whole field text.
            searchableTextBlockObject.PositionOffsets = new int[] { 0 };
            searchableTextBlocks.Add(searchableTextBlockObject);
        }

        /// <summary>
        /// Checks if a name of a configuration (AlarmGroup or Alarm) is valid or not.
        /// </summary>
        /// <param name="stName">the name to check</param>
        /// <returns>true if the name is valid, false otherwise</returns>
        internal static bool IsValidObjectName(string stName)
        {
            // An empty string matches, because of the * quantifier; null makes IsMatch throw
            // ArgumentNullException.
            Regex regex = new Regex(@"^[a-zA-Z0-9_]*$");
            return regex.IsMatch(stName);
        }

        /// <summary>
        /// A string that can be used in message variable lists to uniquely identify this object.
        /// </summary>
        internal string MessageGuidPragma
        {
            get
            {
                Guid id = Guid.Empty; // fallback default
                if (_metaObject != null)
                {
                    id = _metaObject.ObjectGuid;
                }

                return String.Format("{{nobp}}{{messageguid '{0}'}}\n", id);
            }
        }

        #endregion
    }
}
