/*
 * Exposes the build settings of an object, and pairs each one with a read-only _is_valid flag.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptBuildProperties
    {
        /// <summary>
        /// Every settable property has a matching _is_valid getter, and compiler_defines is the
        /// only setting that is not a boolean.
        /// </summary>
        bool external { get; set; }

        bool external_is_valid { get; }

        bool enable_system_call { get; set; }

        bool enable_system_call_is_valid { get; }

        string compiler_defines { get; set; }

        bool compiler_defines_is_valid { get; }

        bool link_always { get; set; }

        bool link_always_is_valid { get; }

        bool exclude_from_build { get; set; }

        bool exclude_from_build_is_valid { get; }

    }
}
