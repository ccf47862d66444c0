/*
 * Imports alarms from a delimited text file into the alarm group editor that is in front. In a
 * batch run, CreateBatchArguments asks for a file through a dialog that starts from the remembered
 * last path. ExecuteBatch then passes that path and the controller's alarm classes to Import,
 * dumps the text list it returns to a string and hands alarms and texts to the controller. Import
 * takes the first non-comment line as a header that maps column positions to column types, then
 * builds one alarm and its text list rows from each later line. Problems go to the import message
 * category, and if any warning or error was found the user decides by prompt whether to keep the
 * result.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	#region Using Directives

    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;

    using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    #endregion

    #region Class ImportAlarmsCommand

    /// <summary>
    /// Batchable command behind the alarm group editor's import entry; all parse state lives in
    /// locals of Import, so the instance holds no state between runs apart from the last file path
    /// kept through the base class.
    /// </summary>
    [TypeGuid("{1714CCD5-ECCB-4DCC-B9A5-F2619B03BB06}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
    internal sealed class ImportAlarmsCommand : AbstractAlarmsCommand
    {
        #region Constants

        /** File to remember last file for alarm import */
        private static readonly string ALARM_IMPORT_FILE = "LastAlarmImportFile";

        /// <summary>
        /// Row and column value for messages that do not point at a place in the file, such as
        /// exceptions or a missing alarm class list.
        /// </summary>
        private static int UNDEFINED = -1;
        
        /// <summary>
        /// Command path under which this command is reached in batch mode.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[]{"AlarmConfig", "importAlarms"};

        #endregion

        #region Properties

        /// <summary>
        /// Identifier of this command type, obtained from the shared Utils helper for this class.
        /// </summary>
        internal static Guid Guid
        {
            get
            {
                return AlarmConfigurationEditors.Common.Utils.GetTypeGuid(typeof(ImportAlarmsCommand));
            }
        }

        #endregion

        #region IBatchableCommand Members
     
        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        
		public override string Description
		{
			get
			{
                return Strings.ImportAlarmsCommandDescription;
			}
		}
        
		/// <summary>
		/// Shown only in a context menu, and only when the editor view in front is also the active
		/// view and is an alarm group editor; in every other case, including a missing frame, it
		/// returns false.
		/// </summary>
		public override bool IsVisible (bool bContextMenu)
		{
		    bool bIsVisible = false;
		    if (bContextMenu && APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
		    {
		        bIsVisible = APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView;
		    }
		    return bIsVisible;
		}
            
        /// <summary>
        /// Expects exactly one argument, the file path; any other count, or a null or empty path
        /// (for example when the dialog in CreateBatchArguments was cancelled), returns without
        /// doing anything, while a null array throws.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 1)
            {
                return;
            }

            string stFilePath = arguments[0];
            if (string.IsNullOrEmpty(stFilePath))
            {
                return;
            }

            try
            {
                // Works only on the alarm group editor in front; with no such view the path is
                // ignored silently.
                if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView)
                {
                    AlarmGroupObjectEditorController controller = ((AlarmGroupObjectEditorView)APEnvironment.Engine.Frame.EditorViewInFront).GetController();
                    if (controller != null)
                    {
                        IAlarm[] alarms = null;
                        ITextListObject textlist = null;
                        // Import runs the user prompt itself, so a true result means the file was
                        // read and any reported warnings or errors were accepted.
                        if (Import(stFilePath, controller.AlarmClasses, out alarms, out textlist))
                        {
                            // Alarms and text list stay null when no header line was read, for
                            // example with an empty file, so nothing is handed to the controller
                            // then.
                            if (alarms != null && textlist != null)
                            {
                                // The controller takes the texts as a string, so the text list is
                                // written through a StringWriter into a StringBuilder first.
                                StringBuilder str = new StringBuilder();
                                StringWriter writer = new StringWriter(str);
                                textlist.Dump(writer);
                                string stTextList = str.ToString();
                                controller.ImportAlarms(alarms, stTextList);
                            }
                            // The path is remembered whenever Import succeeded, even if the file
                            // held no alarms.
                            LastAlarmImportFilePath = stFilePath;
                        }                
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the controller or the frame becomes a fatal error message in
                // the import category instead of escaping the batch call.
                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(e.Message, Severity.FatalError, UNDEFINED, UNDEFINED));
            }

        }
        
        public override string Name
        {
            get
            {
                return Strings.ImportAlarmsCommandName;
            }
        }
        
        public override Icon SmallIcon
        {
            get
            {
                return AlarmConfigurationEditors.Common.Utils.GetIcon("ImportAlarmsSmall");
            }
        }

        /// <summary>
        /// Uses the remembered path only if the base class finds it syntactically valid; otherwise
        /// the dialog starts without one. The returned array has one element, which is null when
        /// the dialog is cancelled, and ExecuteBatch then returns early.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            string stLastFilePath = LastAlarmImportFilePath;
            if (!AbstractAlarmsCommand.IsSyntacticallyValidPath(stLastFilePath))
            {
                stLastFilePath = null;
            }
            string stFilePath = this.GetFilenameToImport(stLastFilePath);
            return new string[] { stFilePath };
        }
        
        #endregion
      
        #region Operations

        #region Import

        /// <summary>
        /// Parses the file line by line and returns true when it was read and the user accepted any
        /// warnings or errors. Alarms come back in file order, including alarms from rows with
        /// errors; the text list holds one row per alarm with a new ID, plus one row for each
        /// additional message.
        /// </summary>
        internal bool Import(string stFilePath, IAlarmClassObject[] alarmClasses, out IAlarm[] alarms, out ITextListObject textlist)
        {
            alarms = null;
            textlist = null;

            bool bSuccessful = true;

            ITextListObject3 textlist3 = null;

            // Messages from a previous import are cleared so the final summary only reflects this
            // file.
            APEnvironment.MessageStorage.ClearMessages(ImportMessageCategory.Singleton);

            bool bWarningFound = false;
            bool bErrorFound = false;

            try
            {
                // The file is opened with FileShare.ReadWrite so it can be read while another
                // program keeps it open; the reader detects the encoding from a byte order mark.
                using (AuthFileStream str = new AuthFileStream(stFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(str, true))
                    {
                        string[] aseparator = { AbstractAlarmsCommand.DELIMITER };
                        // Message positions use this counter, so it advances on every line read,
                        // including comments, blanks and the final null read.
                        int iRowIndex = 0; //counting rows including alarm rows, comment and empty rows to give exact row numbers in the csv file with error messages
                        // Counts only lines that are neither empty nor start with '#'; when it is
                        // 0 the line is taken as the header.
                        int iRowWithoutCommentsIndex = 0;
                        IExportColumn[] columns = null;
                        // Defaults of two latch variables and one message per alarm; header
                        // columns Latch3..Latch10 and Message2..Message10 raise them.
                        int iNumberLatches = 2;
                        int iNumberMessages = 1;

                        // Observation types are looked up by the string form of their Type; a
                        // duplicate key makes Dictionary.Add throw, which the outer catch reports
                        // as a fatal error and the import returns false.
                        IObservationType[] observationTypes = APEnvironment.CreateObservationTypeFactory().SupportedInstances;
                        Dictionary<string, IObservationType> htObservationTypes = new Dictionary<string, IObservationType>();
                        foreach (IObservationType ot in observationTypes)
                        {
                            htObservationTypes.Add(ot.Type.ToString(), ot);
                        }
                        Dictionary<string, IAlarmClassObject> htAlarmClasses = new Dictionary<string, IAlarmClassObject>();
                        // Without alarm classes the import still continues, but every Class cell
                        // will then fail its lookup and report an unknown class.
                        if (alarmClasses == null)
                        {
                            bErrorFound = true;
                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(Strings.ImportNoAlarmClassesAvailable_Error, Severity.Error, UNDEFINED, UNDEFINED));
                        }
                        else
                        {
                            for (int i = 0; i < alarmClasses.Length; i++)
                            {
                                // Classes are matched by the name of their meta object; two
                                // classes with the same name make Add throw and end the import as
                                // a fatal error.
                                htAlarmClasses.Add(alarmClasses[i].MetaObject.Name, alarmClasses[i]);                            
                            }
                        }
                        // Set of IDs already used in this file, used to detect duplicates; the
                        // values are unused.
                        Dictionary<string, object> htIDs = new Dictionary<string, object>();
                        Dictionary <string, int> htLanguages = new Dictionary<string,int>();
                        int iLanguageIndex = 0;
                        ITextListRow textRow = null;
                        ITextListRow[] additionalTextsRow = null;
                        // Index of the last row added to the text list, starting at -1 so the
                        // first AddEmptyRow gives index 0.
                        int iTextRowIndex = -1;
                        List<IAlarm> alarmsCreated = new List<IAlarm>();
                        bool bFatalErrorOccured = false;
                        string stAlarmLine = null;
                        IAlarm alarm = null;
                        do
                        {
                            stAlarmLine = reader.ReadLine();
                            // Empty lines and lines starting with '#' are skipped but still
                            // counted in iRowIndex.
                            if (!string.IsNullOrEmpty(stAlarmLine) && !stAlarmLine.StartsWith("#"))
                            {
                                // StringSplitOptions.None keeps empty tokens between adjacent
                                // delimiters, so every token stays at the index of its header
                                // column.
                                string[] astTokens = stAlarmLine.Split(aseparator, StringSplitOptions.None);
                                if (iRowWithoutCommentsIndex == 0)
                                {
                                    List<IExportColumn> alColumns = new List<IExportColumn>();
                                    // The text list is created once, when the header is read;
                                    // languages named in the header become its languages in the
                                    // order they appear.
                                    textlist = APEnvironment.CreateTextListObject();
                                    textlist3 = textlist as ITextListObject3;
                                    int iObservationType = -1;
                                    int iDetails = -1;
                                    Dictionary<int, MessageColumnOrderCheck> htMessageColumnOrderChecks = new Dictionary<int, MessageColumnOrderCheck>();
                                    for (int i = 0; i < astTokens.Length; i++)
                                    {
                                        IExportColumn column = ExportColumnFactory.Instance.CreateInstance(astTokens[i], COUNT_COLUMNS_DETAIL_SECTION);
                                        // An unknown header cell is reported and not added to the
                                        // column list; the header loop continues with the next
                                        // cell.
                                        if (column.ColumnType == EExportColumns.Undefined)
                                        {
                                            Object data = column.Data;
                                            string stData = null;
                                            if (data != null)
                                            {
                                                stData = data.ToString();
                                            }
                                            bErrorFound = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportUnknownColumn_Error, stData), Severity.Error, iRowIndex, i));
                                        }
                                        else
                                        {
                                            alColumns.Add(column);                             

                                            switch (column.ColumnType)
                                            {
                                                case EExportColumns.Message:
                                                    // Message columns register their language and may
                                                    // set the error flag, which the helper returns
                                                    // updated.
                                                    bErrorFound = ImportHeaderDataMessageColumn(textlist, column, htLanguages, bErrorFound, iRowIndex, i, ref iLanguageIndex);
                                                    break;
                                                case EExportColumns.ObservationType:
                                                    iObservationType = i;
                                                    break;
                                                case EExportColumns.Details:
                                                    iDetails = i;
                                                    break;                                            
                                                default:
                                                    // Every other column type goes to the order check
                                                    // helper, which only acts on Message2..Message10.
                                                    ImportHeaderDataAdditionalMessageColumns(column, htMessageColumnOrderChecks, i);                                                    
                                                    break;
                                            }
                                        }
                                    }
                                    // ObservationType and Details are required; without them the
                                    // loop stops after the header, so no alarm row is read.
                                    if(iObservationType < 0)
                                    {
                                        bErrorFound = true;
                                        bFatalErrorOccured = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(String.Format(Strings.ImportRequiredColumnMissing_Error, EExportColumns.ObservationType.ToString()), Severity.Error, iRowIndex, UNDEFINED));
                                    }
                                    if (iDetails < 0)
                                    {
                                        bErrorFound = true;
                                        bFatalErrorOccured = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(String.Format(Strings.ImportRequiredColumnMissing_Error, EExportColumns.Details.ToString()), Severity.Error, iRowIndex, UNDEFINED));
                                    }
                                    // Details must come after ObservationType, because a row's
                                    // details are parsed by the observation type set earlier in
                                    // that same row.
                                    if (iObservationType >= 0 && iDetails >= 0 && iDetails < iObservationType)
                                    {
                                        bErrorFound = true;
                                        bFatalErrorOccured = true;
                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(String.Format(Strings.ImportWrongColumnOrder_Error, EExportColumns.ObservationType.ToString(), EExportColumns.Details.ToString()), Severity.Error, iRowIndex, UNDEFINED));
                                    }
                                    columns = alColumns.ToArray();
                                    for (int i = 0; i < columns.Length; i++)
                                    {
                                        // Finds the highest extra latch and message number in the
                                        // header. A Latch5 column gives 3 plus its enum distance
                                        // from Latch3, so 5 if the values are consecutive, and the
                                        // count becomes max(2, 5) = 5.
                                        if ((int)EExportColumns.Latch3 <= (int)columns[i].ColumnType)
                                        {
                                            if ((int)columns[i].ColumnType <= (int)EExportColumns.Latch10)
                                            {
                                                int iNewNumberLatches = 3 + (int)columns[i].ColumnType - (int)EExportColumns.Latch3;
                                                iNumberLatches = Math.Max(iNumberLatches, iNewNumberLatches);
                                            }
                                            else if ((int)columns[i].ColumnType <= (int)EExportColumns.Message10 && (int)EExportColumns.Message2 <= (int)columns[i].ColumnType)
                                            {
                                                int iNewNumberMessages = 2 + (int)columns[i].ColumnType - (int)EExportColumns.Message2;
                                                iNumberMessages = Math.Max(iNumberMessages, iNewNumberMessages);
                                            }
                                        }
                                    }
                                    // A message group whose column positions
                                    // MessageColumnOrderCheck judges invalid stops the import
                                    // after the header, and the message points at the group's
                                    // default language column.
                                    foreach (MessageColumnOrderCheck mcc in htMessageColumnOrderChecks.Values)
                                    {
                                        if (!mcc.IsValid)
                                        {
                                            bErrorFound = true;
                                            bFatalErrorOccured = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(String.Format(Strings.ImportWrongColumnOrderAdditionalMessage_Error, mcc.WhichMessage), Severity.Error, iRowIndex, mcc.DefaultLanguagePosition));
                                        }
                                    }

                                }
                                else
                                {
                                    // Before a new alarm is started, the previous alarm, if it
                                    // never got an observation type, receives an undefined
                                    // placeholder so it is not left with null.
                                    if (alarm != null && alarm.ObservationType == null)
                                    {
                                        alarm.ObservationType = new UndefinedObservationType("???");
                                    }
                                    // Each data row creates one alarm, and it is added to the
                                    // result even if the row later reports errors.
                                    alarm = APEnvironment.CreateAlarm();
                                    IAlarm3 alarm3 = alarm as IAlarm3;
                                    alarmsCreated.Add(alarm);                                    
                                    if (alarm3 != null)
                                    {
                                        // Gives the alarm the latch slots beyond the built-in two;
                                        // with iNumberLatches = 5 the loop runs for 3, 4 and 5 and
                                        // adds three.
                                        if (iNumberLatches > 2)
                                        {
                                            for (int i = 2 + 1; i <= iNumberLatches; i++)
                                            {
                                                alarm3.AddLatchVariable();
                                            }
                                        }
                                        // Likewise adds message slots beyond the first; with
                                        // iNumberMessages = 3 two are added, for messages 2 and 3.
                                        if (iNumberMessages > 1)
                                        {
                                            for (int i = 1 + 1; i <= iNumberMessages; i++)
                                            {
                                                alarm3.AddMessage();
                                            }
                                        }
                                    }

                                    IObservationType observationType = null;
                                    // No increment here: each pass advances by iAdvance, which is
                                    // 1 except for Details, where it skips all the tokens that
                                    // case consumed.
                                    for (int i = 0; i < astTokens.Length; )
                                    {
                                        int iAdvance = 1;
                                        EExportColumns columnType = EExportColumns.Undefined;
                                        // Tokens past the last header column get Undefined, so
                                        // they are only checked by the unused-token test below.
                                        if(i < columns.Length)
                                        {
                                            columnType = columns[i].ColumnType;
                                        }
                                        switch (columnType)
                                        {
                                            case EExportColumns.Undefined:
                                                break;
                                            case EExportColumns.Class:
                                                IAlarmClassObject alarmClass = null;
                                                // An unknown class name is reported and the alarm
                                                // keeps no class from this row.
                                                if (htAlarmClasses.TryGetValue(astTokens[i], out alarmClass))
                                                {
                                                    alarm.SetAlarmClass(alarmClass);
                                                }
                                                else
                                                {
                                                    bErrorFound = true;
                                                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportUnknownAlarmClass_Error, astTokens[i]), Severity.Error, iRowIndex, i));
                                                }
                                                break;
                                            case EExportColumns.Deactivation:
                                                alarm.Deactivation = astTokens[i];
                                                break;
                                            case EExportColumns.Details:
                                                // Takes up to six tokens starting at the Details
                                                // column. With 10 tokens and Details at 5, 5 + 6 =
                                                // 11 is not below 10, so 10 - 5 = 5 tokens are
                                                // passed and i jumps by 5.
                                                int iStartObservationDetails = i;
                                                int iNumberRemainingTokens = 0;
                                                if(iStartObservationDetails + 6 < astTokens.Length)
                                                {
                                                    iNumberRemainingTokens = 6;
                                                }
                                                else
                                                {
                                                    iNumberRemainingTokens = astTokens.Length - iStartObservationDetails;
                                                }
                                                string[] observationDetails = new string[iNumberRemainingTokens];
                                                Array.Copy(astTokens, iStartObservationDetails, observationDetails, 0, iNumberRemainingTokens);
                                                iAdvance = iNumberRemainingTokens;
                                                ISupportSimpleCsvImport supportsCsvImport = alarm.ObservationType as ISupportSimpleCsvImport;
                                                if (observationType != null)
                                                {
                                                    // The observation type fills itself from the detail
                                                    // tokens and returns its own messages; their warning
                                                    // and error severities feed the final summary and
                                                    // the prompt.
                                                    ICollection<IMessage> messages = supportsCsvImport.FillFromCsv(observationDetails, iRowIndex, iStartObservationDetails);
                                                    if (messages != null)
                                                    {
                                                        foreach (IMessage message in messages)
                                                        {
                                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, message);
                                                            if (Severity.Warning == message.Severity)
                                                            {
                                                                bWarningFound = true;
                                                            }
                                                            if (Severity.Error == message.Severity)
                                                            {
                                                                bErrorFound = true;
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                            case EExportColumns.HigherPrioAlarm:
                                                alarm.HigherPrioAlarm = astTokens[i];
                                                break;
                                            case EExportColumns.ID:
                                                // On a duplicate ID the alarm gets no ID and textRow
                                                // is cleared, so this row's Message columns are
                                                // ignored instead of writing into the previous
                                                // alarm's text row.
                                                if (htIDs.ContainsKey(astTokens[i]))
                                                {
                                                    bErrorFound = true;
                                                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportDuplicateAlarmID_Error, astTokens[i]), Severity.Error, iRowIndex, i));
                                                    textRow = null;                                                             
                                                }
                                                else
                                                {
                                                    // An ID that fails validation is still used and
                                                    // registered; only an error is logged.
                                                    if (!AlarmConfigurationEditors.Common.Utils.IsValidAlarmID(astTokens[i]))
                                                    {
                                                        bErrorFound = true;
                                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.InvalidID_Error, astTokens[i]), Severity.Error, iRowIndex, i));
                                                    }
                                                    alarm.ID = astTokens[i];
                                                    htIDs.Add(astTokens[i], null);
                                                    // Each new ID adds a text list row carrying the same
                                                    // ID, which holds the alarm's first message in the
                                                    // default language and each header language.
                                                    textlist.AddEmptyRow();
                                                    iTextRowIndex++;
                                                    textRow = textlist.GetTextListRowAt(iTextRowIndex);
                                                    textRow.ID = astTokens[i];
                                                    // Then one more row per additional message: with
                                                    // three messages, j = 2 and 3 fill
                                                    // additionalTextsRow[0] and [1], and each row's ID
                                                    // is also set as that message's ID on the alarm.
                                                    if (iNumberMessages > 1 && alarm3 != null)
                                                    {
                                                        additionalTextsRow = new ITextListRow[iNumberMessages - 1];
                                                        for (int j = 2; j <= iNumberMessages; j++)
                                                        {
                                                            string stFollowUpTextID = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(alarm3, j);
                                                            textlist.AddEmptyRow();
                                                            iTextRowIndex++;
                                                            additionalTextsRow[j - 2] = textlist.GetTextListRowAt(iTextRowIndex);
                                                            additionalTextsRow[j - 2].ID = stFollowUpTextID;
                                                            alarm3.SetMessageID(j, stFollowUpTextID);
                                                        }
                                                    }
                                                }
                                                break;
                                            case EExportColumns.Latch1:
                                                alarm.LatchVariable1 = astTokens[i];
                                                break;
                                            case EExportColumns.Latch2:
                                                alarm.LatchVariable2 = astTokens[i];
                                                break;
                                            case EExportColumns.Message:
                                                // Message cells are stored only when this row
                                                // produced a text row, that is after a valid, new ID
                                                // column.
                                                if (textRow != null)
                                                {
                                                    string stLanguage = (columns[i].Data as MessageSpecification).Language;
                                                    string stMessage = UnmaskIECString(astTokens[i]);
                                                    if (string.IsNullOrEmpty(stLanguage))
                                                    {
                                                        // A Message column without a language fills the
                                                        // default text; a language column writes into
                                                        // LanguageTexts at the index given to that language
                                                        // in the header.
                                                        textRow.Default = stMessage;
                                                    }
                                                    else
                                                    {
                                                        ArrayList texts = textRow.LanguageTexts;
                                                        //find language index
                                                        if (htLanguages.TryGetValue(stLanguage, out iLanguageIndex))
                                                        {
                                                            texts[iLanguageIndex] = stMessage;
                                                        }
                                                    }
                                                }
                                                break;
                                            case EExportColumns.MinPendingTime:
                                                alarm.MinPendingTime = astTokens[i];
                                                break;
                                            case EExportColumns.OffDelayTime:
                                                // The off-delay time is only set on alarms that
                                                // support IAlarm5; otherwise the cell is ignored
                                                // without a message.
                                                IAlarm5 alarm5tmp = alarm as IAlarm5;
                                                if (alarm5tmp != null)
                                                {
                                                    alarm5tmp.OffDelayTime = astTokens[i];
                                                }
                                                break;
                                            case EExportColumns.ObservationType:
                                                // The factory's instance serves as the lookup entry,
                                                // and the alarm receives its NewInstance; a type
                                                // that cannot import CSV details is still assigned,
                                                // but an error is logged.
                                                if (htObservationTypes.TryGetValue(astTokens[i], out observationType))
                                                {
                                                    observationType = observationType.NewInstance;
                                                    alarm.ObservationType = observationType;
                                                    if (!(observationType is ISupportSimpleCsvImport))
                                                    {
                                                        bErrorFound = true;
                                                        APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(String.Format(@"Class {0} does not implement ISupportSimpleCsvImport", observationType.ToString()), Severity.Error, iRowIndex, i));
                                                    }
                                                }
                                                else
                                                {
                                                    bErrorFound = true;
                                                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportUnknownObservationType_Error, astTokens[i]), Severity.Error, iRowIndex, i));
                                                    // An unknown type name is reported and kept as an
                                                    // undefined observation type carrying that name.
                                                    alarm.ObservationType = new UndefinedObservationType(astTokens[i]);
                                                }
                                                break;
                                            default:
                                                // Extra latch and message columns are applied only
                                                // when both the alarm and the text list support the
                                                // extended interfaces; otherwise they are ignored
                                                // without a message.
                                                if (alarm3 != null && textlist3 != null)
                                                {
                                                    if ((int)EExportColumns.Latch3 <= (int)columns[i].ColumnType && (int)columns[i].ColumnType <= (int)EExportColumns.Latch10)
                                                    {
                                                        // Latch3 maps to latch number 3 and each later enum
                                                        // step adds one, so the value goes to the slot added
                                                        // for this alarm above.
                                                        int iLatchNumber = 3 + (int)columns[i].ColumnType - (int)EExportColumns.Latch3;
                                                        alarm3.SetLatchVariable(iLatchNumber, astTokens[i]);
                                                    }
                                                    else if ((int)EExportColumns.Message2 <= (int)columns[i].ColumnType && (int)columns[i].ColumnType <= (int)EExportColumns.Message10)
                                                    {
                                                        MessageSpecification messgeSpecification = columns[i].Data as MessageSpecification;
                                                        string stLanguage = messgeSpecification.Language;
                                                        // WhichMessage counts from 2 for additional
                                                        // messages, so Message3 maps to index 1 of
                                                        // additionalTextsRow.
                                                        int iWhichMessage = messgeSpecification.WhichMessage - 2;
                                                        ITextListRow additionalTextRow = null;
                                                        if (iWhichMessage < additionalTextsRow.Length)
                                                        {
                                                            additionalTextRow = additionalTextsRow[iWhichMessage];
                                                        }
                                                        if (additionalTextRow != null)
                                                        {
                                                            string stMessage = UnmaskIECString(astTokens[i]);
                                                            if ("".Equals(stLanguage))
                                                            {
                                                                additionalTextRow.Default = stMessage;
                                                            }
                                                            else
                                                            {
                                                                ArrayList texts = additionalTextRow.LanguageTexts;
                                                                //find language index
                                                                if (htLanguages.TryGetValue(stLanguage, out iLanguageIndex))
                                                                {
                                                                    texts[iLanguageIndex] = stMessage;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                break;
                                        }
                                        // A non-empty token with no header column is an error;
                                        // empty trailing tokens, such as those from delimiters at
                                        // the end of a line, are accepted.
                                        if (i >= columns.Length && string.IsNullOrEmpty(astTokens[i]) == false)
                                        {
                                            bErrorFound = true;
                                            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportUnusedToken_Error, astTokens[i]), Severity.Error, iRowIndex, i));
                                        }
                                        i += iAdvance;
                                    }
                                }
                                iRowWithoutCommentsIndex++;
                            }
                            iRowIndex++;
                        } while (!bFatalErrorOccured && stAlarmLine != null);
                        alarms = alarmsCreated.ToArray();
                    }                    
                 }
            }
            catch (Exception e)
            {
                // Any exception, including file open failures and duplicate dictionary keys, is
                // logged as a fatal error and makes the import fail without a prompt.
                APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(e.Message, Severity.FatalError, UNDEFINED, UNDEFINED));
                bSuccessful = false;                
            }

            // The summary message is added in every case, after a fatal exception too, and reports
            // whether warnings or errors were seen.
            APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportFinalMessage(bWarningFound, bErrorFound));

            //analyze errors
            if (bSuccessful && (bWarningFound|| bErrorFound))
            {
                // The prompt defaults to No, and answering No discards the import by returning
                // false.
                if(PromptResult.No == APEnvironment.MessageService.Prompt(Strings.ImportAlarmsPrompt_Text, PromptChoice.YesNo, PromptResult.No, "ImportAlarmsPrompt_Text"))
                {
                    bSuccessful = false;
                }
            }

            return bSuccessful;
        }

        /// <summary>
        /// For Message2..Message10 columns, keeps one order check per message number and records
        /// whether this column is its default-language column (empty language) or a language
        /// column, so the header step can later test the positions.
        /// </summary>
        private static void ImportHeaderDataAdditionalMessageColumns(IExportColumn column, Dictionary<int, MessageColumnOrderCheck> htMessageColumnOrderChecks, int iColumn)
        {
            if ((int)EExportColumns.Message2 <= (int)column.ColumnType && (int)column.ColumnType <= (int)EExportColumns.Message10)
            {
                MessageSpecification messgeSpecification = column.Data as MessageSpecification;
                string stLanguage = messgeSpecification.Language;
                int iWhichMessage = messgeSpecification.WhichMessage;
                MessageColumnOrderCheck mcc = null;
                if (!htMessageColumnOrderChecks.TryGetValue(iWhichMessage, out mcc))
                {
                    mcc = new MessageColumnOrderCheck(iWhichMessage);
                    htMessageColumnOrderChecks.Add(iWhichMessage, mcc);
                }
                if ("".Equals(stLanguage))
                {
                    mcc.SetDefaultLanguagePosition(iColumn);
                }
                else
                {
                    mcc.SetLanguagePosition(iColumn);
                }
            }
        }

        /// <summary>
        /// Registers a header Message column's language, giving it the next index in both
        /// htLanguages and the text list; a column without a language is the default text and is
        /// not registered. A repeated language is reported at its cell, and the updated error flag
        /// is returned.
        /// </summary>
        private static bool ImportHeaderDataMessageColumn(ITextListObject textlist, IExportColumn column, Dictionary<string, int> htLanguages, bool bErrorFound, int iRowIndexIncludingCommentLines, int iColumn, ref int iLanguageIndex)
        {
            string stLanguage = (column.Data as MessageSpecification).Language;
            if (!string.IsNullOrEmpty(stLanguage))
            {
                if (htLanguages.ContainsKey(stLanguage))
                {
                    bErrorFound = true;
                    APEnvironment.MessageStorage.AddMessage(ImportMessageCategory.Singleton, new AlarmImportMessage(string.Format(Strings.ImportDuplicateLanguage_Error, stLanguage), Severity.Error, iRowIndexIncludingCommentLines, iColumn));                                                
                }
                else
                {
                    htLanguages.Add(stLanguage, iLanguageIndex);
                    textlist.AddLanguage(stLanguage);
                    iLanguageIndex++;
                }
            }
            return bErrorFound;
        }

        /// <summary>
        /// Removes '$' escapes from a text cell: $N or $n becomes a line feed, $R or $r a carriage
        /// return, and '$' before any other character keeps that character, so "A$nB" gives "A",
        /// line feed, "B" and "$$" gives "$".
        /// </summary>
        private static string UnmaskIECString(string stSource)
        {
            StringBuilder buffer = new StringBuilder();
            int iPos = 0;
            while (iPos < stSource.Length)
            {
                if (stSource[iPos] == '$')
                {
                    // A '$' as the last character does not advance, so the default case appends
                    // the '$' itself.
                    if (iPos + 1 < stSource.Length)
                    {
                        iPos++;
                    }
                    switch (stSource[iPos])
                    {
                        case 'N':
                        case 'n':
                            iPos++;
                            buffer.Append('\n');
                            break;
                        case 'R':
                        case 'r':
                            iPos++;
                            buffer.Append('\r');
                            break;
                        default:
                            buffer.Append(stSource[iPos]);
                            iPos++;
                            break;
                    }
                }
                else
                {
                    buffer.Append(stSource[iPos]);
                    iPos++;
                }
            }
            return buffer.ToString();
        }
        #endregion


        #endregion // Operations

		#region Helper functions
        /// <summary>
        /// Shows an open dialog limited to existing files and returns the chosen path, or null when
        /// the user cancels.
        /// </summary>
        private string GetFilenameToImport(string stLastFilePath)
        {
            string stFileName = null;
            using (OpenFileDialog dlgFile = new OpenFileDialog())
            {
                dlgFile.Filter = Strings.AlarmExImportFileFilterCsv_Text;
                dlgFile.Title = Strings.AlarmImportTitle_Text;
                dlgFile.DefaultExt = "csv";
                dlgFile.CheckFileExists = true;
                // With no remembered path the dialog starts in the personal folder; a remembered
                // ".csv" path is preselected as the file name, and any other path only sets the
                // starting directory. The extension test is case-sensitive, so ".CSV" goes to the
                // directory case.
                if (stLastFilePath == null)
                {
                    dlgFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else if (System.IO.Path.GetExtension(stLastFilePath) == ".csv")
                {
                    dlgFile.FileName = stLastFilePath;
                }
                else
                {
                    dlgFile.InitialDirectory = System.IO.Path.GetDirectoryName(stLastFilePath);
                }
                if (DialogResult.OK == dlgFile.ShowDialog(APEnvironment.FrameForm))
                {
                    stFileName = dlgFile.FileName;
                }
            }
            return stFileName;
        }
		
        /// <summary>
        /// Remembered path of the last successful import, stored under ALARM_IMPORT_FILE through
        /// the base class helpers.
        /// </summary>
        private static string LastAlarmImportFilePath
        {
            get
            {
                return GetLastFilePath(ALARM_IMPORT_FILE);
            }
            set
            {
                SetLastFilePath(ALARM_IMPORT_FILE, value);
            }
        }
		#endregion
    }
    
    #endregion
}
