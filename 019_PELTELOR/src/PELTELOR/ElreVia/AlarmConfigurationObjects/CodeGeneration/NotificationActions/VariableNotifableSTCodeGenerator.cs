namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions
{
    #region using

    ////////////////////////////////////////////////////////////////////////////
    // using directives
    //

    using System.Text;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for project specific classes
    //

    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;
    using CodeGeneration.LibraryIdentifiers;
    using PELTELOR.ElreVia.AlarmConfigurationObjects.Licensing;
    using PELTELOR.ElreVia.Controls;
    using Parsing.Grammar;
    using Compiler;

    #endregion


    /// <summary>
    /// An instance of this class provides functions to generate the <b>ST</b> specific code
    /// for a <see cref = "VariableNotifiable" /> node.
    /// There exist implementations for both, <b>IL</b>- and <b>ST</b>-code.
    /// This very class is for the <b>ST</b> version.
    /// </summary>
    
    #region VariableNotifableSTCodeGenerator
    sealed internal class VariableNotifableSTCodeGenerator : AbstractNotifableSTCodeGenerator
    {
        #region private members
        /// <summary>
        /// ref to underlying variableNotifiable
        /// </summary>
        private VariableNotifiable _variableNotifiable;
        #endregion

        #region constructors
        /// <summary>
        /// Creates an instance for generating <b>ST</b> code for variable notifications
        /// </summary>
        /// <param name="variableNotifiable">underlying variable notifiable</param>
        /// <param name="alarmNotificationAction">referenced AlarmNotificationAction</param>
        /// <param name="iIndex">current ActionIndex</param>
        /// <param name="stMessageGuidPragma">Message with GUID Pragma to generate</param>
        /// <param name="stUniqueID">64 bit unique ID based identifier</param>
        /// <param name="stAlarmClassName">ST-name of the corresponding AlarmClass</param>
        /// <param name="onlineChangeLicensing">OnlineChangeLicensing</param>
        internal VariableNotifableSTCodeGenerator(
                                VariableNotifiable variableNotifiable,
                                IAlarmNotificationAction alarmNotificationAction, 
                                int iIndex,
                                string stMessageGuidPragma,
                                string stUniqueID,
                                string stAlarmClassName,
                                OnlineChangeLicensing onlineChangeLicensing) : base(alarmNotificationAction, variableNotifiable, iIndex, stMessageGuidPragma, 
                                                                                    stUniqueID, stAlarmClassName, onlineChangeLicensing)
        {
            _variableNotifiable = variableNotifiable;
        }
        #endregion

        #region AbstractNotifableSTCodeGenerator overrides
        /// <summary>
        /// Returns the ST-action for execut. Subclasses should override this property if need to set another action.
        /// By default we assign the RValue to LValue. 
        /// </summary>
        protected override string MethodExecuteImplementationAction
        {
            get
            {
                string stLValuePragma = base.GetErrorPositionPragma(AlarmNotificationActionProperty.Variable, EditorPosition.LValue);
                string stRValuePragma = base.GetErrorPositionPragma(AlarmNotificationActionProperty.Variable, EditorPosition.RValue);
                StringBuilder sb = new StringBuilder();

                                                 if (string.IsNullOrEmpty(_variableNotifiable.LValue))
                {
                    sb.Append(string.Format("{0}\t{1}\r\n{2}\r\n",_stMessageGuidPragma, stLValuePragma, 
                                                            Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error)));
                }

                if (string.IsNullOrEmpty(_variableNotifiable.RValue))
                {
                    sb.Append(string.Format("{0}\t{1}\r\n{2}\r\n", _stMessageGuidPragma, stRValuePragma, 
                                                            Utils.GetPrecompileErrorPragma(Strings.IncompleteConfiguration_Error)));
                }

                // Assignment code is generated only when neither side produced an error, since a
                // partial assignment would not compile.
                if (0 == sb.Length)
                {
                    sb.Append(string.Format("IF FALSE THEN\r\n\t\t\t\t\ttempVar1 := {0}{1};\r\n\t\t\t\tEND_IF", stLValuePragma,
                                                                                                        _variableNotifiable.LValue));

                    string stRValue = _variableNotifiable.RValue;

                    // Token Modifikation
                    string stRValueModified = stRValue;
                    // STATE is replaced before ALARM; both substitutions go through the token
                    // replacer, so only whole tokens change and identifiers that merely contain
                    // these words stay untouched.
                    stRValueModified = APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stRValueModified, 
                                    "STATE", 
                                    "itfAlarm.GetState()");

                    string stLibPrefix = "AlarmManager.";
                    // With the prefix this expands to (itfAlarm.GetState() =
                    // AlarmManager.AlarmState.Active), a boolean that is true while the alarm is
                    // active.
                    string stAlarmStateActToken = string.Format("(itfAlarm.GetState() = {0}AlarmState.Active)", stLibPrefix);

                    stRValueModified = APEnvironment.TokenBasedReplacer.ReplaceTokenInString(stRValueModified, 
                                    "ALARM", 
                                    stAlarmStateActToken);
                    // Placeholder Ersetzung
                    string stErrPlaceholderMethodCall = string.Format("{0}ReplaceAlarmPlaceholders2Fallback(cbsRValue, cbsLValue, itfAlarm);", 
                                                                                                stLibPrefix);

                    // For STRING or WSTRING targets the raw RValue (index 4) goes through the
                    // placeholder fallback call into the target buffer; all other types take the
                    // token-modified RValue (index 5) by direct assignment. The compile-time IF
                    // selects the branch per variable type.
                    sb.Append(string.Format(
                        "{0}\t\r\n" +
                        "\t\t\t\t    {{IF hastype(variable:{2}, STRING) OR hastype(variable:{2}, WSTRING)}}\r\n" +
                        "\t\t\t\t\t    {0}\t\r\n" +
                        "\t\t\t\t\t    tempVar1 := {3}{4};\r\n" +
                        "\t\t\t\t\t    cbsRValue.Initialize(ADR(tempVar1), __TYPEOF(tempVar1));\r\n" +
                        "\t\t\t\t\t    {0}\t\r\n" +
                        "\t\t\t\t\t    cbsLValue.Init(ADR({1}{2}), SIZEOF({1}{2}), __TYPEOF({1}{2}));\r\n" +
                        "\t\t\t\t\t    {6}\r\n" +
                        "\t\t\t\t    {{ELSE}}\r\n" +
                        "\t\t\t\t        {0}\t{1}{2} :=\r\n" +
                        "\t\t\t\t        {0}\t{3}{5};\r\n" +
                        "\t\t\t\t    {{END_IF}}",
                        _stMessageGuidPragma, // 0
                        stLValuePragma, // 1
                        _variableNotifiable.LValue, // 2
                        stRValuePragma, // 3
                        stRValue, // 4
                        stRValueModified, // 5
                        stErrPlaceholderMethodCall // 6
                        ));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns the notifiable type: VariableNotifiable
        /// </summary>
        protected override string NotifiableType
        {
            get
            {
                return "VariableNotifiable";
            }
        }

        /// <summary>
        /// For compiler versions 3.5.9 and newer we need: {warning disable C0394}
        /// </summary>
        protected override string MethodExecuteAttributes
        {
            get
            {
                return CompilerVersions.GE_V35_9 ? "{warning disable C0394}" :
                        string.Empty;
            }
        }

        /// <summary>
        /// Contains additional local variables needed. 
        /// The variables cbsLValue and cbsRValue and tempVar1 needed for alarms those values contained place holders.
        /// </summary>
        protected override string MethodExecuteLocalVariables
        {
            get
            {
                // The three locals back the string branch of the execute action: tempVar1 holds
                // the RValue, and the two char buffer strings wrap source and target for
                // placeholder replacement.
                return string.Format("\r\n\tcbsLValue : {0}CharBufferString(0, __SYSTEM.TYPE_CLASS.TYPE_NONE);\r\n" +
                                        "\tcbsRValue : {0}CharBufferString(0, __SYSTEM.TYPE_CLASS.TYPE_NONE); \r\n" +
                                        "\ttempVar1 : __LAZY;", "AlarmManager.Stu.");
            }
        }
        #endregion
    }
    #endregion
}
