/*
 * Runs the external IRT planning proxy and turns its result and error file into user messages.
 * Constants fixes the proxy path and the input, output and errors file names in the temporary
 * folder, plus parameter type and member names. IRTDLLWrapper starts the proxy with the three file
 * paths and returns its exit code as an IrtPlanningResult. IRTErrorInterpreter reads errors.xml
 * into IRTMessage objects, builds a summary message for a result code, and replaces the IRT
 * category's entries in the message storage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.ProfinetIRTErrorV3;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    /// <summary>
    /// Names and numbers shared by the planner call and the IRT parameter handling.
    /// </summary>
    internal static class Constants
    {
        public const string ProfinetProxy = "ProfinetIRTProxy.exe";
        public const string IRTInputFile = "input.xml";
        public const string IRTOutputFile = "output.xml";
        public const string IRTErrorsFile = "errors.xml";
        public const string IRTLogFile = "log.xml";
        public const string IRTPluginFolder = "IRTPlanning\\\\";
        public const string IRTPlanningDescription = "ELREVIA PN IRT Planning";

        public const int EtherType = 34962;
        public const int PARAMETERID_IRT_GLOBALDATA = 768;
        public const int PARAMETERID_FRAMEDATA = 769;
        public const int PARAMETERID_IRT_BEGINENDDATA = 770;

        /// <summary>
        /// Evaluated once, when the class is first used, from ComponentManager's Common32Folder.
        /// </summary>
        public static readonly string ProfinetProxyPath =
            Path.Combine(ComponentManager.Singleton.Common32Folder,
            ProfinetProxy);

        public const string NAMESPACE_LOCAL = "local";
        public const string NAMESPACE_STD = "std";
        
        public const string IRT_GLOBALDATA_TYPE = "IRTGlobalData";
        public const string IRT_GLOBALDATA_UUID = "IRDataUUID";
        public const string IRT_GLOBALDATA_FRAMEDATAPROPERTIES = "FrameDataProperties";
        public const string IRT_GLOBALDATA_NUMBEROFPORTS = "NumberOfPorts";
        public const string IRT_GLOBALDATA_PORTDELAYS = "PortDelays";
        public const string IRT_FRAMEDATA_TYPE = "IRTFrameData";
        public const string IRT_FRAMEDATA_FRAMESENDOFFSET = "FrameSendOffset";
        public const string IRT_FRAMEDATA_DATALENGTH = "DataLength";
        public const string IRT_FRAMEDATA_REDUCTIONRATIO = "ReductionRatio";
        public const string IRT_FRAMEDATA_PHASE = "Phase";
        public const string IRT_FRAMEDATA_FRAMEID = "FrameID";
        public const string IRT_FRAMEDATA_ETHERTYPE = "EtherType";
        public const string IRT_FRAMEDATA_RXPORT = "RxPort";
        public const string IRT_FRAMEDATA_FRAMEDETAILS = "FrameDetails";
        public const string IRT_FRAMEDATA_TXPORTGROUP = "TxPortGroup";
        public const string IRT_TXPORTGROUP_TYPE = "TxPortGroup";
        public const string IRT_TXPORTGROUP_NUMBEROFPORTS = "NumberOfTxPortGroups";
        public const string IRT_TXPORTGROUP_ARRAY = "TxPortGroupArray";
        public const string IRT_FRAMEDATA_ARRAYTYPE = "IRTFrameDataArray";
        public const string IRT_BEGINENDDATA_TYPE = "IRTBeginEndData";
        public const string IRT_BEGINENDDATA_STARTREDFRAME = "StartOfRedFrameID";
        public const string IRT_BEGINENDDATA_ENDREDFRAME = "EndOfRedFrameID";
        public const string IRT_BEGINENDDATA_NUMBEROFPORTS = "NumberOfPorts";
        public const string IRT_BEGINENDDATA_PortNr = "PortNr";
        public const string IRT_BEGINENDDATA_NUMBEROFASSIGNMENTS = "NumberOfAssignments";
        public const string IRT_REDBEGINEND_GROUP = "RedBeginEndGroup";
        public const string IRT_REDBEGINEND_GROUP_ARRAY = "RedBeginEndGroupArray";
        public const string IRT_BEGINEND_ASSIGNMENT = "BeginEndAssigment";
        public const string IRT_BEGINEND_ASSIGNMENT_GROUP = "BeginEndAssigmentGroup";
        public const string IRT_BEGINEND_ASSIGNMENT_GROUP_RX = "BeginEndAssigmentGroupRx";
        public const string IRT_BEGINEND_ASSIGNMENT_GROUP_TX = "BeginEndAssigmentGroupTx";
        public const string IRT_BEGINEND_ASSIGNMENT_ARRAY = "BeginEndAssigmentArray";
        public const string IRT_BEGINEND_ASSIGNMENT_REDORANGE = "RedOrangePeriodBegin";
        public const string IRT_BEGINEND_ASSIGNMENT_ORANGE = "OrangePeriodBegin";
        public const string IRT_BEGINEND_ASSIGNMENT_GREEN = "GreenPeriodBegin";
        public const string IRT_BEGINEND_PHASE_ASSIGNMENT = "PhaseAssignment";

        public const string INTERFACESECTION1 = "InterfaceSubmodule1";
        public const string UINT32 = "UDINT";
        public const string UINT16 = "UINT";
        public const string BYTE = "BYTE";
        public const string STRING = "STRING";
        public const string STD_STRING = "std:STRING";
        public const string STD_BYTE = "std:BYTE";
        public const string STD_UINT16 = "std:UINT";
        public const string STD_UINT32 = "std:UDINT";
        /// <summary>
        /// Format pattern for array types: string.Format(STD_ARRAY, 3, STD_BYTE) gives
        /// "std:ARRAY[0..3] OF std:BYTE".
        /// </summary>
        public const string STD_ARRAY = @"std:ARRAY[0..{0}] OF {1}";
    }

    internal static class IRTDLLWrapper
    {
        /// <summary>
        /// Starts the proxy without a window and blocks until it exits; the exit code is cast
        /// straight to IrtPlanningResult, so the proxy's codes must match the enum values.
        /// </summary>
        internal static PELTELOR.ElreVia.ProfinetIO.IRTPlanning.IrtPlanningResult CallIRTPlanning_64Bit()
        {
            // MISCELLANEOUS_ERROR is only the starting value; a started process always overwrites
            // it, and failures to start propagate as exceptions.
            PELTELOR.ElreVia.ProfinetIO.IRTPlanning.IrtPlanningResult result = PELTELOR.ElreVia.ProfinetIO.IRTPlanning.IrtPlanningResult.MISCELLANEOUS_ERROR;

            try
            {
                Process process = new Process();
                process.StartInfo.FileName = Constants.ProfinetProxyPath;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                // Arguments are the input, output and errors file paths in the temp folder, in
                // that order, each quoted so a path with spaces stays one argument.
                process.StartInfo.Arguments = string.Concat(
                    "\"", Path.Combine(Path.GetTempPath(), Constants.IRTInputFile), "\" \"",
                    Path.Combine(Path.GetTempPath(), Constants.IRTOutputFile), "\" \"",
                    Path.Combine(Path.GetTempPath(), Constants.IRTErrorsFile), "\"");
                process.Start();
                process.WaitForExit();

                result = (IrtPlanningResult)process.ExitCode;
            }
            catch (Exception e)
            {
                throw e;
            }

            return result;
        }
    }
    
    internal static class IRTErrorInterpreter
    {
        /// <summary>
        /// Same temp-folder errors.xml path that the proxy receives as its third argument.
        /// </summary>
        static string sErrorFilePath = Path.Combine(Path.GetTempPath(),
            Constants.IRTErrorsFile);

        /// <summary>
        /// Shows a summary message for the result first, then the detailed notices from errors.xml
        /// for any result other than ALL_OK, including WARNINGS_ISSUED; these messages replace
        /// those already in the IRT category.
        /// </summary>
        public static void PromptLastErrors(IrtPlanningResult lastResult)
        {
            List<IRTMessage> messages = new List<IRTMessage>();
            messages.Add(CreateCommonError(lastResult));

            if (lastResult != IrtPlanningResult.ALL_OK)
                messages.AddRange(CreateErrorList());

            ShowErrors(messages);
        }
        
        /// <summary>
        /// Returns one Error message per notice in errors.xml, in file order, or an empty list when
        /// there are no notices. If opening, deserializing or formatting fails, it returns the
        /// messages built before the failure plus one IRTMsgErrorFileCorrupted message with the
        /// default Information severity.
        /// </summary>
        internal static List<IRTMessage> CreateErrorList()
        {
            List<IRTMessage> messages = new List<IRTMessage>();

            XmlReader reader = null;
            AuthFileStream fs = null;
            try
            {
                // reader and fs are closed in finally on every path, including the early return
                // from catch.
                fs = AuthFile.OpenRead(sErrorFilePath);
                reader = System.Xml.XmlReader.Create(fs);
                if (reader != null)
                {
                    XmlSerializer serializer = new XmlSerializer(
                        typeof(IRT_PlanningErrors));
                    if (serializer != null)
                    {
                        IRT_PlanningErrors errors = (IRT_PlanningErrors)serializer.Deserialize(reader);
                        if (errors != null && errors.Notice != null)
                        {
                            foreach (IRT_PlanningErrorsNotice notice in errors.Notice)
                            {
                                IRTMessage m = new IRTMessage();
                                m.Text = "";
                                // Text is built as error number text, " - ", an optional quoted
                                // switch and port, the notice text, then the optional attributes
                                // in parentheses.
                                m.Text = m.Text + String.Format(Strings.IRTMsgErrorNr, notice.Nr) + " - ";
                                if (notice.Switch != null)
                                {
                                    if (notice.PortSpecified)
                                    {
                                        // Port is shown one-based and three digits wide: Port 0 on
                                        // switch S1 prints 'S1.port-001': .
                                        m.Text = m.Text + string.Format("'{0}.port-{1:000}': ", notice.Switch, (notice.Port + 1));
                                    }
                                    else
                                    {
                                        m.Text = m.Text + string.Format("'{0}': ", notice.Switch);
                                    }
                                }
                                m.Text = m.Text + notice.Txt;

                                string attributes = string.Empty;
                                // Msg prints as three hex digits, so 26 gives Msg-ID = 0x01A;
                                // RxPort and TxPort follow, each joined by " ,".
                                if (notice.MsgSpecified)
                                    attributes += string.Format("Msg-ID = 0x{0:X3}", notice.Msg);
                                if (notice.RxPortSpecified)
                                {
                                    if (!string.IsNullOrEmpty(attributes)) attributes += " ,";
                                    attributes += string.Format("RxPort = {0}", notice.RxPort);
                                }
                                if (notice.TxPortSpecified)
                                {
                                    if (!string.IsNullOrEmpty(attributes)) attributes += " ,";
                                    attributes += string.Format("TxPort = {0}", notice.TxPort);
                                }
                                if (!String.IsNullOrEmpty(attributes))
                                    m.Text = m.Text + " (" + attributes + ")";

                                m.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
                                messages.Add(m);
                            }
                        }
                    }
                }
            }
            catch
            {
                IRTMessage message = new IRTMessage();
                message.Text = Strings.IRTMsgErrorFileCorrupted;
                messages.Add(message);
                return messages;
            }
            finally
            {
                if (reader != null) reader.Close();
                if (fs != null) fs.Close();
            }

            return messages; 
        }

        /// <summary>
        /// Maps a result code to one summary message. Severity starts at Error; ALL_OK lowers it to
        /// Information and WARNINGS_ISSUED to Warning. A code not in the switch keeps empty text
        /// with Error severity.
        /// </summary>
        internal static IRTMessage CreateCommonError(IrtPlanningResult result)
        {
            IRTMessage message = new IRTMessage();
            message.Severity = Severity.Error;

            switch (result)
            {
                //ALL_OK
                case IrtPlanningResult.ALL_OK :
                    message.Text = Strings.IRTMsgInfo;
                    message.Severity = Severity.Information;
                    break;
                //SYNTAX_ERROR
                case IrtPlanningResult.SYNTAX_ERROR:
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTSyntax);
                    break;
                //SEMANTICAL_ERROR
                case IrtPlanningResult.SEMANTICAL_ERROR :
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTSemantical);
                    break;
                //FEASIBILITY_ERROR
                case IrtPlanningResult.FEASIBILITY_ERROR :
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTFeasibility);
                    break;
                //RESOURCE_ERROR
                case IrtPlanningResult.RESOURCE_ERROR :
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTResource);
                    break;
                //INTERNAL_ERROR
                case IrtPlanningResult.INTERNAL_ERROR :
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTInternal);
                    break;
                //MISCELLANEOUS_ERROR
                case IrtPlanningResult.MISCELLANEOUS_ERROR :
                    message.Text = string.Format(Strings.IRTMsgError, Strings.ErrorIRTMiscellaneous);
                    break;
                //WARNINGS_ISSUED
                case IrtPlanningResult.WARNINGS_ISSUED :
                    message.Text = Strings.WarningIRTIssued;
                    message.Severity = Severity.Warning;
                    break;
            }
            return message;
        }

        /// <summary>
        /// Clears the IRT category before adding, so each call replaces earlier IRT messages; any
        /// exception from the message storage is swallowed, and messages not yet added are dropped.
        /// </summary>
        internal static void ShowErrors(List<IRTMessage> messages)
        {
            try
            {
                APEnvironment.MessageStorage.ClearMessages(IRTMessageCategory.Instance);
                foreach (var m in messages)
                {
                    APEnvironment.MessageStorage.AddMessage(IRTMessageCategory.Instance, m);
                }
            }
            catch { }
        }
    }
}
