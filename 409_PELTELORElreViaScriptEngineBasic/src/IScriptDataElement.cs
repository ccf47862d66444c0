/*
 * Describes one element of device parameter data, and elements can nest. The parent is hinted as a
 * parameter set, a parameter or another data element, and flags tell whether there are
 * sub-elements, a range, an enumeration or a union.
 */
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using PELTELOR.ElreVia.Core.Components;

    [ReleasedInterface]
    public interface IScriptDataElement
    {
        [TypeHint(typeof(IScriptDeviceParameterSet), typeof(IScriptDeviceParameter), typeof(IScriptDataElement))]
        object parent { get; }

        IScriptDeviceParameter parameter { get; }

        string identifier { get; }

        string visible_name { get; }

        string description { get; }

        string unit { get; }

        long bit_size { get; }

        /// <summary>
        /// user_comment is the only settable member of the base interface.
        /// </summary>
        string user_comment { get; set; }

        bool has_sub_elements { get; }

        bool is_range_type { get; }

        bool is_enumeration { get; }

        bool is_union { get; }

        bool can_access_online { get; }
    }

    /// <summary>
    /// Adds IO-mapping data, hinted for 3.5.8.0.
    /// </summary>
    [ReleasedInterface]
    [VersionHint("3.5.8.0")]
    public interface IScriptDataElement2 : IScriptDataElement
    {
        bool is_mappable_io { get; }

        IScriptIoMapping io_mapping { get; }
    }
}
