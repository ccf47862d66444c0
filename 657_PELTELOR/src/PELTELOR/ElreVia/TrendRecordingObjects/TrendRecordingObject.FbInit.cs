/*
 * (Re-)generates the initialization code for the trend recording.
 */

#region using 

using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Meta;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Properties;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.DeviceIdentification;

using PELTELOR.ElreVia.TrendRecordingObjects.CodeGeneration;

#endregion

/// <summary>
/// The PELTELOR namespace
/// </summary>
namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    #region TrendRecordingObject

    /// <summary>
    /// Object of trend recording
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.TrendRecordingObjects.AbstractTrendRecordingObject" />
    /// <seealso cref="PELTELOR.ElreVia.TrendRecordingObjects.ITrendRecordingObject4" />
    internal sealed partial class TrendRecordingObject : AbstractTrendRecordingObject, ITrendRecordingObject4
    {
        #region Additional variable declarations
        /// <summary>
        /// Since V3.5 SP13 (3.5.13.0) a preventOnlineChange pragma
        /// is also inserted around the variable declarations.
        /// The non-instance variable <c>m_iCountVariablesWithLineWidthGreater1</c> and
        /// <c>m_iCountVariablesWithLineStyleNotSolid</c> are declared in the variable
        /// declaration block of the <c>FB_Init</c> method.
        /// </summary>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="fb">The function block builder.</param>
        /// <param name="packet">The trace mgr packet.</param>
        private void AddVariableDeclarationLineSettingToFbPreventOnlineChange(
            ILanguageModelBuilder lmbuilder,
            IFunctionBlockBuilder fb,
            ITraceMgrPacket packet)
        {
            if (!CompilerVersions.GE_V35_8)
            {
                // Only relevant for V3.5 SP8+
                return;
            }

            // Int16 matches the INT type of the generated declarations. The counters are
            // incremented with no range check, so the count must stay within Int16.MaxValue
            // (32767). Beyond that the ++ in the helper wraps around to a negative value without
            // any error.
            Int16 sCountVariablesWithLineWidthGreater1 = 0;
            Int16 sCountVariablesWithLineStyleNotSolid = 0;

            // With a null variable list, neither counter variable is declared at all. The
            // generated FB_Init then has no m_iCountVariablesWith... declarations, rather than
            // declarations set to 0.
            if (packet.Variables != null)
            {
                foreach (ITraceMgrVariable variable in packet.Variables)
                {
                    ITraceMgrVariable5 variable5 = variable as ITraceMgrVariable5;

                    // The current counts go in by value and come back through the out parameters,
                    // which overwrite the same locals. Each variable therefore adds at most 1 to
                    // each counter, and a variable that is not ITraceMgrVariable5 leaves both
                    // counters as they were.
                    HelperAddVariableDeclarationLineSettingToFbPreventOnlineChange(
                        variable5,
                        sCountVariablesWithLineWidthGreater1,
                        sCountVariablesWithLineStyleNotSolid,
                        out sCountVariablesWithLineWidthGreater1,
                        out sCountVariablesWithLineStyleNotSolid);
                }

                ILiteralExpression transferFactor =
                    lmbuilder.CreateLiteralExpression(null, (long)sCountVariablesWithLineWidthGreater1);
                fb.AddVariableDeclaration(
                    null,
                    VarFlag.RETAIN,
                    "m_iCountVariablesWithLineWidthGreater1",
                    TypeClass.INT,
                    transferFactor);

                ILiteralExpression additionalFlags =
                    lmbuilder.CreateLiteralExpression(null, (long)sCountVariablesWithLineStyleNotSolid);
                fb.AddVariableDeclaration(
                    null,
                    VarFlag.RETAIN,
                    "m_iCountVariablesWithLineStyleNotSolid",
                    TypeClass.INT,
                    additionalFlags);
            }
        }

        /// <summary>
        /// Helps the add variable declaration line setting to fb prevent online change.
        /// </summary>
        /// <param name="variable5">The variable5.</param>
        /// <param name="sCountVariablesWithLineWidthGreater1">The singleton count variables with line width greater1.</param>
        /// <param name="sCountVariablesWithLineStyleNotSolid">The singleton count variables with line style not solid.</param>
        /// <param name="sOutLineWidthGreater1">The singleton out line width greater1.</param>
        /// <param name="sOutLineStyleNotSolid">The singleton out line style not solid.</param>
        private void HelperAddVariableDeclarationLineSettingToFbPreventOnlineChange(
            ITraceMgrVariable5 variable5,
            Int16 sCountVariablesWithLineWidthGreater1,
            Int16 sCountVariablesWithLineStyleNotSolid,
            out Int16 sOutLineWidthGreater1,
            out Int16 sOutLineStyleNotSolid)
        {
            // Copy the incoming counts first, so that a null variable5 returns them unchanged.
            // This also meets C#'s rule that every out parameter is assigned before the method
            // returns.
            sOutLineWidthGreater1 = sCountVariablesWithLineWidthGreater1;
            sOutLineStyleNotSolid = sCountVariablesWithLineStyleNotSolid;

            if (variable5 != null)
            {
                // A width of exactly 1 is the default and is not counted. Only widths of 2 and
                // above are counted.
                if (variable5.LineWidth > 1)
                {
                    sOutLineWidthGreater1++;
                }

                if (variable5.LineStyle != EPenStyle.Solid)
                {
                    sOutLineStyleNotSolid++;
                }
            }
        }

        /// <summary>
        /// Since V3.5 SP14 (3.5.14.0) a preventOnlineChange pragma
        /// is also inserted around the variable declarations.
        /// The non-instance variable <c>m_iCountVariablesCurveType</c> is declared in the variable
        /// declaration block of the <c>FB_Init</c> method.
        /// </summary>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="fb">The function block builder.</param>
        /// <param name="packet">The trace mgr packet.</param>
        private void AddVariableDeclarationAreaChartToFbPreventOnlineChange(
            ILanguageModelBuilder lmbuilder,
            IFunctionBlockBuilder fb,
            ITraceMgrPacket packet)
        {
            if (!CompilerVersions.GE_V35_14)
            {
                // Only relevant for V3.5 SP14+
                return;
            }

            Int16 sCountVariablesWithAreaChart = 0;

            // As with the line settings, a null variable list means m_iCountVariablesCurveType is
            // not declared at all.
            if (packet.Variables != null)
            {
                foreach (ITraceMgrVariable variable in packet.Variables)
                {
                    ITraceMgrVariable7 variable7 = variable as ITraceMgrVariable7;

                    // Every ITraceMgrVariable7 whose curve type is anything other than Spline is
                    // counted. Variables that do not implement ITraceMgrVariable7 are never
                    // counted.
                    if (variable7 != null && variable7.CurveType != ECurveType.Spline)
                    {
                        sCountVariablesWithAreaChart++;
                    }
                }

                ILiteralExpression transferFactor =
                    lmbuilder.CreateLiteralExpression(null, (long)sCountVariablesWithAreaChart);
                fb.AddVariableDeclaration(
                    null,
                    VarFlag.RETAIN,
                    "m_iCountVariablesCurveType",
                    TypeClass.INT,
                    transferFactor);
            }
        }
        #endregion Additional variable declarations

        #region FB_Init header
        /// <summary>
        /// Adds the declaration to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        private void AddDeclarationToFbInit(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder)
        {
            fbInitMethod.Initialize(lmbuilder, _trendRecordingLanguageModelData.MethodFB_InitGuid,
                _metaObject.ObjectGuid);
            fbInitMethod.Name = "FB_Init";
            fbInitMethod.AddVariableDeclaration(null, VarFlag.RETAIN, "bInitRetains", TypeClass.BOOL);
            fbInitMethod.AddVariableDeclaration(null, VarFlag.RETAIN, "bInCopyCode", TypeClass.BOOL);

            // access to property infromation of a visualization
            if (CompilerVersions.GE_V35_10)
            {
                // From V3.5 SP10 the property info struct is declared under the __SYSTEM
                // namespace. Older compilers only know the unqualified name, so the declared type
                // depends on the compiler version.
                fbInitMethod.AddVariableDeclaration(
                    null,
                    VarFlag.NONE,
                    "pis",
                    "__SYSTEM.__PropertyInfoStruct");
            }
            else
            {
                fbInitMethod.AddVariableDeclaration(
                    null,
                    VarFlag.NONE,
                    "pis",
                    "__PropertyInfoStruct");
            }
            fbInitMethod.AddVariableDeclaration(
                null,
                VarFlag.NONE,
                "i",
                TypeClass.INT );
            
            // FB_Init returns BOOL. The two RETAIN-flagged inputs bInitRetains and bInCopyCode are
            // declared before any of the other locals.
            fbInitMethod.SetReturnType(TypeClass.BOOL);
        }
        #endregion FB_Init header

        #region FB_Init body
        /// <summary>
        /// Adds the messages to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="packetData">The packet data.</param>
        private void AddMessagesToFbInit(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder,
            PacketData packetData)
        {
            #region Messages ---> Sanity checks of the trace configuration (BEGIN)
            // With VisuElems 4.1 or later and a recording mode other than CycleTime, the
            // missing-task check is skipped completely. Every other combination still reports an
            // empty TaskName as an error.
            if (RecordingMode != ETrendRecordingMode.CycleTime &&
                Utilities.GetCurrentVisuElemBaseVersion() >= new Version(4, 1, 0, 0))
            {
                // Starting with VisuElems 4.1 traces might record based on synchronous task events
                // but these traces don't have a task configured. Therefore, this warning is
                // only needed for CycleTime base trace recording.
            }
            else
            {
                // PLC_PRG#050 No task configured for packet
                if (String.IsNullOrEmpty(packetData.TaskName))
                {
                    fbInitMethod.AddStatement(null,
                        CreateMessageStatement(lmbuilder, Strings.TraceNoTaskConfigured_Error, Severity.Error));
                }
            }

            // PLC_PRG#060 Empty packet name
            if (String.IsNullOrEmpty(packetData.PacketName))
            {
                fbInitMethod.AddStatement(null,
                    CreateMessageStatement(lmbuilder, Strings.TraceEmptyPacketNameConfigured_Error, Severity.Error));
            }

            // check if the MaxNumberOfVariables is smaller than the count of variables of the packet
            // PLC_PRG#070 Too many variables
            if (packetData.MaxNumberOfVariables < packetData.CountVariables)
            {
                fbInitMethod.AddStatement(null,
                    CreateMessageStatement(lmbuilder, Strings.TrendTooManyVariables_Error, Severity.Error));
            }

            // PLC_PRG#080 Store every N milliseconds
            if (packetData.StoreEveryNMilliseconds == 0)
            {
                fbInitMethod.AddStatement(null,
                    CreateMessageStatement(lmbuilder, Strings.StoreEveryNMillisecondsInvalid_Error, Severity.Error));
            }
            else if (packetData.StoreEveryNMilliseconds < CRITICAL_STORE_EVERY_N_MILLSECONS)
            {
                string stMessage = String.Format(Strings.StoreEveryNMillisecondsTooSmall_Warning, CRITICAL_STORE_EVERY_N_MILLSECONS);
                fbInitMethod.AddStatement(null,
                    CreateMessageStatement(lmbuilder, stMessage, Severity.Warning));
            }

            // check if limit of recording count or storage size might cause problem
            #region Messages ---> Limit of limit (BEGIN)
            UInt64 ulTraceMgrFileLimit = MINIMUM_FILE_SIZE_KB; // In KB
            // 2UL * 1024 * 1024 KB is 2,097,152 KB, which is 2 GB. The UL suffix keeps the product
            // in UInt64, so comparing it with DetermineMaxFileSize results cannot overflow or
            // truncate.
            UInt64 ulMaximumAllowed = 2UL * 1024 * 1024; // In KB -> 2GB
            switch (_fileLimit.Type)
            {
                case FileLimit.None:
                    fbInitMethod.AddStatement(null,
                        CreateMessageStatement(lmbuilder, Strings.NoLimit_Warning, Severity.Warning));
                    break;
                case FileLimit.RecordCount:
                    // For RecordCount the limit is still turned into a size by
                    // DetermineMaxFileSize and compared in KB. So both the upper and the lower
                    // bound apply to the estimated file size, not to the number of records.
                    UInt64 ulRecordCount = DetermineMaxFileSize(this);
                    if (ulRecordCount > ulMaximumAllowed)
                    {
                        fbInitMethod.AddStatement(null,
                            CreateMessageStatement(lmbuilder, Strings.RecordCountLimitTooHigh_Warning, Severity.Warning));
                    }
                    else if (ulRecordCount < ulTraceMgrFileLimit)
                    {
                        fbInitMethod.AddStatement(null,
                            CreateMessageStatement(lmbuilder, string.Format(Strings.RecordCountLimitTooLow_Warning, ulTraceMgrFileLimit), Severity.Warning));
                    }
                    break;
                case FileLimit.DataSize:
                    UInt64 ulRecordSize = DetermineMaxFileSize(this);
                    if (ulRecordSize > ulMaximumAllowed)
                    {
                        fbInitMethod.AddStatement(null,
                            CreateMessageStatement(lmbuilder, Strings.StorageSizeLimitTooHigh_Warning, Severity.Warning));
                    }
                    else if (ulRecordSize < ulTraceMgrFileLimit)
                    {
                        fbInitMethod.AddStatement(null,
                            CreateMessageStatement(lmbuilder, string.Format(Strings.StorageSizeLimitTooSmall_Warning, ulTraceMgrFileLimit), Severity.Warning));
                    }
                    break;
                // Any other limit type leaves the method at once. Nothing comes after the switch
                // here, so this currently has the same effect as break, but code added below the
                // switch would be skipped for such types.
                default:
                    return;
            }
            #endregion Messages ---> Limit of limit (END)

            #endregion Messages ---> Sanity checks of the trace configuration (END)
        }

        /// <summary>
        /// Adds the pragma if to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        private void AddPragmaIfToFbInit(
            IMethodBuilder fbInitMethod, 
            ILanguageModelBuilder lmbuilder)
        {
            #region Messages ---> If trace is from older ElreVia version than in compilation (BEGIN)

            // The conditional compile tests whether the CmpTraceMgr enum member
            // TraceMgrGetConfigFromFile is defined. If it is, the true branch compiles only an
            // empty statement; if not, the OldCmpTraceMgr message is emitted with Warning
            // severity.
            IExpression enumMember =
                GetFullyQualifiedEnumMember(lmbuilder, "CmpTraceMgr", "TraceMgrGetConfigFromFile");
            IPouReference pouReference = lmbuilder.CreatePouReference(null, enumMember);
            IDefinedExpression definedExpression = lmbuilder.CreateDefinedExpression(null, pouReference);

            ISequenceStatement2 mgrIfTrueStatement = lmbuilder.CreateSequenceStatement(null);
            mgrIfTrueStatement.AddStatement(lmbuilder.CreateEmptyStatement(null));

            ISequenceStatement2 mgrIfFalseStatement = lmbuilder.CreateSequenceStatement(null);
            mgrIfFalseStatement.AddStatement(CreateMessageStatement(lmbuilder, Strings.OldCmpTraceMgr_Error, Severity.Warning));

            IPragmaIfStatement elseIfStatement = (IPragmaIfStatement)lmbuilder.CreatePragmaIfStatement(
                null, definedExpression, mgrIfTrueStatement, mgrIfFalseStatement);
            fbInitMethod.AddStatement(null, elseIfStatement);

            #endregion Messages ---> If trace is from older ElreVia version than in compilation (END)
        }

        /// <summary>
        /// Adds the code for packet to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="packet">The packet.</param>
        /// <param name="taskNameBuffer">The task name buffer.</param>
        /// <param name="everyNCycles">The every n cycles.</param>
        private void AddCodeForPacketToFbInit(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder,
            ITraceMgrPacket packet,
            String taskNameBuffer,
            UInt32 everyNCycles)
        {
            VisuFbTraceMgrPacketAssignmentBuilder packetAssignment =
                new VisuFbTraceMgrPacketAssignmentBuilder("traceMgrPacket", lmbuilder);
            fbInitMethod.AddStatement(null, 
                packetAssignment.CreateAssignment("m_sPacketName", lmbuilder.CreateLiteralExpression(null, packet.PacketName)));
            fbInitMethod.AddStatement(null,
                packetAssignment.CreateAssignment("m_sTaskName", lmbuilder.CreateLiteralExpression(null, taskNameBuffer)));
            // An empty or null comment is not assigned at all, so m_sComment keeps whatever
            // default the packet structure has. The same applies to m_sCondition below.
            if (!String.IsNullOrEmpty(packet.Comment))
            {
                fbInitMethod.AddStatement(null,
                    packetAssignment.CreateAssignment("m_sComment", lmbuilder.CreateLiteralExpression(null, packet.Comment)));
            }
            fbInitMethod.AddStatement(null,
                packetAssignment.CreateAssignment("m_udiBufferEntries", lmbuilder.CreateLiteralExpression(null, packet.BufferEntries)));
            fbInitMethod.AddStatement(null, 
                packetAssignment.CreateAssignment("m_udiEveryNCycles", lmbuilder.CreateLiteralExpression(null, everyNCycles)));
            // The PacketFlags enum is cast to UInt32 so that it is emitted as an unsigned numeric
            // literal.
            fbInitMethod.AddStatement(null,
                packetAssignment.CreateAssignment("m_ePacketFlags", lmbuilder.CreateLiteralExpression(null, (UInt32)packet.PacketFlags)));
            fbInitMethod.AddStatement(null,
                packetAssignment.CreateAssignment("m_eTriggerFlags", GetFullyQualifiedEnumMember(lmbuilder, "ETriggerFlags", "Undefined")));

            // this assignment was only added since the ELREVIA IDE version 3.5.13.0
            if (MeasureSlowdownFactorUsed)
            {
                fbInitMethod.AddStatement(null,
                    packetAssignment.CreateAssignment("m_udiMeasureSlowdownFactor", 
                    MeasureSlowdownFactorExprWithPosition(lmbuilder)));
            }

            if (!String.IsNullOrEmpty(packet.Condition))
            {
                fbInitMethod.AddStatement(null,
                    packetAssignment.CreateAssignment("m_sCondition", lmbuilder.CreateLiteralExpression(null, packet.Condition)));

                RecordConditionAssignmentBuilder packetConditionAssignment =
                    new RecordConditionAssignmentBuilder("traceMgrPacket", "m_ConditionInfo", lmbuilder);
                // The value -1 is passed as the index for the packet-level record condition. The
                // per-variable calls pass the variable's array index instead.
                AddVariableDescription(lmbuilder, packetConditionAssignment, fbInitMethod,
                    packet.Condition, EEditorPosition.RecordCondition, -1);
            }
        }

        /// <summary>
        /// Adds the code for variables to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="variables">The variables.</param>
        private void AddCodeForVariablesToFbInit(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder,
            ITraceMgrVariable[] variables)
        {
            VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder =
                new VisuFbTraceMgrVariableAssignmentBuilder("arrTraceMgrVariablesImpl", lmbuilder);

            // The array index becomes the element index in arrTraceMgrVariablesImpl. The order of
            // the variables therefore decides which slot each one is written to.
            for(int index = 0; index < variables.Length; index++)
            {
                AddCodeForSingleVariableToFbInit(fbInitMethod, lmbuilder,
                    traceMgrVariableAssignmentBuilder, variables[index], index);
            }
        }

        /// <summary>
        /// Adds the code for single variable to fb init.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="traceMgrVariableAssignmentBuilder">The trace MGR variable assignment builder.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="i">The i.</param>
        private void AddCodeForSingleVariableToFbInit(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder,
            VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
            ITraceMgrVariable variable,
            int i)
        {
            fbInitMethod.AddStatement(null, 
                traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_sVariableName", 
                lmbuilder.CreateLiteralExpression(null, 
                variable.VariableName)));

            // Each of these casts yields null when the variable does not implement that interface
            // version. The helpers called below receive these possibly null references.
            ITraceMgrVariable2 variable2 = variable as ITraceMgrVariable2;
            ITraceMgrVariable4 variable4 = variable as ITraceMgrVariable4;
            ITraceMgrVariable5 variable5 = variable as ITraceMgrVariable5;
            ITraceMgrVariable7 variable7 = variable as ITraceMgrVariable7;

            AddSingleVariableColor(fbInitMethod, lmbuilder, traceMgrVariableAssignmentBuilder, i, 
                variable, variable2);

            // This call is made only when the min warning is active. The max warning is handled
            // separately inside AddSingleVariableColor.
            if (variable.ActivateMinWarning)
            {
                AddSingleVariableActivateWarningdd(fbInitMethod, lmbuilder, traceMgrVariableAssignmentBuilder, i,
                    variable, variable2);
            }

            VisuFbTraceMgrInfoAssignmentBuilder variableInfoAssignmentBuilder = 
                new VisuFbTraceMgrInfoAssignmentBuilder(
                    "arrTraceMgrVariablesImpl", 
                    i, 
                    "m_VariableInfo", 
                    lmbuilder);
            
            AddVariableDescription(lmbuilder, variableInfoAssignmentBuilder, fbInitMethod,
                    variable.VariableName, EEditorPosition.VariableDescription, i);

            // The per-variable record condition is generated only for ITraceMgrVariable8 and only
            // with a V3.5 SP17 or later compiler. An empty condition produces no m_ConditionInfo
            // assignment.
            if (variable is ITraceMgrVariable8 && CompilerVersions.GE_V35_17)
            {
                ITraceMgrVariable8 variable8 = variable as ITraceMgrVariable8;
                if (!String.IsNullOrEmpty(variable8.RecordCondition))
                {
                    VisuFbTraceMgrInfoAssignmentBuilder variableRecordConditionAssignmentBuilder =
                        new VisuFbTraceMgrInfoAssignmentBuilder(
                            "arrTraceMgrVariablesImpl",
                            i,
                            "m_ConditionInfo",
                            lmbuilder);

                    AddVariableDescription(lmbuilder, variableRecordConditionAssignmentBuilder, fbInitMethod, 
                        variable8.RecordCondition, EEditorPosition.VariableRecordCondition, i);
                }
            }

            AddSingleVariableNamesAndYAxis(fbInitMethod, lmbuilder, traceMgrVariableAssignmentBuilder, i, variable4);

            AddSingleVariableLineConfiguration(fbInitMethod, lmbuilder, traceMgrVariableAssignmentBuilder, i, variable5);

            AddSingleVariableCurveConfiguration(fbInitMethod, lmbuilder, traceMgrVariableAssignmentBuilder, i, variable7);
        }

        /// <summary>
        /// Adds the single variable color.
        /// </summary>
        /// <param name="fbInitMethod">The fb initialize method.</param>
        /// <param name="lmbuilder">The language model builder.</param>
        /// <param name="traceMgrVariableAssignmentBuilder">The trace MGR variable assignment builder.</param>
        /// <param name="i">The i.</param>
        /// <param name="variable">The variable.</param>
        /// <param name="variable2">The variable2.</param>
        private void AddSingleVariableColor(
            IMethodBuilder fbInitMethod,
            ILanguageModelBuilder lmbuilder,
            VisuFbTraceMgrVariableAssignmentBuilder traceMgrVariableAssignmentBuilder,
            int i,
            ITraceMgrVariable variable,
            ITraceMgrVariable2 variable2)
        {
            // A style color, when present, takes precedence over the plain GraphColor. Otherwise
            // GraphColor is emitted as a DWORD literal in base 16.
            if (variable2 != null && variable2.GraphStyleColor != null)
            {
                AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInitMethod,
                    variable2.GraphStyleColor,
                    "arrTraceMgrVariablesImpl", i, "m_diGraphColor");
            }
            else
            {
                fbInitMethod.AddStatement(null, 
                    traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_diGraphColor", 
                    lmbuilder.CreateLiteralExpression(null, 
                    (long)variable.GraphColor, TypeClass.DWORD, 16)));
            }

            fbInitMethod.AddStatement(null,
                traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_eGraphType", 
                lmbuilder.CreateLiteralExpression(null,
                (Int32)variable.GraphType)));

            if (variable.ActivateMaxWarning)
            {
                // Before V3.5 SP14 this branch writes m_xActivateMinWarning with the min flag
                // instead of m_xActivateMaxWarning.
                if (CompilerVersions.GE_V35_14)
                {
                    fbInitMethod.AddStatement(null,
                        traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_xActivateMaxWarning",
                        lmbuilder.CreateLiteralExpression(null, variable.ActivateMaxWarning)));
                }
                else
                {
                    fbInitMethod.AddStatement(null,
                        traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_xActivateMinWarning",
                        lmbuilder.CreateLiteralExpression(null, variable.ActivateMinWarning)));
                }

                fbInitMethod.AddStatement(null,
                    traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_rMaxWarningArea",
                    lmbuilder.CreateLiteralExpression(null, variable.MaxWarningArea)));

                if (variable2 != null && variable2.MaxStyleColor != null)
                {
                    AddStyleColorAssignment(lmbuilder, traceMgrVariableAssignmentBuilder, fbInitMethod,
                    variable2.MaxStyleColor,
                    "arrTraceMgrVariablesImpl", i, "m_diMaxColor");
                }
                else
                {
                    // MaxColor is cast to UInt32 and emitted as a base-16 DWORD literal.
                    IExpression colorLiteral = lmbuilder.CreateLiteralExpression(null,
                     (UInt32)variable.MaxColor, TypeClass.DWORD, 16);

                    // starting with FB_TraceMgrVariable V3.5.7.0 (supports Special Configuration)
                    // m_diMaxColor is declared as DINT only explicitly in the language model
                    // to prevent compiler error for below V3.5.8 compilers.
                    // V3.5.7.0 is the same version ELREVIA 3.5 SP8 has, therefore GE_V35_8
                    // can be used
                    if (CompilerVersions.GE_V35_8)
                    {
                        // From V3.5 SP8 the DWORD literal is wrapped in a conversion to DINT, so
                        // the assigned value matches the DINT declaration of m_diMaxColor.
                        colorLiteral = lmbuilder.CreateConversionExpression(null,
                            TypeClass.DWORD,
                            TypeClass.DINT,
                            colorLiteral);
                    }

                    fbInitMethod.AddStatement(null,
                        traceMgrVariableAssignmentBuilder.CreateAssignment(i, "m_diMaxColor",
                        colorLiteral));
                }
            }
        }
        #endregion FB_Init body
    }
    #endregion TrendRecordingObject
}
