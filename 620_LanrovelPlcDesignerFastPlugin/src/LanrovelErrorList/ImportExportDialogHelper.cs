/*
 * Imports tab-separated text-list tables into the project's error-list objects, or exports those
 * objects to such a table, optionally combining them with a prior file so only differences are
 * written. ImportExportFromFile opens the needed streams and parses the header to learn the
 * separator and language columns. It loads every error list of the primary project into a
 * dictionary keyed by name, then reads each data row, rebuilding rows split across lines with
 * SplitIntelligent and the quote-parity helpers, and merges the row by ID. The finally block
 * produces the output: on export it writes the header and dumps each list, otherwise it stores
 * every loaded or created object back. Replacement files take a separate path that reads and
 * checks their header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;


namespace Lanrovel.PlcDesigner.Fast.Plugin.LanrovelErrorList
{
    /// <summary>
    /// A static, non-generic class, which is what lets it also host the two extension methods at
    /// its end.
    /// </summary>
    static class ImportExportDialogHelper
	{
		/// <summary>
		/// Column layout of a text-list table: target list name, numeric ID, default text, then one
		/// column per language from index 3 on; the header row uses the same positions.
		/// </summary>
		public const int COLUMNINDEX_TEXTLISTNAME = 0;
		public const int COLUMNINDEX_ID = 1;
		public const int COLUMNINDEX_DEFAULT = 2;
		public const int COLUMNINDEX_LANGUAGES_START = 3;

		/// <summary>
		/// Column layout of a replacement file, whose header must give exactly three fields: old
		/// default text, new default text and a command.
		/// </summary>
		public const int COLUMNINDEX_DEFAULT_OLD = 0;
		public const int COLUMNINDEX_DEFAULT_NEW = 1;
		public const int COLUMNINDEX_REPLACEMENT_COMMAND = 2;

		/// <summary>
		/// Command words that can appear in a replacement file's third column.
		/// </summary>
		public const string REPLACEMENT_COMMAND_REPLACE = "REPLACE";
		public const string REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";

		/// <summary>
		/// Dispatches on type: ImportReplacementFile returns at once, Export and
		/// ExportOnlyDifferences write stExportFileName, and any other type imports
		/// stImportFileName and saves the lists. objectGuid names the list the dialog was opened
		/// on, and its parent receives lists created for unknown names. Every exit inside the try
		/// below, including the early returns, passes through the finally block, which closes the
		/// streams and calls pc.Finish.
		/// </summary>
		internal static void ImportExportFromFile(string stImportFileName, string stExportFileName, ImportExportCommon.ImportExportTypes type, int nProjectHandle, Guid objectGuid)
		{
			if (ImportExportCommon.ImportExportTypes.ImportReplacementFile == type)
			{
				ImportReplacementFile(stImportFileName);
				return;
			}

			Dictionary<string, IMetaObject> dictExistingObjects = new Dictionary<string, IMetaObject>();

			AuthFileStream streamImportRead = null;
			StreamReader streamTableReader = null;
			AuthFileStream streamExportWrite = null;
			StreamWriter streamTableWriter = null;
			List<string> allAdditionalLanguages = new List<string>();

			bool bExport = (ImportExportCommon.ImportExportTypes.Export == type
							|| ImportExportCommon.ImportExportTypes.ExportOnlyDifferences == type);

			IProgressCallback pc = APEnvironment.Engine.StartLengthyOperation();
			string stCurrentTask = String.Empty;
			string stCurrentFileName = String.Empty;
			long lFullSize = 0;
			int nFileMinimumColumns = 0;

			// Only messages of this plugin's category are cleared, so the warnings added below
			// describe this run alone.
			APEnvironment.MessageStorage.ClearMessages(new LanrovelErrorListMessageCategory());
			
			pc.Abortable = false;
			try
			{
				int nRowIndex = 0;
				char[] sepTab = new char[1] { '\t' };
				// An import always reads the file and a plain Export never does;
				// ExportOnlyDifferences reads it only when a file name was given, and its rows are
				// then combined with the project's before writing.
				if (bExport == false || (String.IsNullOrEmpty(stImportFileName) == false && ImportExportCommon.ImportExportTypes.Export != type))
				{
					try
					{
						FileInfo fiImport = new FileInfo(stImportFileName);
						stCurrentTask = ResourceLanrovelErrorList.ImportingTextList;
						stCurrentFileName = stImportFileName;
						lFullSize = fiImport.Length;

						streamImportRead = new AuthFileStream(stImportFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						streamTableReader = new StreamReader(streamImportRead, Encoding.Default);
					}
					catch (System.Exception)
					{
						APEnvironment.MessageService.Error(String.Format(ResourceLanrovelErrorList.ImportFileNotAvailable, stImportFileName), "ImportExportDialog_FromFile_Exception");
						return;
					}

				}
				if (bExport == true)
				{
					// Writing over the file being read is refused, comparing names without regard
					// to case; the finally block still closes the reader.
					if (streamTableReader != null && String.Equals(stImportFileName, stExportFileName, StringComparison.OrdinalIgnoreCase))
					{
						APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.ExportFailedSameFile_Error, nProjectHandle, Guid.Empty, -1, Severity.Error));
						return;
					}
					try
					{
						stCurrentTask = ResourceLanrovelErrorList.ExportingTextList;
						stCurrentFileName = stExportFileName;
						if (AuthFile.Exists(stExportFileName))
						{
							FileInfo fiExport = new FileInfo(stExportFileName);
							lFullSize = fiExport.Length;
						}

						// FileMode.Create replaces any existing content; output is written as
						// UTF-16 (Encoding.Unicode), while input is read with Encoding.Default.
						streamExportWrite = new AuthFileStream(stExportFileName, FileMode.Create);
						streamTableWriter = new StreamWriter(streamExportWrite, Encoding.Unicode);
					}
					catch (System.Exception)
					{
						// If the writer cannot be opened, a reader opened above is closed here
						// before returning.
						if (streamTableReader != null)
						{
							streamTableReader.Close();
							streamImportRead.Close();
						}
						APEnvironment.MessageService.Error(String.Format(ResourceLanrovelErrorList.ExportFileNotAvailable, stExportFileName), "ImportExportDialog_FromFile_Exception_Export");
						return;
					}
				}
				string stRow = String.Empty;
				string[] arrayFileHeaders = null;
				List<string> listFileLanguages = null;
				if (streamTableReader != null) // Import file available
				{
					// The first line must be the header; an empty or missing line ends the run
					// with a format error.
					stRow = streamTableReader.ReadLine();
					if (String.IsNullOrEmpty(stRow))
					{
						APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.ExportOnlyTextDifferencesFailedWrongFormat_Error, nProjectHandle, Guid.Empty, -1, Severity.Error));
						return;
					}
					arrayFileHeaders = stRow.Split(sepTab);
					// Example: a header "TextRefList;Id;Default;de" gives one field when split on
					// tab, so the character at index 11, right after the 11 letters of
					// "TextRefList", becomes the separator for the header and for every data row.
					if (arrayFileHeaders.Length < 2 && stRow.StartsWith("TextRefList"))
					{
						char cSep = stRow[11];
						sepTab[0] = cSep;
						arrayFileHeaders = stRow.Split(sepTab);
					}

					listFileLanguages = new List<string>();
					// Each header field from index 3 is a language name; empty names are reported
					// and left out, while duplicates are reported yet still added.
					for (int i = 0; i < arrayFileHeaders.Length - 3; i++)
					{
						if (String.IsNullOrEmpty(arrayFileHeaders[i + 3]) == false)
						{
							if (listFileLanguages.Contains(arrayFileHeaders[i+3]))
							{
								APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.SkippingDuplicateLanguageName, nProjectHandle, Guid.Empty, -1, Severity.Warning));
							}
							listFileLanguages.Add(arrayFileHeaders[i + 3]);
						}
						else
						{
							APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.SkippingEmptyLanguageName, nProjectHandle, Guid.Empty, -1, Severity.Warning));
						}
					}
					// Rows with fewer fields than the header are candidates for joining with the
					// following physical line.
					nFileMinimumColumns = arrayFileHeaders.Length;
				}
		

				// Lists are always taken from the primary project, whatever nProjectHandle is;
				// lists created below go into the same project.
				int nSelectedProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				foreach (IMetaObjectStub stubTextList in LanrovelErrorListUtilities.GetAllLanrovelErrorListStubs(nSelectedProjectHandle))
				{
					IMetaObject miTextList = null;
					// Import needs writable objects because rows are inserted into and merged with
					// them; export only reads.
					if (bExport == false)
					{
						miTextList = APEnvironment.ObjectMgr.GetObjectToModify(stubTextList.ProjectHandle, stubTextList.ObjectGuid);
					}
					else
					{
						miTextList = APEnvironment.ObjectMgr.GetObjectToRead(stubTextList.ProjectHandle, stubTextList.ObjectGuid);
					}

					if (miTextList != null)
					{
						// Keyed by object name, so a later list with the same name replaces the
						// earlier entry.
						dictExistingObjects[miTextList.Name] = miTextList;
						LanrovelErrorListObject objTextList = (LanrovelErrorListObject)(miTextList.Object);
						if (bExport == true)
						{
							// On export every existing row is flagged Changed before any file rows
							// are merged.
							for (int i = 0; i < objTextList.Count; i++)
							{
								objTextList.GetTextListRowAt(i).Changed = true;
							}
						}
						// allAdditionalLanguages gathers each language once, first from the
						// project's lists and then from the file header, giving the union used for
						// new lists and the export header.
						foreach (string stLanguage in objTextList.Languages)
						{
							if (allAdditionalLanguages.Contains(stLanguage) == false)
							{
								allAdditionalLanguages.Add(stLanguage);
							}
						}
					}
				}
				if (streamTableReader != null)
				{
					for (int i = 0; i < arrayFileHeaders.Length - 3; i++)
					{
						if (String.IsNullOrEmpty(arrayFileHeaders[i + 3]) == false && !allAdditionalLanguages.Contains(arrayFileHeaders[i + 3]))
						{
							allAdditionalLanguages.Add(arrayFileHeaders[i + 3]);
						}
					}
				}

				if (bExport == false)
				{
					// On import each existing list is passed the full language union through
					// AddNewLanguages before any rows are merged.
					foreach (var kvp in dictExistingObjects)
					{
						LanrovelErrorListObject textListExisting;
						if ((textListExisting = kvp.Value.RetrieveTextListObject(kvp.Key)) != null)
						{
							LanrovelErrorListUtilities.AddNewLanguages(textListExisting, allAdditionalLanguages);
						}
					}
				}

				if (streamTableReader != null) //Reading from table
				{
					if (bExport == false)
					{
						// The task total is half the file's byte length; progress then advances by
						// each row's character count.
						pc.NextTask(stCurrentTask, (int)(lFullSize >> 1), "");
					}
					// The loop stops at the first empty line or at end of file, where ReadLine
					// returns null, so lines after a blank line are not read.
					string stRowBefore = streamTableReader.ReadLine();
					bool bTextListRenameOccurred = false;
					// When this stub is null, rows naming a list that does not exist yet are
					// skipped.
					IMetaObjectStub miTextListFile = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
					while (!(String.IsNullOrEmpty(stRowBefore)))
					{
						bool bIsEnd = false;
						if (bExport == false)
						{
							pc.TaskProgress(stCurrentFileName, (int)(stRowBefore.Length));
						}
						// Quoted rows are split with SplitIntelligent so separators inside quotes
						// stay in one field; unquoted rows use a plain split.
						string[] stTextComponents = stRowBefore.Contains("\"") ? SplitIntelligent(stRowBefore, sepTab[0]) : stRowBefore.Split(sepTab);
						// A field whose opening quote is not closed continues on the next physical
						// line: that line is appended after the marker "$R$N", placed where
						// ReadLine removed the line break, and the row is split again. Joining
						// stops once the header's column count is reached, the quotes balance, or
						// the stream ends.
						while (stTextComponents.Length < nFileMinimumColumns && HasUnbalancedQuotationMarks(stTextComponents) && !bIsEnd)
						{
							string stRowAfter = streamTableReader.ReadLine();
							bIsEnd = streamTableReader.EndOfStream;
							stRowBefore += "$R$N";
							stRowBefore += stRowAfter;
							stTextComponents = stRowBefore.Contains("\"") ? SplitIntelligent(stRowBefore, sepTab[0]) : stRowBefore.Split(sepTab);
						}
						// Rows without a default text field and rows with an empty ID are skipped.
						if (stTextComponents.Length <= COLUMNINDEX_DEFAULT)
						{
							stRowBefore = streamTableReader.ReadLine();
							continue;
						}
						else
						{
							stTextComponents[COLUMNINDEX_ID] = stTextComponents[COLUMNINDEX_ID].Trim();
							if (String.IsNullOrEmpty(stTextComponents[COLUMNINDEX_ID]))
							{
								stRowBefore = streamTableReader.ReadLine();
								continue;
							}
							else
							{
								uint iTextId;
								// IDs must parse as unsigned integers no larger than int.MaxValue;
								// for example "-5", "abc" or "3000000000" skip the row. The row
								// keeps the trimmed ID string, not the parsed number.
								if (uint.TryParse(stTextComponents[COLUMNINDEX_ID], out iTextId))
								{
									if (iTextId > int.MaxValue)
									{
										stRowBefore = streamTableReader.ReadLine();
										continue;
									}
								}
								else
								{
									stRowBefore = streamTableReader.ReadLine();
									continue;
								}

								string stTextListName = stTextComponents[COLUMNINDEX_TEXTLISTNAME];
								// An unknown list name creates a new error list under the parent
								// of the objectGuid object, gives it all collected languages and
								// registers it, so later rows with that name reuse it.
								if (!dictExistingObjects.ContainsKey(stTextListName))
								{
									if (miTextListFile == null)
									{
										stRowBefore = streamTableReader.ReadLine();
										continue;
									}
									Guid guidObj = APEnvironment.ObjectMgr.AddObject(nSelectedProjectHandle, miTextListFile.ParentObjectGuid, Guid.NewGuid(), new LanrovelErrorListObject(), stTextListName);
									IMetaObject miTextListNew = APEnvironment.ObjectMgr.GetObjectToModify(nSelectedProjectHandle, guidObj);

									LanrovelErrorListObject objTextListNew = (LanrovelErrorListObject)(miTextListNew.Object);
									LanrovelErrorListUtilities.AddNewLanguages(objTextListNew, allAdditionalLanguages);

									dictExistingObjects.Add(stTextListName, miTextListNew);
									APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.NewLanrovelErrorListCreated + "'" + stTextListName + "'", nSelectedProjectHandle, guidObj, -1, Severity.Information));
								}
								IMetaObject objTextList = dictExistingObjects[stTextListName];

								LanrovelErrorListObject textListExisting = (objTextList.Object as LanrovelErrorListObject);

								// Posted once per run, for the first row whose list name differs
								// from the object the dialog was opened on.
								if (miTextListFile != null && !miTextListFile.Name.Equals(stTextListName) && !bTextListRenameOccurred)
								{
									APEnvironment.MessageStorage.AddMessage(new LanrovelErrorListMessageCategory(), new LanrovelErrorListMessage(ResourceLanrovelErrorList.ImportedToDifferentLanrovelErrorList + "'" + stTextListName + "'", nSelectedProjectHandle, objTextList.ObjectGuid, -1, Severity.Information));
									bTextListRenameOccurred = true;
								}

								// Fields from the ID column onward are unmasked before the row is
								// built from them.
								UnmaskTextStrings(stTextComponents, textListExisting, sepTab, COLUMNINDEX_ID);

								LanrovelErrorListRow miNew = new LanrovelErrorListRow(); 
								textListExisting.GetUniqueIDString();
								miNew.ID = stTextComponents[COLUMNINDEX_ID];
								miNew.Default = stTextComponents[COLUMNINDEX_DEFAULT];
								// Language texts are mapped from the file's language columns,
								// starting at column 3, onto the target list's languages.
								LanrovelErrorListUtilities.AddLanguageTexts(miNew, stTextComponents, listFileLanguages, textListExisting.Languages, COLUMNINDEX_LANGUAGES_START);

								string stSearchText;
								int nColumnIndex;

								// Matching is by the ID text in the list's column 0; on a hit
								// ContainsText also yields the matched row's index in nRowIndex.
								GetSearchTextAndColumn(stTextComponents, out stSearchText, out nColumnIndex);

								if (!string.IsNullOrWhiteSpace(stSearchText) && textListExisting.ContainsText(stSearchText, nColumnIndex, out nRowIndex))
								{
									// On export the existing row is merged into the file row; on
									// import the file row is merged into the existing row.
									if (bExport == true)
									{
										LanrovelErrorListUtilities.MergeTextListRows(textListExisting.GetTextListRowAt(nRowIndex), miNew, true);
									}
									else
									{
										LanrovelErrorListUtilities.MergeTextListRows(miNew, textListExisting.GetTextListRowAt(nRowIndex), true);
									}
								}
								else
								{
									int i = textListExisting.Count;
									if (i > 0)
									{
										textListExisting.InsertRow(miNew, i - 1);
									}
									else
									{
										textListExisting.InsertRow(miNew, i);
									}
								}
								stRowBefore = streamTableReader.ReadLine();
							}
						}
					}
				}
			}
			finally
			{
				if (streamTableReader != null)
				{
					streamTableReader.Close();
				}
				if (streamImportRead != null)
				{
					streamImportRead.Close();
				}
				// We are exporting or export+import
				if (bExport == true && streamTableWriter != null)
				{
					// Export output is written only here, after all file rows were merged and the
					// reader closed.
					pc.NextTask(stCurrentTask, (int)dictExistingObjects.Values.Count, "");
					// Example for languages ["de", "en"]: "TextRefList\tId\tDefault\t", then
					// "de\t", then "en\r\n" for the last one. Empty names are dropped except in
					// the last position; with no languages the header ends right after Default.
					streamTableWriter.Write(allAdditionalLanguages.Count != 0 ? "TextRefList\tId\tDefault\t" : "TextRefList\tId\tDefault\r\n");
					for (int i = 0; i < allAdditionalLanguages.Count; i++)
					{
						string stLang = allAdditionalLanguages[i];
						if (i == allAdditionalLanguages.Count - 1)
						{
							streamTableWriter.Write(string.Format("{0}\r\n", stLang));
						}
						else if (!stLang.Equals(string.Empty))
						{
							streamTableWriter.Write(String.Format(String.Format("{0}\t", stLang)));
						}
					}
					// Each list dumps its rows with tab separators and the language union; the
					// fourth argument tells Dump whether only differences are wanted.
					foreach (var objTextList in dictExistingObjects)
					{
						(objTextList.Value.Object as LanrovelErrorListObject)?.Dump(streamTableWriter, allAdditionalLanguages, true, ImportExportCommon.ImportExportTypes.ExportOnlyDifferences == type, '\t', true);

					}
					streamTableWriter.Flush();
					streamExportWrite.Flush();
					streamTableWriter.Close();
					streamExportWrite.Close();
				}
				else
				{
					// Import path: every loaded or created object is written back with SetObject;
					// after an early return the dictionary may still be empty.
					foreach (var objTextList in dictExistingObjects.Values)
					{
						APEnvironment.ObjectMgr.SetObject(objTextList, true, null);
					}
				}
				pc.Finish();
			}
		}

		/// <summary>
		/// The search key is always the ID field, searched in column 0.
		/// </summary>
		private static void GetSearchTextAndColumn(string[] stTextComponents, out string stSearchText, out int nColumnIndex)
		{
			stSearchText = stTextComponents[COLUMNINDEX_ID];
			nColumnIndex = 0;
		}

		/// <summary>
		/// True when the last field opens with an odd number of quotes but does not close with an
		/// odd number, meaning a quoted field runs past this line; the array needs at least one
		/// field.
		/// </summary>
		private static bool HasUnbalancedQuotationMarks(string[] strings)
		{
			if (StartsWithIntelligent(strings[strings.Length - 1], "\"") == true && EndsWithIntelligent(strings[strings.Length - 1], "\"") == false)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// First unmasks every field from nStartIndex on, then rebuilds tokens with GetNextToken.
		/// The while loop ends only as GetNextToken moves nLi forward by ref; each token is stored
		/// at the index where it began.
		/// </summary>
		private static void UnmaskTextStrings(string[] stTextComponents, LanrovelErrorListObject textList, char[] sep, int nStartIndex)
		{
			for (int i = nStartIndex; i < stTextComponents.Length; i++)
			{
				stTextComponents[i] = ExcelUtilities.UnMaskIfNecessary(stTextComponents[i]);
			}
			int nLi = nStartIndex;
			while (nLi < stTextComponents.Length)
			{
				stTextComponents[nLi] = textList.GetNextToken(stTextComponents, ref nLi, true, sep[0]);
			}
		}

		/// <summary>
		/// Does nothing for a null or empty name. Only the header line is read: it is split on tab,
		/// or, when that gives one field and the line starts with "defaultalt" or "defaultold" (10
		/// letters, any case), on the character at index 10. A header that does not give exactly
		/// three fields is reported as not a replacement file.
		/// </summary>
		private static void ImportReplacementFile(string stImportFileName)
		{
			if (String.IsNullOrEmpty(stImportFileName) == false)
			{
				AuthFileStream streamImportRead = null;
				StreamReader streamTableReader = null;
				try
				{
					char[] sepTab = new char[1] { '\t' };
					try
					{
						streamImportRead = new AuthFileStream(stImportFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						streamTableReader = new StreamReader(streamImportRead, Encoding.Default);
					}
					catch (System.Exception)
					{
						string stMsg2 = String.Format(ResourceLanrovelErrorList.ImportFileNotAvailable, stImportFileName);
						APEnvironment.MessageService.Error(stMsg2, "ImportExport_ReplacementFile");
						return;
					}
					if (streamTableReader != null)
					{
						// A missing first line counts as empty, which splits into one field and
						// leads to the header error.
						string stRow1 = streamTableReader.ReadLine() ?? String.Empty;
						string[] arrayFileHeaders = stRow1.Split(sepTab);
						if (arrayFileHeaders.Length < 2)
						{
							if (stRow1.ToLowerInvariant().StartsWith("defaultalt") || stRow1.ToLowerInvariant().StartsWith("defaultold"))
							{
								char cSep1 = stRow1[10];
								sepTab[0] = cSep1;
								arrayFileHeaders = stRow1.Split(sepTab);
							}
						}
						if (arrayFileHeaders.Length != 3)
						{
							string stMsg = String.Format(ResourceLanrovelErrorList.ImportFileNotReplacementFile, stImportFileName);
							APEnvironment.MessageService.Error(stMsg, "ImportExport_ReplacementFile_Header");
						}
					}
				}
				finally
				{
					if (streamTableReader != null)
					{
						streamTableReader.Close();
						streamImportRead.Close();
					}
				}
			}
		}
		/// <summary>
		/// Splits on sep while keeping quoted fields together: a token starting with an odd number
		/// of quotes opens a field, and later tokens are appended with "$T" where a separator was
		/// consumed, until a token ends with an odd number of quotes. Example with tab: a, "b, c",
		/// d as four tab-separated parts becomes ["a", "\"b$Tc\"", "d"].
		/// </summary>
		private static string[] SplitIntelligent(string stText, char sep)
		{
			List<string> arTokens = new List<string>();
			int nIndex = 0;
			int nNext;
			bool bMultiline = false;
			// The loop condition is ">= 0", so a separator at position 0 yields an empty first
			// token.
			while ((nNext = stText.IndexOf(sep, nIndex)) >= 0)
			{
				string stToken = stText.Substring(nIndex, nNext - nIndex);
				nIndex = nNext + 1;
				if (bMultiline == true)
				{
					if (stToken.Length == 0)
					{
						arTokens[arTokens.Count - 1] = arTokens[arTokens.Count - 1] + "$T";
					}
					else
					{
						arTokens[arTokens.Count - 1] = arTokens[arTokens.Count - 1] + stToken + (EndsWithIntelligent(stToken, "\"") ? "" : "$T");
					}
					if (EndsWithIntelligent(stToken, "\"") == true)
					{
						bMultiline = false;
					}

					continue;
				}
				if (StartsWithIntelligent(stToken, "\"") == false)
				{
					arTokens.Add(stToken);
					continue;
				}
				bMultiline = true;
				if (EndsWithIntelligent(stToken, "\"") == true)
				{
					bMultiline = false;
					arTokens.Add(stToken);
				}
				else
				{
					arTokens.Add(stToken + "$T");
				}
			}
			// Text after the last separator becomes a new token or continues an open quoted field;
			// a trailing separator adds nothing here.
			if (stText.Length > nIndex)
			{
				if (bMultiline == true)
				{
					arTokens[arTokens.Count - 1] = arTokens[arTokens.Count - 1] + stText.Substring(nIndex, stText.Length - nIndex);
				}
				else
				{
					arTokens.Add(stText.Substring(nIndex, stText.Length - nIndex));
				}
			}
			return arTokens.ToArray();
		}
		/// <summary>
		/// Counts consecutive leading copies of st one character at a time and returns true for an
		/// odd count, so "\"x" counts as opening while "\"\"x" does not; every caller passes a
		/// single quote character.
		/// </summary>
		private static bool StartsWithIntelligent(string stText, string st)
		{
			int nCount = 0;
			int nIndex = 0;
			while (stText.Substring(nIndex).StartsWith(st) == true && nIndex < stText.Length)
			{
				nIndex++;
				nCount++;
			}

			if ((nCount % 2) != 0)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Same parity test on trailing copies: "x\"" is true, "x\"\"" is false, and "\"" alone is
		/// true for both helpers.
		/// </summary>
		private static bool EndsWithIntelligent(string stText, string st)
		{
			int nCount = 0;
			int nIndex = 0;
			while (stText.Substring(0, stText.Length -nIndex).EndsWith(st) == true && nIndex < stText.Length)
			{
				nIndex++;
				nCount++;
			}

			if ((nCount % 2) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Swaps two elements in place; both indices must lie inside the array.
		/// </summary>
		internal static void SwapElements<T>(this T[] array, int iElementA, int iElementB)
		{
			var tmp = array[iElementA];
			array[iElementA] = array[iElementB];
			array[iElementB] = tmp;
		}

		/// <summary>
		/// Returns the list object behind mo, or null when mo.Object is of another type; the caller
		/// above checks for null.
		/// </summary>
		internal static LanrovelErrorListObject RetrieveTextListObject(this IMetaObject mo, string textListName)
		{
			return mo.Object as LanrovelErrorListObject;
		}
	}
}
