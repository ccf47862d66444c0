/*
 * Holds the state shared by one analysis run: the settings, the base type resolver, the queue of
 * assemblies still to read, and the finished results keyed by full name. AssemblyAnalyzer enqueues
 * paths, dequeues them in first-in, first-out order and marks each processed assembly done. The
 * pending-name set mirrors the named queue entries, so references can be skipped without scanning
 * the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace ELREVIA.APPlugInAnalyzer.Internal
{
    internal class AssemblyAnalyzerContext
    {
        public AssemblyAnalyzerContext(string baseDir, bool includeTypeInfos, bool disableReferenceChecks, ILogger logger)
        {
            BaseDir = baseDir;
            IncludeTypeInfos = includeTypeInfos;
            DisableReferenceChecks = disableReferenceChecks;

            BaseTypeResolver = new BaseTypeResolver(logger);
            Logger = logger;
        }

        public string BaseDir { get; }

        public bool IncludeTypeInfos { get; }
        public bool DisableReferenceChecks { get; }

        public BaseTypeResolver BaseTypeResolver { get; }
        public ILogger Logger { get; }

        /// <summary>
        /// The name is null for the starting plug-in, which can then only be recognised by path;
        /// named entries stay in the name set until they are dequeued.
        /// </summary>
        public void AddPendingAssembly(string path, string name)
        {
            _pendingAssemblies.Enqueue((path, name));
            if (name != null)
                _pendingAssemblyNames.Add(name);
        }

        public bool HasPendingAssemblies => _pendingAssemblies.Any();

        public bool IsAssemblyPending(string fullName) => _pendingAssemblyNames.Contains(fullName);

        public string NextPendingAssemblyPath()
        {
            var (path, name) = _pendingAssemblies.Dequeue();
            if (name != null)
                _pendingAssemblyNames.Remove(name);

            return path;
        }

        /// <summary>
        /// Keyed by full name, so a second assembly with the same full name replaces the first in
        /// the results.
        /// </summary>
        public void MarkAssemblyAsDone(_AssemblyInfo assembly) => _doneAssemblies[assembly.GetFullName()] = assembly;

        public ICollection<_AssemblyInfo> DoneAssemblies => _doneAssemblies.Values;

        public bool IsAssemblyDoneByName(string fullName) => _doneAssemblies.ContainsKey(fullName);

        /// <summary>
        /// Scans every finished assembly and compares locations ignoring case.
        /// </summary>
        public bool IsAssemblyDoneByPath(string path) => _doneAssemblies.Values.Any(p => p.Location.Equals(path, StringComparison.InvariantCultureIgnoreCase));

        public Dictionary<string,string> FailedDependencies { get; } = new Dictionary<string, string>();

        public HashSet<string> FailedButFoundInGac { get; } = new HashSet<string>();

        public void LogWarning(string message)
        {
            Logger.LogWarning(message);
        }

        /// <summary>
        /// Disabling reference checks turns these errors into warnings, but they are still logged.
        /// </summary>
        public void LogReferenceCheckProblem(string message)
        {
            if (DisableReferenceChecks)
                Logger.LogWarning(message);
            else
                Logger.LogError(message);
        }

        private readonly Queue<(string, string)> _pendingAssemblies = new Queue<(string, string)>();
        private readonly HashSet<string> _pendingAssemblyNames = new HashSet<string>();
        private readonly Dictionary<string, _AssemblyInfo> _doneAssemblies = new Dictionary<string, _AssemblyInfo>();
    }
}
