using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectInfoObject;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// The project info object instances
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    [Extends("The project info object instances", "3.5.2.0", typeof(IScriptObject))]
    public interface IScriptProjectInfoObject : IScriptProjectInfoMarker
    {
        /// <summary>
        /// This is read-only. The value is changed only through change_accessor_generation.
        /// </summary>
        bool generate_accessors { get; }
        
        /// <summary>
        /// This is the only way to change generate_accessors.
        /// </summary>
        void change_accessor_generation(bool generate_accessors);
        
        string company { get; set; }
        
        string title { get; set; }
        
        /// <summary>
        /// This is typed as object because scripts may assign a Version, a string, or a tuple or
        /// sequence of ints, as the hint lists. The implementation has to accept all of these
        /// forms.
        /// </summary>
        [TypeHint("Union(Version, str, tuple[int], Sequence[int])", TypingImports = "Sequence, Union")]
        object version { get; set; }
        
        bool released { get; set; }
        
        IList<ILibCategory> categories { get; }
        
        string default_namespace { get; set; }
        
        string author { get; set; }
        
        string description { get; set; }
        
        bool dongle_licencing_active { get; set; }
        
        /// <summary>
        /// This is nullable, so the firm code can be left unset rather than forced to 0. The
        /// product code below follows the same rule.
        /// </summary>
        int? dongle_licensing_firm_code { get; set; }
        
        int? dongle_licensing_product_code { get; set; }
        
        string dongle_licensing_activation_url { get; set; }
        
        string dongle_licensing_activation_mail { get; set; }

        /// <summary>
        /// The values are loosely typed. Each entry may be any of the kinds in the hint, including
        /// None, so readers must check the type before casting.
        /// </summary>
        [TypeHint("dict[string, Union(str, DateTime, int, bool, Version, None, Sequence[int], tuple[int])]", TypingImports = "Union, Sequence")]
        IDictionary<string, object> values { get; }
    }
    
    /// <since>3.5.12.10</since>
    [VersionHint("3.5.12.10")]
    [ReleasedInterface]
    public interface IScriptProjectSettings
    {
        IEnumerable<IScriptProjectArchiveCategory> available_download_content { get; }
        /// <summary>
        /// device is passed as an extended script object. content should be drawn from
        /// available_download_content.
        /// </summary>
        void set_sourcedownload(int timing, IEnumerable<IScriptProjectArchiveCategory> content, bool compact, IExtendedObject<IScriptObject> device);
    }

    /// <summary>
    /// Finds and manages projects and smart devices.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptProjects
    {
        /// <summary>
        /// Enumerates over all opened projects.
        /// </summary>
        /// <since>3.5.5.0</since>
        IList<IExtendedObject<IScriptProject>> all { get; }
        
        /// <summary>
        /// Reads a project from the kind of an archive.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> open_archive(string archivefile, 
                string projectpath, bool overwrite = false, string password = null);
        
        /// <summary>
        /// Reads a project from file.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> open(string path, string password = null, 
                bool primary = true);
        
        /// <summary>
        /// Creates a new project.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> create(string path, bool primary = true);
        

        /// <summary>
        /// Gets a project loaded into the environment by it's path.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> get_by_path(string path);
    
        /// <summary>
        /// Returns the primary project.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> primary { get; }
    }
    
    /// <summary>
    /// Introduces the convert function.
    /// </summary>
    /// <since>3.5.5.0</since>
    [VersionHint("3.5.0.0")]
    [ReleasedInterface]
    public interface IScriptProjects2 : IScriptProjects
    {
        /// <summary>
        /// Converts a project from its original format to the ElreVia file format.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> convert(string path, 
            string output_path = null, string converter = null, bool primary = true);
        
        /// <summary>
        /// Converts a project from its original format to the ElreVia file format.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> convert(string path, 
            [Optional] [DefaultParameterValue(null)] string output_path, Guid converter, bool primary = true);
    }
    
    /// <summary>
    /// Additionally provides support for multiple session users.
    /// </summary>
    /// <since>3.5.5.0</since>
    [VersionHint("3.5.5.0")]
    [ReleasedInterface]
    public interface IScriptProjects3 : IScriptProjects2, IScriptProjects
    {
        /// <summary>
        /// Reads a project from file.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> open(string path, string encryption_password = null, 
                string session_user = null, string session_password = null, bool primary = true);
        
        /// <summary>
        /// Reads a project from the kind of an archive.
        /// </summary>
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> open_archive(string archivefile, 
                string projectpath, bool overwrite = false, string encryption_password = null, 
                string session_user = null, string session_password = null);
    }
    
    /// <summary>
    /// Additional overloads for automatic update during open and the implementation of version compatibility.
    /// </summary>
    /// <since>3.5.8.0</since>
    [VersionHint("3.5.8.0")]
    [ReleasedInterface]
    public interface IScriptProjects4 : IScriptProjects3, IScriptProjects2, IScriptProjects
    {
        /// <summary>
        /// Reads a project from file.
        /// </summary>
        /// <since>3.5.8.0</since>
        IExtendedObject<IScriptProject> open(string path, string encryption_password = null, 
                string session_user = null, string session_password = null, bool primary = true,
                VersionUpdateFlags update_flags = VersionUpdateFlags.Regular,
                bool allow_readonly = false);
        
        /// <summary>
        /// Reads a project from the kind of an archive.
        /// </summary>
        /// <since>3.5.8.0</since>
        IExtendedObject<IScriptProject> open_archive(string archivefile, 
                string projectpath, bool overwrite = false, string encryption_password = null, 
                string session_user = null, string session_password = null, 
                VersionUpdateFlags update_flags = VersionUpdateFlags.Regular);
    }
    
    /// <summary>
    /// Mutable range data element of a script device.
    /// </summary>
    /// <since>3.5.6.0</since>
    [ReleasedInterface]
    public interface IScriptRangeDataElement : IScriptValueDataElement, IScriptDataElement
    {
        /// <summary>
        /// The minimum value.
        /// </summary>
        /// <since>3.5.6.0</since>
        string min_value { get; }
        
        /// <summary>
        /// The maximum value.
        /// </summary>
        /// <since>3.5.6.0</since>
        string max_value { get; }
    }
    
    /// <summary>
    /// Manages a repository source.
    /// </summary>
    /// <since>3.5.6.0</since>
    [ReleasedInterface]
    public interface IScriptRepositorySource
    {
        /// <summary>
        /// Name of the repository source.
        /// </summary>
        /// <since>3.5.6.0</since>
        string name { get; set; }
        
        /// <summary>
        /// urL (file path or web service url) of the repository source.
        /// </summary>
        /// <since>3.5.6.0</since>
        string location_url { get; set; }
        
        /// <summary>
        /// read-only property identifying the repository source as ElreVia internal (not removable)
        /// </summary>
        /// <since>3.5.6.0</since>
        bool is_internal { get; }
    }
    
    /// <summary>
    /// Manages a list of repository sources.
    /// </summary>
    /// <since>3.5.6.0</since>
    [ReleasedInterface]
    public interface IScriptRepositorySourceList : IEnumerable<IScriptRepositorySource>
    {
        /// <summary>
        /// gets the repository source with the specified index.
        /// </summary>
        /// <since>3.5.6.0</since>
        IScriptRepositorySource this[int index] { get; }

        /// <summary>
        /// gets the repository source with the specified name.
        /// </summary>
        /// <since>3.5.6.0</since>
        IScriptRepositorySource this[string name] { get; }
        
        /// <summary>
        /// This is the length hook for the script language, the same convention the TypeHint
        /// strings follow. It lets scripts call len() on the list.
        /// </summary>
        int __len__();
        /// <summary>
        /// adds a new repository source.
        /// </summary>
        /// <since>3.5.6.0</since>
        IScriptRepositorySource add(string name, string location_url);
        
        /// <summary>
        /// removes a source in the list.
        /// </summary>
        /// <since>3.5.6.0</since>
        void remove(IScriptRepositorySource source);
        
        /// <summary>
        /// changes the position of a source in the list.
        /// </summary>
        /// <since>3.5.6.0</since>
        void move(IScriptRepositorySource source, int index);
    }
    
    /// <summary>
    /// Gives access to certain configuration parameters of a scan target (don't confuse with ScriptExportHandler.)
    /// </summary>
    /// <since>3.5.8.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptScanTargetDescription
    {
        /// <summary>
        /// The name of the scan target as included in the device description file.
        /// </summary>
        /// <since>3.5.8.0</since>
        string device_name { get; }
        
        /// <summary>
        /// The device type of the scan target.
        /// </summary>
        /// <since>3.5.8.0</since>
        string type_name { get; }
        
        /// <summary>
        /// The vendor name of the scan target.
        /// </summary>
        /// <since>3.5.8.0</since>
        string vendor_name { get; }
        
        /// <summary>
        /// The DeviceID of the scan target.
        /// </summary>
        /// <since>3.5.8.0</since>
        IDeviceId device_id { get; }
        
        /// <summary>
        /// plain address of scan target.
        /// </summary>
        /// <since>3.5.8.0</since>
        string address { get; }
        
        /// <summary>
        /// The address of the parent provider of the scan target.
        /// </summary>
        /// <since>3.5.8.0</since>
        string parent_address { get; }
        
        /// <summary>
        /// True if the target is marked in cache.
        /// </summary>
        /// <since>3.5.8.0</since>
        bool locked_in_cache { get; }

        /// <summary>
        /// Block driver related to this target.
        /// </summary>
        /// <since>3.5.8.0</since>
        BlockDriverType block_driver { get; }
        
        /// <summary>
        /// A block driver can have an address that is different from this target.
        /// </summary>
        /// <since>3.5.8.0</since>
        string block_driver_address { get; }
    }
    
    /// <summary>
    /// Access to specific objects contained in a project
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All symbol config objects", "3.5.10.0", typeof(IScriptObject))]
    public interface IScriptSymbolConfigObject : IScriptSymbolConfigObjectMarker
    {
        /// <summary>
        /// Both the layout calculator GUID and the calculator description can be set. They appear
        /// to address the same setting, so set only one of them per change.
        /// </summary>
        Guid client_side_layout_calculator_guid { get; set; }
        IScriptClientSideLayoutCalculatorDescription client_side_layout_calculator { get; set; }
        IScriptClientSideLayoutCalculatorDescriptionCollection available_client_side_layout_calculators { get; }
        bool enable_direct_io_access { get; set; }
        DirectIoAccessObstacles check_effective_direct_io_access();
        IList<string> get_direct_io_obstacle_explanations(DirectIoAccessObstacles obstacles);
        /// <summary>
        /// This is the configured value. The effective_ property below it is read-only and may
        /// differ from it, so read that one to learn what actually applies.
        /// </summary>
        SymbolConfigContentFeatureFlags content_feature_flags { get; set; }
        SymbolConfigContentFeatureFlags effective_content_feature_flags { get; }
        byte[] get_symbol_configuration_xsd();
        /// <summary>
        /// Same configured/effective split as content_feature_flags. symbol_attribute_filter_data
        /// is a free string that goes with the selected filter type.
        /// </summary>
        SymbolAttributeFilterTypes symbol_attribute_filter_type { get; set; }
        SymbolAttributeFilterTypes effective_symbol_attribute_filter_type { get; }
        string symbol_attribute_filter_data { get; set; }
        SymbolCommentFilterType symbol_comment_filter_type { get; set; }
        SymbolCommentFilterType effective_symbol_comment_filter_type { get; }
        /// <summary>
        /// compile defaults to true, so a plain call may compile before collecting. Pass false to
        /// work on the current state without compiling.
        /// </summary>
        IScriptSymbolConfigSignatureCollection get_all_signatures(bool compile = true);
        IScriptSymbolConfigSignatureCollection get_all_datatypes(bool compile = true);
        /// <summary>
        /// Unlike get_all_signatures, this takes no compile argument.
        /// </summary>
        IScriptSymbolConfigSignatureCollection get_only_configured_signatures();
        IScriptSymbolConfigSignatureCollection get_only_configured_datatypes();
    }

    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All objects in a project", "3.5.10.0", typeof (IScriptObject))]
    public interface IScriptSymbolConfigObjectMarker
    {
        /// <summary>
        /// This marker is available on all project objects. Check it before using the symbol config
        /// members.
        /// </summary>
        bool is_symbol_config { get; }
    }

    /// <summary>
    /// Provides access to all the variables that belong to one signature (program, function or function block)
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigSignature
    {
        string name { get; }
        string full_qualified_name { get; }
        string library_id { get; }
        string[] namespace_path { get; }
        IScriptSymbolConfigVariableCollection variables { get; }
    }
    
    /// <summary>
    /// Provides access to all signatures that belong to a symbol config object
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigSignatureCollection : IEnumerable<IScriptSymbolConfigSignature>
    {
        /// <summary>
        /// This is the length hook for the script language, so len() works on the collection.
        /// </summary>
        int __len__();

        /// <summary>
        /// The int indexer is positional. The string indexer finds a signature by name.
        /// </summary>
        IScriptSymbolConfigSignature this[int index] { get; }
        /// <summary>
        /// The string indexer takes the fully qualified name. Use find to search by short name,
        /// optionally narrowed by library_id when the same name exists in several libraries.
        /// </summary>
        IScriptSymbolConfigSignature this[string full_qualified_name] { get; }
        /// <summary>
        /// library_id defaults to null, so the search is not limited to one library.
        /// </summary>
        IScriptSymbolConfigSignature find(string name, string library_id = null);
    }

    /// <summary>
    /// Provides access to all the information associated with one variable
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigVariable
    {
        string name { get; }
        string type { get; }
        string comment { get; }
        /// <summary>
        /// configured_access is the only settable access value. maximal_access and attribute_access
        /// are nullable, so they can be absent. effective_access is never null.
        /// </summary>
        SymbolAccess configured_access { get; set; }
        SymbolAccess? maximal_access { get; }
        SymbolAccess effective_access { get; }
        /// <summary>
        /// This is nullable, so it has three states: exported via attribute, not exported via
        /// attribute, or no information.
        /// </summary>
        bool? exported_via_attribute { get; }
        SymbolAccess? attribute_access { get; }
        string type_library_id { get; }
        string full_qualified_base_type { get; }
        string alias_type { get; }
    }
    
    /// <summary>
    /// Provides access to all variables that belong to a signature
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptSymbolConfigVariableCollection : IEnumerable<IScriptSymbolConfigVariable>
    {
        /// <summary>
        /// This is the length hook for the script language, so len() works on the collection.
        /// </summary>
        int __len__();

        /// <summary>
        /// The int indexer is positional. The string indexer looks up a variable by name.
        /// </summary>
        IScriptSymbolConfigVariable this[int index] { get; }
        IScriptSymbolConfigVariable this[string name] { get; }
    }

    /// <summary>
    /// Provides access to all objects contained in a project
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All task configuration objects", "3.5.10.0", typeof (IScriptObject))]
    public interface IScriptTaskConfigObject : IScriptTaskConfigObjectMarker
    {
        /// <summary>
        /// The declared return type is the generic object wrapper. The hint tells the script side
        /// that the result is an IScriptTaskObject.
        /// </summary>
        [return: TypeHint(typeof(IScriptTaskObject))]
        IExtendedObject<IScriptObject> create_task(string name);
    }

    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All objects in a project", "3.5.10.0", typeof (IScriptObject))]
    public interface IScriptTaskConfigObjectMarker
    {
        /// <summary>
        /// This marker is available on all project objects. Check it before using create_task.
        /// </summary>
        bool is_task_configuration { get; }
    }

    /// <summary>
    /// Provides access to all objects contained in a project
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All task objects", "3.5.10.0", typeof(IScriptObject))]
    public interface IScriptTaskObject : IScriptTaskObjectMarker
    {
        string name { get;  }
        KindOfTask kind_of_task { get; set; }
        Guid event_pou_guid { get; }
        /// <summary>
        /// Priority, interval and unit are strings, so their format is checked by the
        /// implementation, not by the type.
        /// </summary>
        string priority { get; set; }
        string interval { get; set; }
        string interval_unit { get; set; }
        IScriptWatchdog watchdog { get; }
        /// <summary>
        /// The @ is needed because event is a C# keyword. Scripts see the member as plain event.
        /// </summary>
        string @event { get; set; } // eventtask
        string external_event { get; set; } // external eventtask
        /// <summary>
        /// This is an int, unlike priority and interval, which are strings.
        /// </summary>
        int core_binding { get; set; }
        string parent_synchron_task { get; set; }
        IScriptPouObjectCollection pous { get; }
    }

    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [Extends("All objects in a project", "3.5.10.0", typeof (IScriptObject))]
    public interface IScriptTaskObjectMarker
    {
        /// <summary>
        /// This marker is available on all project objects. Check it before using the task members.
        /// </summary>
        bool is_task { get; }
    }

    /// <summary>
    /// Wraps the TextDocumentObject assembly
    /// </summary>
    /// <since>3.5.6.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptTextDocument
    {
        /// <summary>
        /// Number of elements
        /// </summary>
        /// <since>3.5.6.0</since>
        int length { get; }
        
        ///count the lines
        /// <summary>
        /// return the number of lines
        /// </summary>
        /// <since>3.5.6.0</since>
        int linecount { get; }
        
        /// <summary>
        /// get whole text as string
        /// </summary>
        /// <since>3.5.6.0</since>
        string text { get; }
        
        /// <summary>
        /// set whole text new
        /// </summary>
        /// <since>3.5.6.0</since>
        void replace(string new_text);
        
        /// <summary>
        /// Get one lines of text
        /// </summary>
        /// <since>3.5.6.0</since>
        string get_line(int lineno);
        
        /// <summary>
        /// Get an extract
        /// </summary>
        /// <since>3.5.6.0</since>
        string get_text(int offset, int length);
        
        /// <summary>
        /// Get an extract
        /// </summary>
        /// <since>3.5.6.0</since>
        string get_text(int lineno, int lineoffset, int length);
        
        /// <summary>
        /// replaces the line
        /// </summary>
        /// <since>3.5.6.0</since>
        void replace_line(int lineno, string line);
        
        /// <summary>
        /// append at the end of the whole text
        /// </summary>
        /// <since>3.5.6.0</since>
        void append(string text);
        
        /// <summary>
        /// inserts the text at the specified position
        /// </summary>
        /// <since>3.5.6.0</since>
        void insert(int offset, string text);
        
        /// <summary>
        /// inserts the text at the specified position
        /// </summary>
        /// <since>3.5.6.0</since>
        void insert(int lineno, int lineoffset, string text);
        
        /// <summary>
        /// deletes the specified part
        /// </summary>
        /// <since>3.5.6.0</since>
        void remove(int offset, int length);
        
        /// <summary>
        /// deletes the specified part
        /// </summary>
        /// <since>3.5.6.0</since>
        void remove(int lineno, int lineoffset, int length);
        
        /// <summary>
        /// replaces the old text with the new one
        /// </summary>
        /// <since>3.5.6.0</since>
        void replace(int offset, int length, string newtext);
        
        /// <summary>
        /// replaces the old text with the new one
        /// </summary>
        /// <since>3.5.6.0</since>
        void replace(int lineno, int lineoffset, int length, string newtext);
    }

    /// <summary>
    /// The object representing the textlist.
    /// </summary>
    /// <since>3.5.11.0</since>
    [VersionHint("3.5.11.0")]
    [ReleasedInterface]
    public interface IScriptTextListItemsCollection : IEnumerable<IScriptTextListRow>
    {
        /// <summary>
        /// This is the length hook for the script language, so len() works on the row collection.
        /// </summary>
        int __len__();
        /// <summary>
        /// The rows of the textlist.
        /// </summary>
        /// <since>3.5.11.0</since>
        IScriptTextListRow this[int index] { get; }
        /// <since>3.5.11.0</since>
        IScriptTextListRow this[string id] { get; }
        /// <since>3.5.11.0</since>
        IScriptTextListRow add(string id, string defaulttext);
        /// <since>3.5.11.0</since>
        void remove(string id);
    }
    /// <summary>
    /// Marks a specific script object.
    /// </summary>
    /// <since>3.5.11.0</since>
    [Extends("All script objects", "3.5.11.0", typeof(IScriptObject))]
    [ReleasedInterface]
    public interface IScriptTextListMarker
    {
        /// <since>3.5.11.0</since>
        bool is_textlist { get; }
    }

    /// <since>3.5.11.0</since>
    [Extends("All textlist objects", "3.5.11.0", typeof (IScriptObject))]
    [ReleasedInterface]
    public interface IScriptTextListObject : IScriptTextListMarker
    {
        /// <summary>
        /// The function adds a language to the textlist.
        /// </summary>
        /// <since>3.5.11.0</since>
        void addlanguage(string language);
        /// <summary>
        /// removes an existing language from the list.
        /// </summary>
        /// <since>3.5.11.0</since>
        void removelanguage(string language);
        /// <since>3.5.11.0</since>
        IScriptTextListItemsCollection rows { get; }
        /// <since>3.5.11.0</since>
        int languagecount();
        /// <since>3.5.11.0</since>
        string getlanguage(int index);
        /// <since>3.5.11.0</since>
        void updatetextids();
        /// <since>3.5.11.0</since>
        void checkids();
        /// <since>3.5.11.0</since>
        void removeunusedids();
        /// <summary>
        /// Imports the delivered file overwriting all rows with the name in the import file.
        /// </summary>
        /// <since>3.5.11.0</since>
        void importfile(string importfile);
        /// <summary>
        /// Imports the delivered file only changing the matching lines.
        /// </summary>
        /// <since>3.5.11.0</since>
        void importreplacementfile(string importfile);
        /// <since>3.5.11.0</since>
        void export(string exportfile);
        /// <summary>
        /// Exports the difference between the existing textlist and an importfile.
        /// </summary>
        /// <since>3.5.11.0</since>
        void exportonlydifference(string importfile, string exportfile);
    }

    /// <summary>
    /// Second script view adding the qualifiedPath flag to file import and export.
    /// </summary>
    [VersionHint("4.2.0.0")]
    [ReleasedInterface]
    public interface IScriptTextListObject2: IScriptTextListObject, IScriptTextListMarker
    {

        /// <summary>
        /// These overloads sit beside the older ones, so scripts written for the first view keep
        /// working.
        /// </summary>
        void importfile(string importfile, bool qualifiedPath);
        void export(string exportfile, bool qualifiedPath);
        void exportonlydifference(string importfile, string exportfile, bool qualifiedPath);
    }
    
    /// <summary>
    /// Creates the an instance of the <see cref="IScriptTextListObject"/>
    /// </summary>
    /// <since>3.5.11.0</since>
    [Extends("All IScriptProject instances.", "3.5.11.0", typeof(IScriptProject), typeof(IScriptObject))]
    [Extends("All IScriptObject instances representing an Application object.", "3.5.11.0", typeof(IScriptProject), typeof(IScriptObject))]
    [ReleasedInterface]
    public interface IScriptTextListObjectContainer
    {
        /// <summary>
        /// name is optional. The hint states that the result is an IScriptTextListObject.
        /// </summary>
        [return: TypeHint(typeof(IScriptTextListObject))]
        IExtendedObject<IScriptObject> create_textlist([Optional] string name);
        [return: TypeHint(typeof(IScriptTextListObject))]
        IExtendedObject<IScriptObject> get_global_textlist();
        /// <summary>
        /// Check this before calling get_global_textlist.
        /// </summary>
        bool has_global_textlist { get; }
    }

    /// <since>3.5.11.0</since>
    [VersionHint("3.5.11.0")]
    [ReleasedInterface]
    public interface IScriptTextListRow
    {
        string id { get; }
        string defaulttext { get; }
        /// <summary>
        /// This returns bool rather than throwing, so callers must check the result to know whether
        /// the text was set.
        /// </summary>
        bool setlanguagetext(string language, string text);
        /// <summary>
        /// This also reports success through its bool result.
        /// </summary>
        bool setdefaulttext(string defaulttext);
        int languagetextcount();
        /// <summary>
        /// The index is expected to be in the range 0 to languagetextcount() - 1.
        /// </summary>
        string languagetext(int index);
    }
    
    /// <summary>
    /// Bindings to a property GUI providing access to texual declaration and implementation part.
    /// </summary>
    /// <since>3.5.6.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.6.0")]
    public interface IScriptTextualObjectMarker
    {
        /// <summary>
        /// Check these flags before accessing the textual declaration or implementation.
        /// </summary>
        bool has_textual_declaration { get; }
        bool has_textual_implementation { get; }
    }
    
    /// <summary>
    /// General link to a tree GUI object (e.g. TreeView node).
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    public interface IScriptTreeObject
    {
        /// <summary>
        /// The project which the owning tree GUI belongs to, if any.
        /// </summary>
        /// <since>3.5.2.0</since>
        IExtendedObject<IScriptProject> project { get; }
        
        /// <summary>
        /// The handle of the GUI object to look up.
        /// </summary>
        /// <since>3.5.2.0</since>
        int handle { get; }
        
        /// <summary>
        /// Finds the direct children of the self object by name. In case of duplicate names the order matches the GUI order.
        /// </summary>
        /// <since>3.5.2.0</since>
        IList<IExtendedObject<IScriptObject>> find(params string[] names);

        /// <since>3.5.2.0</since>
        IList<IExtendedObject<IScriptObject>> find(string name, bool recursive = false);
        
        /// <since>3.5.2.0</since>
        IList<IExtendedObject<IScriptObject>> get_children(bool recursive = false);
        
        /// <since>3.5.2.0</since>
        bool is_root { get; }
     }
    
    /// <summary>
    /// User interface related functions.
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    public interface IScriptUI
    {
        /// <summary>
        /// Shows an error message to the user.
        /// </summary>
        /// <since>3.5.2.0</since>
        void error(string message, string message_key = "ScriptMessage", params object[] arguments);
        
        /// <summary>
        /// Shows a warning message to the user.
        /// </summary>
        /// <since>3.5.2.0</since>
        void warning(string message, string message_key = "ScriptMessage", params object[] arguments);
        
        /// <summary>
        /// Shows an information message to the user.
        /// </summary>
        /// <since>3.5.2.0</since>
        void info(string message, string message_key = "ScriptMessage", params object[] arguments);
        
        /// <summary>
        /// Shows a prompt to the user.
        /// </summary>
        /// <since>3.5.2.0</since>
        PromptResult prompt(string message, PromptChoice choice, 
            PromptResult default_result, [Optional] string store_description, [Optional] string store_key,
            string message_key = "ScriptMessage", params object[] arguments);
        
        /// <summary>
        /// Asks the user to select multiple objects out of a selection of objects.
        /// </summary>
        /// <since>3.5.2.0</since>
        IList<object> select_many(string message, PromptChoice choice, 
            PromptResult result, IList<object> items, string message_key = "ScriptMessage", 
            params object[] arguments);
        
        /// <summary>
        /// Asks the user to specify one value out of the given list.
        /// </summary>
        /// <since>3.5.2.0</since>
        IList<object> choose(string message, IList<object> options, int initial_selection = 0, bool cancellable = true, 
            string message_key = "ScriptMessage", params object[] arguments);

        /// <summary>
        /// Resets a stored result.
        /// </summary>
        /// <since>3.5.2.0</since>
        void reset_stored_result(string store_key);
        
        ///<!-- Open a file dialog window. -->
        /// <since>3.5.5.0</since>
        object open_file_dialog([Optional] string title, [Optional] string filename, 
                [Optional] string directory, [Optional] string filter, [Optional] int? filter_index, 
                [Optional] string default_extension, [Optional] Guid? stateguid, [Optional] bool multiselect,
                bool check_file_exists = true, bool check_path_exists = true);
        
        ///<!-- Open a file dialog window. -->
        ///<retval>The selected file name of the dialog.</retval>
        /// <since>3.5.5.0</since>
        string save_file_dialog([Optional] string title, [Optional] string filename, 
                [Optional] string directory, [Optional] string filter, [Optional] int? filter_index, 
                [Optional] string default_extension, [Optional] Guid? stateguid, [Optional] [DefaultParameterValue(true)] bool check_file_exists,
                [Optional] bool check_path_exists, [Optional] [DefaultParameterValue(true)] bool check_overwrite, [Optional] bool check_create);
        
        ///<!-- Opens browse directory windows. -->
        ///<retval>The OK clicked user selected directory, regular (not-special) one otherwise.</retval>
        /// <since>3.5.5.0</since>
        string browse_directory_dialog(string message, string path = "", 
                Environment.SpecialFolder root_folder = Environment.SpecialFolder.MyComputer, 
                bool new_folder_button = true);
        
        /// <since>3.5.5.0</since>
        string query_string([Optional] [DefaultParameterValue("")] string message, 
                [Optional] [DefaultParameterValue("")] string text, [Optional] bool multi_line,
                [Optional] bool cancellable);
        
        /// <since>3.5.5.0</since>
        string query_password([Optional] [DefaultParameterValue("")] string message, 
                [Optional] [DefaultParameterValue("")] string password, [Optional] bool cancellable);

        /// <since>3.5.5.0</since>
        IList<object> query_credentials([Optional] [DefaultParameterValue("")] string message, 
                [Optional] [DefaultParameterValue("")] string username, 
                [Optional] [DefaultParameterValue("")] string password, [Optional] bool cancellable);
    }
    
    /// <summary>
    /// A user within the user managment.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptUser : IScriptUserOrGroup
    {
        IScriptUserList userlist { get; }
        
        string fullname { get; set; }
        
        /// <summary>
        /// The current activation state of this user object
        ///
        /// If a user has been deactivated, it gets a period of two seconds to be unable to log in. Even though the actual
        /// state of this property remains false.
        /// </summary>
        /// <since>3.5.5.0</since>
        bool active { get; set; }
        
        /// <summary>
        /// This checks the password and returns the result. change_password instead needs the old
        /// password as well.
        /// </summary>
        bool check_password(string password);
        void change_password(string old_password, string new_password);
        /// <summary>
        /// After remove, this wrapper refers to a user that no longer exists in the list.
        /// </summary>
        void remove();
        void rename(string newname);

        /// <summary>
        /// The groups are returned as untyped objects.
        /// </summary>
        IList<object> groups { get; }
    }
    
    /// <summary>
    /// The list of users in the user management.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptUserList : IEnumerable<IScriptUser>
    {
        IScriptUserManagement user_management { get; }
        
        IExtendedObject<IScriptProject> project { get; }
        
        /// <summary>
        /// Creates a new user and returns its scripting wrapper.
        /// </summary>
        /// <since>3.5.5.0</since>
        IScriptUser create(string name);
        
        /// <summary>
        /// The user with the given ID.
        /// </summary>
        /// <since>3.5.5.0</since>
        IScriptUser this[Guid id] { get; }
        
        /// <summary>
        /// The user with the given name.  
        /// </summary>
        /// <since>3.5.5.0</since>
        IScriptUser this[string name] { get; }
}
    
    /// <summary>
    /// The user management of a project.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptUserManagement
    {
        IExtendedObject<IScriptProject> project { get; }
        
        IScriptUserList users { get; }
        IScriptGroupList groups { get; }
        
        /// <summary>
        /// This can be read before login, so there may be no logged-on user.
        /// </summary>
        IScriptUser logged_on_user { get; }
        /// <since>3.5.1.0</since>
        DateTime login_time { get; }
        
        void login(string username, string password);
        void logout();

        /// <since>3.5.5.0</since>
        bool check_available(Guid type);

        IScriptPermission get_user_management_permission();
        IScriptCommandPermission get_command_permission(IScriptCommand command);
        IScriptCommandPermission get_command_permission(Guid commandguid);
        IScriptFactoryPermission get_factory_permission(IScriptObjectFactory factory);
        IScriptFactoryPermission get_factory_permission(Guid factoryguid);
        /// <summary>
        /// kind selects which permission of obj is returned.
        /// </summary>
        IScriptObjectPermission get_object_permission(IExtendedObject<IScriptObject> obj, ObjectPermissionKind kind);

        /// <since>3.5.12.0</since>
        IExtendedObject<IScriptPermissionTypes> types { get; }
    }
    
    /// <summary>
    /// Base interface for users and groups.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptUserOrGroup
    {
        /// <since>3.5.5.0</since>
        IExtendedObject<IScriptProject> project { get; }
        
        /// <since>3.5.5.0</since>
        IScriptUserManagement user_management { get; }
        
        /// <summary>
        /// is_user and is_group tell the two implementations apart without a type test.
        /// </summary>
        bool is_user { get; }
        bool is_group { get; }
        
        Guid id { get; }
        string name { get; }

        /// <since>3.5.5.0</since>
        string description { get; set; }

        /// <summary>
        /// The parent must be a group. Membership changes go through these methods, not through the
        /// groups list.
        /// </summary>
        void add_to(IScriptGroup parent);
        void remove_from(IScriptGroup parent);
    }
    
    /// <summary>
    /// Data element of a script device.
    /// </summary>
    /// <since>3.5.5.0</since>
    [ReleasedInterface]
    public interface IScriptValueDataElement : IScriptDataElement
    {
        string default_value { get; }
        /// <summary>
        /// This is the offline value as a string. The online value is read and written separately
        /// through the two methods below.
        /// </summary>
        string value { get; set; }
        string base_type { get; }
        /// <summary>
        /// nTimeOut defaults to 1000. The call blocks for at most that timeout while reading the
        /// online value.
        /// </summary>
        string read_online_value(int nTimeOut = 1000);
        void write_online_value(string value);
    }
    
    /// <summary>
    /// Manages vendor specific information.
    /// </summary>
    /// <since>3.5.8.0</since>
    [ReleasedInterface]
    public interface IScriptVendorDescription
    {
        /// <summary>
        /// The vendor id.
        /// </summary>
        /// <since>3.5.8.0</since>
        int vendor_id { get; }
        
        /// <summary>
        /// The Version of the vendor description file.
        /// </summary>
        /// <since>3.5.8.0</since>
        string version { get; }
        
        /// <summary>
        /// The info of the vendor.
        /// </summary>
        /// <since>3.5.8.0</since>
        IScriptVendorInfo vendor_info { get; }
        
        /// <summary>
        /// All device families of the vendor.
        /// </summary>
        /// <since>3.5.8.0</since>
        [TypeHint("tuple[IScriptDeviceFamily]")]
        IList<object> families { get; }
        
        /// <summary>
        /// Returns the device family with the given ID.
        /// </summary>
        /// <since>3.5.8.0</since>
        IScriptDeviceFamily get_family(int family_id);
    }

    /// <summary>
    /// Provides generic information about any vendor.
    /// </summary>
    /// <since>3.5.8.0</since>
    [ReleasedInterface]
    public interface IScriptVendorInfo
    {
        /// <since>3.5.8.0</since>
        string name { get; }
        
        /// <since>3.5.8.0</since>
        [TypeHint("tuple[str]")]
        System.Collections.Generic.IList<object> addresses { get; }
        
        /// <since>3.5.8.0</since>
        [TypeHint("tuple[str]")]
        System.Collections.Generic.IList<object> phones { get; }
        
        /// <since>3.5.8.0</since>
        [TypeHint("tuple[str]")]
        System.Collections.Generic.IList<object> faxes { get; }

        /// <since>3.5.8.0</since>
        [TypeHint("tuple[str]")]
        System.Collections.Generic.IList<object> mail_addresses { get; }
        
        /// <since>3.5.8.0</since>
        [TypeHint("tuple[str]")]
        System.Collections.Generic.IList<object> web_addresses { get; }
    }

    /// <summary>
    /// Watchdog settings for tasks and task configuration.
    /// </summary>
    /// <since>3.5.10.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.10.0")]
    public interface IScriptWatchdog
    {
        /// <summary>
        /// Apart from enabled, the watchdog settings are strings, so units and ranges are not
        /// enforced by the type.
        /// </summary>
        bool enabled { get; set; }
        string time { get; set; }
        string time_unit { get; set; }
        string sensitivity { get; set; }
    }
    
    /// <summary>
    /// The Script-API equivalent of the Elrevia global functions.
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    public interface ISystem
    {
        /// <summary>
        /// Exits the script engine.
        /// </summary>
        /// <since>3.5.2.0</since>
        void exit([Optional] int exitcode);
        
        /// <summary>
        /// Write trace information.
        /// </summary>
        /// <since>3.5.2.0</since>
        bool trace { get; set; }
        
        /// <summary>
        /// Indicates if a user interface is available or if the scripting engine runs in command line mode.
        /// </summary>
        /// <since>3.5.2.0</since>
        bool ui_present { get; }
        
        /// <summary>
        /// Adds a message to the message view.
        /// </summary>
        /// <since>3.5.2.0</since>
        void write_message(Severity severity, string stMessage, 
            [Optional] IScriptTreeObject obj, [Optional] [DefaultParameterValue(-1L)] long position, [Optional] short length);
        
        /// <summary>
        /// Gets the texts of all messages in the specified category.
        /// </summary>
        /// <since>3.5.2.0</since>
        IList<string> get_messages(Guid category);
        /// <since>3.5.2.0</since>
        IList<string> get_messages(string category = "{194B48A9-AB51-43ae-B9A9-51D3EDAADDF3}");
        
        /// <summary>
        /// The keys and values are untyped objects, so the entries are whatever the prompt code
        /// stores there.
        /// </summary>
        IDictionary<object, object> prompt_answers { get; }
        
        /// <since>3.5.2.3</since>
        string executable_filename { get; }

        /// <summary>
        /// Gives the main thread a chance to process waiting messages.
        /// </summary>
        /// <since>3.5.2.0</since>
        void process_messageloop();
        
        /// <summary>
        /// Sleeps the specified amount of milliseconds.
        /// </summary>
        /// <since>3.5.2.0</since>
        void delay(int milliseconds);
    }
    
    /// <summary>
    /// The Script-API equivalent of the Elrevia global functions.
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.1.0")]
    public interface ISystem2 : ISystem
    {
        /// <summary>
        /// Defines what prompts will be shown to the user
        /// </summary>
        /// <since>3.5.2.0</since>
        PromptHandling prompt_handling { get; set; }
        
        /// <summary>
        /// The EngineUI singleton
        /// </summary>
        /// <since>3.5.2.0</since>
        IScriptUI ui { get; }

        /// <summary>
        /// The root of the available commands.
        /// </summary>
        /// <since>3.5.2.0</since>
        IScriptCommands commands { get; }

        /// <summary>
        /// The root of the available object factories.
        /// </summary>
        /// <since>3.5.2.0</since>
        IScriptObjectFactories factories { get; }
        
        /// <summary>
        /// Forces code to be executed on the same thread that <see cref="OnScriptInit"/> was executed on.
        /// May only be called while executing code on a <see cref="IScriptPlugin"/> thread.
        /// The code being executed on the primary thread should not modify projects that are not on primary plugin thread.
        /// </summary>
        /// <since>3.5.2.0</since>
        void execute_on_primary_thread(PieceOfCode code, [Optional] bool async);
    }
    
    /// <summary>
    /// The Script-API equivalent of the Elrevia global functions.
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.2.0")]
    public interface ISystem3 : ISystem2, ISystem
    {
        /// <since>3.5.2.0</since>
        void write_message(Severity severity, string stMessage, 
            IExtendedObject<IScriptObject> obj, [Optional] [DefaultParameterValue(-1L)] long position, [Optional] short length);
        
        /// <since>3.5.2.0</since>
        void write_message(Severity severity, string stMessage, IExtendedObject<IScriptProject> obj);
        
        /// <since>3.5.2.0</since>
        IList<IScriptMessage> get_message_objects(Guid category, 
            Severity severities = Severity.All);
        
        /// <since>3.5.2.0</since>
        IList<IScriptMessage> get_message_objects(string category = null, 
            Severity severities = Severity.All);
        
        /// <since>3.5.2.0</since>
        IList<Guid> get_message_categories(bool bActive = true);
        
        /// <since>3.5.2.0</since>
        string get_message_category_description(Guid category);
        
        /// <since>3.5.2.0</since>
        void clear_messages(Guid category);
    }
    
    /// <summary>
    /// The Script-API equivalent of the Elrevia global functions.
    /// </summary>
    /// <since>3.5.2.0</since>
    [ReleasedInterface]
    [VersionHint("3.5.5.0")]
    public interface ISystem4 : ISystem3, ISystem2, ISystem
    {
        /// <since>3.5.5.0</since>
        bool abortable { get; set; }

        /// <since>3.5.5.0</since>
        bool abort_autocheck { get; set; }

        /// <since>3.5.5.0</since>
        bool aborting { get; }

        /// <since>3.5.5.0</since>
        void progress_start(string description, int items = -1, string unit = "");

        /// <since>3.5.5.0</since>
        void progress_step(string item, int completed = 1);

        /// <since>3.5.5.0</since>
        void progress_absolute(string item, int absolute_progress);
    }
    
    /// <since>3.5.2.0</since>
    [ReleasedDelegate]
    public delegate void PieceOfCode();
    
    /// <since>3.5.4.50</since>
    [VersionHint("3.5.9.0")]
    public enum ImageLinkType
    {
        /// <summary>
        /// The values are given explicitly, so callers that pass or store the number keep their
        /// meaning. Renumbering a member would silently change what those numbers select.
        /// </summary>
        [ReleasedEnumMember]
        Linked = 0,
        [ReleasedEnumMember]
        EmbeddedAndLinked = 1,
        [ReleasedEnumMember]
        Embedded = 2,
    }

    /// <since>3.5.4.50</since>
    [ReleasedDelegate]
    public delegate int MultipleChoiceSelector(IList<string> choices);

    /// <since>3.5.5.0</since>
    [ReleasedDelegate]
    public delegate bool NativeImportFilter(string name, Guid guid, string type, IList<object> path);

    /// <since>3.5.5.0</since>
    public enum NativeImportResolve
    {
        /// <summary>
        /// Numbering starts at 1, so default(NativeImportResolve), which is 0, is not a named
        /// member. Code receiving this value should not treat 0 as a valid choice.
        /// </summary>
        [ReleasedEnumMember]
        replace = 1,
        [ReleasedEnumMember]
        skip = 2,
        [ReleasedEnumMember]
        cancel = 3,
    }

    /// <since>3.5.5.0</since>
    public enum NativeImportResult
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a named result. A zero-initialised field does not
        /// mean no_changes.
        /// </summary>
        [ReleasedEnumMember]
        no_changes = 1,
        [ReleasedEnumMember]
        ok = 2,
        [ReleasedEnumMember]
        skipped = 3,
        [ReleasedEnumMember]
        errors = 4,
    }

    /// <summary>
    /// This is a flags enum, so one object can report several differences at once, such as
    /// CONTENT_CHANGED | RENAMED (0x44). EQUAL is 0, so it can only be tested with ==;
    /// HasFlag(EQUAL) is true for every value. ANY_CHANGES covers all 24 low bits, which includes
    /// every defined flag (together 0x7F) and the unused bits above them. Test it with (value &amp;
    /// ANY_CHANGES) != 0, not ==.
    /// </summary>
    [VersionHint("3.5.12.0")]
    [Flags]
    public enum ObjectDifferences
    {
        /// No difference (same files).
        [ReleasedEnumMember]
        EQUAL = 0x0000000,
        /// Object is present in second project only.
        [ReleasedEnumMember]
        ADDED = 0x0000001,
        /// Object is present in first project only.
        [ReleasedEnumMember]
        DELETED = 0x0000002,
        /// Declaration or implementation changed.
        [ReleasedEnumMember]
        CONTENT_CHANGED = 0x0000004,
        /// Project structure tree folder changed.
        [ReleasedEnumMember]
        FOLDER_CHANGED = 0x0000008,
        /// ObjectFlags were changed.
        [ReleasedEnumMember]
        ACCESS_RIGHTS_CHANGED = 0x0000010,
        /// Generic properties of object changed. Not used!
        [ReleasedEnumMember]
        PROPERTIES_CHANGED = 0x0000020, // generic properties of object changed (not used at the moment)
        /// Object has been renamed(the file name is different).
        [ReleasedEnumMember]
        RENAMED = 0x0000040,
        /// (bitmask) any changes in object found or not represented in the file system.
        [ReleasedEnumMember]
        ANY_CHANGES = 0x0FFFFFF
    }
    
    /// <since>3.5.9.0</since>
    [VersionHint("3.5.9.0")]
    public enum PouType
    {
        /// <summary>
        /// Numbering starts at 1, so default(PouType) is 0 and matches no POU kind.
        /// </summary>
        [ReleasedEnumMember]
        Program = 1,
        [ReleasedEnumMember]
        FunctionBlock = 2,
        [ReleasedEnumMember]
        Function = 3
    }
    
    /// <summary>
    /// This is called once for each choice string. Returning true keeps the choice.
    /// </summary>
    [ReleasedDelegate]
    public delegate bool PromptChoiceFilter(string choice);
}
