#pragma warning restore 1591
namespace PELTELOR.ElreVia.ScriptEngine
{
    using System.Runtime.CompilerServices;

    using PELTELOR.ElreVia.Core.Components;
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.Collections.Generic;


    using System.Text;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
    using PELTELOR.ElreVia.ProjectInfoObject;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.PLCopenXML;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Reflection;
    using System.Reflection.Emit;

    [ReleasedClass]
    public abstract class SinceableAttribute : Attribute
    {
        /// <summary>
        /// The since text is stored as given with no format check, so it may be null or any
        /// free-form version string.
        /// </summary>
        private readonly String _stSince;

        protected SinceableAttribute(string stSince)
        {
            _stSince = stSince;
        }

        public string Since => _stSince;
    }

    [ReleasedClass]
    public abstract class AbstractInjectionAttribute : SinceableAttribute
    {
        private readonly Type[] _exposedInterfaces;
        private readonly string _stName;
        private Uri _externalDocumentationUri = null;
        private String _extensionName = null;

        /// <summary>
        /// The base constructor takes the name before the since text, while the public attribute
        /// constructors take since first; keep that order when adding subclasses.
        /// </summary>
        protected AbstractInjectionAttribute(string stName, string stSince, params Type[] exposedInterfaces)
            : base(stSince)
        {
            _stName = stName;
            // The params array is stored as given and returned as is from ExposedInterfaces, so a
            // caller that edits the returned array changes this attribute's data.
            _exposedInterfaces = exposedInterfaces;
        }

        public String Name => _stName;

        public Uri ExternalDocumentationUri
        {
            get { return _externalDocumentationUri; }
            set { _externalDocumentationUri = value; }
        }

        public Type[] ExposedInterfaces => _exposedInterfaces;

