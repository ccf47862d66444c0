/*
 * Serializes recipe values as UTF-8 text, one line per variable, with the configured columns
 * joined by the token separator and each line ended by CRLF. Initalize must come before
 * WriteRecipeVariable, and Finish closes the writer and its stream. Real and LReal values get an
 * appended hex string when their decimal text does not round-trip, unless the application sets the
 * define RECIPE_GENERATE_SIMPLE_STRINGREAL. Min and max bounds that start with an identifier are
 * replaced by values read once from the logged-in application through MinMaxValuesTable; otherwise
 * they stay as written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Writes the data of a recipe definition to a stream in text format.
	/// </summary>
	public class TextualRecipeStreamWriter : IRecipeStreamWriter
	{
		private StreamWriter _sw;
		private readonly StorageSettingsHelper _storageHelper;
		/// <summary>
		/// Produces literal text in decimal display mode, for default init values and online
		/// min/max values.
		/// </summary>
		private readonly IConverterToIEC _converter;
		private readonly bool _bAddRealHexString;
		/// <summary>
		/// Built lazily on the first bound that looks like a variable, then reused for every later
		/// variable of this writer.
		/// </summary>
		private MinMaxValuesTable _minMaxTable;
		private Guid _gdApplication;
		private readonly IRecipeDefinitionObject _recipeDefinition;
		private int _iTimeoutMs;
		private const string RECIPE_GENERATE_SIMPLE_STRINGREAL = "RECIPE_GENERATE_SIMPLE_STRINGREAL";

		public TextualRecipeStreamWriter(IRecipeManagerStorageSettings storageSettings, IRecipeDefinitionObject recipeDef, Guid gdApplication)
		{
			_storageHelper = new StorageSettingsHelper(storageSettings);
			_converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
			_recipeDefinition = recipeDef;
			_gdApplication = gdApplication;
			string stValue;
			// The flag is the negation of the define check: the hex suffix is added unless the
			// define is set for this application. The define's value in stValue is not used.
			_bAddRealHexString = !LanguageModelUtilities.IsCompilerDefineSet(RECIPE_GENERATE_SIMPLE_STRINGREAL, _recipeDefinition.MetaObject.ProjectHandle, gdApplication, false, out stValue);
		}

		#region Implementation of IRecipeStreamWriter

		public void Initalize(Stream streamDestination, int iTimeoutMs)
		{
			Debug.Assert(streamDestination != null);
			if (streamDestination == null)
				throw new ArgumentNullException("streamDestination");
			_sw = new StreamWriter(streamDestination, Encoding.UTF8);
			_iTimeoutMs = iTimeoutMs;
		}
		

		public void Finish()
		{
			Debug.Assert(_sw != null, "_sw != null");
			// Closing flushes buffered text. Without it, the memory stream read by SaveRecipe
			// would lack the tail of the output.
			_sw.Close();
		}

		/// <summary>
		/// For Object-typed variables, the real type is looked up by name in the application and
		/// used when it is simple. Otherwise the default of var.Type is tried, and a failure there
		/// is reported as a nonexistent variable. Every exception, including that inner
		/// RecipesFileException, leaves wrapped once more with the current message.
		/// </summary>
		private string GetDefaultInitValue(IRecipeVariable var)
		{
			Debug.Assert(var != null, "var != null");
			string stException = String.Format(Strings.DerivingDefaultInitValueFailed, var.VariableName);
			try
			{
                if (var.Type == TypeClass.Object)
                {
                    IType type = LanguageModelUtilities.GetVariableType(Guid.Empty, _gdApplication, var.VariableName);
                    if (type != null && LanguageModelUtilities.IsSimpleType(type.Class))
                        return _converter.GetLiteralText(TypeUtilities.GetDefaultInitValue(type.Class), type.Class);
                    else
                    {
                        try
                        {
                            return _converter.GetLiteralText(TypeUtilities.GetDefaultInitValue(var.Type), var.Type);
                        }
                        catch (Exception exVarNotExisting)
                        {
                            stException = String.Format(Strings.InvalidVariableTypeVarNotExisting_ErrorPattern, var.VariableName);
                            throw new RecipesFileException(stException, exVarNotExisting);
                        }
                    }
                }
				else
					return _converter.GetLiteralText(TypeUtilities.GetDefaultInitValue(var.Type), var.Type);
			}
			catch (Exception ex)
			{
				throw new RecipesFileException(stException, ex);
			}
		}

		/// <summary>
		/// nVarIndex must be the variable's position, because the value is taken from
		/// recipe.RecipeValues at that index. A null or empty value is written as the masked empty
		/// string and never gets a hex suffix.
		/// </summary>
		private void WriteStorageColumnValue(IRecipeVariable var, IRecipe2 recipe, int nVarIndex)
		{
			string stValue = recipe.RecipeValues[nVarIndex].Value;
			bool bValueEmpty = false;
			if (String.IsNullOrEmpty(stValue))
			{
				stValue = "";
				bValueEmpty = true;
			}
				
			stValue = StringMaskHelper.MaskString(stValue, false);
				
			if (!bValueEmpty)		// add hex string for real types
			{
				if (var.Type == TypeClass.Real || var.Type == TypeClass.LReal)
					stValue = AddHexString(var, stValue, _bAddRealHexString);
			}

			_sw.Write(stValue);
		}
		
		private void WriteStorageComment(IRecipeVariable var)
		{
			string stCommentToWrite = null;
			IRecipeVariable2 var2 = var as IRecipeVariable2;
			if (var2 != null)
			{
				// A separator inside the comment would split the line into extra columns when read
				// back, so saving fails for this variable instead. Variables that are not
				// IRecipeVariable2 write nothing in this column.
				if(var2.Comment != null && var2.Comment.Contains(_storageHelper.TokenSeparator))
					throw new RecipesFileException(String.Format(Strings.MustNotContainSeparator, Strings.Comment, var.VariableName, _storageHelper.TokenSeparator));
				stCommentToWrite = var2.Comment;
			}
			_sw.Write(stCommentToWrite);
		}
		
		
		private void WriteStorageName(IRecipeVariable var)
		{
			// Same separator rule as for comments. A null name writes nothing.
			if (var.Name != null && var.Name.Contains(_storageHelper.TokenSeparator))
				throw new RecipesFileException(String.Format(Strings.MustNotContainSeparator, Strings.Name, var.VariableName, _storageHelper.TokenSeparator));
			_sw.Write(var.Name);

		}

		private void WriteStorageMin(IRecipeVariable var)
		{
			string stMinToWrite = var.Boundaries != null ? var.Boundaries.LowerBound : null;
			// Only bounds whose first token is an identifier, such as "MaxSpeed" rather than
			// "100", are looked up online. Constant bounds are written as entered.
			if (CouldBeVariable(stMinToWrite))
				stMinToWrite = GetOnlineValueIfNecessary(stMinToWrite);
			
			
			_sw.Write(stMinToWrite);
		}

		private void WriteStorageMax(IRecipeVariable var)
		{
			string stMaxToWrite = var.Boundaries != null ? var.Boundaries.UpperBound : null;
			if (CouldBeVariable(stMaxToWrite))
				stMaxToWrite = GetOnlineValueIfNecessary(stMaxToWrite);
			
			_sw.Write(stMaxToWrite);
		}
		
		/// <summary>
		/// Every column after the first is preceded by the separator, so column kinds without a
		/// case still add a separator but no text. An exception part way leaves a partial line, but
		/// SaveRecipe then never writes the buffer to disk.
		/// </summary>
		public void WriteRecipeVariable(IRecipeDefinitionObject rdo, IRecipeVariable var, IRecipe2 recipe, int nVarIndex)
		{
			Debug.Assert(_sw != null, "_sw != null");

			bool bFirstEntry = true;

			foreach (var column in _storageHelper.Columns)
			{
				if (!bFirstEntry)
					_sw.Write(_storageHelper.TokenSeparator);
				bFirstEntry = false;
                switch (column)
                {
                    case StorageColumn.VariableName:
                        // Leading and trailing spaces and tabs are stripped from the variable
                        // name.
                        _sw.Write(var.VariableName.Trim(new char[] { ' ', '\t' }));
                        break;
                    case StorageColumn.Value:
                        WriteStorageColumnValue(var, recipe, nVarIndex);
                        break;
                    case StorageColumn.Type:
                        string stType = LanguageModelUtilities.GetTypeFromXTypeAsString(rdo, var.Type, var.TypeAsString);
                        _sw.Write(stType);
                        break;
                    case StorageColumn.Name:
                        WriteStorageName(var);
                        break;
                    case StorageColumn.Comment:
                        WriteStorageComment(var);
                        break;
                    case StorageColumn.Min:
                        WriteStorageMin(var);
                        break;
                    case StorageColumn.Max:
                        WriteStorageMax(var);
                        break;
                }
			}
			_sw.Write("\r\n");
		}

		#endregion
		
		/// <summary>
		/// Reparses stValue as a literal of var.Type, formats it with en-US culture and compares
		/// the result with the round-trip "r" format. Only when the two differ and the flag is set
		/// is the hex string appended. For example, where default double formatting keeps 15
		/// significant digits, 0.30000000000000004 prints as 0.3 but keeps all its digits with "r".
		/// Without an IConverterFromIEC2, the text is returned unchanged.
		/// </summary>
		private static string AddHexString(IRecipeVariable var, string stValue, bool bAddRealHexString)
		{
			object varValue;
			var converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
			if (!(converter is IConverterFromIEC2))
				return stValue;
			TypeClass typeClsResult;
			converter.GetLiteralValue(stValue, out varValue, out typeClsResult, var.Type);
			if (var.Type == TypeClass.Real)
			{
				float f = Convert.ToSingle(varValue);
				stValue = f.ToString(CultureInfo.GetCultureInfo("en-US"));
				if ((stValue != f.ToString("r", CultureInfo.GetCultureInfo("en-US")) & bAddRealHexString))
					stValue += FloatingPointUtils.ConvertToHexString(f);
			}
			else if (var.Type == TypeClass.LReal)
			{
				double f = Convert.ToDouble(varValue);
				stValue = f.ToString(CultureInfo.GetCultureInfo("en-US"));
				if ((stValue != f.ToString("r", CultureInfo.GetCultureInfo("en-US")) & bAddRealHexString))
					stValue += FloatingPointUtils.ConvertToHexString(f);
			}
			return stValue;
		}
		
		private string GetOnlineValueIfNecessary(string stBound)
		{
			AssureMinMaxValuesAvailable();
			Debug.Assert(_minMaxTable != null, "_minMaxTable != null");
			return _minMaxTable.GetValue(stBound, _converter);
		}
		
		/// <summary>
		/// Does its work once per writer. When no online application exists for the guid, or it is
		/// not logged in, an offline table is used, which returns bounds unchanged.
		/// </summary>
		private void AssureMinMaxValuesAvailable()
		{
			if (_minMaxTable != null)
				return;
			
			IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(_gdApplication);
			if (app == null || !app.IsLoggedIn)
			{
				_minMaxTable = new MinMaxValuesTable();
				return;
			}
			
			_minMaxTable = new MinMaxValuesTable(this._recipeDefinition, _iTimeoutMs);
		}
		
		/// <summary>
		/// Only the first token is checked, so "A + 1" also counts. Null or empty never counts.
		/// </summary>
		private bool CouldBeVariable(string stToTest)
		{
			if (String.IsNullOrEmpty(stToTest))
				return false;
			IToken tok;
			var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stToTest, false, false, false, false);
			TokenType tokType = scanner.GetNext(out tok);
			if (tokType == TokenType.Identifier)
				return true;
			return false;
		}
		
		#pragma warning disable 649
		/// <summary>
		/// Keyed by expression ignoring case, each value is paired with its type so that GetValue
		/// can convert it to literal text.
		/// </summary>
		private class MinMaxValuesTable
		{
			private bool _bOffline;
			
			// dictionary to store min max values
			// keys: variable expression (without surrounding <>), 
			// Values: value of variable, type of variable
			private Dictionary<string, KeyValuePair<object, TypeClass>> _dictOnlineValues = new Dictionary<string, KeyValuePair<object, TypeClass>>(StringComparer.OrdinalIgnoreCase); 
			public MinMaxValuesTable() // for offline case
			{
				_bOffline = true;
			}
			
			/// <summary>
			/// All min/max variables are checked for fatal errors before anything is read, so one
			/// invalid bound fails the save without any read. All are then read in one synchronous
			/// call.
			/// </summary>
			public MinMaxValuesTable(IRecipeDefinitionObject recipeDefinition, int iTimeoutMs)
			{
				_bOffline = false;
				
				using (RecipeDefinitionOnlineAccess roa = new RecipeDefinitionOnlineAccess(recipeDefinition))
				{
					foreach (RecipeOnlineVariable var in roa.AllOnlineVariables)
					{
						CheckVariableForError(var.MinMaxVariables.MinOnlineVar, Strings.Minimum);
						CheckVariableForError(var.MinMaxVariables.MaxOnlineVar, Strings.Maximum);
					}
					
					Dictionary<MinMaxOnlineVariable, object> dictMinMaxValues = roa.SyncReadAllMinMaxVariables();

					foreach (IRecipeVariable3 var in recipeDefinition.Variables)
					{						
						RecipeOnlineVariable roVar = (RecipeOnlineVariable)roa.GetOnlineVariable(var.Id);
						Debug.Assert(roVar != null);

						AddVariables(roVar.MinMaxVariables, dictMinMaxValues);
					}
				}
			}

			private void AddVariables(MinMaxOnlineVariables vars, Dictionary<MinMaxOnlineVariable, object> minmaxvalues)
			{
				Debug.Assert(vars != null, "vars != null");
				AddVariable(vars.MinOnlineVar, minmaxvalues, Strings.Minimum);
				AddVariable(vars.MaxOnlineVar, minmaxvalues, Strings.Maximum);
			}
			
			private void CheckVariableForError(MinMaxOnlineVariable var, string stMinMaxTextLocalized)
			{
				Debug.Assert(var != null, "var != null");
				string stErrorMessage = var.CheckForFatalError(string.Format(Strings.SaveRecipeFailed_InvalidMinMaxVar_Error, stMinMaxTextLocalized));
				if (stErrorMessage != null)
					throw new RecipesFileException(stErrorMessage);
			}
			
			private void AddVariable(MinMaxOnlineVariable var, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, string stMinMaxTextLocalized)
			{
				Debug.Assert(var != null, "var != null");
				
				// Unconfigured bounds are skipped. A configured one that the read did not return
				// fails the save, naming its expression.
				if (var.Configured)
				{
					object valueFound;
					if (!minmaxvalues.TryGetValue(var, out valueFound))
						throw new RecipesFileException(String.Format(Strings.MinMaxVariableNotMonitoredCorrectly, 
						                                             stMinMaxTextLocalized,  var.Expression));
					_dictOnlineValues[var.Expression] = new KeyValuePair<object, TypeClass>(valueFound, var.TypeClass);
				}
			}
			
			public string GetValue(string stBound, IConverterToIEC converter)
			{
				// Offline tables and empty bounds return the text as given. Online, an expression
				// missing from the table throws.
				if (String.IsNullOrEmpty(stBound) || _bOffline)
					return stBound;
				KeyValuePair<object, TypeClass> variableValue;
				if (_dictOnlineValues.TryGetValue(stBound, out variableValue))
					return converter.GetLiteralText(variableValue.Key, variableValue.Value);
				throw new RecipesFileException(String.Format("Value for {0} missing", stBound));
			}
		}
		#pragma warning restore 649
	}
}
