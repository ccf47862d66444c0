/*
 * Builds, as one XML string, the implicit code that gives each task its own copy of a task-local
 * GVL. GetLanguageModel drives the process, and every Add method appends a "language-model"
 * element to the same XmlTextWriter, which writes into a StringWriter. The output holds a struct
 * type with one component per non-static variable and an implicit GVL. That GVL has an array of
 * the struct with one slot per task, a sync instance and a per-task status array. It also holds
 * one put-copy function for the writer task and one get-copy function for each other task. The
 * writer is closed at the end, so one instance yields one model.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Projects;


namespace PELTELOR.ElreVia.GVLObject
{
    public class TaskLocalVariablesHelper : ILanguageModelProvider
    {
        /// <summary>
        /// Source GVL whose object guid and implicit DUT and GVL guids go into the generated
        /// element ids.
        /// </summary>
        private TasklocalGVLObject _tasklocalGVL;
        private IPreCompileContext2 _precom;

        private Guid _guidApplication = Guid.Empty;

        private Guid _objectGuidGVL = Guid.Empty;

        /// <summary>
        /// Signature of the task-local GVL; its variables and its writer-task attribute drive all
        /// generated code.
        /// </summary>
        private ISignature _signTaskLocalGVL;

        StringWriter _stringwriter;

        XmlTextWriter _xmlwriter;

        private static readonly Guid SYNC_FB_GUID = new Guid("{32567936-8BD5-48B3-A6D1-380040D23A29}");
        private static readonly Guid ENTER_READ_METHOD_GUID = new Guid("{77C4A999-7AE3-42CE-B90A-14BF60326DA2}"); 
        private static readonly Guid LEAVE_READ_METHOD_GUID = new Guid("{58034A37-7934-4EDC-A0E1-05CD5AE0A3C0}");
        private static readonly Guid RESERVE_WRITE_METHOD_GUID = new Guid("{2AFACB75-305E-460C-B318-61F35A8429FB}");
        private static readonly Guid FREE_WRITE_METHOD_GUID = new Guid("{131A480D-BD0D-4622-AAE8-3588E6412242}");

        /// <summary>
        /// Reads the object guid from tasklocalGVL, so a null tasklocalGVL throws at construction.
        /// </summary>
        public TaskLocalVariablesHelper(Guid guidApplication, TasklocalGVLObject tasklocalGVL, IPreCompileContext2 precom, ISignature signTaskLocalGVL)
        {
            this._guidApplication = guidApplication;

            this._tasklocalGVL = tasklocalGVL;
            this._objectGuidGVL = tasklocalGVL.MetaObject.ObjectGuid;

            this._precom = precom;
            this._signTaskLocalGVL = signTaskLocalGVL;

            this._stringwriter = new StringWriter();
            this._xmlwriter = new XmlTextWriter(_stringwriter);
        }

        public static string GetNameAttributes(string stGVLOrgName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"{attribute 'impl_task_local_gvl_name' := '" + GetTaskLocalVariablesGVLName(stGVLOrgName) + "'}");
            sb.AppendLine(@"{attribute 'impl_task_local_array_name' := '" + TaskLocalVariablesArrayName + "'}");
            return sb.ToString();
        }

        public static string GetTaskLocalVariablesGVLName(string stGVLOrgName)
        {
            return stGVLOrgName + "__TaskLocalVarsGVL";
        }

        public static string GetTaskLocalVariablesDUTName(string stGVLOrgName)
        {
            return stGVLOrgName + "__TaskLocalVarsDUT";
        }
        /// <summary>
        /// Struct component name for a GVL variable, e.g. variable "x" becomes "__x".
        /// </summary>
        public static string GetTaskLocalVariablesComponentName(IVariable var)
        {
            return "__" + var.OrgName;
        }

        public static string TaskLocalVariablesArrayName
        {
            get { return @"__TaskLocalVarsArray"; }
        }

        public static string BOLTType
        {
            get { return "CAA.BOLT"; }
        }

        public static string TaskLocalSyncVariableName
        {
            get { return "__boltSync"; }
        }

        public static string TaskLocalFreeStatusArray
        {
            get { return "__bFreeArray"; }
        }

        public static string GetTaskLocalVariablesGetCopyFunctionName(string stGVLOrgName, string stTaskName)
        {
            return stGVLOrgName + "__TaskLocalVars_GetCopy__" + stTaskName;
        }

        public static string GetTaskLocalVariablesPutCopyFunctionName(string stGVLOrgName, string stTaskName)
        {
            return stGVLOrgName + "__TaskLocalVars_PutCopy__" + stTaskName;
        }

        /// <summary>
        /// Any exception from the loader is swallowed and reported as false, as is a null result.
        /// </summary>
        private static bool AddCAATypesExternLibrary(int nProjectHandle, Guid guidApplication)
        {
            try
            {
                // add always the corrct lib-release.
                if (((ILibraryLoader9)APEnvironment.LibraryLoader).LoadSystemPlaceholderLibrary("CAA Types", "CAA Types Extern, 3.5.13.0 (CAA Technical Workgroup)", nProjectHandle, guidApplication, Guid.Empty, true) == null)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the DUT and GVL elements before the writer-task check, so with no writer task
        /// attribute, or no task of that name, null is returned instead of the partial XML.
        /// </summary>
        public string GetLanguageModel()
        {
            AddCAATypesExternLibrary((APEnvironment.Engine as Core.IEngine).Projects.PrimaryProject.Handle, this._guidApplication);

            _xmlwriter.WriteStartElement("language-model-list");

            // addding for each task a getcopy and a putcopy function
            List<ITaskInfo> tasks = new List<ITaskInfo>(this._precom.AllTasks);

            AddImplicitTaskLocalVariablesDUT();

            AddImplicitTaskLocalVariablesGVL();

            // writer task...
            string stWriterTask = this._signTaskLocalGVL.GetAttributeValue(CompileAttributes.ATTRIBUTE_TASKLOCALGVL);
            if (String.IsNullOrEmpty(stWriterTask))
                return null;

            // Task names are compared case-insensitively through ToUpperInvariant; the first match
            // wins.
            ITaskInfo itWriterTaskInfo = tasks.Find(delegate (ITaskInfo x) { return x.TaskName.ToUpperInvariant() == stWriterTask.ToUpperInvariant(); });
            if (itWriterTaskInfo == null)
                return null;

            // A task's position in the AllTasks copy is its slot index in both generated arrays,
            // so the writer task gets the slot at its own position.
            AddPutCopyFunction(itWriterTaskInfo, tasks.IndexOf(itWriterTaskInfo));

            for (int i = 0; i < tasks.Count; i++)
            {
                ITaskInfo itTaskInfoTmp = tasks[i];
                // Compared by reference against the found writer task, so every other task gets
                // exactly one get-copy function.
                if (itTaskInfoTmp == itWriterTaskInfo)
                    continue;

                AddGetCopyFunction(itTaskInfoTmp, i);
            }

            _xmlwriter.WriteEndElement();

            _xmlwriter.Close();

            return this._stringwriter.ToString();
        }

        /// <summary>
        /// Emits the struct that mirrors the GVL: same filter and order as the put and get
        /// functions use, so the struct layout follows the variable order.
        /// </summary>
        public void AddImplicitTaskLocalVariablesDUT()
        {
            LStringBuilder sbDutInterface = new LStringBuilder();
            string stGVLDUTName = GetTaskLocalVariablesDUTName(_signTaskLocalGVL.OrgName);

            sbDutInterface.AppendLine("{implicit on}");
            sbDutInterface.AppendLine("{attribute 'no_online_change'}");
            sbDutInterface.AppendLine("{attribute 'linkalways'}");

            sbDutInterface.AppendLine("TYPE " + stGVLDUTName + " :");
            sbDutInterface.AppendLine("STRUCT");
            foreach (IVariable var in _signTaskLocalGVL.All.Where(var => !var.GetFlag(VarFlag.StaticMemberOfFb)))
            {
                // A declared initial value is carried over, e.g. "x : INT := 5" yields "__x: INT
                // := 5;".
                string stDecl = GetTaskLocalVariablesComponentName(var) + ": " + var.Type;
                if (var.Initial != null)
                    stDecl += " := " + var.Initial;
                sbDutInterface.AppendLine("\t" + stDecl + ";");
            }
            sbDutInterface.AppendLine("END_STRUCT");
            sbDutInterface.AppendLine("END_TYPE");

            this._xmlwriter.WriteStartElement("language-model");
            this._xmlwriter.WriteAttributeString("application-id", this._guidApplication.ToString());
            this._xmlwriter.WriteStartElement("data-type");
            this._xmlwriter.WriteAttributeString("inhibit-online-change", "true");
            this._xmlwriter.WriteAttributeString("object-id", XmlConvert.ToString(this._objectGuidGVL));
            this._xmlwriter.WriteAttributeString("id", XmlConvert.ToString(this._tasklocalGVL.GuidImplicitDUT));
            this._xmlwriter.WriteAttributeString("name", stGVLDUTName);
            this._xmlwriter.WriteElementString("interface", sbDutInterface.ToString());
            this._xmlwriter.WriteEndElement();
            this._xmlwriter.WriteEndElement();
        }


        /// <summary>
        /// The array and status array are both sized by the task count, matching the indexes handed
        /// to the copy functions.
        /// </summary>
        public void AddImplicitTaskLocalVariablesGVL()
        {
            LStringBuilder sbGVLInterface = new LStringBuilder();
            sbGVLInterface.AppendLine("{implicit on}");
            sbGVLInterface.AppendLine("{attribute 'linkalways'}");
            sbGVLInterface.AppendLine("VAR_GLOBAL");
            int iTasks = this._precom.AllTasks.Length;
            string stGVLDUTName = GetTaskLocalVariablesDUTName(_signTaskLocalGVL.OrgName);

            // With three tasks this yields ": ARRAY[0..2] OF G__TaskLocalVarsDUT;".
            string stArrayDecl = string.Format(": ARRAY[0..{0}] OF {1};", iTasks - 1, stGVLDUTName);

            sbGVLInterface.AppendLine("\t" + TaskLocalVariablesArrayName + stArrayDecl);
            // the fb-inst.
            sbGVLInterface.AppendLine("\t" + TaskLocalSyncVariableName + ": " + BOLTType + ";");
            // The repeat form n(TRUE) starts every status entry as TRUE; with three tasks it reads
            // [3(TRUE)].
            sbGVLInterface.AppendFormat("\t" + TaskLocalFreeStatusArray + ": ARRAY[0..{0}] OF BOOL := [{1}(TRUE)];\r\n", iTasks - 1, iTasks);
            sbGVLInterface.AppendLine("END_VAR\r\n");

            string stGVLName = GetTaskLocalVariablesGVLName(_signTaskLocalGVL.OrgName);

            _xmlwriter.WriteStartElement("language-model");
            _xmlwriter.WriteAttributeString("application-id", this._guidApplication.ToString());
            _xmlwriter.WriteStartElement("global-interface");
            _xmlwriter.WriteAttributeString("object-id", XmlConvert.ToString(this._objectGuidGVL));
            _xmlwriter.WriteAttributeString("id", XmlConvert.ToString(this._tasklocalGVL.GuidImplicitGVL));
            _xmlwriter.WriteAttributeString("name", stGVLName);
            _xmlwriter.WriteElementString("interface", sbGVLInterface.ToString());
            _xmlwriter.WriteEndElement();
            _xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Generated function copies the writer task's slot back into the real GVL variables,
        /// guarded by the sync instance's Reserve and Free calls.
        /// </summary>
        public void AddPutCopyFunction(ITaskInfo taskInfo, int iTaskIndex)
        {
            // The first non-static variable marks the start of the region that ptrDest treats as
            // one struct of the DUT type.
            IVariable varComponent = _signTaskLocalGVL.All.Where(var => !var.GetFlag(VarFlag.StaticMemberOfFb)).FirstOrDefault();
            // A GVL without non-static variables produces no function.
            if (varComponent == null)
                return;

            string stComponent = _signTaskLocalGVL.OrgName + @"." + varComponent.OrgName;
            string stFunc = GetTaskLocalVariablesPutCopyFunctionName(_signTaskLocalGVL.OrgName, taskInfo.TaskName);
            string stGVLName = GetTaskLocalVariablesGVLName(_signTaskLocalGVL.OrgName);
            string stArrayName = stGVLName + "." + TaskLocalVariablesArrayName;
            string stSyncVar = stGVLName + "." + TaskLocalSyncVariableName;
            string stFreeStatusArray = stGVLName + "." + TaskLocalFreeStatusArray;

            LStringBuilder sbFuncBody = new LStringBuilder();
            LStringBuilder sbFuncDecl = new LStringBuilder();

            sbFuncDecl.AppendLine("{implicit on}");
            sbFuncDecl.AppendFormat("FUNCTION {0} : BOOL\r\n", stFunc);
            sbFuncDecl.AppendLine("VAR");
            sbFuncDecl.AppendFormat("\tptrDest : POINTER TO {0};\r\n", GetTaskLocalVariablesDUTName(_signTaskLocalGVL.OrgName));
            sbFuncDecl.AppendLine("END_VAR");
            sbFuncDecl.AppendLine("VAR_STAT");
            // Static ticket keeps its value between calls and is passed to Reserve on every call.
            sbFuncDecl.AppendLine("\ts_ctTicket : CAA.COUNT := 0;\r\n");
            sbFuncDecl.AppendLine("END_VAR");

            sbFuncBody.AppendLine("{implicit on}");
            sbFuncBody.AppendLine("{nobp}");
            // A FALSE status entry means an earlier Free did not succeed, so Free is retried
            // before a new reservation.
            sbFuncBody.AppendFormat("IF NOT {0}[{1}] THEN\r\n", stFreeStatusArray, iTaskIndex);
            sbFuncBody.AppendFormat("\t{0}[{1}] := {2}.Free();\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendLine("END_IF");
            // AND_THEN short-circuits, so Reserve is only called when the status entry is TRUE.
            sbFuncBody.AppendFormat("IF {0}[{1}] AND_THEN {2}.Reserve(s_ctTicket) THEN\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendFormat("\tptrDest := ADR({0});\r\n", stComponent);
            // The whole struct is assigned in one step, from the task's array slot into the GVL
            // memory.
            sbFuncBody.AppendFormat("\tptrDest^ := {0}[{1}];\r\n", stArrayName, iTaskIndex);
            // Status is set to the Free result, so a failed Free leaves FALSE and triggers the
            // retry on the next call.
            sbFuncBody.AppendFormat("\t{0}[{1}] := {2}.Free();\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendLine("END_IF");
            sbFuncBody.AppendLine("{bp}");
            sbFuncBody.AppendLine("{implicit off}");

            this._xmlwriter.WriteStartElement("language-model");
            this._xmlwriter.WriteAttributeString("application-id", this._guidApplication.ToString());
            this._xmlwriter.WriteStartElement("pou");
            this._xmlwriter.WriteAttributeString("object-id", XmlConvert.ToString(this._objectGuidGVL));
            // Name-based SHA1 guid from the type guid, the GVL's object guid and the function
            // name, so the same GVL and task name give the same id each time.
            this._xmlwriter.WriteAttributeString("id", XmlConvert.ToString(GuidHelper.CreateNameBasedGuid(TasklocalGVLObject.TYPEGUID, this._tasklocalGVL.MetaObject.ObjectGuid, stFunc, GuidHelper.UUIDVersion.NameBasedSHA1)));
            this._xmlwriter.WriteAttributeString("task-id", XmlConvert.ToString(taskInfo.TaskGuid));
            this._xmlwriter.WriteAttributeString("slot", XmlConvert.ToString(80000));
            this._xmlwriter.WriteAttributeString("name", stFunc);
            this._xmlwriter.WriteElementString("interface", sbFuncDecl.ToString());
            this._xmlwriter.WriteElementString("body", sbFuncBody.ToString());
            this._xmlwriter.WriteEndElement();
            this._xmlwriter.WriteEndElement();
        }

        /// <summary>
        /// Mirror of AddPutCopyFunction for reading tasks: copies the GVL variables into this
        /// task's slot under Enter and Leave.
        /// </summary>
        public void AddGetCopyFunction(ITaskInfo taskInfo, int iTaskIndex)
        {
            IVariable varComponent = _signTaskLocalGVL.All.Where(var => !var.GetFlag(VarFlag.StaticMemberOfFb)).FirstOrDefault();
            if (varComponent == null)
                return;

            string stComponent = _signTaskLocalGVL.OrgName + @"." + varComponent.OrgName;
            string stFunc = GetTaskLocalVariablesGetCopyFunctionName(_signTaskLocalGVL.OrgName, taskInfo.TaskName);
            string stGVLName = GetTaskLocalVariablesGVLName(_signTaskLocalGVL.OrgName);
            string stArrayName = stGVLName + "." + TaskLocalVariablesArrayName;
            string stSyncVar = stGVLName + "." + TaskLocalSyncVariableName;
            string stFreeStatusArray = stGVLName + "." + TaskLocalFreeStatusArray;

            LStringBuilder sbFuncBody = new LStringBuilder();
            LStringBuilder sbFuncDecl = new LStringBuilder();

            sbFuncDecl.AppendLine("{implicit on}");
            sbFuncDecl.AppendFormat("FUNCTION {0} : BOOL\r\n", stFunc);
            sbFuncDecl.AppendLine("VAR");
            sbFuncDecl.AppendFormat("\tptrSource : POINTER TO {0};\r\n", GetTaskLocalVariablesDUTName(_signTaskLocalGVL.OrgName));
            sbFuncDecl.AppendLine("END_VAR");

            sbFuncBody.AppendLine("{implicit on}");
            sbFuncBody.AppendLine("{nobp}");
            sbFuncBody.AppendFormat("IF NOT {0}[{1}] THEN\r\n", stFreeStatusArray, iTaskIndex);
            // A FALSE status entry means an earlier Leave did not succeed, so Leave is retried
            // first.
            sbFuncBody.AppendFormat("\t{0}[{1}] := {2}.Leave();\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendLine("END_IF");
            // Enter is only called when the status entry is TRUE, because AND_THEN short-circuits.
            sbFuncBody.AppendFormat("IF {0}[{1}] AND_THEN {2}.Enter() THEN\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendFormat("\tptrSource := ADR({0});\r\n", stComponent);
            // Copy direction is the reverse of the put-copy function: GVL memory into the task's
            // array slot.
            sbFuncBody.AppendFormat("\t{0}[{1}] := ptrSource^;\r\n", stArrayName, iTaskIndex);
            sbFuncBody.AppendFormat("\t{0}[{1}] := {2}.Leave();\r\n", stFreeStatusArray, iTaskIndex, stSyncVar);
            sbFuncBody.AppendLine("END_IF");
            sbFuncBody.AppendLine("{bp}");
            sbFuncBody.AppendLine("{implicit off}");

            this._xmlwriter.WriteStartElement("language-model");
            this._xmlwriter.WriteAttributeString("application-id", this._guidApplication.ToString());
            this._xmlwriter.WriteStartElement("pou");
            this._xmlwriter.WriteAttributeString("object-id", XmlConvert.ToString(this._objectGuidGVL));
            this._xmlwriter.WriteAttributeString("id", XmlConvert.ToString(GuidHelper.CreateNameBasedGuid(TasklocalGVLObject.TYPEGUID, this._tasklocalGVL.MetaObject.ObjectGuid, stFunc, GuidHelper.UUIDVersion.NameBasedSHA1)));
            this._xmlwriter.WriteAttributeString("task-id", XmlConvert.ToString(taskInfo.TaskGuid));
            this._xmlwriter.WriteAttributeString("slot", XmlConvert.ToString(20000));
            this._xmlwriter.WriteAttributeString("name", stFunc);
            this._xmlwriter.WriteElementString("interface", sbFuncDecl.ToString());
            this._xmlwriter.WriteElementString("body", sbFuncBody.ToString());
            this._xmlwriter.WriteEndElement();
            this._xmlwriter.WriteEndElement();
        }
    }
}
