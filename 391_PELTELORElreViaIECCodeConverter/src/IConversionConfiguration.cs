/*
 * Read-only settings for one conversion run: target language, output, build and compiler paths,
 * compile timeout in seconds, output file names, flags, several namespaces, predefined interfaces,
 * methods and assemblies, extra compiler defines and exclusions, and the extension provider that
 * contributes extra code to the output.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[ReleasedInterface]
	public interface IConversionConfiguration
	{
        TargetLanguage Target { get; }
		string OutputDir { get; }
        string BuildDir { get; }

		string CompilerExecutableDir { get; }
		int CompileTimeoutSeconds { get; }

		string JarFilename { get; }
		string AssemblyFilename { get; }
		ConversionFlags ConversionFlags { get; }
		string Namespace { get; }
		string PredefinedNamespace { get; }

		string PublicAccessNamespace {get;}
		string PredefinedInterfacesNamespace { get; }
        string[] PredefinedInterfaces { get; }

        string AssemblyAccessNamespace {get;}
        string[] PredefinedMethods { get; }

        string[] PredefinedInterfaceAssemblies { get; }
        string PredefinedInterfaceAssemblyDefaultNamespace { get; }

		string[] AdditionalCompilerDefines { get; }
		string[] AdditionalObfuscatorExclusions { get; }

		IConversionExtensionProvider ConversionExtensionProvider { get; }
	}
}
