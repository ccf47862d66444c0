using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Outcome of an import conflict, used both as the per-object default and as the reporter's
    /// answer.
    /// </summary>
    public enum ConflictResolve
    {
        /// <summary>
        /// Tries to replace the existing object
        /// </summary>
        [ReleasedEnumMember]
        Replace,
        /// <summary>
        /// copys the existing object and adds it with a new GUID
        /// </summary>
        [ReleasedEnumMember]
        Copy,
        /// <summary>
        /// skips the object
        /// </summary>
        [ReleasedEnumMember]
        Skip,
        // The names of the IEC exchange plug-in (507): a copy is added as a new object; AskUser leaves the
        // answer to the user.
        AddAsNew = Copy,
        AskUser
    }

    /// <summary>
    /// Values of the handleUnknown attribute of a Data element; the member names are lower case to
    /// match the attribute text.
    /// </summary>
    public enum HandleUnknown
    {
        /// <summary>
        /// store the data element in source project
        /// </summary>
        [ReleasedEnumMember]
        preserve,
        /// <summary>
        /// discard the data element during target project generation
        /// </summary>
        [ReleasedEnumMember]
        discard,
        /// <summary>
        /// generation of the template element &lt;implementation&gt; inside an action or a transition
        /// </summary>
        [ReleasedEnumMember]
        implementation,
        // The names the IEC exchange plug-in (507) reads and sets.
        Preserve = preserve,
        Discard = discard,
        Reject = implementation
    }

    /// <summary>
    /// Kind of an exchange object, shared by the export and import object trees. Members are
    /// referenced by name in the interfaces; new kinds can be added before UnknownObject.
    /// </summary>
    public enum IecXchangeObjectType
    {
        [ReleasedEnumMember]
        DataType,
        [ReleasedEnumMember]
        POU,
        [ReleasedEnumMember]
        Action,
        [ReleasedEnumMember]
        Transition,
        [ReleasedEnumMember]
        Configuration,
        [ReleasedEnumMember]
        Resource,
        [ReleasedEnumMember]
        GlobalVars,
        [ReleasedEnumMember]
        Task,
        [ReleasedEnumMember]
        Method,
        [ReleasedEnumMember]
        Property,
        [ReleasedEnumMember]
        Interface,
        [ReleasedEnumMember]
        Union,
        [ReleasedEnumMember]
        Libraries,
        [ReleasedEnumMember]
        Custom,
        [ReleasedEnumMember]
        ProjectInformation,
        [ReleasedEnumMember]
        NameSpace,
        [ReleasedEnumMember]
        ProgramInstances,
        [ReleasedEnumMember]
        NetworkVariablesReceiver,
        [ReleasedEnumMember]
        ExternalFileObject,
        [ReleasedEnumMember]
        ContentHeader,
        [ReleasedEnumMember]
        FileHeader,
        [ReleasedEnumMember]
        Instances,
        [ReleasedEnumMember]
        Types,
        /// <summary>
        /// Folder entries matter when ExportFolderStructure is set.
        /// </summary>
        [ReleasedEnumMember]
        Folder,
        /// <summary>
        /// Kind for any element that matches no other member.
        /// </summary>
        [ReleasedEnumMember]
        UnknownObject,
        // The names the IEC exchange plug-in (507) gives the kinds: one value per kind, so that what its export
        // and import objects set the service and the dialogs read.
        ActionObject = Action,
        Application = Resource,
        CustomObject = Custom,
        Device = Configuration,
        ExternalFile = ExternalFileObject,
        GlobalVariableList = GlobalVars,
        Gvl = GlobalVars,
        IecPou = POU,
        IecPouMethod = Method,
        InterfaceProperty = Property,
        LibraryManager = Libraries,
        NamespaceDeclaration = NameSpace,
        NetworkVariableList = NetworkVariablesReceiver,
        OT_Instances = Instances,
        OT_Program = ProgramInstances,
        ProgramInstance = ProgramInstances,
        ProjectInfo = ProjectInformation,
        TaskConfiguration = Task,
        TaskObject = Task,
        TransitionObject = Transition,
        TypesGlobalNamespace = Types
    }
}
