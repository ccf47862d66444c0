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
        Skip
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
        implementation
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
        UnknownObject
    }
}
