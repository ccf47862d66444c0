/*
 * Tool install and compiler paths, output and build directories, and a compile time limit in
 * seconds, all read-only.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IConversionOptions
    {
        string JavaSdkInstallationDir { get; }
        string CSharpCompilerDir { get; }

        int CompileTimeSeconds { get; }
        string CSharpOutputDir { get; }
        string JavaOutputDir { get; }
        string JavaBuildDir { get; }
    }
}
