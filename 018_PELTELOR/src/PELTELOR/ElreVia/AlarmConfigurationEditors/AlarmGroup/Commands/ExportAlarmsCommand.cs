/*
 * Writes the alarms of the alarm group open in the editor to a Unicode file whose cells are
 * separated by a delimiter. CreateBatchArguments asks for a target path in a save dialog that
 * starts from the last export path. ExecuteBatch saves the modifiable group, exports the readable
 * group, and stores the path only when the export succeeds. Export writes a version line, then a
 * header row from CreateHeader, then one row per alarm whose cells must line up with those header
 * columns; ExportMessages and ExportAdditionalMessages fill the message cells. Export records
 * problems as messages in the export category instead of throwing, and ends with a completion
 * message.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.ExportColumns;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands.Messages;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Commands
{
	#region ExportAlarmsCommand class

	[TypeGuid("{7003635C-E8D3-4184-8A1B-4442522A3F9E}")]
	[AssociatedOnlineHelpTopic(@"ELREVIA.chm::/_fenvavel_obj_alarm_group.htm")]
	sealed class ExportAlarmsCommand : AbstractAlarmsCommand
	{
		#region Export columns

		/// <summary>
		/// The column order here must match the order of cells Export writes for each row. The
		/// minor version starts at 0 and becomes 1 when more than one message column or more than
		/// two latch variables are needed. Example: a text list with languages en and de and three
		/// message columns gives Message, Message_en, Message_de, then Message2, Message2_en,
		/// Message2_de, then the same three for message 3.
		/// </summary>
		private IExportColumn[] CreateHeader(ITextListObject textlist, int iCountLatchVariables, int iCountMessageColumns, out int iExportFormatMinorVersion)
		{
			ExportColumnFactory factory = ExportColumnFactory.Instance;
			iExportFormatMinorVersion = 0;
			List<IExportColumn> exportColumns = new List<IExportColumn>();

			exportColumns.Add(factory.CreateInstance(EExportColumns.ID));
			exportColumns.Add(factory.CreateInstance(EExportColumns.ObservationType));
			// Six numbered columns, indices 1 to 6; each row fills them with six cells, either
			// from the observation type's snippet or with six error tokens.
			for (int i = 1; i <= 6; i++)
				exportColumns.Add(factory.CreateInstance(i));

			exportColumns.Add(factory.CreateInstance(EExportColumns.Deactivation));
			exportColumns.Add(factory.CreateInstance(EExportColumns.Class));
			exportColumns.Add(factory.CreateInstance(MessageExportColumn.DEFAULT_MESSAGE, MessageExportColumn.DEFAULT_LANGUAGE));
			// Without a text list, only the single default message column exists; ExportMessages
			// then writes one error token per row, which keeps rows aligned with it.
			if (textlist != null)
			{
				System.Collections.ArrayList languages = textlist.Languages;
				foreach (string language in languages)
					exportColumns.Add(factory.CreateInstance(MessageExportColumn.DEFAULT_MESSAGE, language));

				// The count comes from the column lookup of the first alarm; rows write additional
				// messages only for IAlarm3 alarms with more than one message.
				if (2 <= iCountMessageColumns)
				{
					iExportFormatMinorVersion = 1;
					for (int i = MessageExportColumn.DEFAULT_MESSAGE + 1; i <= iCountMessageColumns; i++)
					{
						exportColumns.Add(factory.CreateInstance(i, MessageExportColumn.DEFAULT_LANGUAGE));
						foreach (string language in languages)
							exportColumns.Add(factory.CreateInstance(i, language));
					}
				}
			}
			exportColumns.Add(factory.CreateInstance(EExportColumns.MinPendingTime));
			exportColumns.Add(factory.CreateInstance(EExportColumns.OffDelayTime));
			exportColumns.Add(factory.CreateInstance(EExportColumns.Latch1));
			exportColumns.Add(factory.CreateInstance(EExportColumns.Latch2));

			// Example: four latch variables add Latch3 and the enum value after it, so the header
			// has four latch columns.
			if (2 < iCountLatchVariables)
			{
				iExportFormatMinorVersion = 1;
				EExportColumns latch = EExportColumns.Latch3;
				for (int i = 3; i <= iCountLatchVariables; i++)
				{
					exportColumns.Add(factory.CreateInstance(latch));
					latch++;	// Latch1, 2, 3,... directly follow each other
				}
			}
			// Last column; rows write it without a trailing delimiter before the line break.
			exportColumns.Add(factory.CreateInstance(EExportColumns.HigherPrioAlarm));

			return exportColumns.ToArray();
		}

		#endregion

		#region AbstractAlarmsCommand members

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string Description
		{
			get	{ return Strings.ExportAlarmsCommandDescription; }
		}

		/// <summary>
		/// True only for the context menu, and only when the front editor view is also the active
		/// view and is an alarm group editor view.
		/// </summary>
		public override bool IsVisible(bool bContextMenu)
		{
			bool result = false;
			if (bContextMenu)
			{
				if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null && APEnvironment.Engine.Frame.EditorViewInFront == APEnvironment.Engine.Frame.ActiveView)
				{
					result = APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView;
				}
			}
			return result;
		}

		/// <summary>
		/// A null array throws; a wrong argument count or an empty path returns silently. Both
		/// cases happen before anything is saved or written.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 1)
				return;

			string exportFilePath = arguments[0];
			if (string.IsNullOrEmpty(exportFilePath))
				return;

			try
			{
				AlarmGroupObjectEditorController controller = AlarmConfigurationEditors.Common.Utils.GetAlarmGroupObjectEditorController();
				if (controller != null)
				{
					IAlarmGroupObject alarmGroupObject = controller.AlarmGroupObjectToModify;
					if (alarmGroupObject != null)
					{
						// The modifiable object is saved first; the export then reads
						// AlarmGroupObjectToRead, which is a separate property.
						APEnvironment.ObjectMgr.SetObject(alarmGroupObject.MetaObject, true, null);	// Save the model in the editor
					}
					alarmGroupObject = controller.AlarmGroupObjectToRead;
					if (alarmGroupObject != null)
					{
						// The remembered path changes only when Export reports full success, so an
						// export with errors keeps the previous path.
						if (Export(alarmGroupObject, exportFilePath))
							LastAlarmExportFilePath = exportFilePath;
					}
				}
			}
			catch (Exception exception)
			{
				// Exceptions from getting the controller, saving or exporting become a single
				// fatal message instead of propagating.
				APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(exception.Message, Severity.FatalError));
			}
		}

		public override string Name
		{
			get { return Strings.ExportAlarmsCommandName; }
		}

		public override Icon SmallIcon
		{
			get { return AlarmConfigurationEditors.Common.Utils.GetIcon("ExportAlarmsSmall"); }
		}

		/// <summary>
		/// A last path that fails the syntax check is dropped, so the dialog starts in the Personal
		/// folder. If the user cancels, the array holds null, and ExecuteBatch then returns without
		/// exporting.
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			string lastFilePath = LastAlarmExportFilePath;
			if (!IsSyntacticallyValidPath(lastFilePath))
				lastFilePath = null;
			string filenameToExport = GetFilenameToExport(lastFilePath);
			return new string[] { filenameToExport };
		}
		#endregion

		#region internal helper functions

		/// <summary>
		/// Writes the token + a delimiter to StreamWriter, if toker is not null. Otherwise just write the delimiter.
		/// </summary>
		private void WriteToStreamWriter(StreamWriter sw, string stToken)
		{
			if (stToken != null)
				sw.Write(stToken);
			sw.Write(DELIMITER);
		}

		/// <param name="stFilePath">File to be exported to</param>
		internal bool Export(IAlarmGroupObject alarmgroup, string stFilePath)
		{
			// Any error along the way clears this flag. The rest of the file is still written, so
			// a partial export still produces a complete row for each alarm.
			bool bSuccess = true;
			IAlarm[] alarms = alarmgroup.Alarms;

			// Messages from an earlier export are removed so the list shows only this run.
			APEnvironment.MessageStorage.ClearMessages(ExportMessageCategory.Singleton);
			ITextListObject textlist = null;
			try
			{
				// A missing text list is logged but does not stop the export; message cells then
				// get error tokens.
				textlist = alarmgroup.TextList;
			}
			catch (TextListNotFoundException)
			{	// exporting will then be done without text list, means all messages are errored
				bSuccess = false;
				APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(Strings.ExportTextListNotFound_Error, Severity.Error));
			}

			try
			{
				using (AuthFileStream stream = AuthFile.OpenWrite(stFilePath))
				{
					using (StreamWriter sw = new StreamWriter(stream, Encoding.Unicode))
					{
						IAlarm3 alarm = null;
						int iExportFormatMinorVersion = 0;
						// Defaults used when there are no alarms. Otherwise the first alarm's
						// column lookup sets the column counts for the whole file.
						int iCountLatchVariables = 2;
						int iCountMessageColumns = 1;
						if (alarms != null && 0 != alarms.Length)
						{
							IAlarmColumnLookup2 columnLookup = AlarmConfigurationEditors.Common.Utils.GetAlarmColumnLookup(alarms[0]);
							iCountLatchVariables = columnLookup.CountLatchVariables;
							iCountMessageColumns = columnLookup.CountMessageColumns;
						}

						IExportColumn[] exportColumns = CreateHeader(textlist, iCountLatchVariables, iCountMessageColumns, out iExportFormatMinorVersion);

						#region Write header
						sw.Write(string.Format("#Version: 2.0.0.{0}\r\n", iExportFormatMinorVersion));
						for (int i = 0; i < exportColumns.Length; i++)
						{
							if (0 < i)
								sw.Write(DELIMITER);
							sw.Write(exportColumns[i].ColumnHeader);
						}
						sw.Write("\r\n");
						#endregion

						#region write rows
						if (alarms != null)
						{
							for (int i = 0; i < alarms.Length; i++)
							{
								// Each call appends the delimiter, so every cell before
								// HigherPrioAlarm ends with one.
								WriteToStreamWriter(sw, alarms[i].ID);

								ObservationType type = alarms[i].ObservationType.Type;
								WriteToStreamWriter(sw, type.ToString());

								ISupportSimpleCsvExport exportableObservationType1 = alarms[i].ObservationType as ISupportSimpleCsvExport;
								if (exportableObservationType1 == null)
								{
									// Six error tokens fill the six numbered columns, so the
									// following cells stay in their columns.
									for (int j = 0; j < 6; j++)
									{
										sw.Write(ERROR_TOKEN);
										sw.Write(DELIMITER);
									}
									bSuccess = false;
									APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(alarms[i].ObservationType.ToString() + " does not implement ISupportSimpleCsvExport", Severity.Error));
								}
								else
								{
									string snippet = exportableObservationType1.GetCsvSnippet(DELIMITER, 6);
									WriteToStreamWriter(sw, snippet);
								}

								WriteToStreamWriter(sw, alarms[i].Deactivation);

								string alarmClassName;
								try
								{
									// The alarm class is resolved in the primary project. A null
									// result and AlarmClassNotFoundException both put an error
									// token in the class cell and log an error.
									IAlarmClassObject alarmClass = alarms[i].GetAlarmClass(APEnvironment.Engine.Projects.PrimaryProject.Handle);
									if (alarmClass != null)
										alarmClassName = alarmClass.MetaObject.Name;
									else
									{
										alarmClassName = ERROR_TOKEN;
										bSuccess = false;
										APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(string.Format(Strings.NoAlarmClassSelected_Error, alarms[i].ID), Severity.Error));
									}
								}
								catch(AlarmClassNotFoundException)
								{
									alarmClassName = ERROR_TOKEN;
									bSuccess = false;
									APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(string.Format(Strings.ExportAlarmClassNotFound_Error, alarms[i].ID), Severity.Error));
								}
								WriteToStreamWriter(sw, alarmClassName);

								ExportMessages(textlist, sw, alarms, i);

								WriteToStreamWriter(sw, alarms[i].MinPendingTime);
								// Alarms that are not IAlarm5 still get an empty off-delay cell,
								// so the column stays aligned.
								IAlarm5 alarm5 = alarms[i] as IAlarm5;
								if (alarm5 != null)
								{
									WriteToStreamWriter(sw, alarm5.OffDelayTime);
								}
								else
								{
									WriteToStreamWriter(sw, null);
								}
								WriteToStreamWriter(sw, alarms[i].LatchVariable1);
								WriteToStreamWriter(sw, alarms[i].LatchVariable2);
								alarm = alarms[i] as IAlarm3;
								// Extra latch cells are written only for IAlarm3 alarms with more
								// than two latch variables. The variable is reassigned for each
								// alarm, so no value carries over from an earlier row.
								if (alarm != null && 2 < alarm.CountLatchVariables)
								{
									for (int j = 3; j <= alarm.CountLatchVariables; j++)
											WriteToStreamWriter(sw, alarm.GetLatchVariable(j));
								}

								// A null value leaves the last cell empty; the line break follows
								// in either case.
								string higherPrio = alarms[i].HigherPrioAlarm;
								if (higherPrio != null)
									sw.Write(higherPrio);

								sw.Write("\r\n");
							}
						}
						#endregion
					}
				}
			}
			catch (Exception exception)
			{
				// Covers failures from opening the file as well as from writing rows; the stream
				// is disposed by the using blocks before this runs.
				APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(exception.Message, Severity.FatalError));
				bSuccess = false;
			}
			finally
			{
				// Runs on every path, so each Export call ends with exactly one completion
				// message, either success or with errors.
				string completed = bSuccess ? Strings.ExportCompletedSuccessfully_Text : Strings.ExportCompletedWithErrors_Text;
				APEnvironment.MessageStorage.AddMessage(ExportMessageCategory.Singleton, new AlarmExportMessage(completed, Severity.Information));
			}
			return bSuccess;
		}

		/// <summary>
		/// If at least one alarm export message column is requested, export it
		/// </summary>
		private void ExportMessages(ITextListObject textlist, StreamWriter sw, IAlarm[] alarms, int i)
		{
			// Writes one error token, which matches the single default message column CreateHeader
			// emits when there is no text list.
			if (textlist == null)
			{	// alarm text cannot be determined
				WriteToStreamWriter(sw, ERROR_TOKEN);
				return;
			}

			// we export the default message
			string message = textlist.GetTextFromID(alarms[i].ID, string.Empty);
			message = MaskIecString(message);
			WriteToStreamWriter(sw, message);

			// we export all localized messages
			ArrayList languages = textlist.Languages;
			foreach (string language in languages)
			{
				string localizedmessage = textlist.GetTextFromID(alarms[i].ID, language);
				localizedmessage = MaskIecString(localizedmessage);
				WriteToStreamWriter(sw, localizedmessage);
			}

			ExportAdditionalMessages(textlist, sw, alarms, i, languages);
		}

		/// <summary>
		/// Iterate over the alarm messages and export all requested ones
		/// </summary>
		private void ExportAdditionalMessages(ITextListObject textlist, StreamWriter sw, IAlarm[] alarms, int i, ArrayList languages)
		{
			// For messages 2 up to CountMessages, one default cell plus one cell per language is
			// written. When the message ID is empty, these are empty cells rather than error
			// tokens, so the columns stay aligned.
			IAlarm3 alarm3 = alarms[i] as IAlarm3;
			if (alarm3 != null && 1 < alarm3.CountMessages)
			{
				string message;
				for (int iWhichMsg = 2; iWhichMsg <= alarm3.CountMessages; iWhichMsg++)
				{
					message = string.Empty;
					string messageID = alarm3.GetMessageID(iWhichMsg);
					if (!string.IsNullOrEmpty(messageID))
					{
						message = textlist.GetTextFromID(messageID, string.Empty);
						message = MaskIecString(message);
					}
					WriteToStreamWriter(sw, message);

					foreach (string language in languages)
					{
						string localizedmessage = string.Empty;
						if (!string.IsNullOrEmpty(messageID))
						{
							localizedmessage = textlist.GetTextFromID(messageID, language);
							localizedmessage = MaskIecString(localizedmessage);
						}
						WriteToStreamWriter(sw, localizedmessage);
					}
				}
			}
		}

		/// <summary>
		/// Convert "\n" to "$N" and "\r" to "$R".
		/// </summary>
		private static string MaskIecString(string stSource)
		{
			// Example: "a\r\nb" becomes "a$R$Nb". Every other character, including '$', is copied
			// unchanged.
			StringBuilder builder = new StringBuilder();
			foreach (char character in stSource)
			{
				switch (character)
				{
					case '\r':
						builder.Append("$R");
						break;
					case '\n':
						builder.Append("$N");
						break;
					default:
						builder.Append(character);
						break;
				}
			}
			return builder.ToString();
		}

		/// <returns>the complete path of the file. May be null, if user canceled the file save dialog</returns>
		private string GetFilenameToExport(string stLastFilePath)
		{
			string stFilename = null;
			using (SaveFileDialog filedialog = new SaveFileDialog())
			{
				filedialog.Filter = Strings.AlarmExImportFileFilterCsv_Text;
				filedialog.Title = Strings.AlarmExportTitle_Text;
				filedialog.DefaultExt = "csv";
				filedialog.CheckFileExists = false;
				// With no last path, the dialog opens in the Personal folder. A last path ending
				// exactly in ".csv" is preselected as the file name; any other path only sets the
				// starting directory.
				if (stLastFilePath == null)
					filedialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				else 
					if (Path.GetExtension(stLastFilePath) == ".csv")
						filedialog.FileName = stLastFilePath;
					else
						filedialog.InitialDirectory = Path.GetDirectoryName(stLastFilePath);
				// Anything other than OK leaves the result null.
				if (DialogResult.OK == filedialog.ShowDialog(APEnvironment.FrameForm))
				{
					stFilename = filedialog.FileName;
				}
			}
			return stFilename;
		}

		/// <summary>
		/// Stored through GetLastFilePath/SetLastFilePath under the ALARM_EXPORT_FILE key, so the
		/// value is kept between calls and is static.
		/// </summary>
		private static string LastAlarmExportFilePath
		{
			get { return GetLastFilePath(ALARM_EXPORT_FILE); }
			set { SetLastFilePath(ALARM_EXPORT_FILE, value); }
		}

		#endregion

		private static readonly string ALARM_EXPORT_FILE = "LastAlarmExportFile";

		private static readonly string[] BATCH_COMMAND = new string[] { "AlarmConfig", "exportAlarms" };
	}
	#endregion
}
