/*
 * Loads and saves the values of one named recipe of a recipe definition as a file, in the binary
 * or textual format chosen by the storage settings of the parent recipe manager. The constructor
 * caches those settings first, and the dialog extension, the reader and the writer are all derived
 * from them. Loading reads all entries through a reader, matches them to the definition's
 * variables by position or by name, asks a callback about mismatches, and then hands the values to
 * an editor or assigns them directly. Saving serializes every variable into memory and copies the
 * bytes to disk only when no variable failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
	public class RecipeDefinitionFileAccess: IRecipeDefinitionFileAccess
	{
		/// <summary>
		/// Set once in the constructor. Extension, CreateReader, CreateWriter and value assignment
		/// all read it without a null check.
		/// </summary>
		private IRecipeManagerStorageSettings _storageSettings;
		private IRecipeDefinitionObject _recipeDefinition;
		
		public RecipeDefinitionFileAccess(IRecipeDefinitionObject recipeDefinition)
		{
			Debug.Assert(recipeDefinition != null);
			_recipeDefinition = recipeDefinition;
			FillStorageSettings(recipeDefinition.MetaObject);
		}
		
		private void FillStorageSettings(IMetaObject metaObject)
		{
			// The recipe manager is taken to be the parent object of the definition's meta object.
			// The cast throws InvalidCastException if that parent is some other kind of object.
			IRecipeManObject2 recipeManager = (IRecipeManObject2)APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid).Object;
			_storageSettings = recipeManager.StorageSettings;
		}
		
		private string Extension
		{
			get {
				// A new helper is built on each access, so the extension follows whatever
				// _storageSettings currently holds.
				StorageSettingsHelper settingsHelper = new StorageSettingsHelper(_storageSettings);
				return settingsHelper.FileExtension;
			}
		}
		
		private IRecipeStreamWriter CreateWriter()
		{
			Guid appGuid = Common.GetApplicationGuid(_recipeDefinition.MetaObject.ProjectHandle, _recipeDefinition.MetaObject.ObjectGuid);
			// Binary storage needs only the application guid. The textual writer also needs the
			// settings (separator, columns) and the definition.
			if (_storageSettings.StorageType == RecipeManagerStorageType.Binary)
				return new BinaryRecipeStreamWriter(appGuid);
			else
				return new TextualRecipeStreamWriter(_storageSettings, _recipeDefinition, appGuid);
		}
		
		private IRecipeStreamReader CreateReader()
		{
			if (_storageSettings.StorageType == RecipeManagerStorageType.Binary)
				return new BinaryRecipeStreamReader(Common.GetApplicationGuid(_recipeDefinition.MetaObject.ProjectHandle, _recipeDefinition.MetaObject.ObjectGuid));
			else
				return new TextualRecipeStreamReader(_storageSettings);
		}
		
		#region Implementation of IRecipeDefinitionFileAccess

		/// <summary>
		/// Returns the chosen path, or null when the dialog is not confirmed with OK. The persisted
		/// dialog state for gdStatePersistency is restored before showing and stored again only on
		/// OK, so a cancelled dialog leaves that state unchanged.
		/// </summary>
		public string AskForRecipeFile(bool bOpen, string stTitle, Guid gdStatePersistency)
		{
			Debug.Assert(_storageSettings != null);

			FileDialog fileDlg;
			if (bOpen)
				fileDlg = new OpenFileDialog();
			else
				fileDlg = new SaveFileDialog();
			
			fileDlg.DefaultExt = this.Extension;
			// The recipe filter, built from the configured extension, comes first and is followed
			// by an all-files filter.
			string stFilter = String.Format(Strings.RecipeFiles_Filter, this.Extension);
			stFilter += "|" + Strings.AllFiles_Filter;
			fileDlg.Filter = stFilter;
			fileDlg.Title = stTitle;

			FileDialogHelper.RestoreState(fileDlg, gdStatePersistency);
			if (fileDlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(fileDlg, gdStatePersistency);
				return fileDlg.FileName;
			}

			return null;
		}

		public void LoadRecipe(string stRecipeName, string stRecipeFilePath, IRecipeDefinitionEditor optEditor, IRecipeLoadingCallback optCallback)
		{
			RecipeDefinitionAccessHelper recipeDefAccess;
			IRecipe2 recipe;
			// Throws before any file access when the name or path is null or no recipe of that
			// name exists.
			CheckArguments(stRecipeName, stRecipeFilePath, out recipeDefAccess, out recipe);
			Debug.Assert(recipeDefAccess != null);
			Debug.Assert(recipe != null);

			// set default callback when optCallback is set to null (meaning: default behavior should be used)
			if (optCallback == null)
				optCallback = new MessageServiceLoadCallback();

			// The settings used for name matching are fetched again from the parent of the
			// definition's stored object, while value assignment below uses the cached
			// _storageSettings.
			IMetaObjectStub storageStub = APEnvironment.ObjectMgr.GetMetaObjectStub(recipeDefAccess.ProjectHandle, recipeDefAccess.ObjectGuid);
			IRecipeManObject2 recman = (IRecipeManObject2)APEnvironment.ObjectMgr.GetObjectToRead(storageStub.ProjectHandle, storageStub.ParentObjectGuid).Object;
			IRecipeManagerStorageSettings settings = recman.StorageSettings;

			try
			{
				// open file stream
				using (AuthFileStream fsIn = new AuthFileStream(stRecipeFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				{
					IRecipeStreamReader streamReader = CreateReader();
					streamReader.Initialize(fsIn);
					ICollection<RecipeLoadedEntry> entries = streamReader.ReadEntries();
				
					
					Dictionary<int, string> dictVarId2Value = null;
					// This map keeps the whole loaded entry per variable id, for
					// IRecipeDefinitionEditor2 and for the editorless assignment. dictVarId2Value
					// keeps only the value text, for a plain IRecipeDefinitionEditor.
					var dictValuesWithEntries = new Dictionary<int, IRecipeLoadedEntry>();
					// Positional readers need exactly one entry per variable or the load fails.
					// Name-based readers tolerate missing and extra entries and leave that
					// decision to the callback.
					if (streamReader.OrderIsRelevant)
					{
						// LEGACY
						if (entries.Count != _recipeDefinition.Variables.Count)
							throw new RecipesFileException(String.Format(Strings.InvalidRecipesFile_EntryNumberDifferent_Error, entries.Count, _recipeDefinition.Variables.Count));
						dictVarId2Value = GetRecipeValuesOrdered(entries, ref dictValuesWithEntries);
					}	
					else
						dictVarId2Value = GetRecipeValuesUnordered(entries, recipe, optCallback, ref dictValuesWithEntries, settings);
					
					// set recipe values to be loaded (with an editor if any was given by the caller)
					if (optEditor != null && optEditor is IRecipeDefinitionEditor2)
						((IRecipeDefinitionEditor2)optEditor).AssignRecipeValues(recipe.Id, dictValuesWithEntries, _storageSettings);
					else if (optEditor != null)
						optEditor.AssignRecipeValues(recipe.Id, dictVarId2Value);
					else // file access does the stuff by itself
						AssignRecipeValuesWithoutEditor(recipe, dictValuesWithEntries, _storageSettings);
				}
			}
			catch (System.IO.IOException exIO)
			{
				// file cannot be found or is already open or something like that
				// show error to user
				throw new RecipesFileException(String.Format(Strings.LoadingRecipeFailed_Error, stRecipeName, stRecipeFilePath) + exIO.Message, exIO);
			}
			catch (Exception ex)
			{
				// A cancellation from the callback passes through unwrapped. Any other exception
				// not caught as IOException above is wrapped as an invalid file format error, with
				// the original kept as inner exception.
				if (ex is RecipeOperationCanceledException) // don't wrap this exception
					throw ex;
				
				throw new RecipesFileException(Strings.InvalidFileFormat_Error, ex);
			}
		}

		/// <summary>
		/// VariableName matching ignores case. The long-Name fallback is used only when the column
		/// list contains "3" and not "0", and it is case-sensitive. Variables with no entry and
		/// entries with no variable are each offered to the callback if their list is not empty,
		/// missing variables first. A false answer throws RecipeOperationCanceledException.
		/// </summary>
		private Dictionary<int, string> GetRecipeValuesUnordered(ICollection<RecipeLoadedEntry> entries, IRecipe2 recipe,
		                                                          IRecipeLoadingCallback callback, ref Dictionary<int, IRecipeLoadedEntry> dictValuesWithEntries, IRecipeManagerStorageSettings storageSettings)
		{
			Debug.Assert(entries != null);
			Debug.Assert(recipe != null);
			Debug.Assert(callback != null);
			
			// maps that may contain all entries from the file with for
			Dictionary<string, RecipeLoadedEntry> dictName2Entry = new Dictionary<string, RecipeLoadedEntry>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, RecipeLoadedEntry> dictLongName2Entry = new Dictionary<string, RecipeLoadedEntry>();
			
			Dictionary<RecipeLoadedEntry, bool> dictIsLoaded = new Dictionary<RecipeLoadedEntry, bool>(); // all entries that could be loaded
			Dictionary<int, string> dictVarId2Value = new Dictionary<int, string>(); // keys: variable id, values: value
			// When several entries share a name, the later one replaces the earlier in the lookup.
			// Only the last is then matched, and the earlier ones are reported as unknown below.
			foreach (RecipeLoadedEntry entry in entries)
			{
				if (!String.IsNullOrEmpty(entry.VariableName))
					dictName2Entry[entry.VariableName] = entry;
				if (entry.NameAssigned && !String.IsNullOrEmpty(entry.Name))
					dictLongName2Entry[entry.Name] = entry;
			}				
			
			List<IRecipeVariable3> missingVariables = new List<IRecipeVariable3>();
			foreach (IRecipeVariable3 variable in _recipeDefinition.Variables)
			{
				RecipeLoadedEntry entryFound = null;
				if (!String.IsNullOrEmpty(variable.VariableName))
					dictName2Entry.TryGetValue(variable.VariableName, out entryFound);
				
				if (storageSettings.ColumnList.Contains("3") && !storageSettings.ColumnList.Contains("0")
				    && entryFound == null && !String.IsNullOrEmpty(variable.Name))// entry not found, then try the long name
					dictLongName2Entry.TryGetValue(variable.Name, out entryFound);
				
				// add entry to found values
				if (entryFound != null)
				{
					// One entry can serve several variables whose names match it.
					// dictVarId2Value.Add throws if the definition lists a variable id twice.
					dictIsLoaded[entryFound] = true;
					dictVarId2Value.Add(variable.Id, entryFound.Value);
					dictValuesWithEntries.Add(variable.Id, entryFound);
				}
				else
					missingVariables.Add(variable);
			}
			
			List<string> entriesWithoutVariable = new List<string>();
			foreach (RecipeLoadedEntry entry in entries)
			{
				bool bLoaded = false;
				// An entry counts as unknown unless some variable consumed it. It is reported by
				// VariableName, or by Name when VariableName is empty.
				if (!dictIsLoaded.TryGetValue(entry, out bLoaded) || !bLoaded)
				{
					if (!String.IsNullOrEmpty(entry.VariableName))
						entriesWithoutVariable.Add(entry.VariableName);
					else
						entriesWithoutVariable.Add(entry.Name);
				}
			}

			if (missingVariables.Count > 0 && !callback.ContinueWhenVariablesMissing(_recipeDefinition, recipe, missingVariables))
				throw new RecipeOperationCanceledException();
			
			if (entriesWithoutVariable.Count > 0 && !callback.ContinueWhenUnknownEntries(_recipeDefinition, recipe, entriesWithoutVariable))
				throw new RecipeOperationCanceledException();
			
			return dictVarId2Value;
		}
		
		/// <summary>
		/// Null and empty count as equal; otherwise this is plain ordinal equality. For example,
		/// (null, "") gives true and ("a", "A") gives false.
		/// </summary>
		private static bool StringsEqualTreatNullAndEmptyAsTheSame(string st1, string st2)
		{
			if (String.IsNullOrEmpty(st1) && String.IsNullOrEmpty(st2))
				return true;
			return st1 == st2;
		}
		
		/// <summary>
		/// saves values and minmax and name and comment if set (for all set only if there are copied by an editor before)
		/// </summary>
		/// <param name="dictVarId2Value">keys: variable-ids</param>
		private void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<int, IRecipeLoadedEntry> dictVarId2Value, IRecipeManagerStorageSettings storageSettings)
		{
			// Any failure during assignment surfaces as a RecipesFileException with the same
			// message and the original as inner exception.
			try
			{
				RecipeDefinitionAccessHelper recipeAccess = new RecipeDefinitionAccessHelper(_recipeDefinition);
				recipeAccess.AssignRecipeValuesWithoutEditor(recipe, dictVarId2Value, _storageSettings);
			}
			catch (Exception ex)
			{
				throw new RecipesFileException(ex.Message, ex);
			}
		}
		
		/// <summary>
		/// Entry i belongs to variable i, and the caller's count check keeps the index in range.
		/// Each variable's type is resolved through GetTypeFromXType before it is compared, and a
		/// mismatch fails with the zero-based index, so the third entry reports 2.
		/// </summary>
		private Dictionary<int, string> GetRecipeValuesOrdered(ICollection<RecipeLoadedEntry> orderedEntries, ref Dictionary<int, IRecipeLoadedEntry> dictValuesWithEntries)
		{
			// LEGACY
			Dictionary<int, string> dictID2String = new Dictionary<int, string>();
			int iEntryIdx = 0;
			foreach (RecipeLoadedEntry loadedEntry in orderedEntries)
			{
				IRecipeVariable3 rv = (IRecipeVariable3)_recipeDefinition.Variables[iEntryIdx];
				TypeClass rvTypeClass = rv.Type;
				rvTypeClass = LanguageModelUtilities.GetTypeFromXType(_recipeDefinition, rvTypeClass);
				if (rvTypeClass != loadedEntry.TypeClass)
					throw new RecipesFileException(String.Format(Strings.InvalidRecipesFile_TypeMissmatch_Error, iEntryIdx, loadedEntry.TypeClass, rv.Type));
				
				dictID2String.Add(rv.Id, loadedEntry.Value);
				dictValuesWithEntries.Add(rv.Id, loadedEntry);
				iEntryIdx++;
			}
			return dictID2String;
		}
		
		/// <summary>
		/// A fresh writer serializes all variables into a MemoryStream, so the file is touched only
		/// after everything has been written. A failing variable does not stop the loop: each
		/// failure is logged against its variable. The last exception is then wrapped and thrown
		/// before Finish and the file write, which leaves the target file as it was. Only
		/// IOExceptions are rewrapped here; other exceptions propagate unchanged.
		/// </summary>
		public void SaveRecipe(string stRecipeName, string stRecipeFilePath, int iTimeoutMs)
		{
			RecipeDefinitionAccessHelper recipeDefAccess;
			IRecipe2 recipe;
			CheckArguments(stRecipeName, stRecipeFilePath, out recipeDefAccess, out recipe);
			Debug.Assert(recipeDefAccess != null);
			Debug.Assert(recipe != null);
			
			try
			{
				MemoryStream fsTmp = new MemoryStream();
				
				// write file to MemoryStream first (ensures no partly saved file on disk which could be any other file if access allows...)

				IRecipeStreamWriter writer = CreateWriter();
				writer.Initalize(fsTmp, iTimeoutMs);
				Exception saveException = null;
				// Variables are written in definition order, and the textual writer also uses
				// nVarIndex as the index into recipe.RecipeValues.
				for (int nVarIndex = 0; nVarIndex < _recipeDefinition.Variables.Count; nVarIndex++)
				{
					try
					{
						writer.WriteRecipeVariable(_recipeDefinition, _recipeDefinition.Variables[nVarIndex], recipe, nVarIndex);
					}
					catch (Exception ex) 
					{
						// ignore that and continue with next value but remember exception
						// so that error message appears at end
						saveException = ex;
						Common.AddRecipeVariableMessage(Severity.Error, _recipeDefinition.MetaObject.ProjectHandle,
						                                    _recipeDefinition.MetaObject.ObjectGuid, _recipeDefinition.Variables[nVarIndex], 
						                                    String.Format(Strings.SavingValueFailed, _recipeDefinition.Variables[nVarIndex].VariableName, ex.Message));
					}
				}
				if (saveException != null)
					// all other variables are saved correctly (and written to disk at the end) but there was at least one error with one of the variables
					throw new RecipesFileException(String.Format(Strings.SavingRecipeFailed_Error, stRecipeName, stRecipeFilePath) + saveException.Message, saveException);
				
				writer.Finish();
				// The textual writer's Finish closes its StreamWriter, which closes this stream.
				// ToArray still works on a closed MemoryStream, and the new stream starts at
				// position 0, so CopyStream reads from the beginning.
				fsTmp = new MemoryStream(fsTmp.ToArray());
				
				// if Writing of MemoryStream was successful, recreate the file and write it new
				using (AuthFileStream fsOut = new AuthFileStream(stRecipeFilePath, System.IO.FileMode.Create))
				{
					// The file was opened with FileMode.Create, so an existing file is truncated
					// and replaced by these bytes.
					CopyStream(fsTmp, fsOut);
				}
			}
			catch (System.IO.IOException exIO)
			{
				// file cannot be found or is already open or something like that
				// show error to user
				throw new RecipesFileException(String.Format(Strings.SavingRecipeFailed_Error, stRecipeName, stRecipeFilePath) + exIO.Message, exIO);
			}
		}

		#endregion
		
		/// <summary>
		/// Copies in chunks of at most 4096 bytes through the static buffer until Read returns 0.
		/// It neither rewinds the source nor flushes or closes the destination.
		/// </summary>
		internal static void CopyStream(Stream sourceStream, Stream destStream)
		{
			Debug.Assert(sourceStream != null);
			Debug.Assert(destStream != null);
			
			int cbRead;
			while ((cbRead = sourceStream.Read(s_Buffer, 0, s_Buffer.Length)) > 0)
				destStream.Write(s_Buffer, 0, cbRead);
		}
		private static byte[] s_Buffer = new byte[4096];
		
		/// <summary>
		/// A name that matches no recipe throws RecipesFileException with that name.
		/// </summary>
		private void CheckArguments(string stRecipe, string stFilePath, out RecipeDefinitionAccessHelper recipeDefAccess, out IRecipe2 recipe)
		{
			if (stRecipe == null)
				throw new ArgumentNullException("stRecipe");
			if (stFilePath == null)
				throw new ArgumentNullException("stFilePath");
			
			recipeDefAccess = new RecipeDefinitionAccessHelper(_recipeDefinition);
			recipe = recipeDefAccess.FindRecipeByName(stRecipe);

			if (recipe == null)
				throw new RecipesFileException(String.Format(Strings.RecipeNotFound_Error, stRecipe));
		}
	}
}
