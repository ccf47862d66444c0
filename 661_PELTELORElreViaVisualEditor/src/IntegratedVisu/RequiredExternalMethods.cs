/*
 * Implements the host-side services that generated visualization code calls at runtime: text list
 * lookup and language switching, printf-style formatting of online values, validated writes from
 * edit boxes, error texts, dialog interfaces, timestamp/date conversions and offline text
 * measuring. Strings cross the boundary as null-terminated char arrays, so most entry points first
 * cut input at the first null (ToString) and end output with a null (ToIecString/ToIecCharArray).
 * Writes run scan, then parse (RetrieveObject), then check (CheckBounds or CheckEnumValue), then
 * WriteValue. The internal constructors subscribe to option changes, which rebuild the shared IEC
 * converter and raise an invalidate-all flag that the caller polls and resets. Text list ID arrays
 * are cached in fields between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ObjectManager.Utilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
    /// <summary>
    /// Instances of this class play the role of the required external methods.
    /// </summary>
    [TypeGuid("{6E8A09AC-AD1D-4366-BAAB-704271BA8DE7}")]
    public sealed class RequiredExternalMethods : IRequiredExternalMethods9, IDisposable
    {
        /// <summary>
        /// Leaves every collaborator field null, so members that use the language manager,
        /// converter, online manager or message manager need one of the internal constructors.
        /// </summary>
        public RequiredExternalMethods()
        {
            // Intended for clients that instantiate by class factory.
        }

        /// <summary>
        /// Creates the language manager, binds it to the application when it supports that and a
        /// non-empty GUID is given, builds the IEC converter for the current display mode, and
        /// subscribes to option changes; Dispose must run to remove that subscription.
        /// </summary>
        internal RequiredExternalMethods(
          IVisuOnlineManager onlineManager,
          IVisuMessageManager messageManager,
          IGeneratedAssemblyObjectFactory objectFactory,
          Guid appGuid)
        {
            _onlineManager = onlineManager;
            _messageManager = messageManager;
            _objectFactory = objectFactory;
            _appGuid = appGuid;
            _languageManager = APEnvironment.CreateLanguageMgr();
            if (_languageManager is ILanguageManager3 && appGuid != Guid.Empty)
                ((ILanguageManager3)_languageManager).SetApplicationGuid(appGuid);
            AdaptGlobalDisplayMode();

            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
        }

        /// <summary>
        /// Same as the four-argument constructor, but also stores a Graphics that offline text
        /// measuring uses instead of a screen context; Dispose disposes it, so this instance takes
        /// ownership of it.
        /// </summary>
        internal RequiredExternalMethods(
            IVisuOnlineManager onlineManager,
            IVisuMessageManager messageManager,
            IGeneratedAssemblyObjectFactory objectFactory,
            Guid appGuid,
            Graphics graphicsToCache)
            : this(onlineManager, messageManager, objectFactory, appGuid)
        {
            _cachedGraphics = graphicsToCache;
        }

        /// <summary>
        /// Must be set before Visu_FctGetErrorTextConverted is called or an array/struct value is
        /// formatted, since both read VisualizationData from it.
        /// </summary>
        internal IGeneratedVisualizationInstance VisualizationInstance
        {
            set { _visualizationInstance = value; }
            get { return _visualizationInstance; }
        }

        #region IRequiredExternalMethods

        /// <summary>
        /// Holds one dialog interface per dialog, created on first request and kept for the life of
        /// this instance.
        /// </summary>
        private readonly Dictionary<IVisualisationDialogIEC, IDialogInterface> _dialogInterfaces
          = new Dictionary<IVisualisationDialogIEC, IDialogInterface>();
        /// <summary>
        /// Shared formatter used by every printf-style entry point in this class.
        /// </summary>
        private readonly PrintFCache _printf = new PrintFCache();

        /// <summary>
        /// Looks up a translated text by list name and index after cutting both inputs at their
        /// first null; the result gets a trailing null unless it already has one.
        /// </summary>
        public string DynamicTextGetTextW(char[] pstTextList, char[] pstTextIndex)
        {
            string textlist = ToString(pstTextList);
            string index = ToString(pstTextIndex);
            string text = _languageManager.GetText(textlist, index);
            return ToIecString(text);
        }

        /// <summary>
        /// Same as DynamicTextGetTextW but asks the language manager for the default (untranslated)
        /// text.
        /// </summary>
        public string DynamicTextGetDefaultTextW(char[] pstTextList, char[] pstTextIndex)
        {
            string textlist = ToString(pstTextList);
            string index = ToString(pstTextIndex);
            string text = _languageManager.GetDefaultText(textlist, index);
            return ToIecString(text);
        }

        /// <summary>
        /// Round-trips through a char array so an embedded null ends the language name ("de\0xx"
        /// becomes "de"); the result is true whatever the language manager does.
        /// </summary>
        public bool DynamicTextChangeLanguage(string stLanguage)
        {
            stLanguage = ToString(stLanguage.ToCharArray());
            _languageManager.SetLanguage(stLanguage);
            return true;
        }

        /// <summary>
        /// True only for a string value from a variable whose compiled type class is Enumeration; a
        /// numeric value or an untyped variable gives false.
        /// </summary>
        public bool IsEnumOnlineValue(IVisuOnlineVariable onlVar, object value)
        {
            if (!(value is string))
                return false;
            IVisuOnlineVariableVarRef2 onlVarVarRef = onlVar as IVisuOnlineVariableVarRef2;
            return (onlVarVarRef != null && onlVarVarRef.Type != null &&
              onlVarVarRef.Type.Class == TypeClass.Enumeration);
        }

        /// <summary>
        /// Reads the variable as double and rounds it to a 64-bit integer; a value outside the long
        /// range gives 0 instead of an exception.
        /// </summary>
        public object GetEnumNumericValue(IVisuOnlineVariable onlVar, IGlobalContext globalContext)
        {
            Debug.Assert(onlVar != null, "onlVar != null");

            try
            {
                return Convert.ToInt64(onlVar.GetValueAsDouble(globalContext));
            }
            catch (OverflowException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Formats one online value with a printf format and returns it null-terminated, choosing
        /// the argument by format kind and variable type.
        /// </summary>
        public char[] Visu_FctPrintfForVisuStringConverted(
          char[] pFormat, IVisuOnlineVariable pVariable, IGlobalContext globalContext)
        {
            string sResult = String.Empty;
            // The value is used only when the variable exists and has a valid value in this
            // context.
            if (pVariable != null && pVariable.IsGood(globalContext))
            {
                object onlValue = pVariable.GetValue(globalContext);
                bool isEnum = IsEnumOnlineValue(pVariable, onlValue);

                string format = new string(pFormat);
                // Case-insensitive, so "%S" is treated like "%s" and gets a text argument: the
                // enum literal text for enums, otherwise the same text
                // Visu_FctAnyToStringConverted produces.
                if (format.IndexOf("%s", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    if (onlValue is string && isEnum)
                        onlValue = _converterToIEC.GetLiteralText(onlValue, TypeClass.Enumeration);
                    else
                        onlValue = Visu_FctAnyToStringConverted(pVariable, globalContext);
                }
                else if (isEnum)
                    onlValue = GetEnumNumericValue(pVariable, globalContext);

                sResult = _printf.PrintF(format, onlValue);
            }
            else
            {
                // With no usable value, offline visualizations get the raw format back (no null
                // added); online, or when the context lacks this interface (null == false is
                // false), the result is an array holding only a null.
                IVisuGlobalContextAccess2 globalContext2 = globalContext as IVisuGlobalContextAccess2;
                if (globalContext2?.GetVisuGlobalsVisualizationOnline() == false)
                {
                    return pFormat;
                }
            }
            return ToIecCharArray(sResult);
        }

        /// <summary>
        /// Parses edit-box text for the variable's type, checks it, writes it, and returns the
        /// context's success value, or its failure value (or a bound-specific code from the check)
        /// when anything fails.
        /// </summary>
        public short Visu_FctWriteValueIfValidConverted(
          string pstToWrite, IVisuOnlineVariable pVariable,
          IVisu_InputChecks pChecks, IGlobalContext globalContext)
        {
            IVisuGlobalContextAccess globalContextAccess = globalContext as IVisuGlobalContextAccess;
            if (globalContextAccess == null)
                throw new IntegratedVisuInputActionException(
                  "Visu_FctWriteValueIfValidConverted: Passed IGlobalContext is no IGlobalContextAccess");

            // Initialize result
            short sResult = globalContextAccess.GetEditboxFailedValue();

            // Throws IntegratedVisuInputActionException when the variable lacks type access; this
            // runs before the IsGood check, so it applies even to variables without a valid value.
            IVisuOnlineVariableVarRef onlVarVarRef = GetAsIVisuOnlineVariableVarRef(pVariable);
            if (pVariable.IsGood(globalContext))
            {
                try
                {
                    // Without a compiled type nothing can be parsed, so the failure value is
                    // returned.
                    if (onlVarVarRef.Type == null)
                        return sResult;

                    TypeInfo typeInfo = new TypeInfo(onlVarVarRef.Type);
                    ITypeInfo typeInformation = APEnvironment.LanguageModelMgr.TypeInfo;

                    object valueToWrite = null;
                    // Range checking is the default; only the enum-identifier branch below
                    // switches to enum validation.
                    ValueCheckDelegate checkCallback = CheckBounds;

                    if (typeInfo.Boolean)
                    {
                        //1 and 0 are accepted as TRUE and FALSE
                        if (pstToWrite == "1" || pstToWrite == "0")
                        {
                            if (pstToWrite == "1")
                                pstToWrite = "TRUE";
                            else
                                pstToWrite = "FALSE";
                        }
                    }

                    // Strings skip scanning so the text is written exactly as typed.
                    if (typeInfo.String)
                        valueToWrite = pstToWrite; // no check for strings, as "123" may be valid
                    else
                    {
                        // Tokenizes the input with the IEC scanner so literals like T#5s or 16#FF
                        // are parsed the same way as in source code.
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(
                          pstToWrite, // no IDE/FormText options parameters needed
                          false, false, false, false);

                        IToken firstToken = null, additionalToken = null;
                        string signPart = string.Empty;
                        TokenType firstType = scanner.GetNext(out firstToken);
                        // A leading minus is split off only for signed types; for unsigned types
                        // it stays the first token and no value is produced from it.
                        if (typeInfo.Signed && firstType == TokenType.NEGATIVE)
                        {
                            signPart = scanner.GetTokenText(firstToken);
                            firstType = scanner.GetNext(out firstToken);
                        }

                        // An identifier typed for an enum variable (for example "Red") is written
                        // as text and validated against the enum by name.
                        if (typeInfo.Enum && TokenType.IDENTIFIER == firstType)
                        {
                            valueToWrite = pstToWrite;
                            checkCallback = CheckEnumValue;
                        }
                        else
                        {

                            // Exactly one literal must be present: "5" is accepted, but "5 6"
                            // produces a second token that is not EOF, leaves valueToWrite null,
                            // and returns the failure value.
                            TokenType secondType = scanner.GetNext(out additionalToken);
                            if (TokenType.EOF == secondType)
                            {
                                valueToWrite = RetrieveObject(scanner, firstToken, typeInfo);
                                // Re-attaches the sign as text, e.g. "-5" scans as NEGATIVE then
                                // INTEGER 5, so valueToWrite becomes the string "-5".
                                if (!string.IsNullOrEmpty(signPart))
                                    valueToWrite = signPart + valueToWrite.ToString();
                            }
                        }
                    }

                    // Null here means the token did not fit the type or failed to parse, so
                    // nothing is written.
                    if (valueToWrite != null)
                    {
                        Debug.Assert(checkCallback != null, "checkCallback != null");
                        // check if value is valid
                        if (checkCallback(valueToWrite, pChecks, onlVarVarRef.Type, typeInformation, globalContext, out sResult))
                        {
                            pVariable.WriteValue(valueToWrite, globalContext);
                            // success value
                            sResult = globalContextAccess.GetEditboxSuccessValue();
                        }
                    }
                }
                catch (IntegratedVisuInputActionException)
                {
                    // Re-throw the deliberate exception
                    throw;
                }
                catch (Exception)
                {
                }
            }

            return sResult;
        }

        /// <summary>
        /// Accepts a value only if it is text the monitoring utilities accept for the expected type
        /// in this application; format or overflow errors mean rejection, and sResult stays 0
        /// either way.
        /// </summary>
        private bool CheckEnumValue(object valueToWrite, IVisu_InputChecks pChecks, ICompiledType expectedType,
          ITypeInfo typeInfo, IGlobalContext globalContext, out short sResult)
        {
            IMonitoringUtilities monUtils = APEnvironment.CreateMonitoringUtilities();
            Debug.Assert(monUtils != null, "monUtils != null");
            sResult = 0;
            string strToWrite = valueToWrite as string;
            if (strToWrite == null)
                return false;
            try
            {
                monUtils.CheckValidValue(expectedType, strToWrite, _appGuid);
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns an online value into display text: "???" when the variable is not good, the raw
        /// string for string values, otherwise an IEC literal chosen by the dereferenced type
        /// class.
        /// </summary>
        public string Visu_FctAnyToStringConverted(IVisuOnlineVariable pVariable, IGlobalContext globalContext)
        {
            string retStr = "???";
            if (pVariable.IsGood(globalContext))
            {
                try
                {
                    object varValue = pVariable.GetValue(globalContext);
                    if (varValue is string)
                        retStr = (string)varValue;
                    else
                    {
                        IVisuOnlineVariableVarRef onlVarVarRef = GetAsIVisuOnlineVariableVarRef(pVariable);
                        // An untyped variable yields the invalid-printf error text, followed by ":
                        // " and the instance path when there is one.
                        if (onlVarVarRef.Type == null)
                        {
                            return (onlVarVarRef.InstancePath != null) ?
                              Strings.InvalidPrintfExpression_Error + string.Format(": {0}", onlVarVarRef.InstancePath)
                            : Strings.InvalidPrintfExpression_Error;
                        }
                        TypeClass tclassActual = onlVarVarRef.Type.DeRefType.Class;
                        // Arrays and structs cannot be shown as one literal: the result is empty,
                        // an error is logged, and the owning element is flagged so the output can
                        // be drawn as an error.
                        if (tclassActual == TypeClass.Array || tclassActual == TypeClass.Struct)
                        {
                            retStr = String.Empty;

                            string sErrorMsg = String.Format(Strings.InvalidVariableType_Error, onlVarVarRef.InstancePath);
                            _messageManager.AddError(sErrorMsg, 0);

                            // set error code so that result (invalid output) can be rendered red
                            if (onlVarVarRef.OwningElement is IVisualElementIECGenericAccess)
                            {
                                IVisualElementIECGenericAccess genericAccess = (IVisualElementIECGenericAccess)onlVarVarRef.OwningElement;
                                // Maps the message text to an error code through the visualization
                                // data, which needs VisualizationInstance to be set.
                                long errorCode = VisualizationInstance.VisualizationData.GetErrorCode(sErrorMsg);
                                genericAccess.SetErrorState(errorCode);
                            }
                        }
                        else if (tclassActual == TypeClass.Time || tclassActual == TypeClass.Date
                          || tclassActual == TypeClass.DateAndTime)
                        {
                            // Time, Date and DateAndTime values are passed to the converter with
                            // the TimeOfDay class.
                            retStr = _converterToIEC.GetLiteralText(varValue, TypeClass.TimeOfDay);
                        }
                        else if (tclassActual == TypeClass.LDate || tclassActual == TypeClass.LDateAndTime || tclassActual == TypeClass.LTimeOfDay)
                        {
                            // LDate, LDateAndTime and LTimeOfDay values are passed to the
                            // converter with the LTime class.
                            retStr = _converterToIEC.GetLiteralText(varValue, TypeClass.LTime);
                        }
                        else
                            retStr = _converterToIEC.GetLiteralText(varValue, tclassActual);
                    }
                }
                catch (Exception ex)
                {
                    // A conversion error becomes visible output such as "?? message ??" instead of
                    // propagating.
                    retStr = "?? " + ex.Message + " ??";
                }
            }
            return retStr;
        }

        /// <summary>
        /// Formats a REAL with the given printf format; the format is taken as a whole array, so
        /// any null inside it becomes part of the format string.
        /// </summary>
        public char[] Visu_FctBufferPrintfRealConverted(char[] pstFormat, float rVar)
        {
            string strIn = new string(pstFormat);
            string strOut = _printf.PrintF(strIn, rVar);
            return ToIecCharArray(strOut);
        }

        /// <summary>
        /// Resolves an error code (as produced through GetErrorCode) back to its message and
        /// returns it null-terminated.
        /// </summary>
        public char[] Visu_FctGetErrorTextConverted(long dwErrorCode)
        {
            Debug.Assert(_visualizationInstance != null);
            Debug.Assert(_visualizationInstance.VisualizationData != null);
            return ToIecCharArray(_visualizationInstance.VisualizationData.GetErrorMessage(dwErrorCode));
        }

        /// <summary>
        /// Returns the same interface object each time for a given dialog, so state stored in it
        /// survives between calls.
        /// </summary>
        public IDialogInterface Visu_FctGetDialogInterfaceConverted(IVisualisationDialogIEC dialog)
        {
            IDialogInterface diaInterface = null;
            if (_dialogInterfaces.ContainsKey(dialog))
                diaInterface = _dialogInterfaces[dialog];
            else
            {
                diaInterface = new DialogInterface();
                _dialogInterfaces.Add(dialog, diaInterface);
            }
            return diaInterface;
        }

        #endregion IRequiredExternalMethods

        #region IDisposable

        /// <summary>
        /// Disposes the Graphics passed to the constructor before removing the option subscription;
        /// the finalizer only removes the subscription.
        /// </summary>
        public void Dispose()
        {
            if (_cachedGraphics != null)
                _cachedGraphics.Dispose();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Set when online display options change; it stays true until ResetInvalidateAll is
        /// called.
        /// </summary>
        public bool HaveToInvalidateAll
        {
            get { return _bInvalidateAll; }
        }

        public void ResetInvalidateAll()
        {
            _bInvalidateAll = false;
        }

        /// <summary>
        /// The flag makes the unsubscribe happen only once, whether reached from Dispose or from
        /// the finalizer.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            if (!_bDisposed)
            {
                APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;
                _bDisposed = true;
            }
        }

        ~RequiredExternalMethods()
        {
            Dispose(false);
        }

        #endregion IDisposable

        #region Implementation

        /// <summary>
        /// Only changes under the online options key matter: the converter is rebuilt for the new
        /// display mode and a full redraw is requested.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != null && e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY)
            {
                AdaptGlobalDisplayMode();
                _bInvalidateAll = true;
            }
        }

        /// <summary>
        /// Recreates the shared converter with the current display mode; every literal formatting
        /// in this class uses it.
        /// </summary>
        private void AdaptGlobalDisplayMode()
        {
            _converterToIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, OnlineOptionsHelper.DisplayMode);
        }

        /// <summary>
        /// Narrows to the interface that exposes type and instance path, throwing the rethrown
        /// exception type when the variable does not support it.
        /// </summary>
        private IVisuOnlineVariableVarRef GetAsIVisuOnlineVariableVarRef(IVisuOnlineVariable pVariable)
        {
            IVisuOnlineVariableVarRef onlVarVarRef = pVariable as IVisuOnlineVariableVarRef;
            if (onlVarVarRef == null)
                throw new IntegratedVisuInputActionException(
                  "GetAsIVisuOnlineVariableVarRef: Passed IVisuOnlineVariable is no IVisuOnlineVariableVarRef");
            return onlVarVarRef;
        }

        /// <summary>
        /// Turns one scanned literal token into a value for the target type; a token whose kind
        /// does not match the type class, or whose parse fails, gives null.
        /// </summary>
        private object RetrieveObject(IScanner scanner, IToken token, TypeInfo typeInfo)
        {
            Debug.Assert(typeInfo != null, "typeInfo != null");

            object onlValue = null;
            DateTime dtValue = DateTime.MinValue;
            Operator signOp = Operator.None;
            bool bHasFailed = false;

            // The long date and time tokens need this newer scanner interface; without it those
            // cases give null.
            IScanner7 scanner7 = scanner as IScanner7;

            switch (token.Type)
            {
                case TokenType.BOOL:
                    if (typeInfo.Boolean)
                        onlValue = scanner.GetBoolean(token);
                    break;

                case TokenType.DATE:
                    if (typeInfo.Class == TypeClass.Date)
                    {
                        scanner.GetDate(token, ref dtValue, out bHasFailed);
                        onlValue = dtValue;
                    }
                    break;

                case TokenType.DATE_AND_TIME:
                    if (typeInfo.Class == TypeClass.DateAndTime)
                    {
                        scanner.GetDateAndTime(token, ref dtValue, out bHasFailed);
                        onlValue = dtValue;
                    }
                    break;

                case TokenType.DURATION:
                    if (typeInfo.Class == TypeClass.Time)
                    {
                        uint treal = 0;
                        scanner.GetDuration(token, out treal, out bHasFailed);
                        onlValue = treal;
                    }
                    break;

                case TokenType.LDURATION:
                    if (typeInfo.Class == TypeClass.LTime)
                    {
                        ulong treal = 0;
                        scanner.GetLDuration(token, out treal, out bHasFailed);
                        onlValue = treal;
                    }
                    break;

                // Integers are parsed whatever the type, but the value is kept only for integer
                // targets (as ulong) or real targets (as double); the sign was split off earlier,
                // so it is unsigned here.
                case TokenType.INTEGER:
                    ulong intValue = 0;
                    bool bIntOverflow;
                    scanner.GetInteger(token, out intValue, out bIntOverflow, out signOp, out bHasFailed);
                    // 1.0 is a REAL (it matters), so 1 is stored as ulong instead of ulong/bool
                    // However, in case of a REAL Expression, an integer may be converted to REAL
                    if (typeInfo.Integer)
                        onlValue = intValue;
                    else if (typeInfo.Real)
                        onlValue = (Double)intValue;
                    break;

                case TokenType.REAL:
                    if (typeInfo.Real)
                    {
                        double dbl = 0.0;
                        double ldbl = 0.0; ;
                        scanner.GetReal(token, out dbl, out signOp, out bHasFailed);
                        // 1.0 is a REAL (it matters), so 1.0 is stored as double/ldouble instead of ulong/bool
                        onlValue = dbl;
                    }
                    break;

                case TokenType.TIME_OF_DAY:
                    if (typeInfo.Class == TypeClass.TimeOfDay)
                    {
                        scanner.GetTimeOfDay(token, ref dtValue, out bHasFailed);
                        onlValue = dtValue;
                    }
                    break;

                // L-date and L-time values are kept as Int64 counts rather than DateTime.
                case TokenType.CCLDate:
                    if (typeInfo.Class == TypeClass.LDate && scanner7 != null)
                    {
                        Int64 dwdt = 0L;
                        scanner7.GetLDate(token, ref dwdt, out bHasFailed);
                        onlValue = dwdt;
                    }
                    break;
                case TokenType.CCLDateAndTime:
                    if (typeInfo.Class == TypeClass.LDateAndTime && scanner7 != null)
                    {
                        Int64 dwdt = 0L;
                        scanner7.GetLDateAndTime(token, ref dwdt, out bHasFailed);
                        onlValue = dwdt;
                    }
                    break;
                case TokenType.CCLTimeOfDay:
                    if (typeInfo.Class == TypeClass.LTimeOfDay && scanner7 != null)
                    {
                        Int64 dwdt = 0L;
                        scanner7.GetLTimeOfDay(token, ref dwdt, out bHasFailed);
                        onlValue = dwdt;
                    }
                    break;
            }

            // A failed parse discards any partial value, so the caller treats the input as
            // invalid.
            if (bHasFailed)
                return null;
            return onlValue;
        }

        /// <summary>
        /// Reads a bound from the variable whose path is in the array; a null array means no bound
        /// and gives the default.
        /// </summary>
        private double GetBorderValue(char[] borderVariable,
          double dDefault, IGlobalContext globalContext)
        {
            double dRetValue = dDefault;
            if (borderVariable != null)
            {
                string stVariablePath = new string(borderVariable);
                // Strips every null, not just trailing ones, before using the text as a variable
                // path.
                stVariablePath = stVariablePath.Replace(NULL_CHAR, String.Empty);
                // The variable is registered, resumed, read once and released, so each bound costs
                // one full registration per check.
                IVisuOnlineVariable pMinOnlineVariable =
                  _onlineManager.RegisterVariable(null, stVariablePath, globalContext);
                pMinOnlineVariable.Resume(globalContext);
                dRetValue = pMinOnlineVariable.GetValueAsDouble(globalContext);
                pMinOnlineVariable.Release(globalContext);
            }
            return dRetValue;
        }

        /// <summary>
        /// Checks the value against the min/max variables; sResult starts as the failure value and
        /// becomes a bound-specific code for numbers out of range.
        /// </summary>
        private bool CheckBounds(object valueToWrite, IVisu_InputChecks pChecks, ICompiledType expectedType,
          ITypeInfo typeInfo, IGlobalContext globalContext, out short sResult)
        {
            bool bRetVal = true;
            IVisuGlobalContextAccess globalContextAccess = globalContext as IVisuGlobalContextAccess;
            sResult = globalContextAccess.GetEditboxFailedValue();
            TypeClass tclassActual = expectedType.DeRefType.Class;
            // Missing bounds default to the extreme doubles, so an unbounded side never rejects.
            double min = GetBorderValue(pChecks.Get_pmin(), double.MinValue, globalContext);
            double max = GetBorderValue(pChecks.Get_pmax(), double.MaxValue, globalContext);

            if (typeInfo.IsNumber(tclassActual))
            {
                double dVal = Convert.ToDouble(valueToWrite);
                // For min 0, max 100 and input 150, sResult becomes 53 and the check fails; for -1
                // it becomes 52.
                if (dVal < min) sResult = RESULT_PMIN;
                if (dVal > max) sResult = RESULT_PMAX;
                bRetVal = min <= dVal && dVal <= max;
            }
            else if (typeInfo.IsString(tclassActual))
            {
                // For strings the bounds limit the text length: with max 10 an 11-character string
                // fails.
                Int32 iLengthOfstring = valueToWrite.ToString().Length;
                bRetVal = min <= iLengthOfstring && iLengthOfstring <= max;
            }
            else if (TypeClass.Date == tclassActual || TypeClass.DateAndTime == tclassActual)
            {
                DateTime dt = (DateTime)valueToWrite;
                // Dates are compared as seconds since 1970-01-01: 1970-01-02 gives (864000000000
                // ticks) / 10000000 = 86400.
                Int64 sinceUtcOffsetInSec = (dt.Ticks - TICKS_1_1_1970) / _100NANO_INTERVALS_PER_SECOND;
                bRetVal = min <= sinceUtcOffsetInSec && sinceUtcOffsetInSec <= max;
            }
            else if (TypeClass.Time == tclassActual)
            {
                // TIME values are compared as the unsigned count produced by GetDuration.
                UInt32 duration = Convert.ToUInt32(valueToWrite);
                bRetVal = min <= duration && duration <= max;
            }
            else if (TypeClass.TimeOfDay == tclassActual)
            {
                DateTime dt = (DateTime)valueToWrite;
                // The ticks are divided by 10000 and the result compared with the bounds; 10000
                // ticks is one millisecond.
                Int64 sinceMidnightInMicroSec = dt.Ticks / _100NANO_INTERVALS_PER_MICROSECOND;
                bRetVal = min <= sinceMidnightInMicroSec && sinceMidnightInMicroSec <= max;
            }
            else if (TypeClass.LTime == tclassActual)
            {
                UInt64 duration = Convert.ToUInt64(valueToWrite);
                bRetVal = min <= duration && duration <= max;
            }

            return bRetVal;
        }

        /// <summary>
        /// Shared signature for CheckBounds and CheckEnumValue so the write path can pick either.
        /// </summary>
        private delegate bool ValueCheckDelegate(object valueToWrite, IVisu_InputChecks pChecks, ICompiledType expectedType,
          ITypeInfo typeInfo, IGlobalContext globalContext, out short sResult);

        /// <summary>
        /// Reduces a compiled type to the class that drives parsing: an enumeration stays
        /// Enumeration, anything else (such as an alias or reference) is judged by its dereferenced
        /// class.
        /// </summary>
        private class TypeInfo
        {
            private TypeClass _relevantClass;
            private bool _signed;
            internal TypeInfo(ICompiledType type)
            {
                Debug.Assert(type != null, "type != null");
                // Signedness is always taken from the dereferenced class, even for enumerations.
                _signed = TI.IsSigned(type.DeRefType.Class);
                if (type.Class == TypeClass.Enumeration)
                    _relevantClass = TypeClass.Enumeration;
                else
                    _relevantClass = type.DeRefType.Class;
            }

            internal TypeClass Class { get { return _relevantClass; } }
            internal bool Boolean { get { return TI.IsBoolean(_relevantClass); } }
            internal bool Integer { get { return TI.IsInteger(_relevantClass); } }
            internal bool Real { get { return TI.IsReal(_relevantClass); } }
            internal bool Enum { get { return _relevantClass == TypeClass.Enumeration; } }
            internal bool Signed { get { return _signed; } }
            internal bool String { get { return TI.IsString(_relevantClass); } }

            private ITypeInfo TI { get { return APEnvironment.LanguageModelMgr.TypeInfo; } }
        }

        /// <summary>
        /// Cuts a C-style char array at its first null: ['a','b','\0','x'] gives "ab", and an array
        /// with no null gives the whole array.
        /// </summary>
        private string ToString(char[] iecCharArray)
        {
            // index of first null terminator; default value, if none is found
            int idx = 0;
            int n = iecCharArray.Length;
            for (idx = 0; idx < n; idx++)
            {
                if (iecCharArray[idx] == (char)0)
                {
                    break;
                }
            }
            return new string(iecCharArray, 0, idx);
        }

        /// <summary>
        /// Adds a terminating null only if missing, so "abc" becomes "abc\0" and "abc\0" is
        /// unchanged.
        /// </summary>
        private string ToIecString(string stString)
        {
            if (!stString.EndsWith(NULL_CHAR, StringComparison.Ordinal))
                stString += NULL_CHAR;
            return stString;
        }

        private char[] ToIecCharArray(string stString)
        {
            stString = ToIecString(stString);
            return stString.ToCharArray();
        }

        #endregion implementation

        #region IRequiredExternalMethods2
        /// <summary>
        /// Returns the current language, or an empty string when the manager cannot report it.
        /// </summary>
        public string DynamicTextGetCurrentLanguage()
        {
            ILanguageManager2 lm = _languageManager as ILanguageManager2;
            string result = lm?.GetLanguage();
            if (result == null)
                result = string.Empty;
            return result;
        }
        #endregion

        #region IRequiredExternalMethods3
        /// <summary>
        /// Formats into a caller-supplied buffer, truncating as needed; returns false when the full
        /// result (with its null) did not fit.
        /// </summary>
        public bool Printf(char[] pResult, char[] pFormat, object pValue, long lTypeClass)
        {
            string format = ToString(pFormat);
            // String arguments arrive as char arrays and are cut at the first null before
            // formatting.
            if ((pValue is char[]) && (lTypeClass == TYPECLASS_STRING))
                pValue = ToString(pValue as char[]);

            char[] printResult = ToIecCharArray(_printf.PrintF(format, pValue));
            Array.Copy(printResult, pResult, Math.Min(pResult.Length, printResult.Length));
            // Forces termination even after truncation: a 4-char buffer for "hello\0" ends as
            // "hel\0" and the method returns false.
            pResult[pResult.Length - 1] = '\0';
            return pResult.Length >= printResult.Length;
        }
        #endregion

        #region IRequiredExternalMethods5

        /// <summary>
        /// Treats the value as DateTime ticks, converts it from UTC to local time and fills the
        /// date fields; out-of-range values leave pDate untouched, and the return value is 0 in
        /// both cases.
        /// </summary>
        public long SysTimeRtcConvertHighResToDate(LongWrapper pTimestamp, ISysTimeDate pDate)
        {
            long liTimeStampUINT64 = pTimestamp.value;

            if (DateTime.MinValue.Ticks <= liTimeStampUINT64 && liTimeStampUINT64 <= DateTime.MaxValue.Ticks)
            {
                DateTime timestampDateTime = new DateTime(liTimeStampUINT64, DateTimeKind.Utc);
                timestampDateTime = TimeZoneInfo.ConvertTimeFromUtc(timestampDateTime, TimeZoneInfo.Local);

                pDate.Set_wyear((Int32)(timestampDateTime.Year + 1600));
                pDate.Set_wmonth((Int32)timestampDateTime.Month);
                pDate.Set_wday((Int32)timestampDateTime.Day);
                pDate.Set_whour((Int32)timestampDateTime.Hour);
                pDate.Set_wminute((Int32)timestampDateTime.Minute);
                pDate.Set_wsecond((Int32)timestampDateTime.Second);
                pDate.Set_wmilliseconds((Int32)timestampDateTime.Millisecond);

            }
            return 0;
        }

        /// <summary>
        /// Local-time variant of VisuFctConvertHighResTo.
        /// </summary>
        public long VisuFctConvertHighResToDate(long liTimestamp, ISysTimeDate pDate)
        {
            return VisuFctConvertHighResTo(liTimestamp, pDate, TimeZoneInfo.Local);
        }

        /// <summary>
        /// Builds a local DateTime from the date fields and returns milliseconds since 1970-01-01
        /// UTC (ticks after the epoch divided by 10000); out-of-range fields throw from the
        /// DateTime constructor.
        /// </summary>
        public long VisuFctConvertDateToHighRes(ISysTimeDate3 pDate)
        {
            DateTime timestampDateTime = new DateTime(pDate.Get_wyear(), pDate.Get_wmonth(), pDate.Get_wday(), pDate.Get_whour(), pDate.Get_wminute(), pDate.Get_wsecond(), pDate.Get_wmilliseconds(), DateTimeKind.Local);
            if (!TimeZoneInfo.Local.IsDaylightSavingTime(timestampDateTime))
                timestampDateTime = new DateTime(pDate.Get_wyear(), pDate.Get_wmonth(), pDate.Get_wday(), (1 + pDate.Get_whour()), pDate.Get_wminute(), pDate.Get_wsecond(), pDate.Get_wmilliseconds(), DateTimeKind.Local);

            // Converts from the machine's local zone to UTC before subtracting the epoch.
            timestampDateTime = TimeZoneInfo.ConvertTimeToUtc(timestampDateTime);

            return (timestampDateTime.Ticks - TICKS_1_1_1970) / 10000;
        }

        /// <summary>
        /// Rebuilds the sorted list of numeric row IDs for the named list and returns its length as
        /// short; the list type depends on the runtime visualization version.
        /// </summary>
        public short GetNumberOfEntriesOfTextlist(string stTextlistName)
        {
            short ret = 0;
            ITextListObject2 textList = GetTextlistObject(stTextlistName);
            if (textList != null)
            {
                // From 3.5.11 IDs are parsed as 64-bit and cached for GetUsedLINTTextids; older
                // versions use 32-bit IDs cached for GetUsedTextids.
                if (Utilities.GetCurrentVisuElemsVersion() >= new Version(3, 5, 11, 0))
                {
                    _idListLINT = new List<long>();
                    for (int i = 0; i < textList.Count; i++)
                    {
                        ITextListRow row = textList.GetTextListRowAt(i);
                        // Rows with empty or non-numeric IDs are skipped: IDs "3", "1", "x" and ""
                        // give [1, 3] and a count of 2.
                        if (!string.IsNullOrEmpty(row.ID))
                        {
                            long value = 0;
                            bool success = Int64.TryParse(row.ID, out value);
                            if (success)
                                _idListLINT.Add(value);
                        }
                    }
                    _idListLINT.Sort();
                    ret = (short)(_idListLINT.Count);
                }
                else
                {
                    _idList = new List<int>();
                    for (int i = 0; i < textList.Count; i++)
                    {
                        ITextListRow row = textList.GetTextListRowAt(i);
                        if (!string.IsNullOrEmpty(row.ID))
                        {
                            Int32 value = 0;
                            bool success = Int32.TryParse(row.ID, out value);
                            if (success)
                                _idList.Add(value);
                        }
                    }
                    _idList.Sort();
                    ret = (short)(_idList.Count);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the cached 32-bit ID list; the list name is used only when no list exists yet,
        /// so after GetNumberOfEntriesOfTextlist the IDs of that earlier list are returned.
        /// </summary>
        public int[] GetUsedTextids(string stTextlistName)
        {
            if (_idList == null)
            {
                _idList = new List<int>();
                ITextListObject2 textList = GetTextlistObject(stTextlistName);
                if (textList != null)
                {
                    for (int i = 0; i < textList.Count; i++)
                    {
                        ITextListRow row = textList.GetTextListRowAt(i);
                        if (!string.IsNullOrEmpty(row.ID))
                        {
                            Int32 value = 0;
                            if (Int32.TryParse(row.ID, out value))
                                _idList.Add(value);
                        }
                    }
                    _idList.Sort();
                }
            }

            return _idList.ToArray();
        }
        #endregion
        #region IRequiredExternalMethods6
        /// <summary>
        /// LREAL counterpart of Visu_FctBufferPrintfRealConverted.
        /// </summary>
        public char[] Visu_FctBufferPrintf_LRealConverted(char[] pstFormat, double lrVar)
        {
            string strIn = new string(pstFormat);
            string strOut = _printf.PrintF(strIn, lrVar);
            return ToIecCharArray(strOut);
        }
        /// <summary>
        /// Fills date fields from a UTC timestamp without converting to local time; the unit of the
        /// input depends on the runtime visualization base version.
        /// </summary>
        public long VisuFctSysTimeRtcConvertUtcToDate(long dwTimestampUtc, ISysTimeDate pDate)
        {

            // By default the input counts seconds, so 1 becomes 10000000 ticks.
            long liTimestampUINT64 = dwTimestampUtc * _100NANO_INTERVALS_PER_SECOND;
            if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 17, 0))
            {
                // From 3.5.17 the input is divided by 100 instead, so it counts units of 1 ns (100
                // ns per tick).
                liTimestampUINT64 = dwTimestampUtc / 100;
            }

            long temp = TICKS_1_1_1970 + liTimestampUINT64;
            DateTime timestampDateTime = new DateTime(temp);
            // Only the extended date interface has day-of-week and day-of-year fields; the plain
            // interface gets the common fields only.
            ISysTimeDate4 pDate4 = pDate as ISysTimeDate4;
            if (pDate4 != null)
            {
                pDate4.Set_wyear(timestampDateTime.Year);
                pDate4.Set_wmonth(timestampDateTime.Month);
                pDate4.Set_wday(timestampDateTime.Day);
                // Convert C#s System.DayOfWeek to TC-Weekday (Monday = 1 to Sunday = 7).
                // C# numbering: Sunday = 0 to Saturday = 6
                int wdayofweek = (int)timestampDateTime.DayOfWeek == 0 ? 7 : (int)timestampDateTime.DayOfWeek;
                pDate4.Set_wdayofweek(wdayofweek);

                // Day of year is 1-based, so January 1 gives 1.
                pDate4.Set_wyday(timestampDateTime.DayOfYear);

                pDate4.Set_whour(timestampDateTime.Hour);
                pDate4.Set_wminute(timestampDateTime.Minute);
                pDate4.Set_wsecond(timestampDateTime.Second);
                pDate4.Set_wmilliseconds(timestampDateTime.Millisecond);

            }
            else
            {
                pDate.Set_wyear(timestampDateTime.Year);
                pDate.Set_wmonth(timestampDateTime.Month);
                pDate.Set_wday(timestampDateTime.Day);
                pDate.Set_whour(timestampDateTime.Hour);
                pDate.Set_wminute(timestampDateTime.Minute);
                pDate.Set_wsecond(timestampDateTime.Second);
                pDate.Set_wmilliseconds(timestampDateTime.Millisecond);
            }
            return 0;
        }

        /// <summary>
        /// UTC variant of VisuFctConvertHighResTo; the fields equal the UTC time itself.
        /// </summary>
        public long VisuFctConvertHighResToUtc(long liTimestamp, ISysTimeDate pDate)
        {
            return VisuFctConvertHighResTo(liTimestamp, pDate, TimeZoneInfo.Utc);
        }
        #endregion
        #region IRequiredExternalMethods8
        /// <summary>
        /// Measures text offline in pixels and returns width and height as a visualization point,
        /// or null when the factory cannot create points.
        /// </summary>
        public IVisuStructPoint VisuFctMeasureStringOfflineSynchronously(char[] pbyText, string stFontName, short iFontHeight, long dwFontFlags, bool bWstring, IGlobalContext globalContext)
        {
            IVisuStructPoint point = null;

            IVisuGeneratedAssemblyObjectFactory objFactory = _objectFactory as IVisuGeneratedAssemblyObjectFactory;

            if (objFactory != null)
            {
                // Only the low 16 bits of the flags are read; each recognized bit adds the
                // matching GDI font style.
                FontStyleFlags dwFlags = (FontStyleFlags)((ushort)dwFontFlags);

                FontStyle fontStyle = FontStyle.Regular;

                if ((dwFlags & FontStyleFlags.Bold) != 0)
                {
                    fontStyle |= FontStyle.Bold;
                }
                if ((dwFlags & FontStyleFlags.Italic) != 0)
                {
                    fontStyle |= FontStyle.Italic;
                }
                if ((dwFlags & FontStyleFlags.Strikeout) != 0)
                {
                    fontStyle |= FontStyle.Strikeout;
                }
                if ((dwFlags & FontStyleFlags.Underline) != 0)
                {
                    fontStyle |= FontStyle.Underline;
                }

                String sToMeasure = ToString(pbyText);

                // The height is taken in pixels, matching how the runtime gives font sizes.
                Font font = new Font(stFontName, (float)iFontHeight, fontStyle, GraphicsUnit.Pixel);

                // Set constraint to minimum size to have fully justified text
                Size proposedSize = new Size(10, 20);
                TextFormatFlags flags =
                  TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

                Size sz;
                // The cached Graphics, when given, makes measuring use its device settings instead
                // of the default screen context.
                if (_cachedGraphics != null)
                    sz = TextRenderer.MeasureText(_cachedGraphics, sToMeasure, font, proposedSize, flags);
                else
                    sz = TextRenderer.MeasureText(sToMeasure, font, proposedSize, flags);

                // the conversion of the int height and width value with short can easily fail.
                short sHeigth = (short)sz.Height;
                short sWidth = (short)sz.Width;

                point = objFactory.CreateIVisuStructPoint(sWidth, sHeigth, globalContext);
            }

            return point;
        }
        #endregion
        #region IRequiredExternalMethods9
        /// <summary>
        /// 64-bit counterpart of GetUsedTextids, with the same reuse of a list built by an earlier
        /// GetNumberOfEntriesOfTextlist call.
        /// </summary>
        public long[] GetUsedLINTTextids(string stTextlistName)
        {
            if (_idListLINT == null)
            {
                _idListLINT = new List<long>();
                ITextListObject2 textList = GetTextlistObject(stTextlistName);
                if (textList != null)
                {
                    for (Int32 i = 0; i < textList.Count; i++)
                    {
                        ITextListRow row = textList.GetTextListRowAt(i);
                        if (!String.IsNullOrEmpty(row.ID))
                        {
                            Int64 value = 0;
                            if (Int64.TryParse(row.ID, out value))
                                _idListLINT.Add(value);
                        }
                    }
                    _idListLINT.Sort();
                }
            }

            return _idListLINT.ToArray();

        }
        #endregion

        #region help methods
        /// <summary>
        /// Converts a millisecond count since 1970-01-01 UTC (times 10000 ticks per ms) into date
        /// fields in the target zone; 1000 gives 1970-01-01 00:00:01 UTC. Out-of-range input leaves
        /// pDate untouched, and the return value is 0 in both cases.
        /// </summary>
        private long VisuFctConvertHighResTo(long liTimestamp, ISysTimeDate pDate, TimeZoneInfo eTargetTimeZoneInfo)
        {
            liTimestamp = liTimestamp * _100NANO_INTERVALS_PER_MICROSECOND;
            liTimestamp = liTimestamp + TICKS_1_1_1970;

            if (DateTime.MinValue.Ticks <= liTimestamp && liTimestamp <= DateTime.MaxValue.Ticks)
            {
                DateTime timestampDateTime = new DateTime(liTimestamp, DateTimeKind.Utc);
                timestampDateTime = TimeZoneInfo.ConvertTimeFromUtc(timestampDateTime, eTargetTimeZoneInfo);

                pDate.Set_wyear(timestampDateTime.Year);
                pDate.Set_wmonth(timestampDateTime.Month);
                pDate.Set_wday(timestampDateTime.Day);
                pDate.Set_whour(timestampDateTime.Hour);
                pDate.Set_wminute(timestampDateTime.Minute);
                pDate.Set_wsecond(timestampDateTime.Second);
                pDate.Set_wmilliseconds(timestampDateTime.Millisecond);
            }
            return 0;
        }

        /// <summary>
        /// Finds a text list by name: cached enumeration lists first, then top-level text list
        /// objects, then lists inside containers, and last a library search for the application;
        /// null when nothing matches.
        /// </summary>
        private ITextListObject2 GetTextlistObject(string stTextlistName)
        {
            ITextListObject2 textList = null;
            if (_cachedTextListEnumerationTextListObjects.ContainsKey(stTextlistName))
            {
                textList = _cachedTextListEnumerationTextListObjects[stTextlistName];
            }
            else
            {
                // first, assume it is a text list
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IEnumerable<IMetaObjectStub> stubs = Utilities.FindObjectsByType(projectHandle, typeof(ITextListObject2));
                // The loop does not stop at a match, so when several text lists share the name the
                // last one found is used.
                foreach (IMetaObjectStub stub in stubs)
                {
                    if (stub.Name == stTextlistName)
                    {
                        textList = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid).Object as ITextListObject2;
                    }
                }
                if (textList == null)
                {
                    // assume it is a text list container and check whether any contained list has
                    // this name, also assume that the container might be an enumeration text list
                    // container
                    IEnumerable<IMetaObjectStub> containerStubs = Utilities.FindObjectsByType(projectHandle,
                      typeof(ITextListObjectContainer));
                    foreach (IMetaObjectStub containerStub in containerStubs)
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, containerStub.ObjectGuid);
                        if (mo != null)
                        {
                            var container = mo.Object as ITextListObjectContainer;
                            if (container != null)
                            {
                                foreach (var textObj in container.TextListObjectImplementations)
                                {
                                    if (stTextlistName.Equals(textObj.TextListName))
                                    {
                                        // Enumeration text lists are converted into a plain list
                                        // with numeric IDs and cached, because the conversion
                                        // evaluates constants and is costly; plain lists are not
                                        // cached.
                                        if (textObj.TextListObject is ITextListEnumerationTextListObject)
                                        {
                                            textList = EvalutateTextListEnumerationTextListObject(projectHandle, textObj.TextListObject,
                                              containerStub.ObjectGuid);
                                            _cachedTextListEnumerationTextListObjects.Add(textObj.TextListName, textList);
                                            break;
                                        }
                                        else
                                        {
                                            textList = textObj.TextListObject as ITextListObject2;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Stops at the first container that yielded a list.
                        if (textList != null)
                        {
                            break;
                        }
                    }
                }
            }

            // handling for libs
            if (textList == null)
            {
                IMetaObjectStub libTextList = APEnvironment
                    .CreateVisualizationAlgorithmHelper().FindObject(
                        stTextlistName,
                        APEnvironment.Engine.Projects.PrimaryProject.Handle,
                        _appGuid);
                if (libTextList != null)
                {

                    textList = APEnvironment.ObjectMgr.GetObjectToRead(
                        libTextList.ProjectHandle,
                        libTextList.ObjectGuid).Object as ITextListObject2;
                    return textList;
                }
            }

            return textList;
        }

        /// <summary>
        /// Builds a new text list whose IDs are the enumeration's numeric values, copying languages
        /// and translations from the original rows.
        /// </summary>
        private ITextListObject2 EvalutateTextListEnumerationTextListObject(int nProjectHandle, ITextListObject textObj, Guid objGuid)
        {
            ITextListObject2 enumerationTextListObj = APEnvironment.CreateTextListObject();

            foreach (string sLanguage in textObj.Languages)
                enumerationTextListObj.AddLanguage(sLanguage);

            IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(nProjectHandle).FindNode(objGuid, true);

            IPSNode comListTextObjNode = node.ParentNode;
            // The evaluation context is built from the parent node of the container, so constants
            // are resolved in the scope that declares the enumeration.
            IEvaluationContext context = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateContext(comListTextObjNode.ObjectGuid, objGuid);
            IConstantEvaluator evaluator = APEnvironment.LanguageModelUtilities.PreCompileUtils.CreateConstantEvaluator(context);

            // Starts at -1 so that a first row without an explicit value gets 0.
            long valueCounter = -1;

            for (int i = 0; i < textObj.Count - 1; i++)
            {
                ITextListRow newRow = APEnvironment.CreateTextListRow();

                ITextListRow originalRow = textObj.GetTextListRowAt(i);

                // ID and default are swapped!
                newRow.ID = originalRow.Default;
                newRow.Default = originalRow.ID;

                foreach (string sTranslation in originalRow.LanguageTexts)
                    newRow.LanguageTexts.Add(sTranslation);

                // Rows whose new ID is empty take the previous value plus one; others evaluate
                // their new Default text, and an integer or unsigned literal result becomes the
                // counter, e.g. empty, 10, empty give IDs 0, 10, 11.
                if (string.IsNullOrEmpty(newRow.ID))
                {
                    valueCounter++;
                }
                else
                {
                    ILiteralValue literalValue = evaluator.Evaluate(newRow.Default);
                    // Literal kinds other than integer leave the counter as it was, so that row
                    // repeats the previous value.
                    switch (literalValue.KindOf)
                    {
                        case KindOfLiteral.Integer:
                            {
                                literalValue.GetSignedLong(out valueCounter);
                                break;
                            }
                        case KindOfLiteral.UnsignedInteger:
                            {
                                ulong tempValueCounter;
                                literalValue.GetUnsignedLong(out tempValueCounter);
                                valueCounter = (long)tempValueCounter;
                                break;
                            }
                    }
                }
                newRow.ID = valueCounter.ToString();

                enumerationTextListObj.InsertRow(newRow, i);
            }
            return enumerationTextListObj;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Terminator appended to strings and stripped from variable paths at the IEC boundary.
        /// </summary>
        private const string NULL_CHAR = "\0";
        private const long TICKS_1_1_1970 = 621355968000000000L; // Ticks for default DateTime 01.01.1970 UTC
        /// <summary>
        /// DateTime ticks in one second, used to convert between seconds and ticks.
        /// </summary>
        private static readonly long _100NANO_INTERVALS_PER_SECOND = 10000000;
        private static readonly long _100NANO_INTERVALS_PER_MICROSECOND = 10000;
        /// <summary>
        /// Codes CheckBounds reports when a number is below the minimum or above the maximum.
        /// </summary>
        private const short RESULT_PMIN = 52;
        private const short RESULT_PMAX = 53;
        /// <summary>
        /// Type class value that Printf compares against to detect a string argument passed as a
        /// char array.
        /// </summary>
        private const long TYPECLASS_STRING = 16L;

        private IVisuOnlineManager _onlineManager;
        private IConverterToIEC _converterToIEC;
        private ILanguageManager _languageManager;
        private IVisuMessageManager _messageManager;
        private IGeneratedAssemblyObjectFactory _objectFactory;
        private IGeneratedVisualizationInstance _visualizationInstance;
        private bool _bDisposed;
        private bool _bInvalidateAll;

        /// <summary>
        /// ID lists built by GetNumberOfEntriesOfTextlist and read back by the GetUsed…Textids
        /// methods; shared across list names.
        /// </summary>
        private List<int> _idList;
        private List<long> _idListLINT;

        private Guid _appGuid;

        Graphics _cachedGraphics;
        /// <summary>
        /// Keyed by list name; holds only enumeration lists converted by
        /// EvalutateTextListEnumerationTextListObject.
        /// </summary>
        private readonly Dictionary<string, ITextListObject2> _cachedTextListEnumerationTextListObjects = new Dictionary<string, ITextListObject2>();

        #endregion
    }
}
