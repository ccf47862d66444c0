/*
 * Describes how visual elements are turned into generated Java or C# source and compiled.
 * GenerationArguments is a bag of generation inputs filled through its properties.
 * ConversionConfiguration's constructor picks the compiler directory, prepares a working folder
 * with "src" and "build" subfolders, and builds the list of interface assemblies. Its properties
 * then expose these values, along with namespace names chosen by the target language. If no visual
 * elements are passed, the constructor stops early and the folder, compiler and assembly values
 * stay null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    internal class GenerationArguments
    {
        /// <summary>
        /// Every property is set explicitly to its type's default (null, false or an empty
        /// ConversionFlags), so callers must assign what they need after construction.
        /// </summary>
        internal GenerationArguments()
        {
            VisualElements = null;
            Inputs = null;
            ProfileRootPath = null;
            Extension = null;
            ProfilePathToLink = null;
            Callback = null;
            Flags = default(ConversionFlags);
            CopyResult = false;
            ShowErrorMessages = false;
            IsCommand = false;
            LibraryPlaceholderPath = null;
        }

        public InstallableVisualElement[] VisualElements { get; set; }
        public IVisualElementInputInformation[] Inputs { get; set; }
        public string ProfileRootPath { get; set; }
        public string Extension { get; set; }
        public string ProfilePathToLink { get; set; }
        public PercentageLongRunningCallback Callback { get; set; }
        public PELTELOR.ElreVia.IECCodeConverter.ConversionFlags Flags { get; set; }
        public bool CopyResult { get; set; }
        public bool ShowErrorMessages { get; set; }
        public bool IsCommand { get; set; }
        public string LibraryPlaceholderPath { get; set; }
    }

    internal class ConversionConfiguration : IConversionConfiguration
    {
        internal const string JAR_FILENAME = "VisualElements.jar";
        internal const string DLL_FILENAME = "VisualElements.dll";

        /// <summary>
        /// The fields below are set only in the constructor; the properties read them back
        /// unchanged.
        /// </summary>
        private string _stOutputDir;
        private string _stBuildDir;
        private string _stCompilerExecutableDir;
        private TargetLanguage _targetLanguage;
        private int _iCompileTimeoutSeconds;
        private ConversionFlags _flags;
        private string[] _stPredefinedInterfaceAssemblies;
        private System.Collections.Generic.Dictionary<RequiredIdentifier, object> _requiredIdentifiers;
        private string _stTempFolder;

        private ConversionExtensionProvider _conversionExtensionProvider;
		
        /// <summary>
        /// Expects options to be non-null. Expects additionalInterfaceAssemblies to be non-null
        /// whenever visualElements is non-null, since its Count is read. requiredIdentifiers may be
        /// null. A directory passed in stPathToGenerateIn gets a language subfolder that is wiped
        /// and recreated.
        /// </summary>
        internal ConversionConfiguration(IConversionOptions options, TargetLanguage targetLanguage,
            string stPathToGenerateIn, ConversionFlags flags, InstallableVisualElement[] visualElements, 
            IVisualElementInputInformation[] inputs,
            System.Collections.Generic.Dictionary<string, object> additionalInterfaceAssemblies,
            System.Collections.Generic.Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces,
            System.Collections.Generic.Dictionary<RequiredIdentifier, object> requiredIdentifiers)
        {
            _targetLanguage = targetLanguage;
            _iCompileTimeoutSeconds = options.CompileTimeSeconds;
            _flags = flags;
            _requiredIdentifiers = requiredIdentifiers;
            _conversionExtensionProvider = new ConversionExtensionProvider(visualElements, inputs, 
                additionalPublicObjectFactoryInterfaces);

            // Returning here skips compiler lookup and folder creation. The extension provider,
            // flags, target and timeout are still set, but OutputDir, BuildDir,
            // CompilerExecutableDir, TempFolder and PredefinedInterfaceAssemblies stay null.
            if(visualElements == null)
            {
                return;
            }
			
            if (targetLanguage == TargetLanguage.Java)
            {
                System.Text.StringBuilder compilerLocationBuilder = new System.Text.StringBuilder();
                // The JDK's bin folder is derived from the installation directory. For example,
                // "C:\jdk" and "C:\jdk\" both become "C:\jdk\bin". A null or empty setting leaves
                // the builder empty, so the result is an empty string, not null.
                if (!String.IsNullOrEmpty(options.JavaSdkInstallationDir))
                {
                    compilerLocationBuilder.Append(options.JavaSdkInstallationDir);
                    if (!options.JavaSdkInstallationDir.EndsWith("\\"))
                        compilerLocationBuilder.Append("\\");
                    compilerLocationBuilder.Append("bin");
                }
                _stCompilerExecutableDir = compilerLocationBuilder.ToString();
            }
            else
            {
                // For C# the configured compiler directory is used as given, with no suffix added.
                _stCompilerExecutableDir = options.CSharpCompilerDir;
            }
            // With no target path, a randomly named folder under the system temp path is used. It
            // is created implicitly when the src and build subfolders are created below.
            if (stPathToGenerateIn == null)
                _stTempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            else
            {
                // also append the generation resp. compilation language
                stPathToGenerateIn = Path.Combine(stPathToGenerateIn, targetLanguage == TargetLanguage.Java ? "java" : "csharp");
                // Only the "java" or "csharp" subfolder is deleted, so leftover files from an
                // earlier run are not mixed into this one. The parent directory is left untouched.
                if (Directory.Exists(stPathToGenerateIn))
                    Utilities.DeleteDirectory(stPathToGenerateIn);
                _stTempFolder = stPathToGenerateIn;
            }
            // For a base of "X\csharp" this gives "X\csharp\src" for generated sources and
            // "X\csharp\build" for compiler output. Directory.CreateDirectory also creates any
            // missing parent folders.
            _stOutputDir = Path.Combine(_stTempFolder, "src" );
            _stBuildDir = Path.Combine(_stTempFolder, "build");

            Directory.CreateDirectory(_stOutputDir);
            Directory.CreateDirectory(_stBuildDir);

            // Two fixed assemblies come first and then one entry per dictionary key. For example,
            // three additional assemblies give an array of length 5, with the keys copied starting
            // at index 2. The dictionary values are not used.
            int lenPredefinedInterfaceAssemblies = 2 + additionalInterfaceAssemblies.Count;

            _stPredefinedInterfaceAssemblies = new string[lenPredefinedInterfaceAssemblies];

            // Paths are built with a literal backslash under the common folder of the component
            // manager singleton.
            _stPredefinedInterfaceAssemblies[0] = string.Format(@"{0}\VisuGenerated.dll", PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CommonFolder);
            _stPredefinedInterfaceAssemblies[1] = string.Format(@"{0}\VisuInterfaceExtensions.dll", PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CommonFolder);
            additionalInterfaceAssemblies.Keys.CopyTo(_stPredefinedInterfaceAssemblies, 2);
        }

        public string OutputDir { get { return _stOutputDir; } }
        public string BuildDir { get { return _stBuildDir; } }
        public string CompilerExecutableDir { get { return _stCompilerExecutableDir; } }
        public TargetLanguage Target { get { return _targetLanguage; } }
        public int CompileTimeoutSeconds { get { return _iCompileTimeoutSeconds; } }
        public string JarFilename { get { return JAR_FILENAME; } }
        public string AssemblyFilename { get { return DLL_FILENAME; } }
        public ConversionFlags ConversionFlags { get { return _flags; } }
        /// <summary>
        /// Java names are lower-case and dotted, while C# names use Pascal case. The other
        /// namespace properties below follow the same two-way choice on the target language.
        /// </summary>
        public string Namespace {
            get
            {
                if (_targetLanguage == TargetLanguage.Java)
                {
                    return "peltelor.elrevia.webvisu.__generated";
                }
                else
                {
                    return "PELTELOR.ElreVia.IntegratedVisu.__Generated";
                }
            }
        }
        public string PredefinedNamespace
        {
            get
            {
                if (_targetLanguage == TargetLanguage.Java)
                {
                    return "peltelor.elrevia.webvisu.__generated.__predefined";
                }
                else
                {
                    return "PELTELOR.ElreVia.IntegratedVisu.__Generated.__Predefined";
                }
            }
        }
        public string PublicAccessNamespace 
        { 
            get
            {
                if (_targetLanguage == TargetLanguage.Java)
                {
                    return "peltelor.elrevia.webvisu.__generated.__publicaccess";
                }
                else
                {
                    return "PELTELOR.ElreVia.IntegratedVisu.__Generated.__PublicAccess";
                }
            }
        }
        public string PredefinedInterfacesNamespace
        {
            get
            {
                if (_targetLanguage == TargetLanguage.Java)
                {
                    return "peltelor.elrevia.visugenerated";
                }
                else
                {
                    return "PELTELOR.ElreVia.VisuGenerated";
                }
            }
        }
        /// <summary>
        /// Always null, whatever the target language.
        /// </summary>
        public string [] PredefinedInterfaces { get { return null; } }
        public string AssemblyAccessNamespace
        {
            get
            {
                if (_targetLanguage == TargetLanguage.Java)
                {
                    return "peltelor.elrevia.visugenerated";
                }
                else
                {
                    return "PELTELOR.ElreVia.VisuGenerated";
                }
            }
        }
        /// <summary>
        /// Builds a new array on each call. The fixed names come first, followed by the Identifier
        /// of each required identifier key in dictionary enumeration order.
        /// </summary>
        public string [] PredefinedMethods
        {
            get
            {
                System.Collections.Generic.List<string> predefinedMethods = new List<string>();
                string[] predefinedMethodsArray;
                predefinedMethodsArray = new string[]{"GetValueGeneric", "ResetVariables", "Clone", "GetDynamicTextTranslator"
                , "L", "f", "value", "IVariableResetter", "ResetVariables", "Clone", "GetString", "ReplaceAlarmPlaceholders", "Trace"
                , "Year", "Month", "Day", "Hour", "Minute", "Second", "Millisecond"};
                predefinedMethods.AddRange(predefinedMethodsArray);

                // With no required identifiers, only the fixed names are returned.
                if (_requiredIdentifiers != null)
                {
                    foreach(RequiredIdentifier identifier in _requiredIdentifiers.Keys)
                    {
                        predefinedMethods.Add(identifier.Identifier);
                    }
                }
                return predefinedMethods.ToArray();
            }
        }
        /// <summary>
        /// Returns the field itself, so every call hands out the same array instance.
        /// </summary>
        public string[] PredefinedInterfaceAssemblies { get { return _stPredefinedInterfaceAssemblies; } }
        public string PredefinedInterfaceAssemblyDefaultNamespace { get { return "PELTELOR.ElreVia.VisuGenerated"; } }
        /// <summary>
        /// A new array is created on each call, so changes made by a caller do not carry over to
        /// later calls.
        /// </summary>
        public string[] AdditionalCompilerDefines { get { return new string[] { "VISU_USEWSTRING", "VISU_NO_SHM", "SYSPROCESS_NOTIMPLEMENTED" }; } }
        public string[] AdditionalObfuscatorExclusions { get { return new string[] { "__VisualizationInstanceClass", "__PaintResultClass", "__VisuElementFactory", "IVisuStructDialogOutputInfo[]", "IClientManager" }; } }

        public IConversionExtensionProvider ConversionExtensionProvider { get { return _conversionExtensionProvider; } }

        /// <summary>
        /// The base folder holding src and build, either a random temp folder or the language
        /// subfolder of the given path. It is null if the constructor returned early.
        /// </summary>
        internal string TempFolder { get { return _stTempFolder; } }
    }
}
