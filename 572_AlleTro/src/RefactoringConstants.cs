using System;
using System.Collections.Generic;

namespace AlleTro
{
    /// <summary>
    /// Names here must match the objects, folders and variables in the project templates exactly.
    /// Lookups are by name, so renaming a value here breaks matching against existing projects.
    /// </summary>
    public static class RefactoringConstants
    {
        #region PLC Constants

        /// <summary>
        /// Empty Std.PLC type provided from ElreVia. 
        /// Make sure this Type really exists
        /// </summary>
        public static readonly int STANDARD_PLC_TYPE = 4096;

        /// <summary>
        /// Name of Folder containing mfb input-reads of the machinemodule.
        /// Important for Copy&Paste functionality.
        /// </summary>
        public static readonly string MFB02_INPUT_FOLDER_NAME = "MFB02_Input";

        /// <summary>
        /// Name of folder containing mfb output-writes of the machinemodule.
        /// Important for Copy&Paste functionality.
        /// </summary>
        public static readonly string MFB04_OUTPUT_FOLDER_NAME = "MFB04_Output";

        /// <summary>
        /// Name of the folder containing mfb MultiTask calls of the machinemodule.
        /// Important for Copy&Paste functionality.
        /// </summary>
        public static readonly string MFB05_MULTITASK_FOLDER_NAME = "MFB05_MultiTaskCalls";


        /// <summary>
        /// Name of the Action in the Folder of the mfb input-reads of the machinemodule also known as MFB02
        /// </summary>
        public static readonly string READ_INPUT_NAME = "I01_ReadInputs";

        /// <summary>
        /// Name of the Action in the Folder of the mfb ouput-reads of the machinemodule also known as MFB04.
        /// </summary>
        public static readonly string WRITE_OUTPUT_NAME = "O01_WriteOutputs";

        /// <summary>
        /// Name of the Action in the Folder of the mfb multitask implementation of the machinemodule also known as MFB05.
        /// </summary>
        public static readonly string MULTI_TASK_LOGIC = "MTC01_TaskMid";

        /// <summary>
        /// Name of the Action in the Folder of the mfb multitask implementation of the machinemodule also known as MFB05.
        /// </summary>
        public static readonly string MULTI_TASK_FREE = "MTC02_TaskFree";
        #endregion

        #region Education Kit Constants

        /// <summary>
        /// Name of the Alarm struct in the mfb template.
        /// </summary>
        public static readonly string STRUCT_ALARM = "AlarmHandling";

        /// <summary>
        /// Name of the Alarm ID in AlarmHandling.
        /// Used to Identify a Alarm in the AlarmList via AlarmID.
        /// </summary>
        public static readonly string ALARM_ID = "wAlarmID";

        /// <summary>
        /// Name of the AlarmValue in AlarmHandling.
        /// Contains Custom accessible informations about the alarm.
        /// Content of the message can be filled differently by depending on the machinemodules and the specific implementation.
        /// </summary>
        public static readonly string ALARM_VALUE = "dwAlarmValue";

        /// <summary>
        /// Name of the Alarm Message in AlarmHandling.
        /// Special instructions can be found in the specific machinemodule documentations.
        /// </summary>
        public static readonly string ALARM_MESSAGE = "sAlarmMessage";

        /// <summary>
        /// Name of the Alarm Category in AlarmHandling.
        /// Lists categories of the machine the alarm belongs to. Special instructions can be found in the specific machinemodule documentations.
        /// </summary>
        public static readonly string ALARM_CATEGORY = "dwAlarmCategory";

        /// <summary>
        /// Name of the Alarm Reaction in AlarmHandling.
        /// This variable defines the reaction of the machine in case of the appearence of the corresponding alarm.
        /// Lists categories of the machine the alarm belongs to. Special instructions can be found in the specific machinemodule documentations.
        /// </summary>
        public static readonly string ALARM_REACTION = "eAlarmReaction";

        /// <summary>
        /// Name of the Alarm Priority in AlarmHandling.
        /// A higher priority is given a higher alarm number.
        /// Special instructions can be found in the specific machinemodule documentations.
        /// </summary>
        public static readonly string ALARM_PRIORITY = "dwAlarmPriority";

