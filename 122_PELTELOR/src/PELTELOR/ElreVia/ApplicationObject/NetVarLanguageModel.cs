using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.NVLObject;
using _3S.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using System.Xml;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using System.Linq;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public partial class NetVarLanguageModel
    {
        /// <summary>
        /// Application whose name and GUIDs name the generated GVL and functions, and whose tasks,
        /// device and precompile context are looked up.
        /// </summary>
        private readonly ApplicationObject _application;
        /// <summary>
        /// NetVarProtocol instances, at most one per protocol name, added by AddObject in order of
        /// first use; every generation method walks them in that order.
        /// </summary>
        private readonly ArrayList _alProtocols = new ArrayList();
        /// <summary>
        /// Only when true does CheckNetVarProperties resolve the event variable of an on-event
        /// sender in the precompile context.
        /// </summary>
        private readonly bool _bBeforeCompile;
        private readonly StringBuilder _sbErrors = new StringBuilder();

        public NetVarLanguageModel(ApplicationObject appl, bool bBeforeCompile)
        {
            _application = appl;
            _bBeforeCompile = bBeforeCompile;

            List<IApplicationObject> applications = new List<IApplicationObject>();
            // Walks upward from this application to its PLC logic object; without one, no port
            // check runs. The check covers every application below it, so errors can carry other
            // applications' GUIDs.
            IPlcLogicObject plc = FindPlcLogicObject(_application.MetaObject.ProjectHandle, _application.MetaObject.ObjectGuid);
            if (plc != null)
            {
                GetAllApplications(plc.MetaObject, applications);
                foreach (IApplicationObject nwAppObject in applications)
                {
                    HashSet<int> portNumbers = GetUsedPortNumbers(nwAppObject);
                    foreach (IApplicationObject nwAppObject2 in applications)
                    {
                        // Each ordered pair of distinct applications is visited, (A,B) and (B,A),
                        // so both applications of a clash get their own error, once per
                        // application they clash with.
                        if (nwAppObject == nwAppObject2) continue;
                        HashSet<int> portNumbers2 = GetUsedPortNumbers(nwAppObject2);
                        // IntersectWith changes its receiver, so a copy is taken; portNumbers is
                        // reused for every nwAppObject2.
                        HashSet<int> commonPorts = new HashSet<int>(portNumbers);
                        commonPorts.IntersectWith(portNumbers2);
                        if (commonPorts.Count > 0)
                        {
                            string stError = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "IdAlreadyUsedInAnotherTask");
                            int[] nValues = new int[commonPorts.Count];
                            commonPorts.CopyTo(nValues);
                            // Only the first common port in set order is named: if A uses {1202,
                            // 1300} and B uses {1300}, the message for A is formatted with "Port"
                            // and 1300.
                            stError = string.Format(stError, "Port", nValues[0]);
                            AddError(nwAppObject.MetaObject.ObjectGuid, stError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get all Port numbers of NetVar GVLs with NetVar properties
        /// </summary>
        private HashSet<int> GetUsedPortNumbers(IApplicationObject appObject)
        {
            // Only direct sub-objects are scanned. A GVL with enabled NetVar properties adds its
            // own port, and an NVL adds the port of its linked sender GVL. Disabled or missing
            // properties add nothing.
            HashSet<int> setPortNumbers = new HashSet<int>();
            foreach (Guid guid in appObject.MetaObject.SubObjectGuids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(appObject.MetaObject.ProjectHandle, guid);
                if (typeof(GVLObject.IGVLObject2).IsAssignableFrom(sub.ObjectType))
                {
                    IGVLObject2 gvlOject2 = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(sub.ProjectHandle, sub.ObjectGuid).Object;
                    if (gvlOject2.NetVarProperties != null && gvlOject2.NetVarProperties.Enabled)
                    {                        
                        int nPortNo = GetPortNumber(gvlOject2.NetVarProperties);
                        // Negative ports are not collected.
                        if (nPortNo >= 0 && !setPortNumbers.Contains(nPortNo))
                            setPortNumbers.Add(nPortNo);
                    }
                }
                else if (typeof(INVLObject).IsAssignableFrom(sub.ObjectType))
                {
                    INVLObject nvlObject = (INVLObject)APEnvironment.ObjectMgr.GetObjectToRead(sub.ProjectHandle, sub.ObjectGuid).Object;

                    Guid senderGvl = nvlObject.SenderGVLGuid;
                    // With an empty sender GUID the NVL adds no port.
                    if (senderGvl != Guid.Empty)
                    {
                        IGVLObject2 senderGvlObject = (IGVLObject2)APEnvironment.ObjectMgr.GetObjectToRead(sub.ProjectHandle, senderGvl).Object;
                        if (senderGvlObject.NetVarProperties != null && senderGvlObject.NetVarProperties.Enabled)
                        {
                            int nPortNo = GetPortNumber(senderGvlObject.NetVarProperties);
                            if (nPortNo >= 0 && !setPortNumbers.Contains(nPortNo))
                                setPortNumbers.Add(nPortNo);
                        }
                    }
                }
            }
            return setPortNumbers;
        }

        /// <summary>
        /// Reads the Port parameter as text and returns 1202 when the parameter is absent. A
        /// present but non-numeric value makes Int32.Parse throw, and nothing here catches it.
        /// </summary>
        private int GetPortNumber(INetVarProperties nwProps)
        {
            string stPort;
            if (nwProps.GetParameterValue("Port", out stPort))
            {
                return Int32.Parse(stPort);
            }
            return 1202;
        }

        internal void AddError(Guid guidObject, string stError)
        {
            AddError(guidObject, stError, null);
        }
        internal void AddError(Guid guidObject, string stError, ISourcePosition pos)
        {
            _sbErrors.Append("\r\n" + GetMessageGuidPragma(guidObject));
            _sbErrors.Append("\r\n" + GetErrorPragma(stError, pos));
        }

        public void AddObject(NetVarObject nwObject)
        {
            // Objects whose NetVar properties are missing or disabled are skipped without any
            // message.
            if ((nwObject.NetVarProperties == null) || !nwObject.NetVarProperties.Enabled)
                return;
            // After any recorded error, including port clashes found by the constructor, no
            // further objects are accepted.
            if (_sbErrors.Length > 0)
                return;

            string stError = String.Empty;
            ISourcePosition pos;

            INetVarTargetSettings nwTS = nwObject.NetVarTargetSettings;
            // Missing target settings are reported against the application's GUID, not the
            // object's.
            if (nwTS == null)
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.Application.MetaObject.ObjectGuid));
                string stError1 = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "NetVarTargetSettingsNotFound");
                _sbErrors.Append("\r\n" + GetErrorPragma(stError1));
                return;
            }

            // Invalid properties are reported against the object itself, with one generic message
            // whatever rule failed.
            if (!CheckNetVarProperties(nwObject.NetVarProperties, nwObject.IsSender, nwTS))
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.ObjectGuid));
                string stError1 = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "InvalidNetVarProperties");
                _sbErrors.Append("\r\n" + GetErrorPragma(stError1));
                return;
            }

            string stProtocolName = nwObject.NetVarProperties.ProtocolName;
            // Protocol names are matched case-sensitively. The method returns after the matching
            // protocol's AddObject, whether it succeeded or failed.
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                if (nwProtocol.ProtocolName == stProtocolName)
                {
                    if (!nwProtocol.AddObject(nwObject, out stError, out pos))
                        AddError(nwObject.ObjectGuid, stError, pos);
                    return;
                }
            }

            // The first object of a protocol inserts that protocol's library into the application;
            // null means no library, and the message shows the display name from the target
            // settings.
            INetVarLibrary nwLib = nwObject.Application.InsertLibrary(nwObject.NetVarProperties.ProtocolName);
            if (nwLib == null)
            {
                _sbErrors.Append("\r\n" + GetMessageGuidPragma(nwObject.ObjectGuid));
                string stError1 = APEnvironment.Engine.ResourceManager.GetString(typeof(PELTELOR.ElreVia.ApplicationObject.Strings), "NetVarLibNotFound");
                stError1 = string.Format(stError1, nwTS.GetLibraryDisplayName(stProtocolName));
                _sbErrors.Append("\r\n" + GetErrorPragma(stError1));
                return;
            }

            // Both flags are evaluated now, and each walks up to the device object. The new
            // protocol stays in the list even if its first object fails; the recorded error then
            // blocks later AddObject calls.
            NetVarProtocol nwNewProtocol = new NetVarProtocol(stProtocolName, nwTS, nwLib, this.PritatroByteOrder, this.PassPacketSizeToLibForChecking);
            if (!nwNewProtocol.AddObject(nwObject, out stError, out pos))
                AddError(nwObject.ObjectGuid, stError, pos);
            _alProtocols.Add(nwNewProtocol);
        }

        /// <summary>
        /// Writes one language-model element tagged with the application GUID and always returns
        /// true. The GVL comes first; the exit and init functions are written only with late NetVar
        /// initialization.
        /// </summary>
        public bool AddLanguageModel(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("language-model");
            xmlwriter.WriteAttributeString("application-id", XmlConvert.ToString(_application.MetaObject.ObjectGuid));

            this.WriteLm_NetVarGvl(xmlwriter);
            if (_application.EnableLateNetVarInitialization)
            {
                this.WriteLm_NetVarExit(xmlwriter);
                this.WriteLm_NetVarGvlInit(xmlwriter);
                this.WriteLm_NetVarExitConcurrent(xmlwriter);
                this.WriteLm_NetVarInitConcurrent(xmlwriter);
            }

            xmlwriter.WriteEndElement();

            return true;
        }
        
        /// <summary>
        /// For an application named "App" this yields "NetVar_App_GVL". The explicit init and exit
        /// POU names called by the generated functions are derived from it too.
        /// </summary>
        private string NetVarGvlName
        {
            get { return "NetVar_" + _application.MetaObject.Name + "_GVL"; }
        }

        private void WriteLm_NetVarGvl(XmlWriter xmlwriter)
        {
            xmlwriter.WriteStartElement("global-interface");
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(_application.NetVarGVLGuid));
            xmlwriter.WriteAttributeString("name", NetVarGvlName);

            StringBuilder sb = new StringBuilder();
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                // Protocols may append errors to _sbErrors themselves; once any appear, the
                // remaining protocols add no definitions.
                if (_sbErrors.Length > 0)
                    break;
                nwProtocol.AddGlobalDefinitions(_application, sb, _sbErrors);
            }

            string stAttrib = String.Empty;                                     // pragma: stAttrib
            // When errors exist, the linkalways attribute is added and the error text goes before
            // all attributes.
            if (_sbErrors.Length > 0)
                stAttrib = GetAttributeErrorGVL();

            if (_application.EnableLateNetVarInitialization)
            {
                stAttrib += AttributeInitOnOnlchange(NetVarGvlName);
            }

            stAttrib += GetAttributeOnApplication();
            stAttrib += AttributeImplicitOn();
            stAttrib += "VAR_GLOBAL\r\n";                                       // pragma: stVarHeader

            string stVarFooter = "END_VAR\r\n" + AttributeImplicitOff();        // pragma: stVarFooter

            xmlwriter.WriteElementString("interface", _sbErrors.ToString() + stAttrib + sb.ToString() + stVarFooter);

            xmlwriter.WriteEndElement();
        }

        private void WriteLm_NetVarExit(XmlWriter xmlwriter)
        {
            string stProgramName = "NetVar_" + _application.MetaObject.Name + "_GVL_Exit";
            xmlwriter.WriteStartElement("pou");
            // The GUID is derived from the GVL GUID and the function name. The same pair gives the
            // same id each time the model is generated.
            Guid programGuid = GuidHelper.CreateNameBasedGuid(_application.NetVarGVLGuid, stProgramName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(programGuid));
            xmlwriter.WriteAttributeString("name", stProgramName);
            // Runs in the before-global-exit slot 500 and calls the GVL's explicit exit POU with
            // FALSE through __LateCompiledExpr.
            string stInterface = "\r\n{attribute 'call_before_global_exit_slot' := '500'}\r\n{attribute 'linkalways'}\r\nFUNCTION " + stProgramName;
            xmlwriter.WriteElementString("interface", stInterface);

            System.Text.StringBuilder sbInit = new System.Text.StringBuilder();
            sbInit.AppendLine("__LateCompiledExpr('" + IdentifierConstants.GetExplicitExitPOUName(NetVarGvlName) + "(FALSE)');");
            xmlwriter.WriteElementString("body", sbInit.ToString());

            xmlwriter.WriteEndElement();
        }

        private void WriteLm_NetVarGvlInit(XmlWriter xmlwriter)
        {
            string stProgramName = "NetVar_" + _application.MetaObject.Name + "_GVL_Init";
            xmlwriter.WriteStartElement("pou");
            Guid programGuid = GuidHelper.CreateNameBasedGuid(_application.NetVarGVLGuid, stProgramName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(programGuid));
            xmlwriter.WriteAttributeString("name", stProgramName);
            // Runs in the after-global-init slot 500 and forwards its bInitRetains input to the
            // GVL's explicit init POU, with FALSE as the second argument.
            string stInterface = "\r\n{attribute 'call_after_global_init_slot' := '500'}\r\n{attribute 'linkalways'}\r\n" + "FUNCTION " + stProgramName + "\r\nVAR_INPUT\r\n\tbInitRetains : BOOL;\r\nEND_VAR\r\n";
            xmlwriter.WriteElementString("interface", stInterface);

            System.Text.StringBuilder sbInit = new System.Text.StringBuilder();
            sbInit.AppendLine("__LateCompiledExpr('" + IdentifierConstants.GetExplicitInitPOUName(NetVarGvlName) + "(bInitRetains, FALSE)');");
            xmlwriter.WriteElementString("body", sbInit.ToString());

            xmlwriter.WriteEndElement();
        }

        private static string GetInterfaceString(string name)
        {
            string retVal = "\r\n{attribute 'call_before_online_change_concurrent_slot' := '500'}\r\n{attribute 'linkalways'}\r\nFUNCTION " + name + "\r\nVAR_INPUT\r\n\tbOnlyCodeChanged : BOOL;\r\nEND_VAR";
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,21,10))
                retVal += "\r\nVAR\r\n    ultime : ULINT := 2000;\r\nEND_VAR";
            return retVal;
        }

        private void WriteLm_NetVarExitConcurrent(XmlWriter xmlwriter)
        {
            string stProgramName = "NetVar_" + _application.MetaObject.Name + "_GVL_ExitConcurrent";
            xmlwriter.WriteStartElement("pou");
            Guid programGuid = GuidHelper.CreateNameBasedGuid(_application.NetVarGVLGuid, stProgramName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(programGuid));
            xmlwriter.WriteAttributeString("name", stProgramName);
            string stInterface = GetInterfaceString(stProgramName);
            xmlwriter.WriteElementString("interface", stInterface);

            StringBuilder sbC = new StringBuilder();
            // When only code changed, the body does nothing. Otherwise each protocol's
            // prepare-online-change code runs first, then the GVL's explicit exit POU is called.
            sbC.AppendLine("IF NOT bOnlyCodeChanged THEN");
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                nwProtocol.AddPrepareOnlineChangeCode(sbC);
            }
            sbC.AppendLine("__LateCompiledExpr('" + IdentifierConstants.GetExplicitExitPOUName(NetVarGvlName) + "(FALSE)');");
            sbC.AppendLine("END_IF");
            xmlwriter.WriteElementString("body", sbC.ToString());
            xmlwriter.WriteEndElement();
        }

        private void WriteLm_NetVarInitConcurrent(XmlWriter xmlwriter)
        {
            string stProgramName = "NetVar_" + _application.MetaObject.Name + "_GVL_InitConcurrent";
            xmlwriter.WriteStartElement("pou");
            Guid programGuid = GuidHelper.CreateNameBasedGuid(_application.NetVarGVLGuid, stProgramName);
            xmlwriter.WriteAttributeString("id", XmlConvert.ToString(programGuid));
            xmlwriter.WriteAttributeString("name", stProgramName);
            // Counterpart of the exit-concurrent function, placed in the
            // after-online-change-concurrent slot 500.
            string stInterface = "\r\n{attribute 'call_after_online_change_concurrent_slot' := '500'}\r\n{attribute 'linkalways'}\r\nFUNCTION " + stProgramName + "\r\nVAR_INPUT\r\n\tbOnlyCodeChanged : BOOL;\r\nEND_VAR";
            xmlwriter.WriteElementString("interface", stInterface);


            StringBuilder sbC = new StringBuilder();
            sbC.AppendLine("IF NOT bOnlyCodeChanged THEN");
            // Order here is the reverse of the exit function: the explicit init POU runs first
            // with (FALSE, FALSE), then each protocol's late-init code.
            sbC.AppendLine("__LateCompiledExpr('" + IdentifierConstants.GetExplicitInitPOUName(NetVarGvlName) + "(FALSE, FALSE)');");
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                nwProtocol.AddLateInitCode(sbC);
            }
            sbC.AppendLine("END_IF");
            xmlwriter.WriteElementString("body", sbC.ToString());
            xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Collects what each protocol adds for the named task, in list order. The list is empty
        /// when no protocol exists; the element contents are defined by NetVarProtocol.
        /// </summary>
        public ArrayList GetTaskStartCode(string stTaskName)
        {
            ArrayList alCode = new ArrayList();
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                nwProtocol.AddTaskStartCode(stTaskName, alCode);
            }
            return alCode;
        }

        /// <summary>
        /// Same pattern as GetTaskStartCode, for the code placed at the end of the task.
        /// </summary>
        public ArrayList GetTaskEndCode(string stTaskName)
        {
            ArrayList alCode = new ArrayList();
            foreach (NetVarProtocol nwProtocol in _alProtocols)
            {
                nwProtocol.AddTaskEndCode(stTaskName, alCode);
            }
            return alCode;
        }

        /// <summary>
        /// All objects need a protocol name, a task that exists in the application's task
        /// configuration, and a list identifier that parses as UInt16, so "70000", "-1" or "" fail.
        /// Senders also need a valid interval when cyclic and a valid minimum gap when sent on
        /// change. Before compile, an on-event sender needs a BOOL event variable.
        /// </summary>
        private bool CheckNetVarProperties(INetVarProperties nwProps, bool bIsSender, INetVarTargetSettings nwTS)
        {
            if (nwProps.ProtocolName == string.Empty)
                return false;

            if (nwProps.TaskName == string.Empty || GetTask(nwProps.TaskName) == null)
                return false;

            try
            {
                UInt16.Parse(nwProps.ListIdentifier);
            }
            catch
            {
                return false;
            }

            if (bIsSender)
            {
                if (nwProps.TransmitCyclic)
                {
                    if (!CheckDuration(nwProps.Interval, nwTS, nwProps.ProtocolName))
                        return false;
                }
                if (nwProps.TransmitOnChange)
                {
                    if (!CheckDuration(nwProps.MinimumGap, nwTS, nwProps.ProtocolName))
                        return false;
                }
                if (_bBeforeCompile && nwProps.TransmitOnEvent)
                {
                    if (!CheckVariable(nwProps.EventVariable, "BOOL"))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the tasks of the first task-configuration object among the application's direct
        /// children. Returns an empty array when the meta object is null or no such child exists.
        /// </summary>
        static ITaskObject[] GetTasks(IApplicationObject appl)
        {
            IMetaObject metaAppl = appl.MetaObject;
            if (metaAppl == null)
                return new ITaskObject[0];
            foreach (Guid subguid in metaAppl.SubObjectGuids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaAppl.ProjectHandle, subguid);
                if (typeof(TaskConfig.ITaskConfigObject).IsAssignableFrom(sub.ObjectType))
                {
                    TaskConfig.ITaskConfigObject tco = (TaskConfig.ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(sub.ProjectHandle, sub.ObjectGuid).Object;
                    return tco.Tasks;
                }
            }
            return new ITaskObject[0];
        }

        /// <summary>
        /// Re-reads the task configuration on every call and compares names case-sensitively; null
        /// means not found.
        /// </summary>
        private ITaskObject GetTask(string stTaskName)
        {
            foreach (ITaskObject nwTask in GetTasks(_application))
            {
                if (stTaskName == nwTask.Name)
                    return nwTask;
            }
            return null;
        }

        /// <summary>
        /// The name must resolve to exactly one identifier with a type. For arrays the element type
        /// is compared, so ARRAY OF BOOL also passes for "BOOL". Type names are compared
        /// case-insensitively, and any exception yields false.
        /// </summary>
        private bool CheckVariable(string stVarName, string stType)
        {
            if (stVarName.Length == 0)
                return false;

            try
            {
                IPreCompileContext ctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(_application.MetaObject.ObjectGuid);
                string stExplicitVarName = String.Empty;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 10))
                    stExplicitVarName = stVarName;
                else
                    stExplicitVarName = APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(ctx.ApplicationGuid) + "." + stVarName;
                IIdentifierInfo[] nwII = ctx.GetIdentifierInfo(Guid.Empty, stExplicitVarName);

                if (nwII.Length != 1)
                    return false;

                if (nwII[0].Type == null)
                    return false;

                string stThisType;
                if (TypeClass.T_ARRAY == nwII[0].Type.Class)
                    stThisType = ((IArrayType)nwII[0].Type).Base.ToString();
                else
                    stThisType = nwII[0].Type.ToString();

                if (stThisType.ToUpperInvariant() != stType.ToUpperInvariant())
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// One scanner and token field are shared by all instances; each CheckDuration call
        /// re-initialises the scanner with its own text.
        /// </summary>
        static IScanner s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(String.Empty, false, false, false, false);
        static IToken s_token;

        /// <summary>
        /// The text must be exactly one duration literal followed by end of input, so "T#10ms"
        /// passes and "T#10ms T#5ms" or "10" fail. A set bSc flag or a zero duration is rejected.
        /// </summary>
        private bool CheckDuration(string stDuration, INetVarTargetSettings nwTS, string stProtocol)
        {
            s_scanner.Initialize(stDuration);
            if (s_scanner.GetNext(out s_token) == TokenType.Duration)
            {
                uint iDuration;
                bool bSc;
                s_scanner.GetDuration(s_token, out iDuration, out bSc);
                if (bSc)
                    return false;
                if (s_scanner.GetNext(out s_token) != TokenType.EndOfFile)
                    return false;
                if (iDuration == 0)
                    return false;

                // Only INetVarTargetSetting2 provides per-protocol bounds. A missing bound, or one
                // that scans to 0, is not enforced. Otherwise the values are compared directly:
                // with a minimum of 10, a duration of 5 fails.
                if (nwTS is INetVarTargetSetting2)
                {
                    INetVarTargetSetting2 nwTS2 = nwTS as INetVarTargetSetting2;

                    string mintime = nwTS2.GetMinInterval(stProtocol);
                    if (!String.IsNullOrEmpty(mintime))
                    {
                        uint min = nwTS2.ScanDuration(mintime);
                        if (min > 0 && iDuration < min)
                            return false;
                    }

                    string maxtime = nwTS2.GetMaxInterval(stProtocol);
                    if (!String.IsNullOrEmpty(maxtime))
                    {
                        uint max = nwTS2.ScanDuration(maxtime);
                        if (max > 0 && iDuration > max)
                            return false;
                    }
                }

                return true;
            }
            return false;
        }



        /// <summary>
        /// Walks up to the device object and reads this flag from its target settings; false when
        /// no device is found.
        /// </summary>
        bool PritatroByteOrder
        {
            get
            {
                int nProjectHandle = _application.MetaObject.ProjectHandle;
                Guid guid = _application.MetaObject.ObjectGuid;

                IDeviceObject deviceObject = FindDeviceObject(nProjectHandle, guid);
                if (deviceObject == null)
                    return false;

                IDeviceIdentification id = deviceObject.DeviceIdentification;
                ITargetSettings dts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
                return LocalTargetSettings.PritatroByteOrder.GetBoolValue(dts);
            }
        }

        bool PassPacketSizeToLibForChecking
        {
            get
            {
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
                    return false;

                int nProjectHandle = _application.MetaObject.ProjectHandle;
                Guid guid = _application.MetaObject.ObjectGuid;

                IDeviceObject deviceObject = FindDeviceObject(nProjectHandle, guid);
                if (deviceObject == null)
                    return false;

                IDeviceIdentification id = deviceObject.DeviceIdentification;
                ITargetSettings dts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(id);
                string stVersion = LocalTargetSettings.Version.GetStringValue(dts);
                try
                {
                    return new Version(stVersion) >= new Version(3, 5, 16, 0);
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Starts at the object itself and follows parent GUIDs. Returns null on reaching an empty
        /// GUID or an unreadable object.
        /// </summary>
        private static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
        {
            while (guid != Guid.Empty)
            {
                IMetaObject moParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (moParent == null)
                    return null;
                if (moParent.Object is IDeviceObject)
                    return moParent.Object as IDeviceObject;
                guid = moParent.ParentObjectGuid;
            }
            return null;
        }
        /// <summary>
        /// Same upward walk as FindDeviceObject, stopping at the first PLC logic object.
        /// </summary>
        private static IPlcLogicObject FindPlcLogicObject(int nProjectHandle, Guid guid)
        {
            while (guid != Guid.Empty)
            {
                IMetaObject moParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid);
                if (moParent == null)
                    return null;
                if (moParent.Object is IPlcLogicObject)
                    return moParent.Object as IPlcLogicObject;
                guid = moParent.ParentObjectGuid;
            }
            return null;
        }

        /// <summary>
        /// Depth-first, parent before children. It descends only into application objects, so
        /// applications below any other kind of child are not found.
        /// </summary>
        private void GetAllApplications(IMetaObject mo, List<IApplicationObject> alApplications)
        {
            foreach (Guid guid in mo.SubObjectGuids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(sub.ObjectType))
                {
                    IApplicationObject moa = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(sub.ProjectHandle, sub.ObjectGuid).Object;
                    alApplications.Add(moa);

                    GetAllApplications(moa.MetaObject, alApplications);
                }
            }
        }

        /// <summary>
        /// STRING and IPADDRESS values get single quotes and WSTRING values double quotes; other
        /// types are returned unchanged. The type match is exact and case-sensitive, and the value
        /// itself is not escaped.
        /// </summary>
        public static string FormatInitValue(string stValue, string stType)
        {
            if (stType == "IPADDRESS" || stType == "STRING")
                return "'" + stValue + "'";
            else if (stType == "WSTRING")
                return "\"" + stValue + "\"";
            return stValue;
        }

        internal static string GetErrorPragma(string stError)
        {
            return GetErrorPragma(stError, null);
        }
        internal static string GetErrorPragma(string stError, ISourcePosition pos)
        {
            StringBuilder sErrorMsg = new StringBuilder(stError.Length);
            foreach (char c in stError)
            {
                if (c == '\'')
                    sErrorMsg.Append("$'");
                else
                    sErrorMsg.Append(c);
            }

            string sPos = String.Empty;
            if (pos != null)
                sPos = string.Format("{{p {0}}}", pos.Position);
            return string.Format("{0}{{error '{1}'}}\r\n", sPos, sErrorMsg);
        }

        public static string GetMessageGuidPragma(IGVLObject gvl)
        {
            // Uses the GUID's default hyphenated format, the same as the Guid overload below.
            return "{messageguid '" + gvl.MetaObject.ObjectGuid.ToString() + "'}\r\n";
        }

        public static string GetMessageGuidPragma(Guid guid)
        {
            return "{messageguid '" + guid.ToString() + "'}\r\n";
        }

        /// <summary>
        /// Returns the byte size of the type. 0 means a string length that could not be resolved.
        /// </summary>
        /// <summary>
        /// Folds a constant expression (an array border, a string length) to its integer value.
        /// </summary>
        internal static bool ResolveLiteralExpression(IExpression2 expression, IPrecompileScope scope, out int nValue)
        {
            // A null expression or one with no literal value gives false and 0; otherwise the
            // signed long value is cast to int.
            nValue = 0;
            ILiteralValue literal = expression == null ? null : expression.Literal(scope as IScope);
            if (literal == null)
                return false;
            nValue = (int)literal.SignedLong;
            return true;
        }

        public static int GetTypeSize(IType type, IPrecompileScope scope)
        {
            // A STRING without a length gives 81, the same as an explicit length of 80 under the
            // length + 1 rule. A length that does not resolve to a non-zero value gives 0.
            if (type.Class == TypeClass.T_STRING)
            {
                IStringType str = type as IStringType;
                if (str.LengthExpression == null)
                    return 81;
                int nLength;
                NetVarLanguageModel.ResolveLiteralExpression((str.LengthExpression as IExpression2), scope, out nLength);
                if (nLength == 0) // error
                    return 0;
                return nLength + 1;
            }
            else if (type.Class == TypeClass.T_WSTRING)
            {
                IWStringType wstr = type as IWStringType;
                // A WSTRING without a length gives 162, matching 80 under the length * 2 + 2 rule;
                // for example, WSTRING(10) gives 22.
                if (wstr.LengthExpression == null)
                    return 162;
                int nLength;
                NetVarLanguageModel.ResolveLiteralExpression((wstr.LengthExpression as IExpression2), scope, out nLength);
                if (nLength != 0)
                    return nLength * 2 + 2;
                return 0;
            }
            // Any other type class is sized by the type-info service from its class alone.
            return ((ITypeInfo2)APEnvironment.LanguageModelMgr.TypeInfo).GetSize(type.Class, null);
        }

        #region Pragma Attributes

        public const string ATTRIBUTE_INIT_ON_ONLCHANGE = "{attribute 'init_on_onlchange'}";
        private static string AttributeInitOnOnlchange(string gvlName)
        {
            // Names the GVL for explicit init and exit handling. The late-initialization functions
            // call the explicit init and exit POUs derived from the same name.
            return "{attribute '" + CompileAttributes.ATTRIBUTE_EXPLICIT_INIT_EXIT_HANDLING + "' := '" + gvlName + "'}\r\n";
        }

        private const string ATTRIBUTE_HIDE = "{attribute 'hide'}\r\n";
        private const string ATTRIBUTE_NO_ANALYSES = "{attribute 'no-analysis'}\r\n";
        private const string ATTRIBUTE_NO_PRECOMPILE_CHECKS = "{attribute 'no-no_precompile_checks'}\r\n";
        /// <summary>
        /// The newest matching compiler version decides: 3.5.19 or later gives both attributes,
        /// 3.5.18 gives no-analysis, 3.5.15 to 3.5.17 gives hide, and older compilers get nothing.
        /// </summary>
        private static string GetAttributeOnApplication()
        {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 19, 0))
                return ATTRIBUTE_NO_PRECOMPILE_CHECKS + ATTRIBUTE_NO_ANALYSES;
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
                return ATTRIBUTE_NO_ANALYSES;
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0))
                return ATTRIBUTE_HIDE;
            return String.Empty;
        }

        private static string GetAttributeErrorGVL()
        {
            return "{attribute 'linkalways'}\r\n";
        }

        /// <summary>
        /// Opens the implicit block that AttributeImplicitOff closes after END_VAR.
        /// </summary>
        private static string AttributeImplicitOn()
        {
            return "{implicit on}\r\n";
        }

        private static string AttributeImplicitOff()
        {
            return "{implicit off}\r\n";
        }


        #endregion
    }
}
