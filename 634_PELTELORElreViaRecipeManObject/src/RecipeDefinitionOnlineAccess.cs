/*
 * Gives online read and write access to the variables of one recipe definition in a running
 * application. The constructor builds one RecipeOnlineVariable per recipe variable, keyed by
 * variable id, and every later operation works over that map or a copy of it. Writing finds the
 * recipe by name, may ask for confirmation, reads the min/max limit variables, turns each stored
 * text into a typed value kept within its limits, and writes the values in blocks, halving any
 * block the buffer rejects. Reading resumes monitoring, waits until the variables report a good
 * state, converts each value to a literal, hands the id-to-text map to an editor or to the
 * definition, and suspends monitoring again. When monitoring fails for a set of variables, the set
 * is split in halves until the failing variable is isolated.
 */
namespace PELTELOR.ElreVia.RecipeManObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceIdentification;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Dispose disposes every online variable and empties the map; after that GetOnlineVariable,
    /// WriteRecipe and ReadToRecipe throw ObjectDisposedException through CheckDisposedState, while
    /// the internal members do not check.
    /// </summary>
    public class RecipeDefinitionOnlineAccess : IRecipeDefinitionOnlineAccess, IDisposable
    {
        /// <summary>
        /// Resolved once in the constructor from the project handle and the definition's guid; used
        /// to fetch the online application, its compile context and variable references by name.
        /// </summary>
        private Guid _gdApplication;

        private bool _bDisposed;
        private int _nProjectHandle;
        private Guid _gdRecipeDefinition;
        /// <summary>
        /// Serves two roles: the time-based wait in milliseconds for per-block reads and min/max
        /// reads, and, through ITERATION_VAR_COUNT in ReadToRecipe, both the variable count above
        /// which reading switches to blocks and the block size.
        /// </summary>
        private const int POLLING_VARIABLEVALUES_TIMEOUT = 1000;
        /// <summary>
        /// Keyed by the recipe variable's Id and filled only in the constructor. The read paths
        /// copy it before splitting, so halving and block cutting never change this map; Dispose
        /// clears it.
        /// </summary>
        private Dictionary<int, RecipeOnlineVariable> _dictId2OnlineVar = new Dictionary<int, RecipeOnlineVariable>();

        public RecipeDefinitionOnlineAccess(IRecipeDefinitionObject recipeDefinition)
        {
            if (recipeDefinition == null)
            {
                throw new ArgumentNullException("recipeDefinition");
            }
            // Both the project handle and the object guid must be read first, because
            // Common.GetApplicationGuid needs them to find the application.
            _nProjectHandle = recipeDefinition.MetaObject.ProjectHandle;
            _gdRecipeDefinition = recipeDefinition.MetaObject.ObjectGuid;

            _gdApplication = Common.GetApplicationGuid(_nProjectHandle, _gdRecipeDefinition);
            Fill(recipeDefinition);
        }

        private void Fill(IRecipeDefinitionObject recipeDefinition)
        {
            Debug.Assert(recipeDefinition != null);
            // Variables is enumerated as plain objects; entries that are not IRecipeVariable3 get
            // no online variable, so GetOnlineVariable returns null for their ids and no read or
            // write touches them.
            foreach (object obj in recipeDefinition.Variables)
            {
                IRecipeVariable3 recipeVariable = obj as IRecipeVariable3;
                if (recipeVariable != null)
                {
                    // The indexer is used, not Add, so a repeated id replaces the earlier entry
                    // instead of throwing.
                    _dictId2OnlineVar[recipeVariable.Id] = new RecipeOnlineVariable(recipeVariable, this);
                }
            }
        }

        /// <summary>
        /// Suspend and Resume act on every variable of the map; ReadAllVariablesToRecipe calls
        /// Resume before waiting and Suspend in its finally block, so monitoring is switched off
        /// again even when reading throws.
        /// </summary>
        private void Suspend()
        {
            CheckDisposedState();
            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                var.SuspendMonitoring();
            }
        }

        private void Resume()
        {
            CheckDisposedState();
            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                var.ResumeMonitoring();
            }
        }

        #region Internal members

        /// <summary>
        /// Returns the GUID of the RecipeDefinitions object of this online access.
        /// </summary>
        internal Guid RecipeDefinitionObjectGuid
        {
            get { return _gdRecipeDefinition; }
        }

        internal int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Returns the live value collection of the map rather than a snapshot, so it reflects the
        /// Clear done by Dispose.
        /// </summary>
        internal ICollection<RecipeOnlineVariable> AllOnlineVariables
        {
            get { return _dictId2OnlineVar.Values; }
        }         
        #endregion

        #region IRecipeDefinitionOnlineAccess Members

        /// <summary>
        /// TryGetValue leaves its out argument null for an unknown id, so an id that is not in the
        /// map yields null instead of an exception.
        /// </summary>
        public IRecipeOnlineVariable GetOnlineVariable(int id)
        {
            CheckDisposedState();

            RecipeOnlineVariable recipeOnlineVariable;
            _dictId2OnlineVar.TryGetValue(id, out recipeOnlineVariable);
            return recipeOnlineVariable;
        }

        /// <summary>
        /// Steps run in a fixed order: argument check, recipe lookup, optional confirmation prompt,
        /// check of the limit expressions, read of the limit values, then preparation and writing
        /// of all values. A failure in any step before the last throws before a single value
        /// reaches the application.
        /// </summary>
        public void WriteRecipe(string stRecipeName, int iTimeoutMs, bool bIgnoreSecureOnlineMode)
        {
            if (stRecipeName == null)
            {
                throw new ArgumentNullException("stRecipeName");
            }

            CheckDisposedState();

            RecipeDefinitionAccessHelper recipeDefAccess = new RecipeDefinitionAccessHelper(_nProjectHandle, _gdRecipeDefinition);
            IRecipe2 recipe = recipeDefAccess.FindRecipeByName(stRecipeName);

            if (recipe == null)
            {
                throw new RecipesOnlineException(string.Format(Strings.RecipeNotFound_Error, stRecipeName));
            }

            // Passing true skips the prompt entirely; when the prompt is declined,
            // RecipeOperationCanceledException stops the write.
            if (!bIgnoreSecureOnlineMode)
            {
                SecureOnlineModeHelper soh = new SecureOnlineModeHelper(_nProjectHandle, _gdApplication);
                if (!soh.PromptWriteRecipeIfNecessary(recipe.Name))
                {
                    throw new RecipeOperationCanceledException();
                }
            }

            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(_gdApplication);
            // The limit expressions are checked before any limit is read, so a limit with a fatal
            // error aborts the whole write with that error text.
            CheckMinMaxVariables(stRecipeName);
            // The limit values are read once here and passed down, so every variable of this write
            // is clamped against the same snapshot of limits.
            Dictionary<MinMaxOnlineVariable, object> minmaxvalues = SyncReadAllMinMaxVariables();
            WriteRecipeVariables(onlineApp, minmaxvalues, recipeDefAccess, recipe);
        }

        #endregion

        /// <summary>
        /// Calls WaitUntilGood without forcing the time-based mode, so the timeout matters only
        /// when the application is not an IOnlineApplication15; otherwise the event-based wait with
        /// its fixed five-minute limit is used.
        /// </summary>
        internal void WaitUntilMinMaxGood(int iTimeoutMs)
        {
            WaitUntilGood(iTimeoutMs, AreMinMaxVariablesGood, false);
        }

        /// <summary>
        /// Looks only at variables that have an online reference. The minimum is checked first and
        /// the maximum only when the minimum reports no fatal error; the first fatal error text
        /// found is thrown as RecipesOnlineException, so later variables are not checked.
        /// </summary>
        private void CheckMinMaxVariables(string stRecipeName)
        {
            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                if (var.OnlineVarRef != null)
                {
                    string stError = string.Format(Strings.WriteRecipeFailed_InvalidMinMaxVar_Error, stRecipeName, Strings.Minimum);
                    string stFatalError = var.MinMaxVariables.MinOnlineVar.CheckForFatalError(stError);
                    if (stFatalError == null)
                    {
                        stError = string.Format(Strings.WriteRecipeFailed_InvalidMinMaxVar_Error, stRecipeName, Strings.Maximum);
                        stFatalError = var.MinMaxVariables.MaxOnlineVar.CheckForFatalError(stError);
                    }
                    if (stFatalError != null)
                    {
                        throw new RecipesOnlineException(stFatalError);
                    }
                }
            }
        }

        /// <summary>
        /// The first half takes Count / 2 items by integer division and the second the rest,
        /// keeping the original order. Example: 5 items give 2 and 3; 1 item gives 0 and 1, which
        /// is why the recursive callers stop at a single item before splitting.
        /// </summary>
        private void SplitListIntoHalfs<T>(List<T> arg, out List<T> half1, out List<T> half2)
        {
            half1 = new List<T>();
            half2 = new List<T>();
            int i = 0;

            foreach (T var in arg)
            {
                if (i++ < arg.Count / 2)
                {
                    half1.Add(var);
                }
                else
                {
                    half2.Add(var);
                }
            }
        }         
        /// <summary>
        /// Takes the items at positions iCurrentPos up to iCurrentPos + iBlockSize - 1 and advances
        /// iCurrentPos by the number taken. Example with 4500 items and block size 2000: three
        /// calls return 2000, 2000 and 500 items and move iCurrentPos to 2000, 4000 and 4500. The
        /// whole list is walked on every call.
        /// </summary>
        private void SplitListIntoBlocks<T>(List<T> arg, int iBlockSize, ref int iCurrentPos, out List<T> nextBlock)
        {
            nextBlock = new List<T>();
            int i = 0;
            int iStart = iCurrentPos;

            foreach (T var in arg)
            {
                if (i >= iStart && i < iStart + iBlockSize)
                {
                    nextBlock.Add(var);
                    iCurrentPos++;
                }
                i++;
            }
        }

        /// <summary>
        /// Stores each value as the PreparedValue of its variable's online reference and collects
        /// the references for one WriteVariables call. An exception while assigning a value becomes
        /// an InvalidValue_Error naming that value and the variable's type.
        /// </summary>
        private List<IOnlineVarRef> PreparedValueOnlineVarRefs(List<RecipeOnlineVariableAndValue> vars)
        {
            List<IOnlineVarRef> varRefs = new List<IOnlineVarRef>();
            foreach (RecipeOnlineVariableAndValue var in vars)
            {
                try
                {
                    IOnlineVarRef varRef = var.RecipeOnlineVariable.OnlineVarRef;
                    varRef.PreparedValue = var.ValToWrite;
                    varRefs.Add(varRef);
                }
                catch
                {
                    throw new RecipesOnlineException(string.Format(
                        Strings.InvalidValue_Error,
                        var.ValToWrite,
                        var.RecipeOnlineVariable.RecipeVariable.TypeAsString));
                }
            }
            return varRefs;
        }

        /// <summary>
        /// Lists longer than iBlockSize go to the block writer with a progress display; shorter
        /// ones are written in one call. If EndOfBufferException escapes either path, the whole
        /// list given here is written again in halves through DoWriteRecipeVariables2.
        /// </summary>
        private void DoWriteRecipeVariables(IOnlineApplication onlApp, List<RecipeOnlineVariableAndValue> vars, int iBlockSize, string stRecipeName)
        {
            try
            {
                if (vars.Count > iBlockSize)
                {
                    WriteRecipeInMultipleCyclesByBlocks(onlApp, vars, iBlockSize, stRecipeName);
                }
                else
                {
                    List<IOnlineVarRef> varRefs = PreparedValueOnlineVarRefs(vars);
                    onlApp.WriteVariables(varRefs.ToArray());
                }
            }
            catch (EndOfBufferException)
            {
                List<RecipeOnlineVariableAndValue> half1;
                List<RecipeOnlineVariableAndValue> half2;
                SplitListIntoHalfs(vars, out half1, out half2);

                // The first half is written completely, including any further halving, before the
                // second half starts.
                DoWriteRecipeVariables2(onlApp, half1);
                DoWriteRecipeVariables2(onlApp, half2);
            }
        }

        /// <summary>
        /// Halves recursively on EndOfBufferException until a write fits. If a single variable
        /// still overflows, the exception is passed on to the caller.
        /// </summary>
        private void DoWriteRecipeVariables2(IOnlineApplication onlApp, List<RecipeOnlineVariableAndValue> vars)
        {
            // Example: 8 values that overflow the buffer are retried as 4 and 4; if the first 4
            // still overflow they become 2 and 2, and so on down to single values.
            try
            {
                List<IOnlineVarRef> varRefs = PreparedValueOnlineVarRefs(vars);
                onlApp.WriteVariables(varRefs.ToArray());
            }
            catch (EndOfBufferException)
            {
                // A single value that still overflows cannot be split further, so the exception
                // goes to the caller.
                if (vars.Count <= 1)
                {
                    throw;
                }
                List<RecipeOnlineVariableAndValue> half1;
                List<RecipeOnlineVariableAndValue> half2;
                SplitListIntoHalfs(vars, out half1, out half2);

                DoWriteRecipeVariables2(onlApp, half1);
                DoWriteRecipeVariables2(onlApp, half2);
            }
        }

        /// <summary>
        /// Progress total is the number of values; after each block the absolute position
        /// iCurrentPos is reported when the callback supports IProgressCallback2, otherwise one
        /// plain step is reported. Each block may itself be halved on buffer overflow.
        /// </summary>
        private void WriteRecipeInMultipleCyclesByBlocks(IOnlineApplication onlApp, List<RecipeOnlineVariableAndValue> vars, int iBlockSize, string stRecipeName)
        {
            int iCurrentPos = 0;
            List<RecipeOnlineVariableAndValue> nextBlock = null;

            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                string title = string.Format(Strings.WriteRecipeOperation, stRecipeName);
                progress.NextTask(title, vars.Count, string.Empty);

                // The loop ends because each call of SplitListIntoBlocks advances iCurrentPos by
                // at least one item while it is below the count and the block size is positive.
                while (iCurrentPos < vars.Count)
                {
                    SplitListIntoBlocks(vars, iBlockSize, ref iCurrentPos, out nextBlock);

                    DoWriteRecipeVariables2(onlApp, nextBlock);

                    IProgressCallback2 progressCallback2 = progress as IProgressCallback2;
                    if (progressCallback2 != null)
                    {
                        progressCallback2.TaskProgressAbsolute(Strings.WriteRecipeWriteValues, iCurrentPos);
                    }
                    else
                    {
                        progress.TaskProgress(Strings.WriteRecipeWriteValues);
                    }
                }
            }
            finally
            {
                // Finish runs in finally so the lengthy operation is closed even when a block
                // write throws.
                progress.Finish();
            }
        }

        private void WriteRecipeVariables(IOnlineApplication onlApp, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, RecipeDefinitionAccessHelper recipeDefAccess, IRecipe2 recipe)
        {
            Debug.Assert(onlApp != null);
            Debug.Assert(recipeDefAccess != null);
            Debug.Assert(recipe != null);

            // All values are prepared before any is written, so a preparation error aborts the
            // write with nothing sent to the application.
            List<RecipeOnlineVariableAndValue> varSet = PrepareOnlineVarRefsForWriting(minmaxvalues, recipeDefAccess, recipe);

            // With a block size of 2000, up to 2000 values are written in one call; larger recipes
            // are written block by block with progress.
            DoWriteRecipeVariables(onlApp, varSet, 2000, recipe.Name);
        }

        /// <summary>
        /// The write mode comes from the definition's parent object: only when that parent is a
        /// RecipeManObject whose StorageSettings implement IRecipeManagerStorageSettings4 can
        /// DoNotWriteMinMaxToVariables be set. Otherwise the flag stays false, and values outside
        /// their limits are clamped to the limit instead of being left out.
        /// </summary>
        private List<RecipeOnlineVariableAndValue> PrepareOnlineVarRefsForWriting(Dictionary<MinMaxOnlineVariable, object> minmaxvalues, RecipeDefinitionAccessHelper recipeDefAccess, IRecipe2 recipe)
        {
            Debug.Assert(recipeDefAccess != null);
            Debug.Assert(recipe != null);
            bool bDoNotWriteMinMaxToVariables = false;

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdRecipeDefinition);
            Debug.Assert(mos != null, "mos != null");
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, mos.ParentObjectGuid);
            if ((mo != null) &&
                (mo.Object is RecipeManObject) &&
                (((RecipeManObject)mo.Object).StorageSettings is IRecipeManagerStorageSettings4))
            {
                bDoNotWriteMinMaxToVariables = (((IRecipeManagerStorageSettings4)((RecipeManObject)mo.Object).StorageSettings).WriteType == RecipeManagerWriteType.DoNotWriteMinMaxToVariables);
            }

            List<RecipeOnlineVariableAndValue> lstVarsToWrite = new List<RecipeOnlineVariableAndValue>();

            foreach (RecipeOnlineVariable var in _dictId2OnlineVar.Values)
            {
                // Variables without an online reference are skipped here and are not written.
                if (var.OnlineVarRef != null)
                {
                    // The index maps the variable id to its position in recipe.RecipeValues; a
                    // negative index means the variable is not in the definition and aborts the
                    // whole write.
                    int nVarIndex = recipeDefAccess.GetVariableIndexById(var.RecipeVariable.Id);
                    if (nVarIndex < 0)
                    {
                        throw new RecipesOnlineException(Strings.VariableNotFound_Error);
                    }
                    PrepareOnlineVarRefForWriting(recipe, var, nVarIndex, minmaxvalues, lstVarsToWrite, bDoNotWriteMinMaxToVariables);
                }
            }

            return lstVarsToWrite;
        }

        /// <summary>
        /// Adds at most one entry to lstVarsToWrite. Any exception is logged as an error message on
        /// the variable and then rethrown wrapped in RecipesOnlineException, so one bad value stops
        /// the whole write during preparation.
        /// </summary>
        private void PrepareOnlineVarRefForWriting(IRecipe2 recipe, RecipeOnlineVariable onlineVar, int nVarIndex, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, List<RecipeOnlineVariableAndValue> lstVarsToWrite, bool bDoNotWriteMinMaxToVariables)                 
        {
            try
            {
                string stValue = recipe.RecipeValues[nVarIndex].Value;

                if ((onlineVar.RecipeVariable.Type == TypeClass.Real)
                    || (onlineVar.RecipeVariable.Type == TypeClass.LReal))
                {
                    // For Real and LReal the text from the first "F16#" onwards is cut off before
                    // parsing; a stored text of 2.5 followed by "F16#" and further characters is
                    // parsed as 2.5.
                    if (stValue.Contains("F16#"))
                    {
                        stValue = stValue.Substring(0, stValue.IndexOf("F16#"));
                    }
                }

                // It is important to exclude empty (= default) values from write processing in order to leave
                // the default value in the control.
                if (string.IsNullOrEmpty(stValue))
                {
                    return;
                }

                // Parsing can return null, which LimitValueUsingBoundaries treats as not to be
                // written.
                object preparedValue = GetPreparationValue(stValue, onlineVar);

                // Only values the limit check accepts are queued; a null value, a value outside
                // its limits in DoNotWriteMinMaxToVariables mode, or a variable whose minimum
                // exceeds its maximum is left out.
                if (LimitValueUsingBoundaries(ref preparedValue, minmaxvalues, onlineVar, bDoNotWriteMinMaxToVariables))
                {
                    lstVarsToWrite.Add(new RecipeOnlineVariableAndValue(onlineVar, preparedValue));
                }
            }
            catch (Exception ex)
            {
                string status = string.Empty;

                // For an overflow the exception's own message stands in the value position of
                // InvalidValue_Error next to the variable's type text; every other exception is
                // reported with the preparing-failed prefix.
                if (ex is OverflowException)
                {
                    status = string.Format(
                        Strings.InvalidValue_Error,
                        ex.Message,
                        onlineVar.RecipeVariable.TypeAsString);
                }
                else
                {
                    status = Strings.WriteRecipeFailed_Preparing_Error + ex.Message;
                }

                Common.AddRecipeVariableMessage(Severity.Error, _nProjectHandle, _gdRecipeDefinition, onlineVar.RecipeVariable, status);
                throw new RecipesOnlineException(status, ex);
            }
        }

        /// <summary>
        /// An unconfigured limit yields null, meaning no limit on that side. A configured limit
        /// missing from the read results throws; this is the case when SyncReadMinMaxVariables
        /// could not monitor that single limit and dropped it.
        /// </summary>
        private object GetMinMaxValue(MinMaxOnlineVariable var, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, string stMinMaxTextLocalized)
        {
            if (!var.Configured)
            {
                return null;
            }
            object result;
            if (!minmaxvalues.TryGetValue(var, out result))
            {
                throw new RecipesOnlineException(string.Format(Strings.MinMaxVariableNotMonitoredCorrectly, stMinMaxTextLocalized, var.Expression));
            }
            return result;
        }

        /// <summary>
        /// Puts valToWrite between the corresponding minimum and maximum value using the overloaded comparison operator.
        /// </summary>
        private bool LimitValueUsingBoundaries(ref object valToWrite, Dictionary<MinMaxOnlineVariable, object> minmaxvalues, RecipeOnlineVariable onlineVar, bool bDoNotWriteMinMaxToVariables)
        {
            // A null value is never written.
            if (valToWrite == null)
            {
                return false;
            }

            object objMinVal = GetMinMaxValue(onlineVar.MinMaxVariables.MinOnlineVar, minmaxvalues, Strings.Minimum);
            object objMaxVal = GetMinMaxValue(onlineVar.MinMaxVariables.MaxOnlineVar, minmaxvalues, Strings.Maximum);          

            bool bRes = true;

            // Example with minimum 0, maximum 100 and value 150: Max(150, 0) gives 150, then
            // Min(150, 100) gives 100, so 100 is written. In DoNotWriteMinMaxToVariables mode
            // GE(100, 150) is false, bRes becomes false and the variable is left out instead.
            if ((objMaxVal != null) || (objMinVal != null))
            {
                // The comparer is built only when at least one limit exists, so a type the
                // comparer rejects throws only for variables with limits.
                TypeSafeComparer comparer = new TypeSafeComparer(onlineVar.RecipeVariable.Type);

                // Min and Max clear this flag right after converting their first argument, so it
                // tells whether the value or the limit failed to convert; the error message then
                // names the one that failed.
                bool bOopsWasThatAValuePassedByTheUser = false;
                if (objMinVal != null)
                {
                    try
                    {
                        if (bDoNotWriteMinMaxToVariables && !comparer.GE(valToWrite, objMinVal))
                        {
                            bRes = false;
                        }

                        // The clamped result carries the comparer's type (Int64, UInt64, double,
                        // string, bool or the original DateTime), so with any limit the value
                        // written can change its boxed type.
                        valToWrite = comparer.Max(valToWrite, objMinVal, out bOopsWasThatAValuePassedByTheUser);
                    }
                    catch (System.Exception)
                    {
                        throw new RecipesOnlineException(
                               string.Format(
                                Strings.InvalidValue_Error,
                               (bOopsWasThatAValuePassedByTheUser ? valToWrite.ToString() : objMinVal.ToString()),
                                onlineVar.RecipeVariable.TypeAsString));
                    }
                }
                if (objMaxVal != null)
                {
                    try
                    {
                        if (bDoNotWriteMinMaxToVariables && !comparer.GE(objMaxVal, valToWrite))
                        {
                            bRes = false;
                        }
                        // The minimum is applied before the maximum, so the maximum wins when both
                        // are set.
                        valToWrite = comparer.Min(valToWrite, objMaxVal, out bOopsWasThatAValuePassedByTheUser);
                    }
                    catch (System.Exception)
                    {
                        throw new RecipesOnlineException(
                               string.Format(
                                Strings.InvalidValue_Error,
                               (bOopsWasThatAValuePassedByTheUser ? valToWrite.ToString() : objMaxVal.ToString()),
                                onlineVar.RecipeVariable.TypeAsString));
                    }
                }

                // Example with minimum 10 and maximum 3: the value is clamped to 3, but bRes turns
                // false, so nothing is written for this variable and a warning naming it is added.
                if ((objMaxVal != null) && (objMinVal != null) && !comparer.GE(objMaxVal, objMinVal))
                {
                    // if min > max then min = max = min which is the desired effect
                    bRes = false;
                    APEnvironment.MessageStorage.AddMessage(APEnvironment.RecipeMessageCategory, new RecipeMessage(Severity.Warning, string.Format(Strings.InvalidLimits_Error, onlineVar.RecipeVariable.VariableName)));
                }

            }
            return bRes;
        }

        /// <summary>
        /// Builds a typed value from recipe text. The type of the compiled online expression is
        /// preferred over the declared type when monitoring has compiled it. String texts are
        /// wrapped in single quotes and WString texts in double quotes unless already present, so
        /// abc becomes 'abc' for STRING; the text is then masked and parsed by the IEC converter.
        /// </summary>
        private object GetPreparationValue(string stValue, RecipeOnlineVariable var)
        {
            Debug.Assert(var != null, "var != null");
            if (stValue == null)
            {
                return null;
            }

            TypeClass valType = var.RecipeVariable.Type;
            // only use the effective type if the expression was successfully compiled in the monitoring cycle
            if (var.OnlineVarRef != null &&
                var.OnlineVarRef.Expression != null &&
                var.OnlineVarRef.Expression.Type != null)
            {
                valType = var.OnlineVarRef.Expression.Type.Class;
            }

            switch (valType)
            {
                case TypeClass.String:
                    {
                        if (!stValue.Trim().StartsWith("'"))
                            stValue = '\'' + stValue;
                        if (!stValue.Trim().EndsWith("'"))
                            stValue = stValue + '\'';
                        break;
                    }
                case TypeClass.WString:
                    {
                        if (!stValue.Trim().StartsWith("\""))
                            stValue = '\"' + stValue;
                        if (!stValue.Trim().EndsWith("\""))
                            stValue = stValue + '\"';
                        break;
                    }
            }

            // Masking runs after the quotes are added, so it sees the full quoted literal.
            stValue = StringMaskHelper.MaskString(stValue, true);

            IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            Debug.Assert(conv != null);

            object value;
            TypeClass tc;
            // Real values are parsed with the explicit type when the converter supports
            // IConverterFromIEC2; every other type takes the generic path below.
            if (conv is IConverterFromIEC2 && valType == TypeClass.Real)
                ((IConverterFromIEC2)conv).GetLiteralValue(stValue, out value, out tc, valType);
            else 
            {// only to the standard activities if the value string does NOT point to a variable
                // Texts whose first character is not a digit, such as identifiers or a leading
                // minus sign, get an extra check. The lookup uses the recipe variable's name, not
                // the text.
                if (!stValue.Equals(string.Empty) && !char.IsNumber(stValue[0]))
                {
                    var onlineVarRef = APEnvironment.LanguageModelMgr.GetVarReference(_gdApplication, var.RecipeVariable.VariableName);
                    if (onlineVarRef != null)
                    {
                        if (!onlineVarRef.GetFlag(VarRefFlag.MemberOfEnum))
                        {
                            // this var was compiled in the monitoring code? (Else these checks have no  point...)
                            if (onlineVarRef.WatchExpression.Type != null &&
                                onlineVarRef.WatchExpression.Type.Class == TypeClass.Enum) 
                            {
                                // For a variable whose watch expression is an enumeration and
                                // which is not itself an enum member, the text is returned as it
                                // is, unparsed.
                                return stValue;
                            }
                        }
                    }
                }
                conv.GetLiteralValue(stValue, out value, out tc); 
            }
            return value;
        }

        /// <summary>
        /// The optional editor decides where the recipe is looked up: when it is an IEditor whose
        /// object is an IRecipeDefinitionObject, the helper is built on that object; otherwise the
        /// definition is loaded by project handle and guid. Values are then read online and
        /// assigned through the editor, or directly to the definition when there is no editor.
        /// </summary>
        public void ReadToRecipe(string stRecipeName, int iTimeoutMs, IRecipeDefinitionEditor optEditor)
        {
            if (stRecipeName == null)
            {
                throw new ArgumentNullException("stRecipeName");
            }

            CheckDisposedState();
            RecipeDefinitionAccessHelper recipeDefAccess = null;

            IEditor editor = optEditor as IEditor;
            if (editor != null)
            {
                IRecipeDefinitionObject recipeDefinition = editor.GetObjectToRead().Object as IRecipeDefinitionObject;
                if (recipeDefinition != null)
                {
                    recipeDefAccess = new RecipeDefinitionAccessHelper(recipeDefinition);
                }
            }
            if (recipeDefAccess == null)
            {
                recipeDefAccess = new RecipeDefinitionAccessHelper(_nProjectHandle, _gdRecipeDefinition);
            }

            IRecipe2 recipe = recipeDefAccess.FindRecipeByName(stRecipeName);
            if (recipe == null)
            {
                throw new RecipesOnlineException(string.Format(Strings.RecipeNotFound_Error, stRecipeName));
            }

            //retrieve monintoring timeout, varies depending on target
            Targetsettings settings = new Targetsettings(Common.GetOwningDevice(_nProjectHandle, _gdRecipeDefinition));
            // With cycle-independent monitoring the caller's timeout is replaced, either by the
            // OEM setting or by 1200000 ms, which is 20 minutes. ReadAllVariablesToRecipe then
            // forces the time-based wait, where this timeout applies.
            if (settings.CycleIndependentMonitoringSupported == true)
            {                
                if (APEnvironment.Engine.OEMCustomization.HasValue("RecipeManager", "CycleIndependentMonitoringTimeout"))
                {
                    //if necessary, override with setting from OEMCustomization file.
                    iTimeoutMs = APEnvironment.Engine.OEMCustomization.GetIntValue("RecipeManager", "CycleIndependentMonitoringTimeout");
                }
                else
                {
                    // default value for cycle independent monitoring. If this value get too high problems might occur with some gateway settings
                    iTimeoutMs = 1200000;
                }
            }

            // Shared by the first attempt and any fallback, so a variable whose conversion fails
            // gets its error message only once per call of ReadToRecipe.
            var mentionedErrorIds = new LHashSet<int>();

            // Example with 2500 recipe variables: the count exceeds 1000, so they are read in
            // blocks of 1000, 1000 and 500.
            const int ITERATION_VAR_COUNT = POLLING_VARIABLEVALUES_TIMEOUT;
            try
            {
                if (recipeDefAccess.VariableCount > ITERATION_VAR_COUNT)
                {
                    ReadToRecipeInMultipleCyclesByBlocks(recipe, optEditor, mentionedErrorIds, ITERATION_VAR_COUNT);
                }
                else
                {
                    ReadAllVariablesToRecipe(iTimeoutMs, optEditor, recipe, mentionedErrorIds, settings.CycleIndependentMonitoringSupported);
                }
            }
            catch (RecipesOnlineException)
            {
                if (settings.CycleIndependentMonitoringSupported == true)
                {//for cycle independent monitoring there is no fall back
                    throw;
                }
                // Without cycle-independent monitoring a failed read is repeated from the start by
                // halving, which isolates variables that cannot be monitored.
                ReadToRecipeInMultipleCyclesByReducingRecursively(recipe, optEditor, mentionedErrorIds);
            }
        }

        /// <summary>
        /// Same rule as SplitListIntoHalfs, applied in the dictionary's enumeration order: 5
        /// entries give 2 and 3.
        /// </summary>
        private static void SplitDictionaryIntoSimilarHalfs<T, U>(Dictionary<T,U> arg, out Dictionary<T,U> half1, out Dictionary<T,U> half2)
        {
            half1 = new Dictionary<T,U>();
            half2 = new Dictionary<T,U>();
            int i = 0;
            foreach (KeyValuePair<T, U> var in arg)
            {
                if (i++ < arg.Count / 2)
                {
                    half1.Add(var.Key, var.Value);
                }
                else
                {
                    half2.Add(var.Key, var.Value);
                }
            }
        }

        /// <summary>
        /// Same rule as SplitListIntoBlocks: the entries at enumeration positions iCurrentPos to
        /// iCurrentPos + iBlockSize - 1 are copied and iCurrentPos advances by their number.
        /// </summary>
        private static void SplitDictionaryIntoNextBlock<T, U>(Dictionary<T, U> arg, int iBlockSize, ref int iCurrentPos, out Dictionary<T,U> nextBlock)
        {
            nextBlock = new Dictionary<T, U>();
            int i = 0;
            int nStart = iCurrentPos;
            foreach (KeyValuePair<T, U> v in arg)
            {
                if ((i >= nStart) && (i < nStart+iBlockSize))
                {
                    nextBlock.Add(v.Key, v.Value);
                    iCurrentPos++;
                }
                i++;
            }
        }

        /// <summary>
        /// Reads one subset. Monitoring is resumed only for the subset, the wait uses a 1000 ms
        /// time-based limit when it is not event-based, the values are read and added to the shared
        /// result, and the subset is suspended again in finally.
        /// </summary>
        private void DoReadValuesToResultTable(Dictionary<int, string> id2valueAlreadyRead, Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            try
            {
                foreach (RecipeOnlineVariable var in id2var.Values)
                {
                    var.ResumeMonitoring();
                };

                // The wait checks every variable of the instance's map through CheckAllVarsGood,
                // not only this subset.
                WaitUntilGood(POLLING_VARIABLEVALUES_TIMEOUT, IsVariableGood);

                OnlineVarRefProblemDelegate nongoodStateDelegate = delegate(int id, RecipeOnlineVariable var)
                    {
                        // A variable that is not in good state stops the read. With several
                        // variables a RecipesMonitoringProblemException asks the caller to split.
                        // With a single variable, MemberNotFound still asks for one retry, while
                        // any other state fails at once with the variable's state message.
                        if (id2var.Count == 1)
                        {
                            if (id2var.Values.First().OnlineVarRef.State == VarRefState.MemberNotFound)
                            {
                                throw new RecipesMonitoringProblemException();
                            }
                            else
                            {
                                throw new RecipesOnlineException(string.Format(Strings.RecipeNotRead_Error, recipeName) + GetVariableOnlineErrorMessage(var));
                            }
                        }
                        else
                        {
                            throw new RecipesMonitoringProblemException();
                        }
                    };

                // No invalid-expression delegate is passed, so variables without online reference
                // or with type None are skipped silently and get no value. Add throws on an id
                // already present, which cannot happen while the subsets split one map.
                foreach (KeyValuePair<int, string> kv in GetRecipeOnlineValues(this._gdApplication, id2var, null, nongoodStateDelegate, mentionedErrorIds))
                {
                    id2valueAlreadyRead.Add(kv.Key, kv.Value);
                };
            }
            finally
            {
                foreach (RecipeOnlineVariable var in id2var.Values)
                {
                    var.SuspendMonitoring();
                }
            }
        }

        /// <summary>
        /// The empty check ends recursion for an empty block. A monitoring problem with one
        /// variable leads to one more try; with several variables the set is split in halves.
        /// </summary>
        private void DoReadInMultipleCyclesByReducingRecursively(Dictionary<int, string> id2valueAlreadyRead, Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            if (id2var.Count == 0)
            {
                return;
            }
            try
            {
                DoReadValuesToResultTable(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
            }
            catch (RecipesMonitoringProblemException)
            {
                if (id2var.Count == 1)
                {
                    TryAgainSingleVariableMonitoring(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
                }
                else
                {
                    ReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
                }
            }
        }

        /// <summary>
        /// The second attempt for a single variable; failing again turns the monitoring problem
        /// into RecipesOnlineException with the recipe name and the variable's state message, which
        /// ends the whole read.
        /// </summary>
        private void TryAgainSingleVariableMonitoring(Dictionary<int, string> id2valueAlreadyRead, Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            Debug.Assert(id2var != null && id2var.Count == 1, "id2var != null && id2var.Count == 1");
            try
            {
                DoReadValuesToResultTable(id2valueAlreadyRead, id2var, recipeName, mentionedErrorIds);
            }
            catch (RecipesMonitoringProblemException)
            {
                throw new RecipesOnlineException(string.Format(Strings.RecipeNotRead_Error, recipeName) + GetVariableOnlineErrorMessage(id2var.Values.First()));
            }
        }

        /// <summary>
        /// Example: 5 variables with one failing are read as 2 and 3; the half holding the failing
        /// variable is split again until that variable stands alone. Every successful read adds to
        /// the shared id2valueAlreadyRead.
        /// </summary>
        private void ReadInMultipleCyclesByReducingRecursively(Dictionary<int, string> id2valueAlreadyRead, Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds)
        {
            Dictionary<int, RecipeOnlineVariable> half1;
            Dictionary<int, RecipeOnlineVariable> half2;

            SplitDictionaryIntoSimilarHalfs(id2var, out half1, out half2);

            DoReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, half1, recipeName, mentionedErrorIds);
            DoReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, half2, recipeName, mentionedErrorIds);
        }

        /// <summary>
        /// Each block is read with the halving fallback, and progress reports the absolute position
        /// after each block when IProgressCallback2 is supported, one plain step otherwise. Finish
        /// runs in finally so the progress display is closed when a block throws.
        /// </summary>
        private void ReadInMultipleCyclesByBlocks(Dictionary<int, string> id2valueAlreadyRead, Dictionary<int, RecipeOnlineVariable> id2var, string recipeName, LHashSet<int> mentionedErrorIds, int iBlockSize)
        {
            int iCurrentPos = 0;
            Dictionary<int, RecipeOnlineVariable> nextBlock = null;

            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                string title = string.Format(Strings.ReadRecipeOperation, recipeName);
                progress.NextTask(title, id2var.Count, string.Empty);

                while (iCurrentPos < id2var.Count)
                {
                    SplitDictionaryIntoNextBlock(id2var, iBlockSize, ref iCurrentPos, out nextBlock);

                    DoReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, nextBlock, recipeName, mentionedErrorIds);

                    IProgressCallback2 progressCallback2 = progress as IProgressCallback2;
                    if (progressCallback2 != null)
                    {
                        progressCallback2.TaskProgressAbsolute(Strings.ReadRecipeReadValues, iCurrentPos);
                    }
                    else
                    {
                        progress.TaskProgress(Strings.ReadRecipeReadValues);
                    }
                }
            }
            finally
            {
                progress.Finish();
            }
        }

        /// <summary>
        /// Works on a copy of the map and starts by halving right away, because the whole set has
        /// already failed once. The collected values are assigned only after every part was read;
        /// an exception before that assigns nothing.
        /// </summary>
        private void ReadToRecipeInMultipleCyclesByReducingRecursively(IRecipe2 recipe, IRecipeDefinitionEditor optEditor, LHashSet<int> mentionedErrorIds)
        {
            Dictionary<int, string> id2valueAlreadyRead = new Dictionary<int, string>();
            Dictionary<int, RecipeOnlineVariable> id2var = new Dictionary<int, RecipeOnlineVariable>(this._dictId2OnlineVar);

            ReadInMultipleCyclesByReducingRecursively(id2valueAlreadyRead, id2var, recipe.Name, mentionedErrorIds);

            if (optEditor != null)
            {
                optEditor.AssignRecipeValues(recipe.Id, id2valueAlreadyRead);
            }
            else
            {
                // editor was null, create a new one on the fly and read all variables
                AssignRecipeValuesWithoutEditor(recipe, id2valueAlreadyRead);
            }
        }

        /// <summary>
        /// Same as the halving variant, but reads block by block with progress; values are assigned
        /// only when every block succeeded.
        /// </summary>
        private void ReadToRecipeInMultipleCyclesByBlocks(IRecipe2 recipe, IRecipeDefinitionEditor optEditor, LHashSet<int> mentionedErrorIds, int iBlockSize)
        {
            Dictionary<int, string> id2valueAlreadyRead = new Dictionary<int, string>();
            Dictionary<int, RecipeOnlineVariable> id2var = new Dictionary<int, RecipeOnlineVariable>(this._dictId2OnlineVar);

            ReadInMultipleCyclesByBlocks(id2valueAlreadyRead, id2var, recipe.Name, mentionedErrorIds, iBlockSize);

            if (optEditor != null)
            {
                optEditor.AssignRecipeValues(recipe.Id, id2valueAlreadyRead);
            }
            else
            {
                // editor was null, create a new one on the fly and read all variables
                AssignRecipeValuesWithoutEditor(recipe, id2valueAlreadyRead);
            }
        }

        /// <summary>
        /// Reads all variables in one monitoring pass. Any variable that is not in good state after
        /// the wait throws RecipesOnlineException at once, which ReadToRecipe uses to choose the
        /// fallback. When forceTimeBasedWait is true the wait polls for iTimeoutMs even if events
        /// are available.
        /// </summary>
        private void ReadAllVariablesToRecipe(int iTimeoutMs, IRecipeDefinitionEditor optEditor, IRecipe2 recipe, LHashSet<int> mentionedErrorIds, bool forceTimeBasedWait)
        {
            try
            {
                Resume();

                WaitUntilGood(iTimeoutMs, IsVariableGood, forceTimeBasedWait);

                Dictionary<int, string> dictVarId2Value = GetRecipeOnlineValues(this._gdApplication, this._dictId2OnlineVar, null, delegate(int id, RecipeOnlineVariable var)
                {
                    throw new RecipesOnlineException(string.Format(Strings.RecipeNotRead_Error, recipe.Name) + GetVariableOnlineErrorMessage(var));
                },
                mentionedErrorIds);
                Debug.Assert(dictVarId2Value != null);

                if (optEditor != null)
                {
                    optEditor.AssignRecipeValues(recipe.Id, dictVarId2Value);
                }
                else
                {
                    // editor was null, create a new one on the fly and read all variables
                    AssignRecipeValuesWithoutEditor(recipe, dictVarId2Value);
                }
            }
            finally
            {
                Suspend();
            }
        }

        /// <summary>
        /// Any exception from assigning the values is rethrown as RecipesOnlineException with the
        /// same message and the original as inner exception.
        /// </summary>
        private void AssignRecipeValuesWithoutEditor(IRecipe2 recipe, Dictionary<int, string> dictVarId2Value)
        {
            try
            {
                RecipeDefinitionAccessHelper recipeDefAccess = new RecipeDefinitionAccessHelper(_nProjectHandle, _gdRecipeDefinition);
                recipeDefAccess.AssignRecipeValuesWithoutEditor(recipe, dictVarId2Value);
            }
            catch (Exception e)
            {
                throw new RecipesOnlineException(e.Message, e);
            }
        }

        /// <summary>
        /// Walks the given map in order. Variables without reference or with type None go to the
        /// optional delegate and are skipped; a variable not in good state goes to
        /// nongoodStateDelegate, which throws in every caller here. A failed conversion is logged
        /// once per id and remembered; after the loop the last such exception is thrown, so every
        /// failing variable is reported but the partial result is lost.
        /// </summary>
        private Dictionary<int, string> GetRecipeOnlineValues(Guid appGuid, Dictionary<int, RecipeOnlineVariable> id2vars, OnlineVarRefProblemDelegate optInvalidExpressionDelegate, OnlineVarRefProblemDelegate nongoodStateDelegate, LHashSet<int> mentionedErrorIds)
        {
            Debug.Assert(id2vars != null, "id2vars != null");
            Debug.Assert(nongoodStateDelegate != null, "nongoodStateDelegate != null");

            Dictionary<int, string> dictVarId2Value = new Dictionary<int, string>();

            // Decimal display is the default; GetEffectiveConverter may replace it per variable
            // from a displaymode attribute.
            var conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            Exception laterThrownException = null;

            foreach (KeyValuePair<int, RecipeOnlineVariable> kv in id2vars)
            {
                int id = kv.Key;
                var var = kv.Value;

                if ((var.OnlineVarRef == null) || (var.RecipeVariable.Type == TypeClass.None))
                {
                    if (optInvalidExpressionDelegate != null)
                    {
                        optInvalidExpressionDelegate(id, var);
                    }
                    continue;
                }
                else
                {
                    if (var.OnlineVarRef.State != VarRefState.Good)
                    {
                        nongoodStateDelegate(id, var);
                        continue;
                    }
                }

                try
                {
                    // The result key is RecipeVariable.Id, which equals the map key set in Fill.
                    dictVarId2Value.Add(var.RecipeVariable.Id, RetrieveSingleOnlineValue(appGuid, conv, var));
                }
                catch (Exception e)
                {
                    // only generate the error message once
                    if (!mentionedErrorIds.Contains(id))
                    {
                        mentionedErrorIds.Add(id);

                        string status = string.Format(Strings.ReadingValueFailed, var.RecipeVariable.VariableName, e.Message);
                        Common.AddRecipeVariableMessage(Severity.Error, _nProjectHandle, _gdRecipeDefinition, var.RecipeVariable, status);
                    }

                    // Only the last exception is kept; earlier ones are known to the user through
                    // their logged messages.
                    laterThrownException = e;
                }
            }
            if (laterThrownException != null)
            {
                throw laterThrownException;
            }
            return dictVarId2Value;
        }

        #region Value Reading Helper Functions

        // ReSharper disable InconsistentNaming
        internal static readonly IConverterToIEC s_binaryConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Binary);
        /// <summary>
        /// These three converters are created once, when the class is first used, and
        /// GetEffectiveConverter chooses among them from a variable's displaymode attribute.
        /// </summary>
        internal static readonly IConverterToIEC s_decimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
        internal static readonly IConverterToIEC s_hexadecimalConverter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hex);
        // ReSharper restore InconsistentNaming

        private static IConverterToIEC GetEffectiveConverter(Guid appGuid, IConverterToIEC globalConverter, IOnlineVarRef varRef)
        {
            // Looks up the variable behind the expression in the application's global scope and
            // reads its "displaymode" attribute; for a user-defined type used in an enumeration,
            // the type's attribute is used instead. The text is matched case-insensitively, so
            // "HEX" picks the hexadecimal converter. Any missing step, an unknown text or any
            // exception returns the converter passed in.
            try
            {
                if (varRef == null)
                {
                    return globalConverter;
                }

                var p = varRef.Expression as IExpression3;
                var cc = APEnvironment.LanguageModelMgr.GetCompileContext(appGuid);
                if (cc == null || p == null)
                {
                    return globalConverter;
                }
                var scope = cc.CreateGlobalIScope();
                if (scope == null)
                {
                    return globalConverter;
                }
                var variable = p.GetVariable(scope);
                if (variable == null)
                {
                    return globalConverter;
                }

                string dispVal = variable.GetAttributeValue("displaymode");

                // check if this is a var in an enum
                if (dispVal == null && variable.OriginalType != null && variable.OriginalType.Class == TypeClass.Userdef)
                {
                    var rtype = (IUserdefType)variable.OriginalType;
                    var enumres = scope[rtype.SignatureId];
                    if ( enumres != null && enumres.GetFlag(SignatureFlag.UsedInEnum) )
                    {
                        dispVal = enumres.GetAttributeValue("displaymode");
                    }
                }

                if (dispVal == null)
                {
                    return globalConverter;
                }

                switch (dispVal.ToLowerInvariant())
                {
                    case "bin":
                    case "binary":
                        return s_binaryConverter;
                    case "dec":
                    case "decimal":
                        return s_decimalConverter;
                    case "hex":
                    case "hexadecimal":
                        return s_hexadecimalConverter;
                    default:
                        return globalConverter;
                }
            }
            catch
            {
                return globalConverter;
            }
        }

        /// <summary>
        /// Chooses how to turn the monitored value into recipe text. A string value for an integral
        /// declared type is rebuilt from the raw bytes; a subrange expression is converted with the
        /// declared type; every other value with the expression's own type class.
        /// </summary>
        private static string RetrieveSingleOnlineValue(Guid appGuid, IConverterToIEC conv, RecipeOnlineVariable var)
        {
            Debug.Assert(conv != null, "conv != null");
            Debug.Assert(var != null, "var != null");
            conv = GetEffectiveConverter(appGuid, conv, var.OnlineVarRef);

            // The text passed to ConvertNumericIntegralType is returned unchanged when no variable
            // reference is found or the variable is an enum member.
            string stValue = string.Empty;
            if (var.OnlineVarRef.Value is string && LanguageModelUtilities.IsNumericIntegralType(var.RecipeVariable.Type)) // Condition fits also for datatypes INT and BOOL without enum attribute "display"
            {
                stValue = ConvertNumericIntegralType(appGuid, var, stValue);
            }
            else if (var.OnlineVarRef.Expression.Type.Class == TypeClass.Subrange)
            {
                stValue = APEnvironment.RecipeUtilities.ConvertToRecipeLiteral(var.OnlineVarRef.Value, var.RecipeVariable.Type, conv);
            }
            else
            {
                stValue = APEnvironment.RecipeUtilities.ConvertToRecipeLiteral(var.OnlineVarRef.Value, var.OnlineVarRef.Expression.Type.Class, conv);
            }
            return stValue;
        }

        /// <summary>
        /// Decodes the raw value with the watch expression's base type and the application's byte
        /// order. When the raw value cannot be converted, or converts to null,
        /// RecipesOnlineException is thrown, which GetRecipeOnlineValues logs for that variable.
        /// </summary>
        private static string ConvertNumericIntegralType(Guid appGuid, RecipeOnlineVariable var, string stValue)
        {
            var cc = APEnvironment.LanguageModelMgr.GetVarReference(appGuid, var.RecipeVariable.VariableName);
            if (cc != null && !cc.GetFlag(VarRefFlag.MemberOfEnum))
            {
                ByteOrder byteOrder = DeriveAppByteOrder(appGuid);
                if (APEnvironment.LanguageModelMgr.CanConvertRaw(var.OnlineVarRef.RawValue, cc.WatchExpression.Type.BaseType, appGuid, byteOrder))
                {
                    object o = APEnvironment.LanguageModelMgr.ConvertRaw(var.OnlineVarRef.RawValue, cc.WatchExpression.Type.BaseType, appGuid, byteOrder);
                    if (o != null)
                    {
                        stValue = o.ToString();
                    }
                    else
                    {
                        throw new RecipesOnlineException("Error reading enum value");
                    }
                }
                else
                {
                    throw new RecipesOnlineException("Error reading enum value");
                }
            }
            return stValue;
        }

        /// <summary>
        /// Big-endian only when the code generator reports Pritatro order; little-endian otherwise,
        /// including when no context is available.
        /// </summary>
        private static ByteOrder DeriveAppByteOrder(Guid appGuid)
        {
            ICompileContext cc = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid);
            if (cc != null && cc.Codegenerator != null && cc.Codegenerator.PritatroByteOrder)
            {
                return ByteOrder.BigEndian;
            }
            return ByteOrder.LittleEndian;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// A second call does nothing because of the flag. The variables are disposed before the
        /// map is cleared, so each is disposed exactly once.
        /// </summary>
        public void Dispose()
        {
            if (!_bDisposed)
            {
                foreach (RecipeOnlineVariable recipeOnlineVariable in _dictId2OnlineVar.Values)
                {
                    recipeOnlineVariable.Dispose();
                }

                _dictId2OnlineVar.Clear();

                _bDisposed = true;
            }
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// When the reference has no state message, "???" takes its place in the error text.
        /// </summary>
        private static string GetVariableOnlineErrorMessage(RecipeOnlineVariable var)
        {
            Debug.Assert(var != null, "var != null");

            Debug.Assert(var.OnlineVarRef != null, "var.OnlineVarRef != null");
            string stMessage = var.OnlineVarRef.GetStateMessage();
            if (stMessage == null)
            {
                stMessage = "???";
            }

            string stError = string.Format(Strings.VariableNotMonitoredCorrectly_Error,
                var.RecipeVariable.VariableName,
                stMessage);

            return stError;
        }

        private void CheckDisposedState()
        {
            if (_bDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        /// <summary>
        /// Variables without an online reference are marked as ignored so they never hold up a
        /// wait.
        /// </summary>
        private void IsVariableGood(RecipeOnlineVariable var, out bool bGood, out bool bIgnore)
        {
            Debug.Assert(var != null);
            if (var.OnlineVarRef == null)
            {
                bIgnore = true;
                bGood = false;
                return;
            }
            bIgnore = false;
            bGood = var.OnlineVarRef.State == VarRefState.Good;
        }

        /// <summary>
        /// Variables with neither limit configured are ignored. When any limit is configured, the
        /// variable counts as good only when each configured limit is in good state.
        /// </summary>
        private void AreMinMaxVariablesGood(RecipeOnlineVariable var, out bool bGood, out bool bIgnore)
        {
            Debug.Assert(var != null);
            if (var.OnlineVarRef == null)
            {
                bIgnore = true;
                bGood = true;
            }
            if (var.MinMaxVariables.MaxOnlineVar.Configured || var.MinMaxVariables.MinOnlineVar.Configured)
            {
                bIgnore = false;
                bGood = true;
                if (var.MinMaxVariables.MaxOnlineVar.Configured)
                {
                    bGood = bGood && (var.MinMaxVariables.MaxOnlineVar.State == VarRefState.Good);
                }
                if (var.MinMaxVariables.MinOnlineVar.Configured)
                {
                    bGood = bGood && (var.MinMaxVariables.MinOnlineVar.State == VarRefState.Good);
                    return;
                }
            }
            else
            {
                bIgnore = true;
                bGood = true;
            }
        }

        /// <summary>
        /// Waits for the next monitoring cycle to finish, for a logout, or at most 5 minutes,
        /// pumping the UI meanwhile. Any one of these ends the wait. The handlers are always
        /// detached in finally, so repeated calls do not stack subscriptions.
        /// </summary>
        private void WaitUntilGoodEventBased(IOnlineApplication15 onlApp, IsGoodVariableDelegate callback)
        {
            Debug.Assert(onlApp != null, "onlApp != null");
            Debug.Assert(callback != null, "callback != null");

            // In some cases the following synchronization via event handlers might not work:
            // Instead waiting forever, a timeout of 5 minutes might occur now, something that should not happen during normal
            // monitoring.
            // Regardless of this uncertainty, we believe that this mechanism is still better than simply waiting the timeout, and
            // still offer the old time-based wait for situations where the target does not support the cycle independent online in VC3
            bool beforeCalled = false;
            bool afterCalled = false;
            bool loggedOut = false;
            AfterApplicationLogoutEventHandler eh1 = delegate { loggedOut = true; };
            BeforeMonitoringCycleStartingEventHandler eh2 = delegate { beforeCalled = true; };
            // The after-cycle event counts only once a before-cycle event has been seen, so a
            // cycle already running when the wait starts does not end it; a complete cycle has to
            // start and finish.
            AfterMonitoringCycleFinishedEventHandler eh3 = delegate
            {
                // Regardless of what's coming first, before or after, we must check the *after* state since staying online with 0 cycle time
                // can form an infinite loop
                if (beforeCalled)
                {
                    afterCalled = true;
                }                
            };
            try
            {
                onlApp.AfterApplicationLogout += eh1;
                onlApp.BeforeMonitoringCycleStarting += eh2;
                onlApp.AfterMonitoringCycleFinished += eh3;
                var start = DateTime.UtcNow;
                var maxWait = new TimeSpan(0, 5, 0);
                // The flags are checked after each 50 ms of ActiveWait, which pumps the message
                // loop meanwhile. A logout also ends the wait, without an error.
                while (!afterCalled && !loggedOut && (DateTime.UtcNow - start < maxWait))
                {
                    ActiveWait(50);
                }
                // The timeout throws a plain Exception, not RecipesOnlineException, so the read
                // fallback in ReadToRecipe does not catch it.
                if (DateTime.UtcNow - start >= maxWait)
                {
                    throw new System.Exception("Waiting for monitoring callbacks timed out");
                }
                CheckAllVarsGood(callback);
            }
            finally
            {
                onlApp.AfterApplicationLogout -= eh1;
                onlApp.BeforeMonitoringCycleStarting -= eh2;
                onlApp.AfterMonitoringCycleFinished -= eh3;
            }
        }

        /// <summary>
        /// Stops at the first variable that is neither good nor ignored. It always checks the whole
        /// map of this instance, whatever subset the caller is reading; an empty map counts as
        /// good.
        /// </summary>
        private bool CheckAllVarsGood(IsGoodVariableDelegate callback)
        {
            Debug.Assert(callback != null, "callback != null");            
            bool good = true;
            foreach (RecipeOnlineVariable var in this._dictId2OnlineVar.Values)
            {
                bool bIgnore;
                bool bGood;
                callback(var, out bGood, out bIgnore);
                if (!(bIgnore || bGood))
                {
                    good = false;
                    break;
                }                
            }            
            return good;
        }

        /// <summary>
        /// Polls about every 50 ms until all variables are good or the timeout runs out; a timeout
        /// returns without error, and callers detect bad states when they read the values. Example:
        /// 1000 ms allows about 20 checks.
        /// </summary>
        private void WaitUntilGoodTimeBased(int iTimeoutMilliSeconds, IsGoodVariableDelegate callback)
        {
            Debug.Assert(callback != null, "callback != null");
            var start = DateTime.UtcNow;
            while (DateTime.UtcNow - start < new TimeSpan(0, 0, 0, 0, iTimeoutMilliSeconds))
            {
                if (CheckAllVarsGood(callback))
                {
                    break;
                }
                ActiveWait(50);
            }
        }

        /// <summary>
        /// The event-based wait is used when the application implements IOnlineApplication15 and
        /// time-based waiting is not forced; that path ignores iTimeoutMilliSeconds and uses its
        /// fixed five-minute limit.
        /// </summary>
        private void WaitUntilGood(int iTimeoutMilliSeconds, IsGoodVariableDelegate callback, bool forceTimeBased = false)
        {
            Debug.Assert(callback != null, "callback != null");
            IOnlineApplication15 onlApp = APEnvironment.OnlineMgr.GetApplication(this._gdApplication) as IOnlineApplication15;

            if (forceTimeBased || onlApp == null)
            {
                WaitUntilGoodTimeBased(iTimeoutMilliSeconds, callback);
                return;
            }
            WaitUntilGoodEventBased(onlApp, callback);                       
        }    
        
        /// <summary>
        /// A busy loop around Application.DoEvents, so other UI events, including user input, can
        /// run inside this call until the time is up.
        /// </summary>
        private void ActiveWait(int iMilliSeconds)
        {
            var start = DateTime.UtcNow;
            while (DateTime.UtcNow - start < new TimeSpan(0, 0, 0, 0, iMilliSeconds))
            {
                Application.DoEvents();
            }
        }

        #endregion
        
        /// <summary>
        /// Called for a variable that cannot be read; the callers' implementations throw to stop or
        /// split the read.
        /// </summary>
        private delegate void OnlineVarRefProblemDelegate(int id, RecipeOnlineVariable var);
 
        /// <summary>
        /// Used only inside this class to signal that a set of variables should be split or
        /// retried, as opposed to RecipesOnlineException, which ends the operation.
        /// </summary>
        private class RecipesMonitoringProblemException : Exception
        {
            public RecipesMonitoringProblemException()
            { }
        }

        /// <summary>
        /// bIgnore true removes the variable from the check; otherwise bGood decides whether the
        /// wait may end.
        /// </summary>
        private delegate void IsGoodVariableDelegate(RecipeOnlineVariable var, out bool bGood, out bool bIgnore);

        internal Guid ApplicationGuid
        {
            get
            {
                return this._gdApplication;
            }
        }

        // Two methods for reading/writing those min/max variables provided as online variables. (In contrast to
        // the constant expression that are skipped.)
        // Please note that it is NOT allowed to prepare those variables for monitoring here (for the writing algorithm
        // it is, since they are removed from monitoring in the end of the write operation. This way we avoid unnecessary
        // online code changes.
        private List<MinMaxOnlineVariables> GetAllMinMaxVariables()
        {
            // One entry per online variable, including those with no limit configured; the readers
            // skip unconfigured limits.
            List<MinMaxOnlineVariables> result = new List<MinMaxOnlineVariables>();
            foreach (RecipeOnlineVariable var in this._dictId2OnlineVar.Values)
            {
                result.Add(var.MinMaxVariables);
            }
            return result;
        }

        /// <summary>
        /// The first configured limit not in good state throws, which makes SyncReadMinMaxVariables
        /// split the list.
        /// </summary>
        private void CheckMinMaxGood(List<MinMaxOnlineVariables> vars)
        {
            foreach (MinMaxOnlineVariables v in vars)
            {
                if (v.MinOnlineVar.Configured && (v.MinOnlineVar.State != VarRefState.Good))
                {
                    throw new RecipesMonitoringProblemException();
                }
                if (v.MaxOnlineVar.Configured && (v.MaxOnlineVar.State != VarRefState.Good))
                {
                    throw new RecipesMonitoringProblemException();
                }
            }
        }

        /// <summary>
        /// Resumes monitoring only for the given limits, waits, fails the whole list if any
        /// configured limit is not good, then stores the value of each configured limit under that
        /// limit object. Monitoring is suspended in finally, even when checking or reading throws.
        /// </summary>
        private void SyncDoReadMinMaxVariables(List<MinMaxOnlineVariables> vars, Dictionary<MinMaxOnlineVariable, object> results)
        {
            if (vars.Count == 0)
            {
                return;
            }
            try
            {
                foreach (MinMaxOnlineVariables v in vars)
                {
                    v.ResumeMonitoring();
                }
                WaitUntilMinMaxGood(POLLING_VARIABLEVALUES_TIMEOUT);
                

                // if monitoring for any variable has failed, then don't read them and see what the result is
                // this happens if a safe variable is written, but the prg which writes the min/max variables
                // is suspended.
                CheckMinMaxGood(vars);

                // now retrieve values
                foreach (MinMaxOnlineVariables v in vars)
                {
                    if (v.MinOnlineVar.Configured)
                    {
                        results.Add(v.MinOnlineVar, v.MinOnlineVar.Value);
                    }
                    if (v.MaxOnlineVar.Configured)
                    {
                        results.Add(v.MaxOnlineVar, v.MaxOnlineVar.Value);
                    }
                }
            }
            finally
            {
                foreach (MinMaxOnlineVariables v in vars)
                {
                    v.SuspendMonitoring();
                }
            }
        }

        /// <summary>
        /// Example with 6 entries and one bad limit: 6 becomes 3 and 3, the bad half becomes 1 and
        /// 2, and so on until the bad entry stands alone. It is then dropped without a value, and
        /// GetMinMaxValue later throws for it during the write if that limit is configured.
        /// </summary>
        private void SyncReadMinMaxVariables(List<MinMaxOnlineVariables> vars, Dictionary<MinMaxOnlineVariable, object> results)
        {
            try
            {
                SyncDoReadMinMaxVariables(vars, results);
            }
            catch (RecipesMonitoringProblemException)
            {
                if (vars.Count == 1)
                {
                    // no valid min/max value available, implies no limitation
                    return;
                }
                List<MinMaxOnlineVariables> half1;
                List<MinMaxOnlineVariables> half2;
                SplitListIntoHalfs(vars, out half1, out half2);
                SyncReadMinMaxVariables(half1, results);
                SyncReadMinMaxVariables(half2, results);
            }
        }

        // Please note that it is NOT allowed to prepare those variables for monitoring here (for the writing algorithm
        // it is: since they are removed from monitoring in the end of the write operation. This way we avoid unnecessary
        // online code changes.
        internal Dictionary<MinMaxOnlineVariable, object> SyncReadAllMinMaxVariables()
        {
            // Every limit value that was read is in the returned map, keyed by its
            // MinMaxOnlineVariable; unconfigured and unreadable limits are absent.
            Dictionary<MinMaxOnlineVariable, object> result = new Dictionary<MinMaxOnlineVariable, object>();

            List<MinMaxOnlineVariables> vars = GetAllMinMaxVariables();
            SyncReadMinMaxVariables(vars, result);

            return result;
        }

        // We need a type safe comparer for min/max values when writing recipes. Comparison is necessary to
        // check for min/max values, we need to check explicitely for max >= min if the setting in
        // recipe mgr storage settings is to not write them (or inject a "safety" compare value) No
        // common base class exists for the comparison, therefore we must resort to non-elegant
        // conversions and op codes in some cases.
        private class TypeSafeComparer
        {
            /// <summary>
            /// Picked once in the constructor and used by Min, Max and GE to choose the conversion.
            /// </summary>
            ComparisonType _comparisonType;
            /// <summary>
            /// Shared by all instances and fetched on the first construction.
            /// </summary>
            static ITypeInfo s_TypeInfo;

            /// <summary>
            /// The order of checks sets the category: Boolean, Real and String first, then signed
            /// integers before other integers, so signed types compare as Int64 and all remaining
            /// integers as UInt64, then the time types. Any other type throws "Unexpected type".
            /// </summary>
            public TypeSafeComparer(TypeClass tc)
            {
                if (s_TypeInfo == null)
                {
                    s_TypeInfo = APEnvironment.LanguageModelMgr.TypeInfo;
                    Debug.Assert(s_TypeInfo != null);
                }
                // ANY is not supported in this scenario since it does not have a well-defined comparison support.
                if (s_TypeInfo.IsBoolean(tc))
                {
                    _comparisonType = ComparisonType.Boolean;
                }
                else if (s_TypeInfo.IsReal(tc))
                {
                    _comparisonType = ComparisonType.Real;
                }
                else if (s_TypeInfo.IsString(tc))
                {
                    _comparisonType = ComparisonType.String;
                }
                else if (s_TypeInfo.IsSigned(tc))
                {
                    _comparisonType = ComparisonType.SignedInteger;
                }
                else if (s_TypeInfo.IsInteger(tc))
                {
                    _comparisonType = ComparisonType.UnsignedInteger;
                }
                else if (IsTime(tc))
                {
                    _comparisonType = ComparisonType.Time;
                }
                else
                {
                    throw new RecipesOnlineException("Unexpected type");
                }
            }
            /// <summary>
            /// Lists every type class compared as a time value: the four short and the four long
            /// time and date types.
            /// </summary>
            public static bool IsTime(TypeClass tc)
            {
                switch (tc)
                {
                    case TypeClass.Time:
                    case TypeClass.Date:
                    case TypeClass.DateAndTime:
                    case TypeClass.TimeOfDay:
                    case TypeClass.LTime:
                    case TypeClass.LDate:
                    case TypeClass.LDateAndTime:
                    case TypeClass.LTimeOfDay:
                        {
                            return true;
                        }
                }
                return false;
            }

            private enum ComparisonType
            {
                Boolean = 0,
                String = 1,
                SignedInteger = 2,
                UnsignedInteger = 3,
                Real = 4,
                Time=5
            }

            /// <summary>
            /// bObj1Failed starts true and is cleared right after obj1 converts, so it stays true
            /// only if converting obj1 throws. Booleans yield true only when both are true; strings
            /// use culture-sensitive string.Compare; two DateTime values compare directly, and any
            /// other time values are compared as Int64.
            /// </summary>
            public object Min(object obj1, object obj2, out bool bObj1Failed)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);
                bObj1Failed = true;
                switch (_comparisonType)
                {
                    case ComparisonType.Boolean:
                        {
                            bool a = (bool)obj1;
                            bObj1Failed = false;
                            bool b = (bool)obj2;
                            // only set to true if both are true
                            if (a && b)
                            {
                                return true;
                            }
                            return false;
                        }
                    case ComparisonType.SignedInteger:
                        {
                            Int64 a = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            Int64 b = Convert.ToInt64(obj2);
                            return Math.Min(a, b);
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            UInt64 a = Convert.ToUInt64(obj1);
                            bObj1Failed = false;
                            UInt64 b = Convert.ToUInt64(obj2);
                            return Math.Min(a, b);
                        }
                    case ComparisonType.Real:
                        {
                            double a = Convert.ToDouble(obj1);
                            bObj1Failed = false;
                            double b = Convert.ToDouble(obj2);
                            return Math.Min(a, b);
                        }
                    // On equal strings the second argument is returned.
                    case ComparisonType.String:
                        {
                            string a = obj1.ToString();
                            bObj1Failed = false; //cannot fail for string
                            string b = obj2.ToString();
                            if (string.Compare(a, b) < 0)
                            {
                                return a;
                            }
                            return b;
                        }
                    case ComparisonType.Time:
                        {
                            // both datetime
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                if ((DateTime)obj1 < (DateTime)obj2)
                                {
                                    return obj1;
                                }
                                return obj2;
                            }
                            // else its timespan or allowed and handled by the default
                            Int64 a = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            Int64 b = Convert.ToInt64(obj2);
                            return Math.Min(a, b);
                        }
                }
                throw new RecipesOnlineException("Unexpected type");
            }
            /// <summary>
            /// Mirrors Min with the same failure flag. Booleans yield true when either is true;
            /// strings return the later one by string.Compare, and the first argument on equality.
            /// </summary>
            public object Max(object obj1, object obj2, out bool bObj1Failed)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);
                bObj1Failed = true;
                switch (_comparisonType)
                {
                    case ComparisonType.Boolean:
                        {
                            bool a = (bool)obj1;
                            bObj1Failed = false;
                            bool b = (bool)obj2;
                            // only set to true if at least one is true
                            if (a || b)
                            {
                                return true;
                            }
                            return false;
                        }
                    case ComparisonType.SignedInteger:
                        {
                            Int64 a = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            Int64 b = Convert.ToInt64(obj2);
                            return Math.Max(a, b);
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            UInt64 a = Convert.ToUInt64(obj1);
                            bObj1Failed = false;
                            UInt64 b = Convert.ToUInt64(obj2);
                            return Math.Max(a, b);
                        }
                    case ComparisonType.Real:
                        {
                            double a = Convert.ToDouble(obj1);
                            bObj1Failed = false;
                            double b = Convert.ToDouble(obj2);
                            return Math.Max(a, b);
                        }
                    case ComparisonType.String:
                        {
                            string a = obj1.ToString();
                            bObj1Failed = false; //cannot fail for string
                            string b = obj2.ToString();
                            if (string.Compare(a, b) < 0)
                            {
                                return b;
                            }
                            return a;
                        }
                    case ComparisonType.Time:
                        {
                            // both datetime
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                if ((DateTime)obj1 > (DateTime)obj2)
                                {
                                    return obj1;
                                }
                                return obj2;
                            }
                            // else its timespan or allowed and handled by the default
                            Int64 a = Convert.ToInt64(obj1);
                            bObj1Failed = false;
                            Int64 b = Convert.ToInt64(obj2);
                            return Math.Max(a, b);
                        }
                }
                throw new RecipesOnlineException("Unexpected type");
            }
            /// <summary>
            /// Booleans count as greater-or-equal unless the first is false and the second true.
            /// Strings use culture-sensitive string.Compare.
            /// </summary>
            public bool GE(object obj1, object obj2)
            {
                Debug.Assert(obj1 != null);
                Debug.Assert(obj2 != null);
                switch (_comparisonType)
                {
                    case ComparisonType.Boolean:
                        {
                            bool a = (bool)obj1;
                            bool b = (bool)obj2;
                            // only false if the first is false and the second is true
                            if (a || !b)
                            {
                                return true;
                            }
                            return false;
                        }
                    // Numbers are compared after converting both arguments to the category's type,
                    // so a Real comparison takes place in double.
                    case ComparisonType.SignedInteger:
                        {
                            Int64 a = Convert.ToInt64(obj1);
                            Int64 b = Convert.ToInt64(obj2);
                            return a >= b;
                        }
                    case ComparisonType.UnsignedInteger:
                        {
                            UInt64 a = Convert.ToUInt64(obj1);
                            UInt64 b = Convert.ToUInt64(obj2);
                            return a >= b;
                        }
                    case ComparisonType.Real:
                        {
                            double a = Convert.ToDouble(obj1);
                            double b = Convert.ToDouble(obj2);
                            return a >= b;
                        }
                    case ComparisonType.String:
                        {
                            string a = obj1.ToString();
                            string b = obj2.ToString();
                            if (string.Compare(a, b) < 0)
                            {
                                return false;
                            }
                            return true;
                        }
                    // Two DateTime values compare directly; otherwise both are converted with
                    // Convert.ToInt64 and compared as numbers.
                    case ComparisonType.Time:
                        {
                            // both datetime
                            if ((obj1 is DateTime) && (obj2 is DateTime))
                            {
                                return (DateTime)obj1 >= (DateTime)obj2;
                            }
                            // else its timespan or allowed and handled by the default
                            Int64 a = Convert.ToInt64(obj1);
                            Int64 b = Convert.ToInt64(obj2);
                            return a >= b;
                        }
                }
                throw new RecipesOnlineException("Unexpected type");
            }
        }
    }
}