        /// <summary>
        /// Name of the Alarm needs a ack in AlarmHandling.
        /// Defines if the alarm has to be manually quit if the cause of the alarm has been removed.
        /// Special instructions can be found in the specific machinemodule documentations.
        /// </summary>
        public static readonly string ALARM_ACKNEEDED = "xAlarmAckNeeded";

        /// <summary>
        /// Name of the Error Struct
        /// </summary>
        public static readonly string STRUCT_ERROR = "ErrorHandling";

        /// <summary>
        /// Name of the Error Code in ErrorHandling
        /// </summary>
        public static readonly string WERROR_CODE = "wErrorCode";

        /// <summary>
        /// Name of the Error Type in ErrorHandling
        /// </summary>
        public static readonly string WERROR_TYP = "eType";

        /// <summary>
        /// Name of the Error Reaction in ErrorHandling
        /// </summary>
        public static readonly string WERROR_REACTION = "eReaction";

        /// <summary>
        /// Name of the Error Priority in ErrorHandling
        /// </summary>
        public static readonly string WERROR_PRIORITY = "dwPriority";

        /// <summary>
        /// Name of the Error Ack Needed info in ErrorHandling
        /// </summary>
        public static readonly string WERROR_ACKNEEDED = "xAckNeeded";

        /// <summary>
        /// Name of the Error Text in ErrorHandling
        /// </summary>
        public static readonly string WERROR_TEXT = "sText";

        /// <summary>
        /// Name of the Error Detail in ErrorHandling
        /// </summary>
        public static readonly string WERROR_DETAIL = "dwErrorDetail";

        /// <summary>
        /// Name of the Error Category in ErrorHandling
        /// </summary>
        public static readonly string WERROR_CATEGORY = "dwCategory";

        /// <summary>
        /// Defined prefix of an alarms errorstruct.
        /// </summary>
        public static readonly string ERRORLIST_STRUCTURE_PREFIX = "MEL";



        #endregion

        #region Lanrovel Specific Constants

        /// <summary>
        /// Name of the Lanrovel specific folder containing the Visualsation.
        /// </summary>
        public static readonly String A20_VISUALISATION = "A20_Visualisation";

        /// <summary>
        /// Name of the Lanrovel specific folder that represents the Devicetree/List of Machine Modules.
        /// </summary>
        public static readonly string A10_MACHINE_MODULE_TREE = "A10_MachineModuleTree";

        /// <summary>
        /// Name of the Lanrovel specific folder which contains all the mfb calls that represent the App-Structure
        /// </summary>
        public static readonly string A11_MODULE_APP_CALLS = "A11_ModuleAppCalls";

        /// <summary>
        /// Name of the Lanrovel specific folder which contains all the pack-ml specifc Mode stuff.
        /// </summary>
        public static readonly string A12_PACKML_CONFIGURATION = "A12_PackML_Configuration";

        /// <summary>
        /// Name of the Lanrovel specific folder contianing machine module specific sources. For example free logic source files.
        /// </summary>
        public static readonly string A70_MACHINE_MODULE_SOURCES = "A70_MachineModuleSources";
        
        /// <summary>
        /// Name of the Template of a Lanrovel Empty module. The Template will be stored in a different folder that is not accessible from the device tree.
        /// </summary>
        public static readonly string EMPTY_MODULE_TEMPLATE = "MM_EmptyModule";

        public static readonly string EMPTY_MODULE_PACKML_TEMPLATE = "MM_EmptyModule_PackML";
        /// <summary>
        /// Name of the EmptyModule template as a substring.
        /// </summary>
        public static readonly string TEMPLATE_SUB_STRING = "EmptyModule";

        /// <summary>
        /// Contains TEMPLATE_SUB_STRING, so any name that matches it also matches
        /// TEMPLATE_SUB_STRING.
        /// </summary>
        public static readonly string TEMPLATE_SUB_STRING_PACKML = "EmptyModule_PackML";
      
        /// <summary>
        /// Name of the Lanrovel specific folder which contains all the varlistfolders for each mmmm.
        /// </summary>
        public static readonly string A55_VARLIST = "A55_VarLists";

        /// <summary>
        /// Begin statement to search for.
        /// </summary>
        public static readonly string BEGIN_VAR = "VAR_GLOBAL";

        /// <summary>
        /// End statement to search for.
        /// </summary>
        public static readonly string END_VAR = "END_VAR";

        
        /// <summary>
        /// Lanrovel specific Folder containing all the visualisationMachineModuleTemplates;
        /// </summary>
        public static readonly string VISU_OBJECTS = "Visu";

