using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Wraps the logic to create either a constant value or an online watch for the Min or Max value of a recipe variable.
    /// Method <see cref="CheckForFatalError"/> is used to check e.g. during the configuration of the recipe, 
    /// whether the expression of these boundaries is invalid.
    /// </summary>
    /// <remarks>
    /// A invalid expression is one which would create something else than a constand value or an onlinex watch, 
    /// e.g. a literal with an invalid date or a variable of a unknown data type (in a library which is not available).
    /// Online error when reading the value (because of an adapter error or because of a wrong online configuration etc)
    /// are also checked and the <see cref="State"/> property reflects these.
    /// </remarks>
    internal class MinMaxOnlineVariable : IDisposable
    {
        /// <summary>
        /// Null for an empty expression, a constant, or when creating the watch failed; only then
        /// do State and Value read from it.
        /// </summary>
        IOnlineVarRef _onlineVarRef;
        
        /// <summary>
        /// The Expression is empty
        /// </summary>
        bool _bEmpty;

        /// <summary>
        /// If this member is != null, it is a constant and should be used instead of the possibly invalid watch expression
        /// </summary>
        object _constantValue;

        /// <summary>
        /// Set only when resolving the expression threw; CheckForFatalError and State treat any
        /// non-null message as failure.
        /// </summary>
        string _stErrorMsg;
        string _stExpression;


        /// <summary>
        /// Left at its default when the expression is empty or resolving threw before the type was
        /// read.
        /// </summary>
        TypeClass _tc;

        public MinMaxOnlineVariable(string stOptExpression, Guid gdApplication)
        {
            // A null or empty expression means no limit is configured; no watch is created and
            // Value will throw.
            if (string.IsNullOrEmpty(stOptExpression))
            {
                _bEmpty = true;
                return;
            }
            _stExpression = stOptExpression;
            TryToCreateWatch(stOptExpression, gdApplication);
        }
        #region Private Members

        private void TryToCreateWatch(string stOptExpression, Guid gdApplication)
        {
            // The constructor filters empty expressions before calling here, so reaching this with
            // one is a caller error.
            Debug.Assert(!string.IsNullOrEmpty(stOptExpression));
            try
            {
                IVarRef var = APEnvironment.LanguageModelMgr.GetVarReference(gdApplication, stOptExpression);
                Debug.Assert(var != null);

                // An inaccessible watch or one without a type yields Unknown, which callers can
                // use to detect an unusable limit.
                if (!var.GetFlag(VarRefFlag.WatchInaccessible) && var.WatchExpression.Type != null)
                    _tc = var.WatchExpression.Type.Class;
                else
                    _tc = TypeClass.Unknown;

                // A constant limit needs no online watch, so the method returns before CreateWatch
                // and nothing is registered on the device.
                if (var.ConstantValue != null)
                {
                    // date and time literals are converted again, which validates them
                    if (_tc == TypeClass.TimeOfDay || _tc == TypeClass.Date || _tc == TypeClass.DateAndTime ||
                        _tc == TypeClass.LTimeOfDay || _tc == TypeClass.LDate || _tc == TypeClass.LDateAndTime)
                    {
                        IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                        Debug.Assert(converter != null);
                        // The reconverted value replaces the language model's constant, so an
                        // invalid date or time literal throws here and is recorded in _stErrorMsg.
                        converter.GetLiteralValue(stOptExpression, out object val, out TypeClass tc);
                        _constantValue = val;
                    }
                    else
                    {
                        _constantValue = var.ConstantValue;
                    }
                    return;
                }
                _onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(var);
                // The watch starts suspended; monitoring runs only between ResumeMonitoring and
                // SuspendMonitoring calls.
                _onlineVarRef.SuspendMonitoring();
            }
            catch (Exception e)
            {
                // Every exception is captured rather than rethrown, so construction never fails;
                // the error surfaces through CheckForFatalError and State.
                _stErrorMsg = e.Message;
            }
        }
        #endregion

        /// <summary>
        /// Is only true if an expression has been passed in the ctor 
        /// (= no empty Min Max variable is configured for the variable)
        /// </summary>
        public bool Configured { get { return !_bEmpty; } }

        /// <summary>
        /// Checks the state of this watch during the preparation of a recipe (no need to do this in read/write recipe operation!).
        /// </summary>
        /// <param name="stPattern">a pattern for a formatted error message used if an error is detected</param>
        /// <returns>
        /// null if everything is fine and the formatted error message otherwise.
        /// It is null if <see cref="Configured"/> is false.
        /// </returns>
        public string CheckForFatalError(string stPattern)
        {
            // stPattern is formatted with the expression as {0} and the error message as {1}.
            Debug.Assert(stPattern != null, "stPattern != null");
            if (!Configured)
                return null;

            if (_stErrorMsg != null)
                return string.Format(stPattern, _stExpression, _stErrorMsg);
            return null;
        }
        public string Expression { get { return _stExpression; } }


        /// <summary>
        /// Type class of the expression. It is <see cref="TypeClass.Unknown"/> if the Expression could not be evaluated correctly
        /// </summary>
        public TypeClass TypeClass { get { return _tc; } }

        public string ErrorMessage { get { return _stErrorMsg; } }

        /// <summary>
        /// Order matters: empty first, then constant, then resolve error, and only then the live
        /// watch state, which exists only in that last case.
        /// </summary>
        public VarRefState State
        {
            get
            {
                if (_bEmpty)
                    return VarRefState.VarNoWatch;
                if (_constantValue != null)
                    return VarRefState.VarValid;
                if (_stErrorMsg != null)
                    return VarRefState.VarNotMonitored;
                Debug.Assert(_onlineVarRef != null, "_onlineVarRef != null");
                return _onlineVarRef.State;
            }
        }
        /// <summary>
        /// Gets the value. 
        /// </summary>
        /// <exception cref="InvalidOperationException">Configured is false</exception>
        public object Value
        {
            get
            {
                // Unlike State, Value does not check _stErrorMsg; with a failed expression it
                // reaches the assert and a null _onlineVarRef.
                if (_bEmpty)
                    throw new InvalidOperationException("Calling MinMaxOnlineVariable.Value is only allowed if it is Configured");
                if (_constantValue != null)
                    return _constantValue;
                Debug.Assert(_onlineVarRef != null, "_onlineVarRef != null");
                return _onlineVarRef.Value;
            }
        }

        public void ResumeMonitoring()
        {
            if (_onlineVarRef != null)
                _onlineVarRef.ResumeMonitoring();
        }
        public void SuspendMonitoring()
        {
            if (_onlineVarRef != null)
                _onlineVarRef.SuspendMonitoring();
        }

        // make sure that the variable is removed from the device even if the
        // write/read/download operation terminates with an exception.
        public void Dispose()
        {
            try
            {
                if (_onlineVarRef != null)
                    _onlineVarRef.Release();
            }
            catch (ObjectDisposedException) { }
        }
    }
}
