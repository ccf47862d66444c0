#region Using

using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine.Scripting;

#endregion

namespace PELTELOR.ElreVia.ScriptEngine.OEMCustomization {
    [ReleasedDelegate]
    public delegate TScriptExecutor ScriptExecutorFactory<TScriptExecutor>(IScriptExecutorCreationArguments<TScriptExecutor> parameters) where TScriptExecutor : IScriptExecutor4;

    [ReleasedInterface]
    public interface IScriptExecutorCreationArguments<TScriptExecutor> where TScriptExecutor : IScriptExecutor4 {
        ScriptExecutorFactory<TScriptExecutor> Factory { get; set; }

        IList<string> SearchPath { get; }

        /// <summary>
        /// Gets or sets the flags for IScriptExecutor execution 
        /// creation. See <seealso cref="ScriptExecutorFlags" />.
        /// </summary>
        /// <value>
        /// The flags.
        /// </value>
        ScriptExecutorFlags ExecutorFlags { get; set; }

        /// <summary>
        /// Gets the dictionary containing options to configure the initialization of the
        /// Python interpreter instance and environment. A flag has to be set in the <see cref="ExecutorFlags"/> - property
        /// to enable this feature.
        /// </summary>
        /// <value>
        /// The python interpreter options.
        /// </value>
        IDictionary<string, object> PythonInterpreterOptions { get; }

        /// <summary>
        /// Gets or sets the prefix with which is looked up for the executable, normally
        /// stored  within all <see cref="Environment.SpecialFolder.CommonApplicationData"/>Scripting\Python"/>.
        /// </summary>
        /// <value>
        /// The prefix.
        /// </value>
        String Prefix { get; set; }

        /// <summary>
        /// Gets or sets the name of the executable to use. Default is python.exe, however
        /// it also could be ipylibpy.exe to use the integrated python - libraries.
        /// </summary>
        /// <value>
        /// The name of the exec.
        /// </value>
        String ExecName { get; set; }

        String Version { get; set; }
    }

    [ReleasedInterface]
    public interface IScriptEngineOEMCustomization {
        /// <summary>
        /// Called before an executor is created; the customization may change the arguments in
        /// place, including replacing Factory, which produces the executor.
        /// </summary>
        void CustomizeScriptExecutorCreation<TScriptExecutor>(IScriptEngine5 engine, IScriptExecutorCreationArguments<TScriptExecutor> parameters) where TScriptExecutor : IScriptExecutor4;
        /// <summary>
        /// The default conversion is passed in as defaultFactory so an implementation can delegate
        /// to it for types it does not handle itself.
        /// </summary>
        Object CustomizePrepareType(IScriptEngine5 engine, System.Type classOrEnum, GetPythonTypeFromType defaultFactory);
        /// <summary>
        /// As with type preparation, defaultCreator is given so the standard extended object can be
        /// built and then adjusted or returned unchanged.
        /// </summary>
        IExtendedObject<T> CustomizeCreateExtendedObject<T>(IScriptEngine5 engine, T baseObject, ExtendedObjectCreator<T> defaultCreator) where T : IBaseObject<T>;
 
        /// <summary>
        /// Four hooks bracket compilation, all receiving the same executor and event argument type.
        /// </summary>
        void OnBeforeCompiling(IScriptExecutor4 executor, ScriptCompilationEventArgs args);
        void OnAfterCompiling(IScriptExecutor4 executor, ScriptCompilationEventArgs args);
        void OnBeforeCompiled(IScriptExecutor4 executor, ScriptCompilationEventArgs args);
        void OnAfterCompiled(IScriptExecutor4 executor, ScriptCompilationEventArgs args);

        /// <summary>
        /// Execution hooks mirror the compilation hooks one for one.
        /// </summary>
        void OnBeforeExecuting(IScriptExecutor4 executor, ScriptExecutionEventArgs args);
        void OnAfterExecuting(IScriptExecutor4 executor, ScriptExecutionEventArgs args);
        void OnBeforeExecuted(IScriptExecutor4 executor, ScriptExecutionEventArgs args);
        void OnAfterExecuted(IScriptExecutor4 executor, ScriptExecutionEventArgs args);
        /// <summary>
        /// Receives the drivers that would otherwise be loaded and returns the sequence actually
        /// used.
        /// </summary>
        IEnumerable<IScriptDriver> CustomizeLoadDrivers(IScriptExecutor4 executor, IEnumerable<IScriptDriver> originalDrivers, DriverFilter filter);
        /// <summary>
        /// originalChecker performs the default access check; errorThrower builds the exception to
        /// throw when access is refused, with defaultMessage as the standard text.
        /// </summary>
        void CustomizeCheckAssemblyAccess(IScriptExecutor4 executor, Assembly assembly, Action<Assembly> originalChecker, CreateImportError errorThrower, string defaultMessage);
        /// <summary>
        /// Both value and suppress are passed by reference, so the object handed to the script can
        /// be replaced or withheld.
        /// </summary>
        void CustomizeProvideObjectForScript(IScriptExecutor4 executor, string name, ref object value, ref bool suppress);
    }
}