        /// <summary>
        /// Lanrovel specific SubFolder containing L_Main Visu
        /// </summary>
        public static readonly String VISU_OBJECTS_Main = "L_Main";

        public static readonly String CREATE_ACD_SLAVE_ACCESS_AUTOMATICALLY = "Create_ACD_Slave_Access_automatically";
        /// <summary>
        /// Name of the multimaster template.
        /// </summary>
        public static readonly String MMT_OBJECT_NAME = "MMT";

        /// <summary>
        /// Input variable of the multimaster template.
        /// </summary>
        public static readonly String MMT_SLAVE_INPUT_MASTERBUS = "masterBus";

        /// <summary>
        /// Input variable of the multimaster template.
        /// </summary>
        public static readonly String MMT_SLAVE_INPUT_MMADDRESS = "MM_Address";

        /// <summary>
        /// Input variable of the multimaster template.
        /// </summary>
        public static readonly String MMT_SLAVE_OUTPUT_SLAVEBUS = "slaveBus";

        /// <summary>
        /// Markup comment string that encloses an appended new piece of code while adding a new slave in MFB06.
        /// </summary>
        public static readonly String ACD_SLAVE_START_COMMENT = "// ---------- ACD SLAVES ACCESS START  -   DO NOT CHANGE !----------------------";

        /// <summary>
        /// Markup comment string that encloses an appended new piece of code while adding a new slave in MFB06.
        /// </summary>
        public static readonly String ACD_SLAVE_END_COMMENT = "// ---------- ACD SLAVES ACCESS END  -   DO NOT CHANGE !------------------------";

        /// <summary>
        /// Markup comment string that encloses an appended new piece of code while adding a new slave in 'MFB ACD Multi Instances'.
        /// </summary>
        public static readonly String ACD_MULTI_INSTANCE_START_COMMENT = "// ---------- ACD MULTI INSTANCE START  -   DO NOT CHANGE !-----------------------";

        /// <summary>
        /// Markup comment string that encloses an appended new piece of code while adding a new slave in 'MFB ACD Multi Instances'.
        /// </summary>
        public static readonly String ACD_MULTI_INSTANCE_END_COMMENT = "// ---------- ACD MULTI INSTANCE END  -   DO NOT CHANGE !-------------------------";

        /// <summary>
        /// Markup comment string that encloses custom mode declarations and initializations.
        /// </summary>
        public static readonly String CUSTOMUSERMODES_START_COMMENT = "// ---------- CUSTOM USER MODES START  -   DO NOT CHANGE !---------------------";

        /// <summary>
        /// Markup comment string that encloses custom mode declarations and initializations.
        /// </summary>
        public static readonly String CUSTOMUSERMODES_END_COMMENT = "// ---------- CUSTOM USER MODES END  -   DO NOT CHANGE !-----------------------";

        /// <summary>
        /// String for the Action Parent-Folder to search for FB's for modes
        /// </summary>
        public static readonly String FOLDER_MODAPP = "ModApp";

        /// <summary>
        /// String for the Action Parent-Folder to search for FB's for modes
        /// </summary>
        public static readonly String FOLDER_MODES = "Modes";

        /// <summary>
        /// Name of the standard PackML mode FB in Packml template.
        /// </summary>
        public static readonly String FB_L_USERMODES_PACKML = "L_UserModes_PackML";

        /// <summary>
        /// Name of the standard PackML Configuration template.
        /// </summary>
        public static readonly String FB_PACKMLCONFIG = "PackMLConfig";


        /// <summary>
        /// Name of the user defined folder for custom mode related registrations.
        /// </summary>
        public static readonly String USERDEFINED = "UserDefined";

        /// <summary>
        /// Name of the mode templates type structure.
        /// </summary>
        public static readonly String TYPE_L_USERMODES_PACKML = "L_UserModes_PackML";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_EMODE = "eMode";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XINUSE = "xInUse";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_SNAME = "sName";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSSTOPPED = "xEnableModeTransStopped";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSIDLE = "xEnableModeTransIdle";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSSUSPENDED = "xEnableModeTranssuspended";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSEXECUTE = "xEnableModeTransExecute";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSABORTED = "xEnableModeTransAborted";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSHELD = "xEnableModeTransHeld";

