using ELREVIA.APPlugInAnalyzer.Internal;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ELREVIA.APPlugInAnalyzer
{
    /*-----------------------------------------------------------------------*/
    /// <summary>Analyzer for ELREVIA plug-ins and interfaces.</summary>
    public class PlugInAnalyzer
    {
        /*-------------------------------------------------------------------*/
        private readonly IPlugInAnalyzerEnvironment _environment;

        private readonly ILogger _logger;

        private readonly AssemblyAnalyzer _analyzer;

        private readonly PlugInAnalyzerResultFactory _resultFactory;

        /// <summary>Initializes the plugin analyzer.</summary>
        public PlugInAnalyzer(IPlugInAnalyzerEnvironment environment, ILogger logger)
        {
            // Both dependencies are required up front so later analysis never has to check for
            // null.
            _environment = environment ?? throw new ArgumentNullException(nameof(environment));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));

            _analyzer = new AssemblyAnalyzer(_environment);
            // The factory shares the environment's file system, so related-file lookups see the
            // same files as the analyzer.
            _resultFactory = new PlugInAnalyzerResultFactory(environment.FileSystem, _logger);
        }

        /*-------------------------------------------------------------------*/
        /// <summary>
        /// Analyzes a bundle of interfaces.
        /// </summary>
        /// <param name="interfaceFiles">The interface paths.</param>
        /// <param name="disableReferenceChecks">Whether to disable reference checks for AssemblyVersionReferences to APNetInterfaces.
        /// if <c>true</c>, APNetInterfaces as 'AssemblyReferences are completely ignored.</param>
        /// <param name="includeTypeInfos">if <c>true</c>, includes type infos into the results; otherwise type infos are skipped, which can be quite an optimization.</param>
        /// <returns>An ICollection of the analyzed interface components.</returns>
        public ICollection<InterfaceComponent> AnalyzeInterfaceBundle(IEnumerable<string> interfaceFiles, bool disableReferenceChecks = false, bool includeTypeInfos = true)
        {
            // Keyed by full assembly name, so an assembly reached from several input files is kept
            // once, first one wins.
            var assemblies = new Dictionary<string, _AssemblyInfo>();
            // Failures are collected and logged per input file; they do not stop the bundle or
            // appear in the result.
            var failedAssemblies = new Dictionary<string, Exception>();

            // The base directory is taken from the first file only; with no files it is null and
            // nothing is analyzed.
            var context = new AssemblyAnalyzerContext(
                interfaceFiles.Any() ? _environment.FileSystem.Path.GetDirectoryName(interfaceFiles.First()) : null, includeTypeInfos, disableReferenceChecks, _logger);

            foreach (var itf in interfaceFiles)
            {
                try
                {
                    var interfaceAssemblies = _analyzer.Analyze(itf, context);
                    foreach (var ia in interfaceAssemblies)
                    {
                        // Duplicates are dropped by full name, so a later copy at another path
                        // never replaces the first one seen.
                        string key = ia.GetFullName();
                        if (!assemblies.ContainsKey(key))
                            assemblies[key] = ia;
                    }
                }
                catch (Exception ex)
                {
                    failedAssemblies[itf] = ex;
                    _logger.LogError(ex, "Failed to analyze interface file {File}", itf);
                }
            }

            // Base types are resolved only after every file has been loaded, so types from other
            // assemblies in the bundle can be found.
            foreach (var asm in assemblies.Values.Where(asm => asm.IsPlugIn() || asm.IsInterface()))
            {
                context.BaseTypeResolver.Resolve(asm);
            }

            // ToArray forces evaluation here, so the returned collection does not rerun the
            // factory on each enumeration.
            var interfaceComponents =
                assemblies.Values
                .Where(asm => asm.IsInterface())
                .Select(asm => _resultFactory.InterfaceComponent(asm, assemblies.Values, includeTypeInfos, context.BaseDir))
                .ToArray();

            return interfaceComponents;
        }

        /*-------------------------------------------------------------------*/
        /// <summary>
        /// Analyzes a bundle of plugins.
        /// </summary>
        /// <param name="plugInFiles">The plugin paths.</param>
        /// <param name="disableReferenceChecks">Whether to disable reference checks for AssemblyVersionReferences to APNetInterfaces.
        /// if <c>true</c>, APNetInterfaces as 'AssemblyReferences are completely ignored.</param>
        /// <param name="includeTypeInfos">if <c>true</c>, includes type infos into the results; otherwise type infos are skipped, which can be quite an optimization.</param>
        /// <param name="throwIfAnyPlugInAnalysisFailed">if <c>true</c>, a plug-in file that cannot be analyzed fails the whole bundle; otherwise it is left out.</param>
        /// <returns>A PlugInBundle including an ICollection of FailedDependency items, a list of PlugInComponents and a list of Interface components.</returns>
        public PlugInBundle AnalyzePlugInBundle(IEnumerable<string> plugInFiles, bool disableReferenceChecks = false, bool includeTypeInfos = true, bool throwIfAnyPlugInAnalysisFailed = false)
        {
            // Null is rejected, while an empty sequence gets an empty bundle with every collection
            // set rather than null.
            if (plugInFiles == null)
                throw new ArgumentNullException(nameof(plugInFiles));

            if (!plugInFiles.Any())
            {
                return new PlugInBundle
                {
                    PlugInComponents = Array.Empty<PlugInComponent>(),
                    InterfaceComponents = Array.Empty<InterfaceComponent>(),
                    GacComponents = Array.Empty<GacComponent>(),
                    FailedDependencies = Array.Empty<FailedDependency>(),
                    DependentLicenseAgreementResourceInfos = Array.Empty<LicenseAgreementResourceInfo>(),
                };
            }

            var assemblies = new Dictionary<string, _AssemblyInfo>();
            var failedAssemblies = new Dictionary<string, Exception>();

            // The first plug-in's directory becomes the base directory for module and GAC files of
            // all components.
            var context = new AssemblyAnalyzerContext(_environment.FileSystem.Path.GetDirectoryName(plugInFiles.First()), includeTypeInfos, disableReferenceChecks, _logger);

            foreach (var plugIn in plugInFiles)
            {
                try
                {
                    // One input file can yield several assemblies, since the analyzer also returns
                    // the assemblies it reaches from it.
                    var plugInAssemblies = _analyzer.Analyze(plugIn, context);
                    foreach (var asm in plugInAssemblies)
                    {
                        string key = asm.GetFullName();
                        if (!assemblies.ContainsKey(key))
                            assemblies[key] = asm;
                    }
                }
                catch (Exception ex)
                {
                    failedAssemblies[plugIn] = ex;
                    _logger.LogError(ex, "Failed to analyze plug-in file {File}", plugIn);
                }
            }

            if (throwIfAnyPlugInAnalysisFailed && failedAssemblies.Count > 0)
                throw new AggregateException("Plug-in analysis failed: " + string.Join(", ", failedAssemblies.Keys), failedAssemblies.Values);

            // Resolution must finish before the bundle is built, because type infos and checksums
            // rely on resolved base types.
            foreach (var asm in assemblies.Values.Where(asm => asm.IsPlugIn() || asm.IsInterface()))
            {
                context.BaseTypeResolver.Resolve(asm);
            }

            // Each plug-in uses its own directory for related files, while interface and GAC
            // components use the shared base directory.
            var bundle = new PlugInBundle
            {
                PlugInComponents =
                    assemblies.Values
                    .Where(asm => asm.IsPlugIn())
                    .Select(asm => _resultFactory.PlugInComponent(asm, includeTypeInfos, _environment.FileSystem.Path.GetDirectoryName(asm.Location))).ToArray(),

                InterfaceComponents =
                    assemblies.Values
                    .Where(asm => asm.IsInterface())
                    .Select(asm => _resultFactory.InterfaceComponent(asm, assemblies.Values, includeTypeInfos, context.BaseDir)).ToArray(),

                GacComponents =
                    assemblies.Values
                    .Where(asm => asm.IsGac())
                    .Select(asm => _resultFactory.GacComponent(asm, context.BaseDir)).ToArray(),

                DependentLicenseAgreementResourceInfos =
                    assemblies.Values
                    .Where(asm => asm.IsInterface() || asm.IsGac())
                    .Select(asm => _resultFactory.LicenseAgreementResourceInfo(asm)).ToArray(),

                FailedDependencies =
                   context.FailedDependencies
                   .Select(failedDependency => _resultFactory.FailedDependency(failedDependency, context.FailedButFoundInGac)).ToArray(),
            };

            return bundle;
        }
    }
}
