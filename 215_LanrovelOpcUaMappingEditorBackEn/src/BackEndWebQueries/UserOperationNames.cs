/*
 * Lower-case string keys naming the operations a user can perform in the mapping editor: cut, copy
 * and paste, and adding, editing or deleting instances, references, arguments and event notifiers.
 * Each key is a constant without spaces.
 */
namespace Lanrovel.OpcUaMappingEditor.BackEndQueries.Utilities.BackEndWebQueries
{
    /// <summary>
    /// const strings are compiled into the assemblies that use them, so changing a value needs
    /// those assemblies rebuilt.
    /// </summary>
    public class UserOperationNames
    {
        public const string Cut = "cut";
        public const string Copy = "copy";
        public const string Paste = "paste";
        public const string AddInstance = "addinstance";
        public const string EditInstance = "editinstance";
        public const string DeleteInstance = "deleteinstance";
        public const string AddReference = "addreference";
        public const string DeleteReference = "deletereference";
        public const string AddInputArguments = "addinputarguments";
        public const string AddOutputArguments = "addoutputarguments";
        public const string AddArgument = "addargument";
        public const string EditArgument = "editargument";
        /// <summary>
        /// Differs from DeleteArguments only by the trailing "s", so a slip selects the other
        /// operation.
        /// </summary>
        public const string DeleteArgument = "deleteargument";
        public const string DeleteArguments = "deletearguments";
        public const string AddEventNotifier = "addeventnotifier";
        public const string EditEventNotifier = "editeventnotifier";
        public const string DeleteEventNotifier = "deleteeventnotifier";
    }
}