        public String AdditionalExtensionName
        {
           get { return _extensionName; }
           set { _extensionName = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class InjectedTypeAttribute : AbstractInjectionAttribute
    {
        /// <summary>
        /// Because AllowMultiple is true, one type may carry several of these, each with its own
        /// name, since version and exposed interfaces.
        /// </summary>
        public InjectedTypeAttribute(string stSince, string stName = null, params Type[] exposedInterfaces)
            : base(stName, stSince, exposedInterfaces)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class InjectedInstanceAttribute : AbstractInjectionAttribute
    {
        public InjectedInstanceAttribute(string stSince, string stName = null, params Type[] exposedInterfaces)
            : base(stName, stSince, exposedInterfaces)
        {
        }
        /// <summary>
        /// Instance is settable after construction because attribute arguments must be compile-time
        /// constants and cannot hold an object instance.
        /// </summary>
        public object Instance { get; set; }
    }

    [ReleasedClass]
    public abstract class AbstractExternalInjectionAttribute : AbstractInjectionAttribute
    {
        private readonly Type _injectedType;

        protected AbstractExternalInjectionAttribute(Type injectedType, string stName, string stSince, params Type[] exposedInterfaces)
            : base(stName, stSince, exposedInterfaces)
        {
            _injectedType = injectedType;
        }

        public Type InjectedType => _injectedType;
    }

    /// <summary>
    /// Assembly-level targeting lets a type that cannot carry the attribute itself, such as one
    /// from another assembly, still be injected through InjectedType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class InjectedExternalTypeAttribute : AbstractExternalInjectionAttribute
    {
        /// <summary>
        /// The name defaults to an empty string here, while the in-assembly attributes default it
        /// to null; code reading Name must treat both as no name given.
        /// </summary>
        public InjectedExternalTypeAttribute(Type injectedType, string stSince, string stName = "", params Type[] exposedInterfaces)
            : base(injectedType, stName, stSince, exposedInterfaces)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class InjectedExternalInstanceAttribute : AbstractExternalInjectionAttribute
    {
        public InjectedExternalInstanceAttribute(Type injectedType, string stSince, string stName = "", params Type[] exposedInterfaces)
            : base(injectedType, stName, stSince, exposedInterfaces)
        {
        }
        /// <summary>
        /// Instance is settable after construction because attribute arguments must be compile-time
        /// constants and cannot hold an object instance.
        /// </summary>
        public object Instance { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class ExtendsAttribute : SinceableAttribute
    {
        private readonly Type[] _baseTypes;

        private readonly String _stExplanation;

        public ExtendsAttribute(string stExplanation, string since, params Type[] baseTypes)
            : base(since)
        {
            _stExplanation = stExplanation;
            // The base types array is stored by reference and handed out unchanged from BaseTypes.
            _baseTypes = baseTypes;
        }

        public Type[] BaseTypes => _baseTypes;

        public string Explanation => _stExplanation;
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class ExternalDocumentationLink : Attribute
    {
        private readonly Type _type;
        private readonly Uri _url;

        public ExternalDocumentationLink(Type type, Uri url)
        {
            _type = type;
            _url = url;
        }

        public Type Type => _type;

        public Uri Url => _url;
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class CustomDocString : Attribute
    {
        private readonly Type _type;
        private readonly string _stDocString;

        public CustomDocString(Type type, string stDocString)
        {
            _type = type;
            _stDocString = stDocString;
        }

        public Type Type => _type;

        public string DocString => _stDocString;
    }

    [AttributeUsage(AttributeTargets.All)]
    [ReleasedClass]
    public sealed class HideFromScriptDocuAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    [ReleasedClass]
    public sealed class IncludeIntoScriptDocuAttribute : Attribute
    {
    }

    /// <summary>
    /// Decorator for module names
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    [ReleasedClass]
    public class ExtensionName : Attribute
    {
        private readonly string _stModuleName;

        private readonly string _stExplanation;

        public ExtensionName(string stModuleName, string stExplanation)
        {
            _stModuleName = stModuleName;
            _stExplanation = stExplanation;
        }

        public string Explanation => _stExplanation;

        public string ModuleName => _stModuleName;
    }

    [AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Struct |
    AttributeTargets.Enum |
    AttributeTargets.Method |
    AttributeTargets.Property |
    AttributeTargets.Field |
    AttributeTargets.Interface |
    AttributeTargets.Delegate)]
    [ReleasedClass]
    public sealed class VersionHintAttribute : SinceableAttribute
    {
        public VersionHintAttribute(String stSince)
            : base(stSince)
        {
        }
    }

    /// <summary>
    /// Hints how exposed .NET types are displayed as Python types.
    /// Should be a Python type expression as would be parseable by a Python parser, preferably in Python 3.x syntax.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true)]
    [ReleasedClass]
    public sealed class TypeHintAttribute : Attribute
    {
        /// <summary>
        /// A single string binds here rather than to the params string[] overload, giving a
        /// one-element PythonTypes; a null string still yields a list holding one null entry.
        /// </summary>
        public TypeHintAttribute(string pythonTypeExpression)
        {
            // Each constructor fills exactly one of the two lists and leaves the other empty, so a
            // hint carries either Python expressions or .NET types, never both.
            PythonTypes = new[] { pythonTypeExpression };
            DotNetTypes = new Type[0];
        }

        public TypeHintAttribute(params string[] pythonTypes)
        {
            // A null array passed to the params overload becomes an empty list, so PythonTypes is
            // never null after construction.
            PythonTypes = pythonTypes ?? new string[0];
            DotNetTypes = new Type[0];
        }

        public TypeHintAttribute(params Type[] dotNetTypes)
        {
            PythonTypes = new string[0];
            // A null array passed to the params overload becomes an empty list, so DotNetTypes is
            // never null after construction.
            DotNetTypes = dotNetTypes ?? new Type[0];
        }

        /// <summary>
        /// Eventual typing imports that should be imported before using this type. Can only be used with Python types, not DotNet types.
        /// </summary>
        public String TypingImports { get; set; }

        /// <summary>
        /// If <see cref="TypeHintAttribute"/> is explicitly provided with direct representations of types, they can be given here.
        /// </summary>
        public IList<string> PythonTypes { get; private set; }

        /// <summary>
        /// If <see cref="TypeHintAttribute"/> is explicitly provided with representations of Python types by the .NET types to use, they can be given here.
        /// </summary>
        public IList<Type> DotNetTypes { get; private set; }
    }

    /// <summary>
    /// This exception is thrown to signal an exception on the script side: a syntax error. <br />
    /// When hosting a script engine the implementor must distinguish between
    /// a technical error and a logical error on script side. Technical errors are the ones thrown by the entry
    /// methods from this API. Logical errors are signaled by flagging such an exception (or inherited types).
    /// When receiving such a exception the implementor should hand it's message and stack trace back to the
    /// scripts user for further investigation.
    /// </summary>
    [Serializable]
    [ReleasedClass]
    public class SyntaxErrorException : Exception
    {
        private readonly int _iLine;
        private readonly int _iColumn;
        private readonly string _stFile;

        public SyntaxErrorException()
        {
            // -1 for line and column and null for the file mark an unknown position; consumers
            // must check for -1 before using Line or Column as an index.
            _iLine = -1;
            _iColumn = -1;
            _stFile = null;
        }

        public SyntaxErrorException(string message)
            : base(message)
        {
            _iLine = -1;
            _iColumn = -1;
            _stFile = null;
        }

        public SyntaxErrorException(string message, Exception inner)
            : base(message, inner)
        {
            _iLine = -1;
            _iColumn = -1;
            _stFile = null;
        }

        public SyntaxErrorException(string message, Exception inner, int iLine, int iColumn)
            : base(message, inner)
        {
            _iLine = iLine;
            _iColumn = iColumn;
            _stFile = null;
        }

        /// <summary>
        /// DefaultParameterValue only supplies -1 to callers that honour optional metadata; C#
        /// callers must still pass iLine and iColumn, so -1 is not applied from C#.
        /// </summary>
        public SyntaxErrorException(string message, Exception inner, [System.Runtime.InteropServices.DefaultParameterValue(-1)] int iLine, [System.Runtime.InteropServices.DefaultParameterValue(-1)] int iColumn, string stFile)
            : base(message, inner)
        {
            _iLine = iLine;
            _iColumn = iColumn;
            _stFile = stFile;
        }

        /// <summary>
        /// The deserialization constructor resets line, column and file to -1, -1 and null, so a
        /// serialized exception comes back without its source position.
        /// </summary>
        protected SyntaxErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            _iLine = -1;
            _iColumn = -1;
            _stFile = null;
        }

        public int Line => _iLine;

        public int Column => _iColumn;

        public string File => _stFile;
    }

    [ReleasedClass]
    public abstract class ScriptExecutionEventArgs : EventArgs
    {
        public abstract object ExitArg
        {
            get;
        }

        public abstract int ExitCode
        {
            get;
        }

        public abstract Exception Exception
        {
            get;
        }

        /// <summary>
        /// The script file path, or <c>null</c> when executing a script source.
        /// </summary>
        public abstract string Path
        {
            get;
        }
    }

    [ReleasedClass]
    public abstract class ScriptExecutionEventArgs2 : ScriptExecutionEventArgs
    {

        /// <summary>
        /// The scrript source, or <c>null</c> if script was given in file path.
        /// </summary>
        public abstract IScriptSource Source
        {
            get;
        }

        /// <summary>
        /// For script with source, python notification will be forwarded through this event if the host application subscribes.
        /// </summary>
        public abstract event EventHandler<ScriptNotificationEventArgs> Notifications;

        /// <summary>
        /// Script executor which will process the script.
        /// </summary>
        public abstract IScriptExecutor Executor
        {
            get;
        }
    }

    [ReleasedClass]
    public abstract class ScriptExecutionEventArgs3 : ScriptExecutionEventArgs2
    {
        /// <summary>
        /// ReturnValue is only available from this third event-args level, so handlers typed to the
        /// older bases cannot see it.
        /// </summary>
        public abstract object ReturnValue { get; }
    }

    [ReleasedClass]
    public abstract class ScriptCompilationEventArgs : EventArgs
    {
        public abstract Exception Exception
        {
            get;
        }
        public abstract String Path
        {
            get;
        }
        public abstract IScriptExecutor2 Executor
        {
            get;
        }
        public abstract IScriptSource Source
        {
            get;
        }
        /// <summary>
        /// Origin is typed as object, so handlers must check its runtime type before using it.
        /// </summary>
        public abstract object Origin
        {
            get;
        }
        public abstract event EventHandler<ScriptNotificationEventArgs> Notifications;
    }

    [ReleasedClass]
    public abstract class ScriptNotificationEventArgs : EventArgs
    {
        public abstract IScriptExecutor2 Executor
        {
            get;
        }

        /// <summary>
        /// Notification message.
        /// </summary>
        public abstract String Message
        {
            get;
        }

        /// <summary>
        /// Message severity.
        /// </summary>
        public abstract Severity Severity
        {
            get;
        }

        /// <summary>
        /// Character index of the offending character.
        /// </summary>
        public abstract int StartIndex
        {
            get;
        }

        /// <summary>
        /// Character index past the offending character.
        /// </summary>
        public abstract int EndIndex
        {
            get;
        }

        /// <summary>
        /// Length of the offending character string.
        /// </summary>
        public abstract int Length
        {
            get;
        }

        /// <summary>
        /// 1 based line of the offending character.
        /// </summary>
        public abstract int StartLine
        {
            get;
        }

        /// <summary>
        /// 1 based column of the offending character.
        /// </summary>
        public abstract int StartColumn
        {
            get;
        }

        /// <summary>
        /// 1 based line directly behind the offending character.
        /// </summary>
        public abstract int EndLine
        {
            get;
        }

        /// <summary>
        /// 1 based column directly behind the offending character.
        /// </summary>
        public abstract int EndColumn
        {
            get;
        }

        /// <summary>
        /// A numeric error code reported by the script parser.
        /// </summary>
        public abstract int ErrorCode
        {
            get;
        }

        /// <summary>
        /// Script source path or <c>null</c> when processing a string source.
        /// </summary>
        public abstract String Path
        {
            get;
        }
    }

    namespace BasicFunctionality
    {
        [VersionHint("3.5.10.0")]
        [ReleasedClass]
        public class ScriptSymbolConfigInvalidObjectException : Exception
        {
            public ScriptSymbolConfigInvalidObjectException(String stMessage) : base(stMessage)
            {}
        }

        [ReleasedClass]
        public class ValuesFailedException : ApplicationException
        {
            private readonly IList<string> _failedExpressions;

            public ValuesFailedException(IList<String> failed_expressions)
            {
                // A null list is rejected up front, so failed_expressions never returns null; an
                // empty list is accepted.
                if (failed_expressions == null)
                    throw new ArgumentNullException("failed_expressions");
                _failedExpressions = failed_expressions;
            }

            public IList<String> failed_expressions
            {
                get { return _failedExpressions; }
            }
        }
    }
    #pragma warning restore 1591
    /// <summary>
    /// Script driver filter delegate. Implementors are receiving a script driver and may decide whether this
    /// driver is wanted for being processed in the script lookup. This delegate might be provided to
    /// <see cref="IScriptExecutor.LoadDrivers(DriverFilter)"/>.
    /// </summary>
    [ReleasedDelegate]
    public delegate bool DriverFilter(IScriptDriver driver);
#pragma warning disable 1591
    /// <summary>
    /// Marks the underlying <see cref="IExtendedObject{T}"/> as <see cref="IBaseObject{T}"/>.
    /// </summary>
    [ReleasedInterface]
    [HideFromScriptDocu]
    public interface IBaseObject<T> : IEquatable<T>, IEquatable<IExtendedObject<T>>
        where T : IBaseObject<T>
    {
        /// <summary>
        /// Retrieves the surrounding extended script object.
        /// </summary>
        [HideFromScriptDocu]
        IExtendedObject<T> Extender
        {
            get;
        }
    }
    
    /// <summary>
    /// An extended object maintains a collection of (extending) objects with
    /// a common base object type as a kind of object hull stacking.
    /// </summary>
    [ReleasedInterface]
    [HideFromScriptDocu]
    public interface IExtendedObject<T>
        where T : IBaseObject<T>
    {
        /// <summary>
        /// The common object base.
        /// </summary>
        [HideFromScriptDocu]
        T BaseObject
        {
            get;
        }
        /// <summary>
        /// The extending objects.
        /// </summary>
        [HideFromScriptDocu]
        IEnumerable<object> Extensions
        {
            get;
        }
    }

    /// <summary>
    /// Extends scripts available interfaces by enumerating it's extended types.
    /// </summary>
    [ReleasedInterface]
    public interface IObjectExtender
    {
        /// <summary>
        /// The types that are to extend.
        /// </summary>
        IEnumerable<Type> ExtendableTypes
        {
            get;
        }

        /// <summary>
        /// Creates an extension object for the given object.
        /// </summary>
        IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject)
            where T : IBaseObject<T>;
    }

    ///<summary>
    /// Represents the general class of script drivers and defines global script driver behavior. Script drivers are used to extend 
    /// the Python script engine by additional interfaces.
    ///</summary>
    [ReleasedInterface]
    public interface IScriptDriver
    {
        /// <summary>
        /// Called by a <see cref="IScriptExecutor.LoadDrivers()"/> when the driver is
        /// instantiated.
        /// </summary>
        void OnDriverLoad(IScriptExecutor executor);
    }

    /// <summary>
    /// Defines any base members and management for scripting driver to extend device management.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverDeviceObject : IScriptDriver
    {
        /// <summary>
        /// Informs the driver to create and returns an ID reference from another object.
        /// </summary>
        IDeviceId CreateDeviceId(IDeviceIdentification original);
        /// <summary>
        /// Informs the driver to create user defined and returns a ID reference.
        /// </summary>
        IDeviceId CreateDeviceId(int iType, String stId, String stVersion);
        /// <summary>
        /// Informs the driver to create and returns a new ID reference from another online object.
        /// </summary>
        IDeviceId CreateDeviceId(ITargetIdent original);
    }

    /// <summary>
    /// Defines any members to extend library management of scripting driver.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverLibManObject
    {
        /// <summary>
        /// Wraps the given category to an <see cref="ILibCategory"/> object that can be handled by a script.
        /// </summary>
        ILibCategory Wrap(ILibraryCategory category);

        /// <summary>
        /// Wraps the given repository to an <see cref="ILibRepository"/> object that can be handled by a script.
        /// </summary>
        ILibRepository Wrap(IManagedLibraryRepository repository);

        /// <summary>
        /// Wraps the given library to an <see cref="IManagedLib"/> object that can be handled by a script.
        /// </summary>
        IManagedLib Wrap(IManagedLibrary library);

        /// <summary>
        /// Unwraps the underlying artifact behind a script library category.
        /// </summary>
        ILibraryCategory Unwrap(ILibCategory scriptCategory);

        /// <summary>
        /// Unwraps the underlying artifact behind a script library manager.
        /// </summary>
        IManagedLibraryRepository Unwrap(ILibRepository scriptManager);

        /// <summary>
        /// Unwraps the underlying artifact behind a script library.
        /// </summary>
        IManagedLibrary Unwrap(IManagedLib scriptLibrary);
    }

    /// <summary>
    /// Defines any base members and management for scripting driver to extend project management.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverProjects
    {
        /// <summary>
        /// Informs the driver to create and returns a <see cref="IScriptObject"/> from the specified object.
        /// </summary>
        IExtendedObject<IScriptObject> CreateScriptObject(IExtendedObject<IScriptProject> project, Guid guid);

        /// <summary>
        /// Informs the driver to create and returns a <see cref="IScriptProject"/> of the specified index.
        /// </summary>
        IExtendedObject<IScriptProject> CreateScriptProject(Int32 iProject);

        /// <summary>
        /// Informs the driver to create and returns a <see cref="IScriptProject"/> from the specified object.
        /// </summary>
        IExtendedObject<IScriptProject> CreateScriptProject(IProject project);

        /// <summary>
        /// Return the currently open primary project as <see cref="IScriptProject"/> if any is open.
        /// </summary>
        IExtendedObject<IScriptProject> PrimaryScriptProject
        {
            get;
        }
    }

    /// <summary>
    /// Defines any base members and management for scripting driver to extend project management.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverProjects2 : IScriptDriverProjects
    {
        /// <summary>
        /// Returns the helper object for accessing archive management items for the project.
        /// </summary>
        IScriptProjectArchiveCategories ArchiveCategories
        {
            get;
        }
    }
    /// <summary>
    /// Defines any base members and management for scripting driver to extend project management.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptDriverProjects3 : IScriptDriverProjects2
    {
        /// <summary>
        /// Creates an IScriptTextDocument from the specified Text Document Source.
        /// </summary>
        IScriptTextDocument CreateScriptTextDocument(IScriptTextDocumentSource source);
        
        /// <summary>
        /// Creates an IScriptTextDocument from the given object and it's text provider.
        /// </summary>
        IScriptTextDocument CreateScriptTextDocument(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false);

        /// <summary>
        /// Creates an IScriptTextDocumentSource from the given object and it's text provider.
        /// </summary>
        IScriptTextDocumentSource CreateTextDocumentSource(IScriptObject baseObject, TextDocumentGetter getter, bool bReadOnly = false);

    }

    /// <summary>
    /// IScriptScope wraps the underlying concept of a Python scope allowing to
    /// modify the scope's variables directly.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptScope
    {
        /// <summary>
        /// Variables set here are visible to scripts run later in the same scope; RemoveVariable
        /// deletes the binding rather than setting it to null.
        /// </summary>
        void SetVariable(String name, Object value);
        void RemoveVariable(String name);
        Object GetVariable(String name);
        T GetVariable<T>(String name);
        bool ContainsVariable(String name);
        bool TryGetVariable(String name, out Object value);
        bool TryGetVariable<T>(String name, out T value);
        IEnumerable<String> GetVariableNames();
        IEnumerable<KeyValuePair<String,Object>> GetItems();
    }

    /// <summary>
    /// A script source represents a potentially compiled Python script source and remembers it's file path.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptSource {
        IScriptExecutor2 Executor {
            get;
        }

        /// <summary>
        /// The file path or <c>null</c> when compiling a string source.
        /// </summary>
        String Path {
            get;
        }
        /// <summary>
        /// GetCodeLines takes a start and a count and returns that many lines starting at start.
        /// </summary>
        String[] GetCodeLines(int start, int count);
        String GetCodeLine(int line);
        String GetCode();
    }

    /// <summary>
    /// Provides <see cref="ITextDocument"/> from a source independently allocatable -- with or without lock.
    /// </summary> 
    [ReleasedInterface]
    public interface IScriptTextDocumentSource
    {
        /// <summary>
        /// Allocates a readable instance that may be shared.
        /// </summary>
        ITextDocument FetchReadable();

        /// <summary>
        /// Allocates an exclusively locked instance.
        /// </summary>
        ITextDocument FetchWriteable();

        /// <summary>
        /// Releases a previously allocated exclusively locked instance.
        /// </summary>
        void ReleaseWriteable(bool bCommit);
    }
        
    /// <summary>
    /// Factory delegate to obtain implementors of <see cref="IProgressCallback"/>.
    /// </summary>
    [ReleasedDelegate]
    public delegate IProgressCallback ProgressCallbackFactory();

    /// <summary>
    /// Values are distinct bits, so flags combine with bitwise OR; for example ForbidDebugMode |
    /// KeepDebuggerAttached is 0x9.
    /// </summary>
    [Flags] public enum ScriptExecutorFlags
    {
        /// <summary>
        /// Instructs the executor to forbid debugging upon the execution of the next script it's
        /// <see cref="IScriptExecutor.Execute(string)"/> method is called with.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        ForbidDebugMode = 0x1,
        /// <summary>
        /// Instructs the executor to forbid tracing upon the execution of the next script it's
        /// <see cref="IScriptExecutor.Execute(string)"/> method is called with.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        ForbidTracing = 0x2,        
        /// <summary>
        /// Writing a string source as a file in debug mode gives the debugger a file to show, since
        /// a string source has no path of its own.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        WriteStringSourceAsFileInDebugMode = 0x4,
        /// <summary>
        /// Setting this flag keeps the debugger attached to the current executor after 
        /// script execution and instructs that the executor should not create a new debugger
        /// instance for it's scripts.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        KeepDebuggerAttached = 0x8
    }

    /// <summary>
    /// Provides text document for script object extension by internal auxiliary references.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptObjectTextDocumentProvider {

        /// <summary>
        /// Answers whether the given object type is a <see cref="ITextDocument"/> provider for both, declaration and implementation.
        /// </summary>
        /// <param name="objectType">The object type, the host application wants to extend.</param>
        /// <param name="embeddedObjectTypes">A list of embedded type, the host application wants to extend.</param>
        bool Recognizes(Type objectType, Type[] embeddedObjectTypes);

        /// <summary>
        /// As soon as the scripts need to get a text documents for the given object, this method is called.
        /// </summary>
        /// <param name="mos">Identifying coordinates for a object.</param>
        /// <param name="baseObject">The base object which is to extend by additional interfaces.</param>
        /// <param name="declaration">The text document working on the declaration portion of the object.</param>
        /// <param name="implementation">The text document for the object's implementation.</param>
        void GetTextDocuments(IMetaObjectStub mos, IScriptObject baseObject, out IScriptTextDocument declaration, out IScriptTextDocument implementation);
    }

    [ReleasedDelegate]
    public delegate void LogCallback(Severity severity, string message);

    /// <summary>
    /// The getter receives the underlying object instance and supplies the text document the
    /// scripts read or write for it.
    /// </summary>
    [ReleasedDelegate]
    public delegate ITextDocument TextDocumentGetter(IObject instance);

    [ReleasedInterface]
    public interface IScriptEngine
    {
        /// <summary>
        /// Executes the given script.
        /// </summary>
        void Execute(String stScript);

        /// <summary>
        /// Defines whether tracing is turned on by default when creating executors.
        /// </summary>
        bool TracingEnabledByDefault
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new script executor for this engine.
        /// </summary>
        IScriptExecutor CreateScriptExecutor();

        /// <summary>
        /// Prepares the given type for access from within scripts.
        /// </summary>
        /// <param name="classOrEnum">A .NET type.</param>
        object PrepareType(Type classOrEnum);

        /// <summary>
        /// Creates an extended object around the given base object.
        /// </summary>
        IExtendedObject<T> CreateExtendedObject<T>(T baseObject) where T : IBaseObject<T>;

        /// <summary>
        /// Creates a python dictionary.
        /// </summary>
        IDictionary<object, object> CreatePythonDictionary();

        /// <summary>
        /// Creates a python list.
        /// </summary>
        IList<Object> CreatePythonList();

        /// <summary>
        /// Creates a python tuple from the given contents.
        /// </summary>
        IList<Object> CreatePythonTuple(params Object[] contents);

        /// <summary>
        /// Creates a python tuple from the given contents.
        /// </summary>
        IList<Object> CreatePythonTuple(IEnumerable<Object> contents);

    }

    /// <summary>
    /// The IScriptEngine2 represents a Python language script engine that allows the execution of script objects in different forms.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptEngine2 : IScriptEngine
    {
        /// <summary>
        /// Creates a new script executor for this engine with options tailored to user application.
        /// </summary>
        IScriptExecutor2 CreateScriptExecutor(IDictionary<String, Object> options);

        /// <summary>
        /// Parses a Python PEP-263 like encoding option from the given source. If a encoding option is not provided or doesn't match an installed encoding, the given default encoding is returned.
        /// </summary>
        /// <param name="stSource">The script source you're wanting to parse.</param>
        /// <param name="defaultEncoding">The default, if no encoding options are present.</param>
        /// <returns>The retrieved encoding.</returns>
        Encoding ParseEncodingMarkers(String stSource, Encoding defaultEncoding = null);

        /// <summary>
        /// Parses a Python PEP-263 like encoding option from the given stream's content. If a encoding option is not provided or doesn't match an installed encoding, the given default encoding is returned.
        /// </summary>
        /// <param name="stream">The stream to get the source to you're wanting to parse from.</param>
        /// <param name="defaultEncoding">The default, if no encoding options are present.</param>
        /// <returns>The retrieved encoding.</returns>
        /// <seealso cref="ParseEncodingMarkers(String,Encoding)"/>
        Encoding ParseEncodingMarkers(Stream stream, Encoding defaultEncoding = null);

        /// <summary>
        /// Creates a slice object like those obtainable by index operations such as <code>list[::2]</code>
        /// </summary>
        IComparable CreateSlice(Object start, Object stop, [System.Runtime.InteropServices.Optional]Object step);

        /// <summary>
        /// Parses the given index to components of a python slice object.
        /// </summary>
        bool ParseSlice(Object candidate, out Object start, out Object stop, out Object step);
    }

    /// <summary>
    /// Represents an enhanced <see cref="IScriptEngine2"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptEngine3 : IScriptEngine2
    {
        /// <summary>
        /// Creates a new executor with a given set of executor flags and an initial set of options.
        /// </summary>
        IScriptExecutor4 CreateScriptExecutor(ScriptExecutorFlags executorFlags, IDictionary<String, Object> options = null);

        /// <summary>
        /// The initial flags, any subsequently created executor is prepared with.
        /// </summary>
        ScriptExecutorFlags DefaultExecutorFlags
        {
            get;
        }

        /// <summary>
        /// Guesses the encoding from markers within the given source.
        /// </summary>
        Encoding GuessEncodingMarkers(String stSource);

        /// <summary>
        /// Sets and retrieves the debugging mode.
        /// </summary>
        String DebuggingMode
        {
            get;
            set;
        }

    }

    [ReleasedInterface]
    public interface IScriptEngine4 : IScriptEngine3
    {
        /// <summary>
        /// Dumps the scripting API to the given <code>outputWriter</code>.
        /// </summary>
        /// <param name="outputWriter">The writer for dumping the text to.</param>
        /// <param name="logCallback">A log callback for logging errors and warnings.</param>
        /// <param name="allowedDrivers">An optional filter for drivers to export. Use <c>null</c> to export all drivers.</param>
        /// <param name="allowedObjects">An optional filter to only export allowed objects. Use <c>null</c> to export all members.</param>
        /// <param name="additionalEntryPoints">Optional entry points that should be part of scripting documentation.</param>
        /// <param name="additionalAssemblies">Additional assemblies that should be considered for scripting documentation.</param>
        /// <param name="speciallyPreparedExecutor">A specially prepared <see cref="IScriptExecutor4"/> to use.</param>
        void DumpScriptingApi(TextWriter outputWriter, LogCallback logCallback, DriverFilter allowedDrivers = null, Predicate<Object> allowedObjects = null, IEnumerable<KeyValuePair<String,Object>> additionalEntryPoints = null, IEnumerable<Assembly> additionalAssemblies = null, IScriptExecutor4 speciallyPreparedExecutor = null);
    }

    [ReleasedInterface]
    public interface IScriptEngine5 : IScriptEngine4
    {
        /// <summary>
        /// The default search path is engine-wide, while SearchPath on an executor is the list that
        /// executor actually uses.
        /// </summary>
        IList<String> DefaultSearchPath
        {
            get;
        }

        /// <summary>
        /// Wraps given exception to a Python AttributeError exception that may be thrown by
        /// script driver code to make scripts aware of the impossible operation.
        /// </summary>
        Exception CreateAttributeErrorException(String stMessage = null, Exception innerException = null);
    }

    /// <summary>
    /// The <see cref="IScriptExecutor"/> is abstracting the underlying implementation of managing the Python script engine.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptExecutor
    {
        bool ImportFilterActive
        {
            get;
            set;
        }

        /// <summary>
        /// Adds an assembly reference.
        /// </summary>
        void AddAssemblyReference(System.Reflection.Assembly assembly);

        /// <summary>
        /// Activates/deactivates tracing.
        /// </summary>
        bool TraceActive
        {
            get;
            set;
        }

        bool AddScriptDirectoryToPath
        {
            get;
            set;
        }

        /// <summary>
        /// SearchPath has only a getter; callers change the path by editing the returned list
        /// rather than replacing it.
        /// </summary>
        IList<String> SearchPath
        {
            get;
        }

        /// <summary>
        /// Executes the given script.
        /// </summary>
        void Execute(String stScript);

        /// <summary>
        /// Executes the given script at the given path.
        /// </summary>
        ///<param name="stFilePath">The path to the script.</param>
        void ExecuteFile(String stFilePath);

        /// <summary>
        /// Executes the given script source.
        /// </summary>
        /// <param name="stScriptSource">The script source code.</param>
        void ExecuteSource(string stScriptSource);

        /// <summary>
        /// Executes the same as <see cref="ExecuteSource(string)"/> and causes the execution to use <c>stModulePath</c> to identify the script source in stack traces or runtime exceptions.
        /// </summary>
        void ExecuteSource(string stScriptSource, string stModulePath);

        /// <summary>
        /// Loads all drivers.
        /// </summary>
        void LoadDrivers();

        /// <summary>
        /// Loads all drivers satisfying the given <see cref="DriverFilter"/>.
        /// </summary>
        void LoadDrivers(DriverFilter filter);

        /// <summary>
        /// Provides named data for scripts.
        /// </summary>
        void ProvideObjectForScript(string stName, object value);

        /// <summary>
        /// The engine this executor belongs to.
        /// </summary>
        IScriptEngine Engine
        {
            get;
        }

        /// <summary>
        /// Triggers prior to executing any script.
        /// </summary>
        event EventHandler<ScriptExecutionEventArgs> Executing;

        /// <summary>
        /// Triggers after trying to execute a script. The execution state is available with <see cref="ScriptExecutionEventArgs.Exception"/>.
        /// </summary>
        event EventHandler<ScriptExecutionEventArgs> Executed;
        
        
        /// <summary>
        /// Exits the running script.
        /// </summary>
        void Exit();

        /// <summary>
        /// Exits the running script with the given exit argument.
        /// </summary>
        void Exit(object exitArg);

        IMessageCategory ScriptMessageCategory
        {
            get;
            set;
        }

        IMessage AddScriptMessage(Severity sev, string stText);

        IMessage AddScriptMessage(Severity sev, string stText, int iProject, Guid obj, long lPosition, short sLength);

        IMessage AddScriptMessage(Severity sev, string stText, System.Drawing.Color messageColor);
    }

    /// <summary>
    /// The <see cref="IScriptExecutor2"/> is an enhanced <see cref="IScriptExecutor"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptExecutor2 : IScriptExecutor
    {
        /// <summary>
        /// Retrieves the current <see cref="IScriptScope"/>.
        /// </summary>
        IScriptScope ScriptScope
        {
            get;
        }

        /// <summary>
        /// Tells the executor to consider or ignore the "PATH" environment variable when evaluating the script search path.
        /// </summary>
        bool RespectPathEnvironmentVariable
        {
            get;
            set;
        }

        bool ImplicitImport
        {
            get;
            set;
        }

        /// <summary>
        /// Compiles a code snippet to a <see cref="IScriptSource"/> object.
        /// </summary>
        IScriptSource CompileSource(String stSource, String stModulePath = "", EventHandler<ScriptNotificationEventArgs> handler = null);

        /// <summary>
        /// Compiles the script file at the given <paramref name="stFilePath"/> to a <see cref="IScriptSource"/> object.
        /// </summary>
        IScriptSource CompileFile(String stFilePath, EventHandler<ScriptNotificationEventArgs> handler = null);

        /// <summary>
        /// Executes a pre-compiled <paramref name="source"/> provided with an optional event <paramref name="handler">handler</paramref> for handling <see cref="ScriptNotificationEventArgs"/>.
        /// </summary>
        void Execute(IScriptSource source, EventHandler<ScriptNotificationEventArgs> handler = null);

        /// <summary>
        /// This event triggers when starting to compile a script.
        /// </summary>
        event EventHandler<ScriptCompilationEventArgs> Compiling;

        /// <summary>
        /// This event triggers when ended compiling a script.
        /// </summary>
        event EventHandler<ScriptCompilationEventArgs> Compiled;

        /// <summary>
        /// The script engine PY options.
        /// </summary>
        IEnumerable<KeyValuePair<String,Object>> PythonOptions
        {
            get;
        }
    }

    /// <summary>
    /// Represents an enhanced <see cref="IScriptExecutor2"/>.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptExecutor3 : IScriptExecutor2
    {
        /// <summary>
        /// Retrieves the arguments for the script.
        /// </summary>
        IList<Object> ScriptArguments
        {
            get;
        }
    }

    /// <summary>
    /// This is the first executor level that is IDisposable, so executors obtained as
    /// IScriptExecutor4 must be disposed by their owner.
    /// </summary>
    [ReleasedInterface]
    public interface IScriptExecutor4 : IScriptExecutor3, IDisposable
    {
        /// <summary>
        /// Sets a custom progress callback factory.
        /// </summary>
        ProgressCallbackFactory ProgressCallbackFactory
        {
            get;
            set;
        }

        /// <summary>
        /// Retrieves the <see cref="ProgressCallbackFactory"/> that is used by default when not explicitly specified.
        /// </summary>
        ProgressCallbackFactory DefaultProgressCallbackFactory
        {
            get;
        }

        Action<IMessage> MessageHandler
        {
            get;
            set;
        }

        Action<IMessage> DefaultMessageHandler
        {
            get;
        }

        /// <summary>
        /// Retrieves any currently ongoing <see cref="IProgressCallback"/>.
        /// </summary>
        IProgressCallback CurrentProgressCallback
        {
            get;
        }

        /// <summary>
        /// Retrieves the executor's flags.
        /// </summary>
        ScriptExecutorFlags ActiveExecutorFlags
        {
            get;
        }

        /// <summary>
        /// Retrieves the debugging mode.
        /// </summary>
        String DebuggingMode
        {
            get;
        }

        /// <summary>
        /// Attaching and detaching are expected to be used as a pair around debugging;
        /// KeepDebuggerAttached governs whether the debugger stays after a run.
        /// </summary>
        void AttachToDebugger();
        void DetachFromDebugger();

        Boolean AbortAutocheck
        {
            get;
            set;
        }

    }
}
#pragma warning disable 1591
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {
    #pragma warning restore 1591
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.PLCopenXML;

    /// <summary>
    /// The always update variables modes.
    /// </summary>
    public enum AlwaysUpdateVariablesMode
    {
        /// <summary>
        /// The numeric values 0, 1 and 2 are part of the public contract and must stay stable for
        /// callers that persist or pass them as integers.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Disabled = 0,
        [ReleasedEnumMemberAttribute]
        OnlyIfUnused = 1,
        [ReleasedEnumMemberAttribute]
        AlwaysInBusCycle = 2,
    }
    /// <summary>
    /// Kinds of data unit types.
    /// </summary>
    [VersionHint("3.5.9.0")]
    public enum DutType {
        /// <summary>
        /// Structure type.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Structure = 1,
        /// <summary>
        /// Enumeration type.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Enumeration = 2,
        /// <summary>
        /// Alias type.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Alias = 3,
        /// <summary>
        /// Union type.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        Union = 4,
        /// <summary>
        /// Enumeration with text list type.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        EnumerationWithTextList = 5
    }

    /// <summary>
    /// Defines comparison flags.
    /// </summary>    
    [VersionHint("3.5.12.0")]
    [Flags]
    public enum ComparisonFlags {
        /// <summary>
        /// No flags.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        NONE = 0x00,
        /// <summary>
        /// Ignore whitespace.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        IGNORE_WHITESPACE = 0x01,
        /// <summary>
        /// Ignore comments.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        IGNORE_COMMENTS = 0x02,
        /// <summary>
        /// Ignore properties.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        IGNORE_PROPERTIES = 0x04,
        /// <summary>
        /// Split renamings.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        SPLIT_RENAMES = 0x08,
        /// <summary>
        /// Whether to compare transients.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        COMPARE_TRANSIENTS = 0x10,
        /// <summary>
        /// Whether to compare hidden objects.
        /// </summary>
        [ReleasedEnumMemberAttribute]
        COMPARE_HIDDEN = 0x20,
    }

    /// <summary>
    /// This interface allows a script driver handling device ids.
    /// </summary>
    [ReleasedInterface]
    public interface IDeviceId {
        /// <summary>
        /// Retrieves the device type.
        /// </summary>
        Int32 type {
            get;
        }
        /// <summary>
        /// Retrieves the device id.
        /// </summary>
        String id {
            get;
        }

        /// <summary>
        /// Retrieves the device version.
        /// </summary>
        String version {
            get;
        }
    }

    /// <summary>
    /// Reporter interface for PLCOpenXML export actions on project files and objects.
    /// </summary>
    [ReleasedInterface]
    public interface IExportReporter
    {
        /// <summary>
        /// Called on any export error.
        /// </summary>
        void error(IExtendedObject<IScriptObject> obj, String message);

        /// <summary>
        /// Called on a warning during export.
        /// </summary>
        void warning(IExtendedObject<IScriptObject> obj, String message);

        /// <summary>
        /// Called when an artifact is not exportable.
        /// </summary>
        void nonexportable(IExtendedObject<IScriptObject> obj);

        /// <summary>
        /// Queries whether the export process should be aborted.
        /// </summary>
        Boolean aborting
        {
            get;
        }

    }

    /// <summary>
    /// Reporter interface for PLCOpenXML import actions on project files and objects.
    /// </summary>
    [ReleasedInterface]
    public interface IImportReporter
    {
        /// <summary>
        /// Called on any import error.
        /// </summary>
        void error(String message);

        /// <summary>
        /// Called on any import warning.
        /// </summary>
        void warning(String message);

        /// <summary>
        /// Called on any conflict to decide how to resolve it.
        /// </summary>
        ConflictResolve resolve_conflict(IExtendedObject<IScriptObject> obj);

        /// <summary>
        /// Called on import success.
        /// </summary>
        void added(IExtendedObject<IScriptObject> obj);

        /// <summary>
        /// Called when an object is successfully replaced.
        /// </summary>
        void replaced(IExtendedObject<IScriptObject> obj);

        /// <summary>
        /// Called when an object was skipped.
        /// </summary>
        void skipped(String objectname);

        /// <summary>
        /// Queries whether the import process should be aborted.
        /// </summary>
        Boolean aborting
        {
            get;
        }
    }
}