        /// <summary>
        /// Name of the mode template input variable.
        /// </summary>
        public static readonly String FB_INP_XENABLEMODETRANSCOMPLETE = "xEnableModeTransComplete";

        /// <summary>
        /// a iec compliant true
        /// </summary>
        public static readonly String IEC_TRUE = "TRUE";

        /// <summary>
        /// Name of the standard empty module mode template.
        /// </summary>
        public static readonly String EMPTY_MODE_TEMPLATENAME = "M01_EmptyModule_PackML_Producing";

        /// <summary>
        /// Name of the ACD Multistance wACDChannel Variable
        /// </summary>
        public static readonly string ACD_MULTI_COUNT_VAR = "wACDChannel";

        /// <summary>
        /// Name of the keyword to identify producing mode FB's.
        /// </summary>
        public static readonly String KEYWORD_PRODUCING = "Producing";

        /// <summary>
        /// Name of the keyword to identify maintenance mode FB's.
        /// </summary>
        public static readonly String KEYWORD_MAINTENANCE = "Maintenance";

        /// <summary>
        /// Name of the keyword to identify manual mode FB's.
        /// </summary>
        public static readonly String KEYWORD_MANUAL = "Manual";

        #endregion

        #region Helper Constants

        /// <summary>
        /// Name of the varlist;
        /// </summary>
        public static readonly string VARLIST_MM_Dcl = "MM_Dcl";

        /// <summary>
        /// Name of the varlist.
        /// </summary>
        public static readonly string VARLIST_MM_IO = "MM_IO";

        /// <summary>
        /// Name of varlist.
        /// </summary>
        public static readonly string VARLIST_MM_Par = "MM_Par";

        /// <summary>
        /// Name of varlist.
        /// </summary>
        public static readonly string VARLIST_MM_Vis = "MM_Vis";
      
        /// <summary>
        /// Name of varlist
        /// </summary>
        public static readonly string VARLIST_MM_PD = "MM_PD";

        /// <summary>
        /// Name of the prefix for mfb functionalblock.
        /// </summary>
        public static readonly string MFB_PREFIX = "MFB_";

        /// <summary>
        /// Name of the prefix of the function block containing the parameter variables.
        /// </summary>
        public static readonly string MPAR_PREFIX = "MPar_";

        /// <summary>
        /// Name of the prefix for the application mapping.
        /// </summary>
        public static readonly string MAP_PREFIX = "MAP_";

        /// <summary>
        /// Name of the postfix to which .App is added to distinct it from Modules FB.
        /// </summary>
        public static readonly string APP_POSTFIX = ".App";


        /// <summary>
        /// Name of the prefix for the io function block
        /// </summary>
        public static readonly string MIO_PREFIX = "MIO_";

        /// <summary>
        /// Name of the prefix for the module data model function block.
        /// </summary>
        public static readonly string MPD_PREFIX = "MPD_";

        /// <summary>
        /// Name of the prefix for the module visualisation function block.
        /// </summary>
        public static readonly string MVIS_PREFIX = "MVis_";

        /// <summary>
        /// Name of the substring 'sc' for ACD slave channel.
        /// </summary>
        public static readonly string SC_SUBSTRING = "sc";

        /// <summary>
        /// Name of the machine module folders prefix.
        /// </summary>
        public static readonly string MM_PREFIX = "MM_";

        /// <summary>
        /// Name of the Postfix appended to all PackML related modules.
        /// </summary>
        public static readonly string PACKML_POSTFIX = "_PackML";
    

        #endregion

        #region PlcType Guids of transfered Objects
        /// <summary>
        /// PlcType Guid of BinaryArchiveWriter - ASPlcObjectGuids.cs
        /// </summary>
        public static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");

        /// <summary>
        /// PlcType Guid of BinaryArchiveReader - ASPlcObjectGuids.cs
        /// </summary>
        public static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

        /// <summary>
        /// PlcType Guid of GVLObject - ASPlcObjectGuids.cs
        /// </summary>
        public static readonly Guid GUID_GVLOBJECT = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

        /// <summary>
        /// PlcType Guid of DeleteObject - ASPlcObjectGuids.cs
        /// </summary>
        public static readonly Guid GUID_DELETEOBJECT = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        #endregion
    }
}
