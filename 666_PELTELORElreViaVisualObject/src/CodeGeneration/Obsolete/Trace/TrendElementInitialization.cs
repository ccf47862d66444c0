/*
 * Generates structured-text initialization code for a trend element as a specialisation of the
 * trace element base. It switches off trace features the trend doesn't offer, supplies
 * trend-specific type and member names, and writes declarations and statements into a CodeWriter.
 * Most output is driven by the trend recording named in the element's m_sTrendRecording member,
 * whose global constants supply the variable count, packet name and timespan. A non-empty
 * DataSource switches to remote recording, which uses constants qualified by DataSource and
 * RemoteApplication instead. VisualizationProfileVersions and CompilerVersions flags select the
 * lines, and emitted {IF defined(...)} directives raise compile errors in the generated code when
 * a referenced recording is absent.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete.Trace
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem;
    using VisualizationProfileVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.VisualizationProfileVersions;
    using static PELTELOR.ElreVia.VisualObject.Utilities;
    // The visual object's service locator and strings (the element model's of the same names are hidden by them).
    using APEnvironment = PELTELOR.ElreVia.VisualObject.APEnvironment;
    using Strings = PELTELOR.ElreVia.VisualObject.Strings;

    /// <summary>
    /// Represents an initialization of a trend element.
    /// </summary>
    [TypeGuid("{1A771CC4-865F-472E-B17B-77124793682A}")]
    public sealed class TrendElementInitialization : TraceElementInitialization
    {
        /// <summary>
        /// The flag indicating that the trend recording plugin need not be available during compilation.
        /// </summary>
        private Boolean _bTrendRecordingPluginMissing;

        /// <summary>
        /// The flag indicating whether it has been determined if the trend recording plugin needs to be available during compilation.
        /// </summary>
        private Boolean _bTrendRecordingPluginMissingDetermined;

        /// <summary>
        /// The probe runs once per instance: the first read tries to create a trend recording
        /// object, and a null result marks the plugin missing. The Determined flag is set before
        /// the probe, and later reads return the cached answer.
        /// </summary>
        private Boolean IsTrendRecordingPluginMissing
        {
            get
            {
                if (!this._bTrendRecordingPluginMissingDetermined)
                {
                    this._bTrendRecordingPluginMissingDetermined = true;

                    if (APEnvironment.TryCreateTrendRecordingObject() == null)
                        this._bTrendRecordingPluginMissing = true;
                }

                return this._bTrendRecordingPluginMissing;
            }
        }

        private String TrendRecordingName
        {
            get
            {
                // If the element has no such member, the name is empty. If the member's value
                // isn't a string, "as" gives null, and string.Format later renders that null as
                // empty text.
                IVisualElemMember m = this._elem.GetVisualElemMember("m_sTrendRecording");
                String s = string.Empty;
                if (m != null)
                {
                    s = m.Value as string;
                }
                return s;
            }
        }

        private String TrendRecordingPacketNameConstant
        {
            get
            {
                // For a recording named Rec1, this gives
                // "__GVL__TrendRecording__Rec1.g_sPacketName".
                return string.Format("__GVL__TrendRecording__{0}.g_sPacketName", this.TrendRecordingName);
            }
        }

        private String GetTrendRecordingRecordingTimespanConstant()
        {
            String stRecordingTimespanConstant = string.Empty;

            // The result is empty unless the profile is at least V35_17 and recording is remote.
            // With DataSource D, RemoteApplication A and recording R it is
            // "DConstants.A__R__RecordingTimespan". Callers test for empty to skip the timespan
            // assignment.
            if (VisualizationProfileVersions.GE_V35_17 && TraceRecordingOnRemoteApplication)
                stRecordingTimespanConstant = String.Format(
                    "{0}Constants.{1}__{2}__RecordingTimespan",
                    DataSource,
                    RemoteApplication,
                    this.TrendRecordingName);

            return stRecordingTimespanConstant;
        }

        private String GetTrendRecordingCountVariablesConstant(Boolean bUsedAsUpperBound)
        {
            // The local global constant is the default. The remote constant replaces it from
            // V35_10 on, and it has the same shape as the timespan constant.
            String stCountVarsConstant = string.Format("__GVL__TrendRecording__{0}.g_iCountVariables", this.TrendRecordingName);
            if (VisualizationProfileVersions.GE_V35_10 && TraceRecordingOnRemoteApplication)
                stCountVarsConstant = String.Format("{0}Constants.{1}__{2}__CountVariables", DataSource, RemoteApplication, TrendRecordingName);

            // The order matters. The missing-plugin check overrides both earlier choices, and the
            // MAX wrap applies to whatever was picked. A missing plugin used as an upper bound
            // therefore gives "MAX(0, 1)".
            if (CompilerVersions.GE_V35_7_10 && IsTrendRecordingPluginMissing)
                stCountVarsConstant = "0";

            // The wrap keeps the bound at 1 or more. VariableArrayUpperBound subtracts 1 from it,
            // so array ranges never end below index 0, even for a zero count.
            if (CompilerVersions.GE_V35_8 && bUsedAsUpperBound)
                stCountVarsConstant = String.Format("MAX({0}, 1)", stCountVarsConstant);

            return stCountVarsConstant;
        }

        /// <summary>
        /// Gets a value indicating whether the creation of the Packet0 instance of the TraceMgr is to be enforced.
        /// </summary>
        protected override Boolean IsTraceMgrPacketToCreate
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether a variable representing the application for trace recording is needed.
        /// </summary>
        protected override Boolean IsApplicationVariableNeeded
        {
            get
            {
                // An application variable is declared only when a data source is set.
                return this.TraceRecordingOnRemoteApplication;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the trace manager supports assigning a trigger event to a (real time) trace manager packet.
        /// </summary>
        protected override Boolean IsResetTriggerSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the trend supports starting and stopping trace recording.
        /// </summary>
        protected override Boolean IsStartTraceSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the trend supports starting and stopping trace recording.
        /// </summary>
        protected override Boolean IsStopTraceSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the trend supports saving the trace of a fb. 
        /// </summary>
        protected override Boolean IsSaveTraceSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the trend supports loading trace data for a fb.
        /// </summary>
        protected override Boolean IsLoadTraceSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the visibility of a trend variable can toggle. 
        /// </summary>
        protected override Boolean IsDynamicVariableVisibilitySupported
        {
            get { return false; }
        }

        protected override Boolean IsGetVariableNameWSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Emits extra branches, each starting with its numeric label, that forward element calls
        /// to the generated code callback. They fetch values by timestamp, get the variable list
        /// and packet, get the min/max timestamps, fill tooltip data, and release the database. The
        /// leading \r\n in each text leaves a blank line before every branch.
        /// </summary>
        protected override void AddAdditionalStatements(CodeWriter w)
        {
            w.AppendWithoutPrefix("\r\n                {0}: pElementCallParam^.parValues := generatedCodeCallback.GetVariableValues(\r\n" +
                "                        liTimeStamp             := pElementCallParam^.liTimeStamp);", 11);

            w.AppendWithoutPrefix("\r\n                {0}: pElementCallParam^.paItfTraceMgrVariables := generatedCodeCallback.GetVariables(\r\n" +
                "                        iCountVariables         => pElementCallParam^.iCountVariables);\r\n" +
                "                    pElementCallParam^.itfTraceMgrPacket := generatedCodeCallback.GetPacket();", 12);

            w.AppendWithoutPrefix("\r\n                {0}: error := generatedCodeCallback.GetMinMaxTimestamps(\r\n" +
                "                        liMinTimestamp         => pElementCallParam^.liTimestampFrom,\r\n" +
                "                        liMaxTimestamp         => pElementCallParam^.liTimestampTo,\r\n" +
                "                        liAbsPacketStartTime   => pElementCallParam^.liAbsPacketStartTime);", 13);

            w.AppendWithoutPrefix("\r\n                {0}: error := generatedCodeCallback.GetTooltipVariable( \r\n" +
                "                    pbyTooltip             => pElementCallParam^.pbyTooltip,\r\n" +
                "                    psTooltip              => pElementCallParam^.psTooltip,\r\n" +
                "                    iMaxTooltipLength      => pElementCallParam^.iMaxTooltipLength);", 14);

            w.AppendWithoutPrefix("\r\n                {0}: error := generatedCodeCallbackInst.ReleaseDB();", 20);
        }

        protected override string ElementCallParamStructure
        {
            get { return this._identifiers.TraceIdentifiers.TrendStructElementCallParam; }
        }

        protected override string RequiredIGeneratedCodeCallback
        {
            get { return this._identifiers.TraceIdentifiers.IGeneratedCodeCallback3; }
        }

        protected override string IVisuTracePlotDataImplementation
        {
            get { return "TrendFbPlotData"; }
        }

        protected override string OwningElementInstanceName
        {
            get { return "pTrend"; }
        }

        protected override string OwningElementTypeName
        {
            get { return this._identifiers.TraceIdentifiers.VisuFbElemTrend; }
        }

        protected override string LocalCallbackTypeName
        {
            get { return this._identifiers.TraceIdentifiers.TrendFbTraceGeneratedCodeCallbackLocal; }
        }
        protected override string RemoteCallbackTypeName
        {
            get { return this._identifiers.TraceIdentifiers.TrendFbTraceGeneratedCodeCallbackRemote; }
        }

        protected override string CallbackInitializeArrayParameterDecl
        {
            get
            {
                // Both arrays use the same {0} placeholder, so they are declared with one shared
                // upper bound.
                return "    axRelevantVariables : ARRAY [0..{0}] OF BOOL;\r\n" +
                    "    arrCursorTimestampValues : ARRAY [0..{0}] OF Real;\r\n";
            }
        }

        protected override string AppearanceSettingsConfMinValMember
        {
            get
            {
                return "m_liMinVal";
            }
        }

        protected override string AppearanceSettingsConfMaxValMember
        {
            get
            {
                return "m_liMaxVal";
            }
        }

        protected override string AppearanceSettingsConfRangeMember
        {
            get
            {
                return "m_liRange";
            }
        }

        protected override void CreateInitializationStatementsAssignOwner(CodeWriter w)
        {
            // No arguments are passed, so String.Format leaves this brace-free text unchanged.
            w.AppendWithoutPrefix("generatedCodeCallbackInst.m_pOwningTrend := pTrend;");
        }

        /// <summary>
        /// Creates code which updates the fb implementing the IGeneratedCode interface if plot data has changed.
        /// </summary>
        /// <param name="w">A writer to which code will be appended.</param>
        protected override void CreateInitializationStatementsCallbackUpdate(CodeWriter w)
        {
            // The statements that update the min/max limits are emitted before ReadTrendData, and
            // only from profile V35_17 on.
            if (VisualizationProfileVersions.GE_V35_17)
                this.CreateCallbackUpdateMinMaxLimits(w);

            w.AppendWithoutPrefix("error := generatedCodeCallback.ReadTrendData(pElementCallParam);");
        }

        /// <summary>
        /// Creates a statement to evaluate, whether the visibility of the variables is supposed to change according to the global visibility setting.
        /// </summary>
        protected override void CreateIsVariableVisibleStatement(CodeWriter w)
        {
            // Compilers older than V35_12 get nothing from this method, not even the label.
            if (CompilerVersions.GE_V35_12)
            {
                w.AppendWithoutPrefix("15:");
                
                // get appearance variable description
                var diagramSettings5 = this._traceMgrPacket.Appearance.Diagram as IDiagramSettings5;
                // The null-conditional yields null when the diagram settings don't implement
                // IDiagramSettings5. That case falls to the else branch, which writes a plain TRUE
                // assignment.
                IList<ITrendVariableDisplayInfo> variableSettings = diagramSettings5?.VariableSettings;
                if (variableSettings != null && variableSettings.Count > 0)
                {
                    Boolean bSettingsFound = false;

                    String stVarName;
                    // Builds one IF/ELSIF chain keyed on pElementCallParam^.sFilename and skips
                    // entries whose name or visibility expression is empty. For example, entries a
                    // (expression X), b (none) and c (expression Y) give IF sFilename = 'a' … X,
                    // then ELSIF sFilename = 'c' … Y.
                    for (Int32 i = 0; i < variableSettings.Count; i++)
                    {
                        stVarName = variableSettings[i].VariableName;

                        // only check if variable has been defined
                        if (!String.IsNullOrEmpty(stVarName) && (!String.IsNullOrEmpty(variableSettings[i].VisibilityValue)))
                        {
                            if (!bSettingsFound)
                            {
                                w.AppendWithoutPrefix("IF pElementCallParam^.sFilename = '{0}' THEN", stVarName);
                                bSettingsFound = true;
                            }
                            else
                                w.AppendWithoutPrefix("ELSIF pElementCallParam^.sFilename = '{0}' THEN", stVarName);

                            w.AppendWithoutPrefix("pElementCallParam^.xVariableVisible := {0}{1};", GetPositionPragma(EEditorPosition.TrendDisplaySettingVariableVisibility, i), variableSettings[i].VisibilityValue);
                        }
                    }

                    // The default TRUE is written either as the chain's ELSE branch or, when no
                    // entry qualified, as a standalone assignment. Either way, xVariableVisible
                    // gets a value on every path of the emitted code.
                    if (bSettingsFound)
                        w.Append("ELSE\r\n");

                    w.Append("pElementCallParam^.xVariableVisible := TRUE;\r\n");

                    if (bSettingsFound)
                        w.Append("END_IF\r\n");

                    if (bSettingsFound)
                    {
                        // Register the statements used in the visibility expression
                        // This reports errors, if any. It's needed only when a ds is chosen
                        w.AppendWithoutPrefix("16:");
                        // The doubled braces come out single. The registration block compiles only
                        // when both the data source instance and the register function are
                        // defined.
                        w.AppendWithoutPrefix("{{IF defined(variable:__datasourcesInstances.dsInst) AND defined(pou:{0})}}",
                            this._identifiers.TraceIdentifiers.TraceFctRegisterVariable);
                        w.AppendWithoutPrefix("__datasourcesInstances.dsInst.BeginDataConfiguration(TRUE);");

                        // Unlike the chain above, this loop checks only the expression. Every
                        // entry with a visibility expression therefore has its variables
                        // registered.
                        for (Int32 i = 0; i < variableSettings.Count; i++)
                        {
                            if (!String.IsNullOrEmpty(variableSettings[i].VisibilityValue))
                            {
                                // Each expression is parsed on its own. Every collected
                                // sub-expression becomes one register call whose text is passed as
                                // ADR of a string literal, e.g. ADR('x.a').
                                var visibilityExpression = new VariableExpressionCollector(new[] { variableSettings[i].VisibilityValue });
                                visibilityExpression.Collect();
                                foreach (String stExpression in visibilityExpression.CollectedExpressions)
                                {
                                    w.AppendWithoutPrefix("{0}(__datasourcesInstances.dsInst, ADR('{1}'), pElementCallParam^.xDeactivateDataserverVars);",
                                        this._identifiers.TraceIdentifiers.TraceFctRegisterVariable, stExpression);
                                }
                            }
                        }

                        // The End call must stay paired with the Begin call inside the same
                        // conditional block, after the last registration.
                        w.AppendWithoutPrefix("__datasourcesInstances.dsInst.EndDataConfiguration();");

                        w.AppendWithoutPrefix("{{END_IF}}");
                    }
                }
                else
                {
                    w.Append("pElementCallParam^.xVariableVisible := TRUE;\r\n");
                }
            }
        }

        /// <summary>
        /// Gets a set of variable declaration code lines that are specific to an element.
        /// </summary>
        protected override String AdditionalDeclarations
        {
            get
            {
                String stTrendStorageWriterType = this._identifiers.TraceIdentifiers.ITrendStorageWriter;
                // Remote recording uses the fixed VisuElemTrace interface type instead of the name
                // from the identifier table.
                if (this.TraceRecordingOnRemoteApplication)
                    stTrendStorageWriterType = "VisuElemTrace.ITrendStorageWriter";

                // From V35_10 on, remote recording declares sPacketName as a STRING initialised to
                // the recording name, e.g. 'Rec1'. Otherwise a POINTER TO STRING is declared and
                // later set to the address of the recording's g_sPacketName. The embedded spaces
                // only indent the generated lines.
                if (VisualizationProfileVersions.GE_V35_10 && this.TraceRecordingOnRemoteApplication)
                    return String.Format(
                        "  itfTrendStorageWriter   : {0};\r\n" +
                        "                        iCountVariables         : INT;\r\n" +
                        "                        sPacketName            : STRING := '{1}';",
                        stTrendStorageWriterType,
                        this.TrendRecordingName);

                return String.Format(
                        "  itfTrendStorageWriter   : {0};\r\n" +
                        "                        iCountVariables         : INT;\r\n" +
                        "                        psPacketName            : POINTER TO STRING;",
                            stTrendStorageWriterType);
            }
        }

        /// <summary>
        /// Gets a string representation of the largest index of variables array in VisuElems.TrendFbGeneratedCodeCallback.initializeParameter_struct
        /// </summary>
        protected override String VariableArrayUpperBound
        {
            // For a count constant C, this gives "MAX(C, 1) - 1" from V35_8 on, and "C - 1" before
            // that.
            get { return String.Format("{0} - 1", this.GetTrendRecordingCountVariablesConstant(true)); }
        }

        /// <summary>
        /// Emits, in this order: the missing-plugin error, the data source hand-over, the interface
        /// array copy, the timespan, then the count and packet name, with an error if the recording
        /// is undefined. After that come the storage writer, the guarded Initialize2 call, the data
        /// server warning and the unsupported-device error.
        /// </summary>
        protected override void CreateInitializationStatementsCallbackInitialize(CodeWriter w)
        {
            // This is reported by the generated code at compile time. Under the same condition,
            // GetTrendRecordingCountVariablesConstant forces the count to "0".
            if (CompilerVersions.GE_V35_7_10 && this.IsTrendRecordingPluginMissing)
                w.AppendWithoutPrefix("{{error '{0}' show_compile}}", Strings.TrendComponentsMissing_Error);

            if (CompilerVersions.GE_V35_10 && this.TraceRecordingOnRemoteApplication)
            {
                // Simply pass the trace recording application to the callback.
                this.AppendPassDatasourceAndCheckApplication(w, String.Empty, String.Empty);
            }

            // Copies each implementation into the interface array, e.g. FOR i := 0 TO MAX(C, 1) -
            // 1 DO.
            w.AppendWithoutPrefix("FOR i := 0 TO {0} DO", VariableArrayUpperBound);
            w.AppendWithoutPrefix("arrItfTraceMgrVariables[i] := arrTraceMgrVariablesImpl[i];");
            w.AppendWithoutPrefix("END_FOR");

            // Trace recording on specific device?
            String stPsApplicationForTraceRecordingNeutralValue = "0";
            // Local recording passes 0 as the application pointer. Remote recording passes the
            // address of sApplicationForTraceRecording.
            if (this.TraceRecordingOnRemoteApplication)
                stPsApplicationForTraceRecordingNeutralValue = "ADR(sApplicationForTraceRecording)";

            String stTrendRecordingName = this.TrendRecordingName;

            // This stays null for remote recording from V35_10 on. It is used only under the
            // identical condition below, so the null never reaches the output.
            String stPsPacketNameNeutralValue = null;
            if (VisualizationProfileVersions.LT_V35_10 ||
                (VisualizationProfileVersions.GE_V35_10 && !this.TraceRecordingOnRemoteApplication))
            {
                stPsPacketNameNeutralValue = this.TrendRecordingPacketNameConstant;
            }

            String stTrendRecordingCountVariablesConstant = this.GetTrendRecordingCountVariablesConstant(false);

            String stTrendRecordingRecordingTimespanConstant = this.GetTrendRecordingRecordingTimespanConstant();
            // The timespan assignment is emitted only when a timespan constant exists (V35_17 with
            // remote recording). It is wrapped so that an undefined constant just skips the
            // assignment.
            if (VisualizationProfileVersions.GE_V35_17 && !String.IsNullOrEmpty(stTrendRecordingRecordingTimespanConstant))
            {
                w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", stTrendRecordingRecordingTimespanConstant);
                w.AppendWithoutPrefix("     generatedCodeCallbackInst.m_udiRecordingTimespan := {0};", stTrendRecordingRecordingTimespanConstant);
                w.AppendWithoutPrefix("{{END_IF}}");
            }   

            // When the count constant isn't defined, the ELSE branch raises the
            // recording-not-found compile error, formatted with the recording name.
            w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", stTrendRecordingCountVariablesConstant);
            w.AppendWithoutPrefix("     iCountVariables := {0};", stTrendRecordingCountVariablesConstant);
            if ((VisualizationProfileVersions.LT_V35_10 ||
                (VisualizationProfileVersions.GE_V35_10 && !this.TraceRecordingOnRemoteApplication)))
            {
                w.AppendWithoutPrefix("     psPacketName := ADR({0});", stPsPacketNameNeutralValue);
            }
            w.AppendWithoutPrefix("{{ELSE}}");
            w.AppendWithoutPrefix("     {{error '{0}' show_compile}}", String.Format(Strings.TrendRecordingNotFound_Error, stTrendRecordingName));
            w.AppendWithoutPrefix("{{END_IF}}");
            // The storage writer is taken from the recording's global instance only if that
            // instance exists. Otherwise itfTrendStorageWriter is not assigned here.
            w.AppendWithoutPrefix("{{IF defined(variable:__GVL__TrendRecording__{0}.g_TrendRecording_{0}.m_TrendStorageWriter)}}", stTrendRecordingName);
            w.AppendWithoutPrefix("   itfTrendStorageWriter := __GVL__TrendRecording__{0}.g_TrendRecording_{0}.m_TrendStorageWriter;", stTrendRecordingName);
            w.AppendWithoutPrefix("{{END_IF}}");

            // The same defined() test guards the whole Initialize2 call and the extra y-axes code.
            // Without the count constant, none of this initialization is compiled.
            w.AppendWithoutPrefix("{{IF defined(variable:{0})}}", stTrendRecordingCountVariablesConstant);
            w.AppendWithoutPrefix("pElementCallParam^.paxRelevantVariables := ADR(axRelevantVariables);");
            this.AddAdditionalYAxesInitialization(w);

            string psPacketName;
            // Local recording, or any profile before V35_10, passes the pointer variable set
            // above. Remote recording from V35_10 on passes the address of sPacketName, which is
            // declared with the recording name.
            if (VisualizationProfileVersions.LT_V35_10 || (VisualizationProfileVersions.GE_V35_10 && !this.TraceRecordingOnRemoteApplication))
                psPacketName = "psPacketName";
            else
            {
                psPacketName = "ADR(sPacketName)";
            }

            // For local recording this emits psApplication := 0 and psPacketName := psPacketName.
            w.AppendWithoutPrefix("pElementCallParam^.itfErrorContainer := generatedCodeCallback.Initialize2(\r\n" +
                "                \tparrPlotData                := ADR(arrPlotData),\r\n" +
                "                    parrPlotAxisY1              := ADR(arrPlotAxisY1),\r\n" +
                "                    parrPlotDiagram             := ADR(arrPlotDiagram),\r\n" +
                "                    parrPlot                    := ADR(arrPlot),\r\n" +
                "                    iCountVariables             := iCountVariables,\r\n" +
                "                    parrCursorTimestampValues   := ADR(arrCursorTimestampValues),\r\n" +
                "                    paxRelevantVariables        := ADR(axRelevantVariables),\r\n" +
                "                    pArrItfTraceMgrVariables    := ADR(arrItfTraceMgrVariables),\r\n" +
                "                    itfTrendStorageWriter       := itfTrendStorageWriter,\r\n" +
                "                    pElementCallParam           := pElementCallParam,\r\n" +
                "                    psApplication               := {0},\r\n" +
                "                    psPacketName                := {1});", stPsApplicationForTraceRecordingNeutralValue, psPacketName);
            w.AppendWithoutPrefix("{{END_IF}}");
            // This applies only to remote recording with compilers before V35_10. It emits a
            // compile-time warning when no global data server variable is defined.
            if (this.TraceRecordingOnRemoteApplication && !CompilerVersions.GE_V35_10)
            {
                w.AppendWithoutPrefix("{{IF NOT defined(variable:__GVL_DataServer.g_DataServer)}}");
                w.AppendWithoutPrefix("     {{warning '{0}' show_compile}}", Strings.TrendNoDataserver_Warning);
                w.AppendWithoutPrefix("{{END_IF}}");
            }

            // Trend recording not supported by the device?
            if (CompilerVersions.GE_V35_7_10 && this._visuTargetSettings.IsTrendRecordingDisabled)
                w.AppendWithoutPrefix("{{error '{0}' show_compile}}", Strings.TrendNotSupportedByDevice_Error);
        }

        /// <summary>
        /// Creates assignments of additional y-axes in VisuFbElemTrend.GlobalCodeInitializeParam.
        /// </summary>
        /// <param name="w">A writer in which the code is created.</param>
        /// <param name="additionalYAxes">An array containing the additional y-axes to be assigned.</param>
        /// <param name="variables">The variables that have to be assigned to the y-axes in VisuFbElemTrend.GlobalCodeInitializeParam.</param>
        /// <param name="iCountVariables">The count of variables.</param>
        protected override void CreateAdditionalYAxesAssignments(CodeWriter w, IAxisSettings[] additionalYAxes, ITraceMgrVariable[] variables, Int32 iCountVariables)
        {
            // Additional axes are not supported.
        }

        protected override string VisuStyleKeySuppressWhiteBackground => "Element-Trend-SuppressWhiteBackground";

        /// <summary>
        /// Gets a value indicating whether datasource and application for trace recording are specified.
        /// </summary>
        protected override Boolean TraceRecordingOnRemoteApplication
        {
            // A non-empty DataSource alone marks remote recording; RemoteApplication isn't
            // checked.
            get { return !String.IsNullOrEmpty(this.DataSource); }
        }

        protected override String GetQualifiedApplicationForTraceRecording(Boolean bIncludeDotAtEnd)
        {
            // With the trailing dot, the base class builds the qualified name. Without it, the
            // bare RemoteApplication is returned.
            if (bIncludeDotAtEnd)
                return base.GetQualifiedApplicationForTraceRecording(bIncludeDotAtEnd);
            else
                return this.RemoteApplication;
        }
    }
}
